using DarkUI.Docking;

using torsaFen.Properties;

using Localization;

using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Legends;
using OxyPlot.Series;
using OxyPlot.WindowsForms;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using Utilities;

using static torsaFen.Common;

using Axis = OxyPlot.Axes.Axis;

namespace torsaFen.Forms.Docking
{
    internal class DockElevationPlot : DarkToolWindow
    {
        private LineSeries areaSeriesWP;
        private AreaSeries areaSeriesSRTM;
        private PlotModel Plot;
        private const float PLOT_PADDING = 0.025f;

        private PlotView ElevationPlotOxy;
        private PictureBox ProgressLoop;
        private Panel panel1;
        private Button BTN_FitPlotReset;
        private Button BTN_PlotZoomOut;
        private Button BTN_PlotZoomIn;
        private Panel panelSplitter2;
        private Panel panelSplitter1;

        private LanguageProvider L = new LanguageProvider(typeof(DockElevationPlot));

        private bool plotIsUpdating = false;
        private int lockCounter = 0;

        private System.ComponentModel.IContainer components = null;

        public DockElevationPlot()
        {
            InitializeComponent();

            Plot = new PlotModel();
            Plot.PlotType = PlotType.Cartesian;
            Plot.PlotType = PlotType.XY;

            // Legends:
            Plot.Legends.Add(new Legend
            {
                LegendTitle = "",
                LegendPosition = LegendPosition.LeftTop
            });

            areaSeriesWP = new LineSeries
            {
                StrokeThickness = 2,
                LineStyle = LineStyle.Solid,
                Color = OxyColors.Lime,
                Title = L.GetResourceValue("Planned route(AMSL)"),

                MarkerType = MarkerType.Circle,
                MarkerSize = 3,
                MarkerFill = OxyColors.Lime,
            };

            areaSeriesSRTM = new AreaSeries
            {
                StrokeThickness = 2,
                LineStyle = LineStyle.Solid,
                Color = OxyColors.Red,
                Color2 = OxyColors.Transparent,
                Fill = OxyColor.FromArgb((byte)50, 255, 0, 0),
                DataFieldX2 = "X",
                Title = L.GetResourceValue("Terrain profile(SRTM)"),
                MarkerType = MarkerType.None,
            };

            // Tollip formating:
            areaSeriesWP.TrackerFormatString = "AMSL: {4:0.0} m";
            areaSeriesSRTM.TrackerFormatString = "SRTM: {4:0.0} m";

            // Add series to plot:
            Plot.Series.Add(areaSeriesWP);
            Plot.Series.Add(areaSeriesSRTM);

            ElevationPlotOxy.Model = Plot;

            Plot.Axes.Add(new LinearAxis
            {
                Position = AxisPosition.Left,
                TicklineColor = OxyColor.FromRgb(180, 180, 180),
            });

            Plot.Axes.Add(new LinearAxis
            {
                Position = AxisPosition.Bottom,
                TicklineColor = OxyColor.FromRgb(180, 180, 180),
            });

            ToggleColors(OxyColor.FromRgb(180, 180, 180));

            // Add events to buttons:
            HookEvents();
        }

        /// <summary>
        /// Switches colours of the plot (axis, lines, legends).
        /// </summary>
        /// <param name="color"></param>
        private void ToggleColors(OxyColor color)
        {
            Plot.TextColor = color;
            Plot.PlotAreaBorderColor = color;
            Plot.Legends.First().LegendTextColor = color;
            if (Plot.Axes.Count > 0) Plot.Axes[0].TicklineColor = color;
            if (Plot.Axes.Count > 1) Plot.Axes[1].TicklineColor = color;
        }

        /// <summary>
        /// Resizes progress loop to fit within the center of the plot area.
        /// </summary>
        private void ResizeProgressLoop()
        {
            ProgressLoop.Left = (int)Math.Round(ElevationPlotOxy.Width * 0.5f - ProgressLoop.Width * 0.5f);
            ProgressLoop.Top = (int)Math.Round(ElevationPlotOxy.Height * 0.5f - ProgressLoop.Height * 0.5f);
        }

