using System;
using System.Windows.Forms;
using System.Diagnostics;
using GMap.NET;
using GMap.NET.WindowsForms;
using torsaFen.Maps;
using torsaFen.Mavlink;
using System.Threading.Tasks;
using torsaFen.Forms.Dialogs;
using MavLinkNet;
using Localization;
using static MAVLink;

namespace torsaFen.Forms.Docking
{
    public partial class DockMap : DarkUI.Docking.DarkDocument
    {
        public void ResumeMissionQuick(object sender, EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                MainView.MavConnection.CurrentState.AddMessage("Please connect first", "GCS");
                return;
            }

            ConfirmationDialog confirmationDialog = new ConfirmationDialog(
                L.GetResourceValue("RESUME MISSION"),
                L.GetResourceValue("Please confirm resume mission flight."),
                L.GetResourceValue("Yes"),
                L.GetResourceValue("No")
            );
            if (confirmationDialog.Result == DialogResult.Yes)
            {
                (sender as Button).Enabled = false;
                Task.Run(() =>
                {
                    try
                    {
                        MainView.MavConnection.setFlightModeAndValidate("MISSION");
                    }
                    catch
                    {
                        MainView.MavConnection.CurrentState.AddMessage("Mission command failed", "GCS");
                    }
                });
                (sender as Button).Enabled = true;
            }
        }

        public void ReturnQuick(object sender, EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                MainView.MavConnection.CurrentState.AddMessage("Please connect first", "GCS");
                return;
            }

