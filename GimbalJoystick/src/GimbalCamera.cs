/*
 * Reads a USB or Xbox joystick on a background polling thread. It turns the device's axes into
 * centered 0..1023 values and its button presses into camera flags and mode changes, and it saves
 * and reloads these settings as an XML file. GimbalCamera owns a JoystickState (axis mapping,
 * reversal, sensitivity, button assignments and the previous button states) and a ColibriCamera
 * (zoom, sensor, record, tracker and mode state), and both are public so other code can read the
 * results. StartJoystickThread picks a controller from InputMode and subscribes GetJoystickInfo to
 * its JoystickInfo event. Each event updates both state objects and then raises gotJoystickUpdate.
 * RestoreConfiguration changes InputMode and the device ids, which take effect only at the next
 * StartJoystickThread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using System.IO.Ports;
using System.Xml;

using System.Runtime.InteropServices;

using JoystickControlApi;

namespace GimbalJoystick
{
#pragma warning disable 1591
    /// <summary>
    /// Command codes numbered from 0. Members after Set_Gimbal take implicit consecutive values, so
    /// Do_BIT is 7 and PilotView is 26, and inserting or reordering a member shifts the code of
    /// every member after it. None of them is used in this file.
    /// </summary>
    public enum NvCommands
    {
        Set_System_Mode = 0x00,
        Take_Snapshot = 0x01,
        Set_Rec_State = 0x02,
        Set_Sensor = 0x03,
        Set_FOV = 0x04,
        Set_Sharpness = 0x05,
        Set_Gimbal = 0x06,
        Do_BIT,
        Set_IR_Polarity,
        Set_SingleYaw_Mode,
        Set_Follow_Mode,
        Do_NUC,
        Set_Report_Frequency,
        Clear_Retract_Lock,
        Set_System_Time,
        Set_IR_Color,
        Set_Joystick_Mode,
        Set_Gnd_Crossing_Alt,
        Set_Roll_Derotation,
        Set_Laser,
        Reboot_System,
        Reconfigure_Video_BitRate,
        Set_Tracking_Icon,
        Set_Zoom,
        Freeze_Video,
        Reserved,
        PilotView,
    };
#pragma warning restore 1591
    /// <summary>
    /// Camera-side state: GetJoystickInfo sets the zoom, sensor, record, tracker and mode fields.
    /// camYaw, camPitch and camFOV are only read here, through the GimbalCamera getters.
    /// </summary>
    public class ColibriCamera
    {
        public float camYaw;
        public float camPitch;
        public float camFOV;
        public bool ZoomInState;
        public bool ZoomOutState;
        public bool TrackerEnabled = false;
        /// <summary>
        /// Values run from 0 to 7, STOW through PTC, and TRACKING is pinned to 10, so 8 and 9 have
        /// no member.
        /// </summary>
        public enum NvSystemModes
        {
            STOW,
            PILOT,
            HOLD_COORDINATE,
            OBSERVATION,
            LOCAL_POSITION,
            GLOBAL_POSITION,
            GRR,
            PTC,
            TRACKING = 10,
        };
        /// <summary>
        /// Starts in OBSERVATION, which is also where the mode button in GetJoystickInfo returns to
        /// from PILOT or any mode outside its cycle.
        /// </summary>
        private NvSystemModes camera_Mode = NvSystemModes.OBSERVATION;

        public NvSystemModes CameraMode
        {
            get
            {
                return camera_Mode;
            }
            set
            {
                // The comparison only skips a write of an unchanged value; either way the getter
                // afterwards returns value.
                if (value != camera_Mode)
                    camera_Mode = value;
            }
        }
        
        /// <summary>
        /// GetJoystickInfo flips SetIrDayStatus, SetIrHotStatus and SetRecordStatus once per press
        /// of their assigned buttons; SetDerotation is not changed in this file.
        /// </summary>
        public bool SetIrDayStatus = false;
        public bool SetIrHotStatus = false;
        public bool SetRecordStatus = false;
        public bool SetDerotation = false;
        /// <summary>
        /// ThermalColorType, SharpnessDay and SharpnessIR are only saved and restored here; a
        /// restored value that fails to parse becomes 0.
        /// </summary>
        public int ThermalColorType = 0;
        public int SharpnessDay = 0;
        public int SharpnessIR = 0;

        //tracker mode and pilot mode precise angle
        public int MavTrackerMode = 1;
        /// <summary>
        /// Saved and restored with the current culture's number format.
        /// </summary>
        public float PilotAngle = -35f;
    }

    /// <summary>
    /// Axis mapping, scaling settings and button assignments for one joystick, plus the last scaled
    /// axis outputs and the button states seen on the previous event.
    /// </summary>
    public class JoystickState
    {
        /// <summary>
        /// Scaled output of the axis chosen by m_iJoystickAxisY, from 0 to 1023 with 512 at rest;
        /// reset to 512 when the device reports disconnection.
        /// </summary>
        public ushort m_iJoystickPitch
        {
            get;
            set;
        }

        /// <summary>
        /// Scaled output of the axis chosen by m_iJoystickAxisX, with the same range and the same
        /// reset on disconnection as pitch.
        /// </summary>
        public ushort m_iJoystickRoll
        {
            get;
            set;
        }

        /// <summary>
        /// Scaled output of the axis chosen by m_iJoystickAxisZ; unlike pitch and roll, it keeps
        /// its last value on disconnection.
        /// </summary>
        public ushort m_iJoystickZoom
        {
            get;
            set;
        }

        /// <summary>
        /// Indices into the device's axis array; the defaults pick axes 0, 1 and 2.
        /// </summary>
        public int m_iJoystickAxisX = 0;
        public int m_iJoystickAxisY = 1;
        public int m_iJoystickAxisZ = 2;
        /// <summary>
        /// Multipliers applied to the centered axis value in scaleJoystickInput: -1 inverts the
        /// direction, 1 keeps it, and 0 holds the output at 512.
        /// </summary>
        public short m_iJoystickRollReverse = -1;
        public short m_iJoystickPitchReverse = -1;
        public short m_iJoystickZoomReverse = -1;

        /// <summary>
        /// Gain in scaleJoystickInput; at 32 a full deflection already exceeds the output range and
        /// gets clamped.
        /// </summary>
        public float m_iSensitivity = 32.0f;
        public bool m_joystickZoomAxisEnabled = false;
        public bool m_joystickZoomAxisAnalogEnabled = false;

        /// <summary>
        /// m_iJoystickButtonsSelect maps a function slot (the JoystickFunctionIndex values and
        /// slots 6, 9 and 10) to a device button number. m_iJoystickButtonsStatus holds each
        /// button's value from the previous event, so a press is detected as a change from 0 to 1.
        /// </summary>
        public int[] m_iJoystickButtonsSelect = new int[32];
        public int[] m_iJoystickButtonsStatus = new int[32];

        public JoystickState()
        {
            // Every slot starts on button 31, so all unassigned functions share that one button.
            for (int i = 0; i < m_iJoystickButtonsSelect.Length; i++)
            {
                m_iJoystickButtonsSelect[i] = m_iJoystickButtonsSelect.Length - 1;  // set default to the last button
            }
        }
    }

    /// <summary>
    /// Owns the joystick controller, its polling thread and the shared state objects, and
    /// translates device events into JoystickState and ColibriCamera updates.
    /// </summary>
    public class GimbalCamera
    {
        /// <summary>
        /// Either a JoystickControlUSB or a JoystickControlX, created anew by each
        /// StartJoystickThread.
        /// </summary>
        IJoystickControl joystickControl;
        Thread m_oThread = null;
        /// <summary>
        /// Loop flag for the polling thread; clearing it ends the loop after its current pass.
        /// </summary>
        public bool JoystickThreadRunning
        {
            get;
            set;
        }
        /// <summary>
        /// Returns the count reported by the USB joystick API, or -1 if that call throws.
        /// </summary>
        public int getUsbJoysticks()
        {
            try
            {
                return JoystickControlUSB.getJoysticksCount();
            }
            catch
            {
                Debug.WriteLine("getUsbJoysticks failed...");
            }
            return -1;
        }
        public void setUsbJoystickId(uint joyId)
        {
            // The id is stored before the cast, so the next StartJoystickThread still uses it even
            // when no USB controller is live.
            JoystickID = (int)joyId;
            try
            {
                // With as, a null or Xbox controller yields null and the next line throws; the
                // catch only logs, leaving any running controller unchanged.
                JoystickControlUSB context = joystickControl as JoystickControlUSB;
                context.m_oJoyId = joyId;
            }
            catch
            {
                Debug.WriteLine("setUsbJoystickId failed...");
            }
        }
        /// <summary>
        /// Same pattern for the Xbox controller: XboxJoystickId is stored first, and the live
        /// controller is updated only if it is a JoystickControlX.
        /// </summary>
        public void setXboxJoystickId(uint joyId)
        {
            try
            {
                XboxJoystickId = (int)joyId;
                JoystickControlX context = joystickControl as JoystickControlX;
                context.m_oJoyId = joyId;
            }
            catch
            {
                Debug.WriteLine("setXboxJoystickId failed...");
            }
        }
        /// <summary>
        /// Returns Camera.camYaw; getCameraRoll below returns Camera.camPitch.
        /// </summary>
        public float getCameraPitch
        {
            get
            {
                return Camera.camYaw;
            }
        }
        public float getCameraRoll
        {
            get
            {
                return Camera.camPitch;
            }
        }
        public float getCameraFOV
        {
            get
            {
                return Camera.camFOV;
            }
        }
        // Events ************************************************
        public event EventHandler gotJoystickUpdate = null;
        /// <summary>
        /// Raised from GetJoystickInfo with null EventArgs on a failed reading; gotJoystickUpdate
        /// is raised after it, as on every event.
        /// </summary>
        public event EventHandler joystickDisconnected = null;
        // State ************************************************

        public ColibriCamera Camera = new ColibriCamera();
        /// <summary>
        /// Public so callers can change axis mapping, reversal and button assignments;
        /// GetJoystickInfo reads these on every event.
        /// </summary>
        public JoystickState Joystick = new JoystickState();
        /// <summary>
        /// Serial port name, set to COM1 by the constructor; only stored, saved and restored here.
        /// </summary>
        public string PELCO_Port
        {
            get;
            set;
        }
        /// <summary>
        /// Device ids used when StartJoystickThread creates a controller; they are set by the two
        /// setters or by RestoreConfiguration.
        /// </summary>
        private int JoystickID = 0;
        private int XboxJoystickId = 0;

        public bool DoAutoTracking = true;


        /// <summary>
        /// 0 selects the USB controller in StartJoystickThread, and any other value selects the
        /// Xbox controller.
        /// </summary>
        public int InputMode = 0;


        /// <summary>
        /// Only saved and restored in this file.
        /// </summary>
        public int MaxRepositionDistance = 50; // in meters

        public GimbalCamera()
        {
            this.PELCO_Port = "COM1";
            this.InputMode = 0;

            JoystickThreadRunning = false;
        }

        // Joystick handling ************************************************
        public void StartJoystickThread()
        {
            // The choice is made once here, so a later change to InputMode or to either id needs a
            // stop and a new start to take effect.
            if (InputMode == 0)
                joystickControl = new JoystickControlUSB() { m_oJoyId = (uint)JoystickID };
            else
                joystickControl = new JoystickControlX() { m_oJoyId = (uint)XboxJoystickId };
            // Subscribed before the thread starts, so the first Poll already has a handler.
            joystickControl.JoystickInfo += new DeviceEventHandler(GetJoystickInfo);

            JoystickThreadRunning = true;
            // Polls roughly every 20 ms; the sleep keeps the loop from spinning a core.
            m_oThread = new Thread(() =>
            {
                while (JoystickThreadRunning)
                {
                    joystickControl.Poll();
                    Thread.Sleep(20);
                }
            });
            // A background thread does not keep the process alive on exit.
            m_oThread.IsBackground = true;
            m_oThread.Start();
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, ControlThread = true)]
        public void StopJoystickThread()
        {
            // Clearing the flag lets the loop end by itself; Abort then ends the thread without
            // waiting for the loop to check the flag.
            JoystickThreadRunning = false;

            if (m_oThread != null)
                m_oThread.Abort();
            // The pause gives the aborted thread time to stop before the input port is closed.
            Thread.Sleep(100);

            // Both cleanup steps swallow failures, so StopJoystickThread returns even if the port
            // or the event cannot be released.
            if (joystickControl != null)
            {
                try
                {
                    joystickControl.CloseInputPort();
                }
                catch
                {// ignore...
                }

                try
                {
                    // A new delegate for the same method and target compares equal, so this
                    // removes the handler added in StartJoystickThread.
                    joystickControl.JoystickInfo -= new DeviceEventHandler(GetJoystickInfo);
                }
                catch
                {
                    Debug.WriteLine("JoystickInfo Event is empty.");
                }

            }
        }

        /// <summary>
        /// Maps a raw axis value centered on 128 to 0..1023 centered on 512, with a squared term
        /// that gives finer control near the center. Example with reverse -1 and sensitivity 32:
        /// raw 138 gives -10, an extra of (-10*10)/8 = -12, then (-22*32)/128 = -5, so the output
        /// is 507. Raw 255 gives -127, an extra of -2016, and (-2143*32)/128 = -535, which clamps
        /// to -512 for an output of 0. Raw 128 always gives 512.
        /// </summary>
        public static ushort scaleJoystickInput(short axisState, short reverse, float sensitivity)
        {
            int a_iAxisState = (short)axisState;
            // Centers the value, then applies the reverse multiplier.
            a_iAxisState = (a_iAxisState - 128) * reverse;

            // a*|a| keeps the sign of a while growing with its square; 128/16 is the integer 8.
            int a_iEx = (a_iAxisState * System.Math.Abs(a_iAxisState)) / (128 / 16);
            a_iAxisState = (int)(((a_iAxisState + a_iEx) * sensitivity) / 128);

            // Clamping to -512..511 means adding 512 gives 0..1023, so the ushort cast never
            // wraps.
            if (a_iAxisState > (1024 / 2) - 1) a_iAxisState = (1024 / 2) - 1;
            if (a_iAxisState < (1024 / 2) * (-1)) a_iAxisState = (1024 / 2) * (-1);

            return (ushort)(a_iAxisState + (1024 / 2));
        }

        /// <summary>
        /// Slots in m_iJoystickButtonsSelect for the named functions; GetJoystickInfo uses slots 6,
        /// 9 and 10 by number.
        /// </summary>
        public enum JoystickFunctionIndex
        {
            ZOOM_IN = 0,
            ZOOM_OUT = 1,
            DAY_IR = 2,
            BW_HOT_Switch = 4,

        }

        /// <summary>
        /// Handler for each JoystickInfo event. It updates the axes first, then tests button edges
        /// against the previous event's states, then stores the current states, then notifies the
        /// UI.
        /// </summary>
        private void GetJoystickInfo(object sender, JoystickControlEventArgs e, bool a_iStatus)
        {
            // False is treated as a disconnection: pitch and roll are recentered and
            // joystickDisconnected is raised instead of reading e.
            if (a_iStatus == true)
            {
                // Handle joystick message.
                Joystick.m_iJoystickRoll = scaleJoystickInput((short)e.m_deviceInfo.m_axis[Joystick.m_iJoystickAxisX], Joystick.m_iJoystickRollReverse, Joystick.m_iSensitivity);
                // Each axis is read at the index chosen in JoystickState and cast to short before
                // scaling.
                Joystick.m_iJoystickPitch = scaleJoystickInput((short)e.m_deviceInfo.m_axis[Joystick.m_iJoystickAxisY], Joystick.m_iJoystickPitchReverse, Joystick.m_iSensitivity);
                Joystick.m_iJoystickZoom = scaleJoystickInput((short)e.m_deviceInfo.m_axis[Joystick.m_iJoystickAxisZ], Joystick.m_iJoystickZoomReverse, Joystick.m_iSensitivity);

                // The zoom buttons act as hold buttons: the state turns true on the event where
                // the button goes from 0 to 1 and false on the event where it leaves 1. The check
                // against the status length keeps the status index in range.
                if (Joystick.m_iJoystickButtonsSelect[(int)JoystickFunctionIndex.ZOOM_IN] < Joystick.m_iJoystickButtonsStatus.Length)
                {
                    if (e.m_deviceInfo.m_aButtons[Joystick.m_iJoystickButtonsSelect[(int)JoystickFunctionIndex.ZOOM_IN]] == 1)
                    {
                        if (Joystick.m_iJoystickButtonsStatus[Joystick.m_iJoystickButtonsSelect[(int)JoystickFunctionIndex.ZOOM_IN]] == 0)
                            Camera.ZoomInState = true;
                    }
                    else if (Joystick.m_iJoystickButtonsStatus[Joystick.m_iJoystickButtonsSelect[(int)JoystickFunctionIndex.ZOOM_IN]] == 1)
                        Camera.ZoomInState = false;
                }

                if (Joystick.m_iJoystickButtonsSelect[(int)JoystickFunctionIndex.ZOOM_OUT] < Joystick.m_iJoystickButtonsStatus.Length)
                {
                    if (e.m_deviceInfo.m_aButtons[Joystick.m_iJoystickButtonsSelect[(int)JoystickFunctionIndex.ZOOM_OUT]] == 1)
                    {
                        if (Joystick.m_iJoystickButtonsStatus[Joystick.m_iJoystickButtonsSelect[(int)JoystickFunctionIndex.ZOOM_OUT]] == 0)
                            Camera.ZoomOutState = true;
                    }
                    else if (Joystick.m_iJoystickButtonsStatus[Joystick.m_iJoystickButtonsSelect[(int)JoystickFunctionIndex.ZOOM_OUT]] == 1)
                        Camera.ZoomOutState = false;
                }

                // DAY_IR and BW_HOT_Switch are toggles: the flag flips only on a change from 0 to
                // 1, so holding the button across many polls flips it once.
                if (Joystick.m_iJoystickButtonsSelect[(int)JoystickFunctionIndex.DAY_IR] < Joystick.m_iJoystickButtonsStatus.Length)
                {
                    if (e.m_deviceInfo.m_aButtons[Joystick.m_iJoystickButtonsSelect[(int)JoystickFunctionIndex.DAY_IR]] == 1 && Joystick.m_iJoystickButtonsStatus[Joystick.m_iJoystickButtonsSelect[(int)JoystickFunctionIndex.DAY_IR]] == 0)
                        Camera.SetIrDayStatus = !Camera.SetIrDayStatus;
                }
                if (Joystick.m_iJoystickButtonsSelect[(int)JoystickFunctionIndex.BW_HOT_Switch] < Joystick.m_iJoystickButtonsStatus.Length)
                {
                    if (e.m_deviceInfo.m_aButtons[Joystick.m_iJoystickButtonsSelect[(int)JoystickFunctionIndex.BW_HOT_Switch]] == 1 && Joystick.m_iJoystickButtonsStatus[Joystick.m_iJoystickButtonsSelect[(int)JoystickFunctionIndex.BW_HOT_Switch]] == 0)
                        Camera.SetIrHotStatus = !Camera.SetIrHotStatus;
                }

                // Slot 6 toggles recording with the same press-edge test.
                if (e.m_deviceInfo.m_aButtons[Joystick.m_iJoystickButtonsSelect[6]] == 1 && Joystick.m_iJoystickButtonsStatus[Joystick.m_iJoystickButtonsSelect[6]] == 0)
                    Camera.SetRecordStatus = !Camera.SetRecordStatus;

                //trakcer mode button pressed
                if (e.m_deviceInfo.m_aButtons[Joystick.m_iJoystickButtonsSelect[9]] == 1 && Joystick.m_iJoystickButtonsStatus[Joystick.m_iJoystickButtonsSelect[9]] == 0)
                {
                    // Stays set until the next slot 10 press, which then goes to OBSERVATION
                    // instead of stepping the cycle. Slot 9 is tested first, so pressing both in
                    // one event takes that path.
                    Camera.TrackerEnabled = true;
                }

                //auto tracking 
                if (e.m_deviceInfo.m_aButtons[Joystick.m_iJoystickButtonsSelect[10]] == 1 && Joystick.m_iJoystickButtonsStatus[Joystick.m_iJoystickButtonsSelect[10]] == 0)
                {
                    // Without an armed tracker, each press steps from OBSERVATION to STOW, from
                    // STOW to PILOT, and from any other mode back to OBSERVATION.
                    if (Camera.TrackerEnabled)
                        Camera.CameraMode = ColibriCamera.NvSystemModes.OBSERVATION;
                    else
                    {
                        if (Camera.CameraMode == ColibriCamera.NvSystemModes.OBSERVATION)
                            Camera.CameraMode = ColibriCamera.NvSystemModes.STOW;
                        else
                            if (Camera.CameraMode == ColibriCamera.NvSystemModes.STOW)
                                Camera.CameraMode = ColibriCamera.NvSystemModes.PILOT;
                            else
                                Camera.CameraMode = ColibriCamera.NvSystemModes.OBSERVATION;
                    }
                    // Cleared on every slot 10 press, so one slot 9 press affects only the next
                    // slot 10 press.
                    Camera.TrackerEnabled = false;
                        
                    
                }
                // Must come after all edge tests, because they compare against the previous
                // event's buttons. It copies 32 entries, which Array.Copy requires the source
                // array to hold.
                Array.Copy(e.m_deviceInfo.m_aButtons, Joystick.m_iJoystickButtonsStatus, Joystick.m_iJoystickButtonsStatus.Length);

            }
            else
            {
                // Roll and pitch return to the 512 center; zoom keeps its last value.
                Joystick.m_iJoystickPitch = 1024 / 2;
                Joystick.m_iJoystickRoll = 1024 / 2;

                if (joystickDisconnected != null)
                    joystickDisconnected(this, null);
            }
            // Update UI
            if( gotJoystickUpdate!=null)
                gotJoystickUpdate(this, null);
        }

        /// <summary>
        /// Returns an empty string before the first StartJoystickThread.
        /// </summary>
        public string GetJoyName()
        {
            if (joystickControl != null)
            {
                return joystickControl.GetName();
            }
            return "";
        }
        public int GetJoystickID()
        {
            return JoystickID;
        }
        public int GetXboxJoystickId()
        {
            return XboxJoystickId;
        }

        /// <summary>
        /// Writes every button slot as command_0 to command_31 and the other settings as flat
        /// elements under JoystickChannels, in a torsaFen folder under the user's Personal folder.
        /// Bool values are written as True or False, which bool.TryParse accepts on restore.
        /// </summary>
        public void SaveConfiguration(string filename)
        {
            // RestoreConfiguration builds the same path, so the two must change together.
            string sOutputPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + System.IO.Path.DirectorySeparatorChar.ToString() + "torsaFen" + System.IO.Path.DirectorySeparatorChar.ToString();
            string sOutputPathAndFile = System.IO.Path.Combine(sOutputPath, filename);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;

            // save configuration
            using (System.Xml.XmlWriter writer = XmlWriter.Create(sOutputPathAndFile, settings))
            {
                writer.WriteStartElement("JoystickChannels");
                for (int i = 0; i < Joystick.m_iJoystickButtonsSelect.Length; i++)
                {
                    writer.WriteElementString("command_" + i.ToString(), Joystick.m_iJoystickButtonsSelect[i].ToString());
                }

                writer.WriteElementString("input_mode", this.InputMode.ToString());
                writer.WriteElementString("pelco_com", this.PELCO_Port);

                writer.WriteElementString("color_mode", this.Camera.ThermalColorType.ToString());

                writer.WriteElementString("sharpness_day_mode", this.Camera.SharpnessDay.ToString());
                writer.WriteElementString("sharpness_ir_mode", this.Camera.SharpnessIR.ToString());

                writer.WriteElementString("roll_reverse", this.Joystick.m_iJoystickRollReverse.ToString());
                writer.WriteElementString("pitch_reverse", this.Joystick.m_iJoystickPitchReverse.ToString());
                writer.WriteElementString("zoom_reverse", this.Joystick.m_iJoystickZoomReverse.ToString());

                writer.WriteElementString("zoom_axis_enabled", this.Joystick.m_joystickZoomAxisEnabled.ToString());
                writer.WriteElementString("zoom_axis_analog_enabled", this.Joystick.m_joystickZoomAxisAnalogEnabled.ToString());

                writer.WriteElementString("sensitivity", this.Joystick.m_iSensitivity.ToString());

                writer.WriteElementString("m_iJoystickAxisX", this.Joystick.m_iJoystickAxisX.ToString());
                writer.WriteElementString("m_iJoystickAxisY", this.Joystick.m_iJoystickAxisY.ToString());
                writer.WriteElementString("m_iJoystickAxisZ", this.Joystick.m_iJoystickAxisZ.ToString());

                writer.WriteElementString("joyId", this.JoystickID.ToString());
                writer.WriteElementString("xbox_joyId", this.XboxJoystickId.ToString());

                writer.WriteElementString("doAutoTracking", this.DoAutoTracking.ToString());
                writer.WriteElementString("PilotAngle", this.Camera.PilotAngle.ToString());
                writer.WriteElementString("MaxRepositionDistance", this.MaxRepositionDistance.ToString());

                writer.WriteEndElement();
                writer.Flush();
                writer.Close();
            }
        }
        /// <summary>
        /// Applies the settings from the file written by SaveConfiguration, and keeps the current
        /// values when that file is absent or empty.
        /// </summary>
        public void RestoreConfiguration(string filename)
        {
            string sOutputPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + System.IO.Path.DirectorySeparatorChar.ToString() + "torsaFen" + System.IO.Path.DirectorySeparatorChar.ToString();
            string sOutputPathAndFile = System.IO.Path.Combine(sOutputPath, filename);
            if (!System.IO.File.Exists(sOutputPathAndFile))
            {
                return;
            }// else previous configuration exists...
            System.IO.FileInfo f = new System.IO.FileInfo(sOutputPathAndFile);
            long length = f.Length;
            if (length == 0) return; // no content

            using (System.Xml.XmlReader reader = XmlReader.Create(sOutputPathAndFile))
            {
                try
                {
                    // Any exception here ends the loop in the outer catch, keeping the settings
                    // already applied from earlier elements.
                    while (reader.Read())
                    {
                        if (reader.IsStartElement())
                        {
                            // Names are matched with Contains in this order, so a new element
                            // whose name contains an earlier one would be routed to the earlier
                            // branch.
                            if (reader.Name.Contains("command"))
                            {
                                try
                                {
                                    int iIndex;

                                    // The index is the text after the first underscore, so
                                    // command_12 gives 12; if parsing fails, iIndex is 0 and slot
                                    // 0 is overwritten.
                                    Int32.TryParse(reader.Name.Remove(0, reader.Name.IndexOf('_') + 1), out iIndex);

                                    // Each reader.Read after a matched start element moves to its
                                    // text node, whose Value holds the setting.
                                    reader.Read();
                                    int iValue;
                                    Int32.TryParse(reader.Value, out iValue);

                                    // Clamps the button number to 0..31 so it always indexes the
                                    // 32-entry status array in GetJoystickInfo. A slot index of 32
                                    // or more throws at the assignment and is only logged.
                                    if (iValue >= Joystick.m_iJoystickButtonsStatus.Length)
                                        iValue = Joystick.m_iJoystickButtonsStatus.Length - 1;
                                    if (iValue < 0)
                                        iValue = 0;

                                    Joystick.m_iJoystickButtonsSelect[iIndex] = iValue;
                                }
                                catch
                                {
                                    Console.WriteLine("Config Item " + reader.Name + " parsing failed");
                                }
                            }
                            else if (reader.Name.Contains("input_mode"))
                            {
                                reader.Read();
                                // TryParse writes 0, or false for bools, into the field on
                                // failure, so a malformed or empty value resets the setting
                                // instead of keeping the old one.
                                int.TryParse(reader.Value, out this.InputMode);
                            }
                            else if (reader.Name.Contains("pelco_com"))
                            {
                                reader.Read();
                                this.PELCO_Port = reader.Value;
                            }
                            else if (reader.Name.Contains("color_mode"))
                            {
                                reader.Read();
                                int.TryParse(reader.Value, out this.Camera.ThermalColorType);
                            }
                            else if (reader.Name.Contains("sharpness_day_mode"))
                            {
                                reader.Read();
                                int.TryParse(reader.Value, out this.Camera.SharpnessDay);
                            }
                            else if (reader.Name.Contains("sharpness_ir_mode"))
                            {
                                reader.Read();
                                int.TryParse(reader.Value, out this.Camera.SharpnessIR);
                            }
                            else if (reader.Name.Contains("roll_reverse"))
                            {
                                reader.Read();
                                short.TryParse(reader.Value, out this.Joystick.m_iJoystickRollReverse);
                            }
                            else if (reader.Name.Contains("pitch_reverse"))
                            {
                                reader.Read();
                                short.TryParse(reader.Value, out this.Joystick.m_iJoystickPitchReverse);
                            }
                            else if (reader.Name.Contains("zoom_reverse"))
                            {
                                reader.Read();
                                short.TryParse(reader.Value, out this.Joystick.m_iJoystickZoomReverse);
                            }
                            else if (reader.Name.Contains("zoom_axis_enabled"))
                            {
                                reader.Read();
                                bool.TryParse(reader.Value, out this.Joystick.m_joystickZoomAxisEnabled);
                            }
                            else if (reader.Name.Contains("zoom_axis_analog_enabled"))
                            {
                                reader.Read();
                                bool.TryParse(reader.Value, out this.Joystick.m_joystickZoomAxisAnalogEnabled);
                            }
                            else if (reader.Name.Contains("sensitivity"))
                            {
                                reader.Read();
                                // Parsed with the current culture, matching how SaveConfiguration
                                // formatted it.
                                float.TryParse(reader.Value, out this.Joystick.m_iSensitivity);

                            }
                            else if (reader.Name.Contains("m_iJoystickAxisX"))
                            {
                                reader.Read();
                                int.TryParse(reader.Value, out this.Joystick.m_iJoystickAxisX);
                            }
                            else if (reader.Name.Contains("m_iJoystickAxisY"))
                            {
                                reader.Read();
                                int.TryParse(reader.Value, out this.Joystick.m_iJoystickAxisY);
                            }
                            else if (reader.Name.Contains("m_iJoystickAxisZ"))
                            {
                                reader.Read();
                                int.TryParse(reader.Value, out this.Joystick.m_iJoystickAxisZ);

                            }
                            else if (reader.Name.Equals("joyId"))
                            {
                                reader.Read();
                                Int32.TryParse(reader.Value, out JoystickID);
                            }
                            else if (reader.Name.Equals("xbox_joyId"))
                            {
                                reader.Read();
                                Int32.TryParse(reader.Value, out XboxJoystickId);
                            }
                            else if (reader.Name.Contains("doAutoTracking"))
                            {
                                reader.Read();
                                bool.TryParse(reader.Value, out this.DoAutoTracking);
                            }
                            else if (reader.Name.Contains("PilotAngle"))
                            {
                                reader.Read();
                                // Like sensitivity, parsed with the current culture that
                                // SaveConfiguration used when writing it.
                                float.TryParse(reader.Value, out this.Camera.PilotAngle);
                            }
                            else if (reader.Name.Contains("MaxRepositionDistance"))
                            {
                                reader.Read();
                                int.TryParse(reader.Value, out this.MaxRepositionDistance);
                            }
                        }
                    }
                }
                catch
                { // ignore...
                }
            }
        }
    }
}