        /// <summary>
        /// Adds Mission, Color Mode, Dock and Visibility event hooks.
        /// </summary>
        private void HookEvents()
        {
            // Update plot when new route is generated
            MainView._dockMap.OnFlightRouteGenerated += OnFlightRouteGenerated;

            // Add Color Mode events:
            MainView.ColorModeSwitched += this.MainView_ColorModeSwitched;

            // Update plot
            DockChanged += (sender, e) =>
            {
                // Doc from any state to another will call this method. This results plot state update after states have been rotated by user.
                UpdatePlotAxisScale();
            };

            // Update plot
            VisibleChanged += (sender, e) =>
            {
                UpdatePlotAxisScale();
            };

            // Update progress loop:
            Resize += (sender, e) => ResizeProgressLoop();

            // Update plot upon loading:
            if (IsHandleCreated)
            {
                this.BeginInvoke((MethodInvoker)delegate ()
                {
                    Plot.InvalidatePlot(true);
                    // Update progress loop:
                    ResizeProgressLoop();
                });
            }

            // Flight Route Generated handle:
            HandleCreated += OnFlightRouteGenerated;

            // Wire up event handlers:
            BTN_PlotZoomIn.Click += (sender, e) => ZoomPlot(+50);
            BTN_PlotZoomOut.Click += (sender, e) => ZoomPlot(-50);
            BTN_FitPlotReset.Click += (sender, e) => ZoomReset();
        }

        /// <summary>
        /// Switches button images and plot colours when switched to different color scheme.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainView_ColorModeSwitched(object sender, EventArgs e)
        {
            if (!MainView.isDayMode)
            {
                BTN_PlotZoomIn.Image = torsaFen.Properties.Resources.zoom_in_b;
                BTN_PlotZoomOut.Image = torsaFen.Properties.Resources.zoom_out_b;
                BTN_FitPlotReset.Image = torsaFen.Properties.Resources.zoom_reset_b;
                ToggleColors(OxyColor.FromRgb(50, 50, 50));
            }
            else
            {
                BTN_PlotZoomIn.Image = torsaFen.Properties.Resources.zoom_in;
                BTN_PlotZoomOut.Image = torsaFen.Properties.Resources.zoom_out;
                BTN_FitPlotReset.Image = torsaFen.Properties.Resources.zoom_reset;
                ToggleColors(OxyColor.FromRgb(180, 180, 180));
            }
        }

        /// <summary>
        /// Zoom in or out of plot area.
        /// </summary>
        private void ZoomPlot(int zoomDelta = 50)
        {
            int wheelSpeed = 1;

            OxyMouseWheelEventArgs OME = new OxyMouseWheelEventArgs
            {
                Delta = zoomDelta,
                Position = new ScreenPoint(ElevationPlotOxy.Width / 2, ElevationPlotOxy.Height / 2)
            };

            var step = new ZoomStepManipulator(ElevationPlotOxy)
            {
                Step = (OME.Delta * 0.001 * wheelSpeed),
                FineControl = OME.IsControlDown
            };

            step.Started(OME);
        }

        /// <summary>
        /// Reset zoom level and/or show full plot area.
        /// </summary>
        private void ZoomReset()
        {
            // Do this to get the plot to overwrite current values unless zoomed manually
            if (Plot.PlotType == PlotType.Cartesian)
            {
                Plot.PlotType = PlotType.XY;
            }
            else { Plot.PlotType = PlotType.Cartesian; }

            var SenderPlot = ElevationPlotOxy;
            SenderPlot.ActualModel.ResetAllAxes();  // reset to fit all datapoins to plot view area
            SenderPlot.InvalidatePlot(false);
        }