            (sender as Button).Enabled = false;
            Task.Run(() =>
            {
                try
                {
                    MainView.MavConnection.setFlightModeAndValidate("RETURN");
                }
                catch
                {
                    MainView.MavConnection.CurrentState.AddMessage("Return Home command failed", "GCS");
                }
            });
            (sender as Button).Enabled = true;
        }

        public void LandQuick(object sender, EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                MainView.MavConnection.CurrentState.AddMessage("Please connect first", "GCS");
                return;
            }

            Action LandATCurPos = new Action(() =>
            {
                (sender as Button).Enabled = false;
                Task.Run(() =>
                {
                    try
                    {
                        MainView.MavConnection.setFlightModeAndValidate("LAND");
                    }
                    catch
                    {
                        MainView.MavConnection.CurrentState.AddMessage("Emergency land command failed", "GCS");
                    }
                });
                (sender as Button).Enabled = true;
            });
            if (MainView.MavConnection.CurrentState.VehicleVTOL_Status == (uint)MAV_VTOL_STATE.FW)
            {
                ConfirmationDialog confirmationDialog = new ConfirmationDialog(
                    L.GetResourceValue("LAND AT CURRENT POSITION"),
                    L.GetResourceValue("Please confirm land at current position"),
                    "",
                    ""
                );
                if (confirmationDialog.Result == DialogResult.Yes) LandATCurPos.Invoke();
            }
            else LandATCurPos.Invoke();
        }

        private void setAsCurrentWaypointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!MainView.GetInstance().IsConnected)
            {
                DarkUI.Forms.DarkMessageBox.ShowError(
                    L.GetResourceValue("Please connect to UAV."),
                    L.GetResourceValue("UAV is not connected"),
                    DarkUI.Forms.DarkDialogButton.OkCancel
                );
                return;
            }
            int selectedWp = Map.SelectedPoint;
            Task.Run(() =>
            {
                try
                {
                    MainView.MavConnection.setWPCurrent(selectedWp);
                }
                catch
                {
                    MainView.MavConnection.CurrentState.AddMessage("Switch waypoint command failed", "GCS");
                }
            });
        }

        private void reverseMissionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MainView.Mission.ReverseMission();
        }

        private void deleteSelectedWaypointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int indx = MainView.Mission.GetWaypointIndexByTag(Map.SelectedPoint);
            MainView.Mission.DeleteWaypoint((ushort)indx);
            Map.CurrentRectMarker = null; // for interchangable markers
            Map.SelectedPointReset();
        }

        private void setAltitudeOverTerrainToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                Utilities.Locationwp wprad = MainView.Mission.GetWaypoint((ushort)Map.SelectedPoint).Waypoint;
                if (wprad.alt < 0) return;
                if (wprad.id == (ushort)MAV_CMD.TAKEOFF || wprad.id == (ushort)MAV_CMD.VTOL_TAKEOFF || wprad.id == (ushort)MAV_CMD.LAND || wprad.id == (ushort)MAV_CMD.VTOL_LAND) return;
                float alt = (float)(Utilities.srtm.getAltitude(wprad.lat, wprad.lng).alt - MainView.Mission.HomePosition.alt + wprad.alt);
                int indx = MainView.Mission.GetWaypointIndexByTag(Map.SelectedPoint);
                MainView.Mission.ModifyAltitude((ushort)indx, alt, false);
                Map.SelectedPointReset();
            }
            catch { }
        }

        private void insertWaypointBeforeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MainView.Mission.SelectedWaypoint - 1 < 0) return;

            try
            {
                MainView.Mission.InsertWaypointBefore();
                Map.CurrentRectMarker = null;
                Map.SelectedPointReset();
            }
            catch { }
        }

        private void insertWaypointAfterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MainView.Mission.SelectedWaypoint + 1 >= MainView.Mission.WaypointCount) return;

            try
            {
                MainView.Mission.InsertWaypointAfter();
                Map.CurrentRectMarker = null;
                Map.SelectedPointReset();
            }
            catch { }
        }

        private void insertPTCAfterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MainView.Mission.SelectedWaypoint + 1 >= MainView.Mission.WaypointCount) return;

            try
            {
                int indx = MainView.Mission.InsertWaypointAfter();
                MainView.Mission.ModifyCommand(indx, (ushort)MAV_CMD.DO_SET_ROI_LOCATION);
                float alt = (float)Utilities.srtm.getAltitude(MainView.Mission.GetWaypoint(indx).Waypoint.lat, MainView.Mission.GetWaypoint(indx).Waypoint.lng).alt;
                MainView.Mission.ModifyAltitude(indx, alt, true);
                Map.CurrentRectMarker = null;
                Map.SelectedPointReset();
            }
            catch { }
        }

        private void addSpecialCommand_Click(object sender, EventArgs e)
        {
            if (MainView.Mission.SelectedWaypoint + 1 >= MainView.Mission.WaypointCount) return;

            ToolStripMenuItem currItem = sender as ToolStripMenuItem;

            int indx;
            if (currItem.Name == "do_LandStart") indx = MainView.Mission.InsertWaypointBefore();
            else indx = MainView.Mission.InsertWaypointAfter();

            switch (currItem.Name)
            {
                case "do_TransitionToPlane":
                    MainView.Mission.ModifyCommand(indx, (ushort)MAV_CMD.DO_VTOL_TRANSITION);
                    MainView.Mission.ModifyParams(indx, 4, 0, 0, 0);
                    break;
                case "do_TransitionToCopter":
                    MainView.Mission.ModifyCommand(indx, (ushort)MAV_CMD.DO_VTOL_TRANSITION);
                    MainView.Mission.ModifyParams(indx, 3, 0, 0, 0);
                    break;
                case "do_ChangeSpeed":
                    MainView.Mission.ModifyCommand(indx, (ushort)MAV_CMD.DO_CHANGE_SPEED);
                    MainView.Mission.ModifyParams(indx, 0, 18, 0, 0);
                    break;
                case "do_LandStart":
                    MainView.Mission.ModifyCommand(indx, (ushort)MAV_CMD.DO_LAND_START);
                    break;
                case "do_Trigger":
                    MainView.Mission.ModifyCommand(indx, (ushort)MAV_CMD.DO_DIGICAM_CONTROL);
                    MainView.Mission.ModifyParams(indx, 0, 0, 0, 1);
                    break;
                case "do_JumpToWp":
                    MainView.Mission.ModifyCommand(indx, (ushort)MAV_CMD.DO_JUMP);
                    MainView.Mission.ModifyParams(indx, 1, 1, 0, 0);
                    break;
                case "do_Delay":
                    MainView.Mission.ModifyCommand(indx, (ushort)MAV_CMD.DELAY);
                    MainView.Mission.ModifyParams(indx, 30, 0, 0, 0);
                    break;
                default:
                    MainView.Mission.DeleteWaypoint(indx);
                    break;
            }
            Map.SelectedPointReset();
        }

        private void refineUavGPSPosition(object sender, EventArgs e)
        {
            if (MainView.MavConnection == null)
            {
                DarkUI.Forms.DarkMessageBox.ShowError(
                    L.GetResourceValue("Please connect to UAV."),
                    L.GetResourceValue("UAV is not connected"),
                    DarkUI.Forms.DarkDialogButton.OkCancel
                );
                return;
            }
            MainView._dockMap.MainMap.Cursor = Cursors.Cross;
            MainView._dockMap.MainMap.MouseDown += RefineMouseDown;
            MainView.GetInstance().KeyDown += RefineKeyDown;
        }

        private void RefineKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                MainView._dockMap.MainMap.MouseDown -= RefineMouseDown;
                MainView.GetInstance().KeyDown -= RefineKeyDown;
                MainView._dockMap.MainMap.Cursor = Cursors.Arrow;
            }
        }

        private void RefineMouseDown(object sender, MouseEventArgs e)
        {
            MainView._dockMap.MainMap.MouseDown -= RefineMouseDown;
            MainView.GetInstance().KeyDown -= RefineKeyDown;
            MainView._dockMap.MainMap.Cursor = Cursors.Arrow;
            PointLatLng pll = MainView._dockMap.Map.MapControl.FromLocalToLatLng(e.X, e.Y);
            if (MainView.MavConnection != null && MainView.MavConnection.CurrentState.VehiclePosition != null)
            {
                Utilities.PointLatLngAlt uavPosition = new Utilities.PointLatLngAlt(MainView.MavConnection.CurrentState.VehiclePosition);
                double dist = uavPosition.GetDistance(pll);
                if (dist > 10000)
                {
                    MainView.MavConnection.CurrentState.AddMessage(string.Format("Refine Position too lage: {0:F1}km", dist * 0.001), "GCS");
                    Debug.WriteLine(string.Format("Refine Position too lage:{0}", dist));
                    return;
                }
                MainView.MavConnection.CurrentState.AddMessage(string.Format("Refine Position by: {0:F0}m", dist), "GCS");
            }
            else
            {
                Debug.WriteLine("no uav position avaialable");
                return;
            }
            for (int i = 0; i < 5; i++)
            {
                MainView.MavConnection.SendMessage(
                    new UasHilGps()
                    {
                        SenderSystemId = MainView.MavConnection.SystemId,
                        Lat = (int)(pll.Lat * 1.0e7d),
                        Lon = (int)(pll.Lng * 1.0e7d),
                        Vn = 0,
                        Ve = 0,
                        Vd = 0,
                        Vel = 0,
                        Eph = 1, // HDOP of 1.0 including magic factor
                        Epv = 1, // VDOP of 1.0 including magic factor
                        FixType = 2
                    });
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