        private async void OnFlightRouteGenerated(object sender, EventArgs e)
        {
            if (IsHandleCreated)
            {
                // Update plot async
                Task t = new Task(() => UpdatePlotAsync());
                // Check whether a previous update is still running, giving up after a few tries.
                while (plotIsUpdating) { if (lockCounter++ > 10) plotIsUpdating = false; await Task.Delay(1000); }
                lockCounter = 0;
                t.Start();
            }
        }

        /// <summary>
        /// Updates plot asynchronously.<br/>
        /// Mission stack is being used in background thread.
        /// </summary>
        private void UpdatePlotAsync()
        {
            plotIsUpdating = true;

            // Update progress loop:
            this.BeginInvoke((MethodInvoker)delegate ()
            {
                ProgressLoop.Visible = true;
            });

            List<Locationwp> mission = MainView.Mission.GeneratePlainMission();

            // Waypoints:
            UpdatePlot(mission);
            UpdatePlotAxisScale();

            // Disable progress loop:
            this.BeginInvoke((MethodInvoker)delegate ()
            {
                ProgressLoop.Visible = false;
            });

            plotIsUpdating = false;
        }

        /// <summary>
        /// Get Altitude of the waypoint with reference to the launch location.
        /// </summary>
        /// <param name="waypoint">Waypoint data of interest.</param>
        /// <returns>Waypoint altitude (AMSL), or -1 for any other waypoint frame.</returns>
        public double GetWaypointAbsoluteAltitude(Locationwp waypoint)
        {
            switch (waypoint.frame)
            {
                // if absolute (sea level)
                case 0:
                    return waypoint.alt;

                // if relitive to home (takeoff)
                case 3:
                    double startalt = srtm.getAltitude(MainView.Mission.HomePosition.lat, MainView.Mission.HomePosition.lng, 16).alt;
                    return startalt + waypoint.alt;
            }

            return -1;
        }

        /// <summary>
        /// Populates elevation profile plot.
        /// </summary>
        /// <param name="wps">Waypoint Locations.</param>
        /// <returns>Always 0.</returns>
        private int UpdatePlot(List<Locationwp> wps)
        {
            // Clear plot and collect new data locally:
            lock (Plot.SyncRoot)
            {
                areaSeriesWP.Points.Clear();
                areaSeriesSRTM.Points.Clear();
                Plot.Annotations.Clear();
            }
            Plot.InvalidatePlot(true);
            List<DataPoint> wpPoints = new List<DataPoint>();
            List<DataPoint> srtmPoints = new List<DataPoint>();
            List<TextAnnotation> annotations = new List<TextAnnotation>();

            PointLatLngAlt prevLoc;
            float totalDistFromLaunch = 0;

            // Counter for zero distance points. When wp is on top of each other (marked or over taking due to processing delays when drone is landing).
            int zeroDistanceWPCounter = 0;

            for (int i = 0; i < wps.Count; i++)
            {
                // Only display target waypoints with latitude and longitude values:
                if (!(isNavigationCommand(wps[i])))
                    continue;

                // Add data points from WP data:
                if (wpPoints.Count > 0)
                {
                    // Fill in gap between navigational WPs - e.g. jumping vertical climb part:
                    PointLatLngAlt currentLoc = wps[i].toLatLonAlt();

                    // Calculate distance from previous location:
                    // roll back to the previous navigational waypoint in case the base is not a navigational type waypoint
                    int offset = 1;
                    Locationwp prevWP = wps[i - offset];
                    while (!isNavigationCommand(prevWP))
                    {
                        if (i - offset < 0)
                        {
                            break;
                        }
                        prevWP = wps[i - offset];
                        offset++;
                    }

                    prevLoc = prevWP.toLatLonAlt();

                    // Get distance between two locations:
                    int nBreaks = (int)(prevLoc.GetDistance(currentLoc) / 50.0);

                    if (nBreaks == 0)
                    {
                        nBreaks = 1;
                    }

                    // calc delta between slope
                    float latdif = (float)(currentLoc.Lat - prevLoc.Lat) / nBreaks;
                    float lngdif = (float)(currentLoc.Lng - prevLoc.Lng) / nBreaks;

                    // fill in gap area by 50m chunks
                    for (int p = 0; p < nBreaks; p++)
                    {
                        // points between waypoints
                        srtm.altresponce alt = srtm.getAltitude(prevLoc.Lat + (p * latdif), prevLoc.Lng + (p * lngdif), 16);

                        if (alt != srtm.altresponce.Ocean && alt != srtm.altresponce.Invalid)
                            srtmPoints.Add(new DataPoint(totalDistFromLaunch + (p * 50), alt.alt));
                        else
                            srtmPoints.Add(new DataPoint(totalDistFromLaunch + (p * 50), 0));
                    }

                    // add the distance for this segment/wp for the next point marker
                    totalDistFromLaunch += (float)prevLoc.GetDistance(currentLoc);

                    // Fall back to the last plotted distance if the distance is NaN:
                    if (float.IsNaN(totalDistFromLaunch))
                    {
                        if (wpPoints.Count > 0)
                            totalDistFromLaunch = (float)(wpPoints[wpPoints.Count - 1].X + 1);
                        else
                            totalDistFromLaunch = 0;
                    }

                    // Plot waypoint data:
                    double prevWPAlt = GetWaypointAbsoluteAltitude(wps[i]);
                    wpPoints.Add(new DataPoint(totalDistFromLaunch, prevWPAlt));

                    // Plot terrain cross section data:

                    // add the next wp/seg alt
                    srtm.altresponce wpalt = srtm.getAltitude(wps[i].lat, wps[i].lng, 16);
                    if (wpalt != srtm.altresponce.Ocean && wpalt != srtm.altresponce.Invalid)
                        srtmPoints.Add(new DataPoint(totalDistFromLaunch, wpalt.alt));
                    else
                        srtmPoints.Add(new DataPoint(totalDistFromLaunch, 0));

                    if (prevLoc.Lat == currentLoc.Lat && prevLoc.Lng == currentLoc.Lng)
                    {
                        zeroDistanceWPCounter++;
                    }
                    else
                    {
                        zeroDistanceWPCounter = 0;
                    }
                }
                else
                {
                    // Plot waypoint data:
                    double prevWPAlt = GetWaypointAbsoluteAltitude(wps[i]);

                    // Use absolute altitude (mean sea level = 0):
                    wpPoints.Add(new DataPoint(0, prevWPAlt));

                    // Plot terrain cross section data:

                    // add the next wp/seg alt
                    srtm.altresponce wpalt = srtm.getAltitude(wps[i].lat, wps[i].lng, 16);
                    if (wpalt != srtm.altresponce.Ocean && wpalt != srtm.altresponce.Invalid)
                        srtmPoints.Add(new DataPoint(0, wpalt.alt));
                    else
                        srtmPoints.Add(new DataPoint(0, 0));
                }

                // Add text annotations:
                string tag = "";

                // Convert the tag to a string:
                if (wps[i].Tag != null && wps[i].Tag.GetType() == typeof(string))
                {
                    tag = (string)wps[i].Tag;
                }

                // Add text annotations to plot:
                annotations.Add(new TextAnnotation
                {
                    TextPosition = new DataPoint(totalDistFromLaunch, GetWaypointAbsoluteAltitude(wps[i])),
                    Text = (i + 1).ToString() + tag,
                    TextColor = OxyColors.Gray,
                    Stroke = OxyColors.Transparent,
                    Offset = new ScreenVector(0, -5 - (zeroDistanceWPCounter * 15))
                });
            }

            // Swap in the new data while the plot is not being rendered:
            lock (Plot.SyncRoot)
            {
                areaSeriesWP.Points.Clear();
                areaSeriesSRTM.Points.Clear();
                Plot.Annotations.Clear();
                areaSeriesWP.Points.AddRange(wpPoints);
                areaSeriesSRTM.Points.AddRange(srtmPoints);
                foreach (TextAnnotation annotation in annotations)
                    Plot.Annotations.Add(annotation);
            }

            // Re-draw plot:
            this.BeginInvoke((MethodInvoker)delegate ()
            {
                Plot.InvalidatePlot(true);
            });

            return 0;
        }

        /// <summary>
        /// Delete all plot points.
        /// </summary>
        private void CleanPlot()
        {
            try
            {
                this.BeginInvoke((MethodInvoker)delegate ()
                {
                    areaSeriesWP.Points.Clear();
                    areaSeriesSRTM.Points.Clear();
                    Plot.Annotations.Clear();
                    Plot.InvalidatePlot(true);
                });
            }
            catch (Exception ex)
            {
                MainView.log.Error("DockElevationPlot: CleanPlot.", ex);
            }
        }

        /// <summary>
        /// Resets axis according to plotted series.
        /// </summary>
        private void UpdatePlotAxisScale()
        {
            try
            {
                if (IsHandleCreated)
                    this.BeginInvoke((MethodInvoker)delegate ()
                    {

                        double yMin = 0;
                        double yMax = 0;

                        if (areaSeriesWP.Points.Count > 0) yMax = areaSeriesWP.Points[0].Y;
                        if (areaSeriesSRTM.Points.Count > 0) yMin = areaSeriesSRTM.Points[0].Y;

                        areaSeriesWP.Points.ForEach(pt =>
                        {
                            if (pt.Y > yMax) yMax = pt.Y;
                        });
                        areaSeriesSRTM.Points.ForEach(pt =>
                        {
                            if (pt.Y < yMin) yMin = pt.Y;
                        });

                        var SenderPlot = ElevationPlotOxy;
                        SenderPlot.ActualModel.ResetAllAxes();  // reset to fit all datapoins to plot view area
                        SenderPlot.InvalidatePlot(false);
                    });
            }
            catch (Exception ex)
            {
                MainView.log.Error("DockElevationPlot: Update plot axis scale.", ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ElevationPlotOxy = new OxyPlot.WindowsForms.PlotView();
            panel1 = new Panel();
            BTN_FitPlotReset = new Button();
            panelSplitter2 = new Panel();
            BTN_PlotZoomOut = new Button();
            panelSplitter1 = new Panel();
            BTN_PlotZoomIn = new Button();
            ProgressLoop = new PictureBox();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ProgressLoop).BeginInit();
            SuspendLayout();
            // 
            // ElevationPlotOxy
            // 
            ElevationPlotOxy.Dock = DockStyle.Fill;
            ElevationPlotOxy.Location = new Point(0, 25);
            ElevationPlotOxy.Name = "ElevationPlotOxy";
            ElevationPlotOxy.PanCursor = Cursors.Hand;
            ElevationPlotOxy.Size = new Size(624, 157);
            ElevationPlotOxy.TabIndex = 1;
            ElevationPlotOxy.Text = "plotView1";
            ElevationPlotOxy.ZoomHorizontalCursor = Cursors.SizeWE;
            ElevationPlotOxy.ZoomRectangleCursor = Cursors.SizeNWSE;
            ElevationPlotOxy.ZoomVerticalCursor = Cursors.SizeNS;
            // 
            // panel1
            // 
            panel1.Controls.Add(BTN_FitPlotReset);
            panel1.Controls.Add(panelSplitter2);
            panel1.Controls.Add(BTN_PlotZoomOut);
            panel1.Controls.Add(panelSplitter1);
            panel1.Controls.Add(BTN_PlotZoomIn);
            panel1.Dock = DockStyle.Right;
            panel1.Location = new Point(624, 25);
            panel1.Name = "panel1";
            panel1.Padding = new Padding(2);
            panel1.Size = new Size(30, 157);
            panel1.TabIndex = 5;
            //
            // BTN_FitPlotReset
            // 
            BTN_FitPlotReset.Cursor = Cursors.Hand;
            BTN_FitPlotReset.Dock = DockStyle.Top;
            BTN_FitPlotReset.FlatAppearance.BorderColor = Color.DimGray;
            BTN_FitPlotReset.FlatAppearance.BorderSize = 0;
            BTN_FitPlotReset.FlatStyle = FlatStyle.Flat;
            BTN_FitPlotReset.Image = Resources.zoom_reset;
            BTN_FitPlotReset.Location = new Point(2, 74);
            BTN_FitPlotReset.Name = "BTN_FitPlotReset";
            BTN_FitPlotReset.Size = new Size(26, 26);
            BTN_FitPlotReset.TabIndex = 2;
            BTN_FitPlotReset.UseVisualStyleBackColor = true;
            // 
            // panelSplitter2
            // 
            panelSplitter2.Dock = DockStyle.Top;
            panelSplitter2.Location = new Point(2, 64);
            panelSplitter2.Name = "panelSplitter2";
            panelSplitter2.Size = new Size(26, 10);
            panelSplitter2.TabIndex = 4;
            // 
            // BTN_PlotZoomOut
            //
            BTN_PlotZoomOut.Cursor = Cursors.Hand;
            BTN_PlotZoomOut.Dock = DockStyle.Top;
            BTN_PlotZoomOut.FlatAppearance.BorderColor = Color.DimGray;
            BTN_PlotZoomOut.FlatAppearance.BorderSize = 0;
            BTN_PlotZoomOut.FlatStyle = FlatStyle.Flat;
            BTN_PlotZoomOut.Image = Resources.zoom_out;
            BTN_PlotZoomOut.Location = new Point(2, 38);
            BTN_PlotZoomOut.Name = "BTN_PlotZoomOut";
            BTN_PlotZoomOut.Size = new Size(26, 26);
            BTN_PlotZoomOut.TabIndex = 1;
            BTN_PlotZoomOut.UseVisualStyleBackColor = true;
            // 
            // panelSplitter1
            // 
            panelSplitter1.Dock = DockStyle.Top;
            panelSplitter1.Location = new Point(2, 28);
            panelSplitter1.Name = "panelSplitter1";
            panelSplitter1.Size = new Size(26, 10);
            panelSplitter1.TabIndex = 3;
            // 
            // BTN_PlotZoomIn
            //
            BTN_PlotZoomIn.Cursor = Cursors.Hand;
            BTN_PlotZoomIn.Dock = DockStyle.Top;
            BTN_PlotZoomIn.FlatAppearance.BorderColor = Color.DimGray;
            BTN_PlotZoomIn.FlatAppearance.BorderSize = 0;
            BTN_PlotZoomIn.FlatStyle = FlatStyle.Flat;
            BTN_PlotZoomIn.Image = Resources.zoom_in;
            BTN_PlotZoomIn.Location = new Point(2, 2);
            BTN_PlotZoomIn.Name = "BTN_PlotZoomIn";
            BTN_PlotZoomIn.Size = new Size(26, 26);
            BTN_PlotZoomIn.TabIndex = 0;
            BTN_PlotZoomIn.UseVisualStyleBackColor = true;
            // 
            // ProgressLoop
            //
            ProgressLoop.BackgroundImageLayout = ImageLayout.Stretch;
            ProgressLoop.Image = Resources.idle_circle;
            ProgressLoop.Location = new Point(279, 76);
            ProgressLoop.Name = "ProgressLoop";
            ProgressLoop.Size = new Size(45, 45);
            ProgressLoop.SizeMode = PictureBoxSizeMode.StretchImage;
            ProgressLoop.TabIndex = 4;
            ProgressLoop.TabStop = false;
            ProgressLoop.Visible = false;
            // 
            // DockElevationPlot
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(ProgressLoop);
            Controls.Add(ElevationPlotOxy);
            Controls.Add(panel1);
            DefaultDockArea = DarkUI.Docking.DarkDockArea.Bottom;
            DockText = L.GetResourceValue("Elevation Profile");
            Name = "DockElevationPlot";
            SerializationKey = "DockElevationPlot";
            Size = new Size(654, 182);
            panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)ProgressLoop).EndInit();
            ResumeLayout(false);
        }
    }
}
