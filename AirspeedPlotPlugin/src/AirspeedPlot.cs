/*
 * Adds a dockable window that plots airspeed, groundspeed and windspeed against elapsed seconds
 * while a vehicle connection is live. Run creates the dock, whose constructor builds an OxyPlot
 * model with two left/bottom axes, a keyed right axis for wind and three unfilled area series. A
 * one-second WinForms timer reads the connection's current state on each tick, converts values to
 * display units, appends one point per series, trims each to the newest 120 and redraws when
 * visible. The doResetPlot flag is shared by Load, the disconnected branch and the tick itself, so
 * the history and time origin restart after each reconnection. A colour-mode event recolours the
 * text, border, legend and lower/left tick lines.
 */
using Plugins;
using torsaFen;
using Localization;
using System;
using System.Linq;
using System.Windows.Forms;
using DarkUI.Docking;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Legends;
using OxyPlot.Series;

namespace AirspeedPlotPlugin
{
    public class AirspeedPlot : Plugins.IPlugin
    {
        #region properties

        public DarkToolWindow pluginUI { get; set; }

        public string Name => "Airspeed Plot";

        public string MenuPath => "View/Airspeed Plot";

        public string gcsVersion => "1.8.11.0"; // gcs version this plugin was build with

        public bool isWidget => true;

        public bool isLicenseValidated { get; set; }

        #endregion

        #region methods

        public void Run()
        {
            // The initializer runs after the constructor, so this key replaces the "DockSpeedPlot"
            // key set in InitializeComponent.
            pluginUI = new AirspeedPlotDock
            {
                SerializationKey = "AirspeedPlotPlugin"
            };
        }

        public void RunOnClose()
        {
        }

        public void RunOnStart()
        {
        }

        #endregion

    }

    public class AirspeedPlotDock : DarkToolWindow
    {
        #region private variables

        private AreaSeries Airspeed;
        private AreaSeries Groundspeed;
        private AreaSeries Windspeed;

        private PlotModel Plot;

        // number of values before start removing the oldest values from the plot
        private const int PLOT_VALUES_LIMIT = 120;

        private System.Windows.Forms.Timer timer1;
        private System.ComponentModel.IContainer components;
        private OxyPlot.WindowsForms.PlotView speedPlotOxy;

        /// <summary>
        /// Ticks are ignored while the window has no parent container.
        /// </summary>
        private bool IsOnDock => Parent != null;

        #endregion

        #region constructors

        public AirspeedPlotDock()
        {
            InitializeComponent();
        
            Plot = new PlotModel();
            Plot.Axes.Add(new LinearAxis { Position = AxisPosition.Left, IsZoomEnabled = false, IsPanEnabled = false });
            Plot.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, IsZoomEnabled = false, IsPanEnabled = false });
            // Windspeed is plotted against this separate scale, linked by the key "Windspeed", so
            // renaming either the key or the series' YAxisKey detaches it.
            Plot.Axes.Add(new LinearAxis
            {
                Position = AxisPosition.Right,
                IsZoomEnabled = false,
                IsPanEnabled = false,
                Key = "Windspeed",
                Title = "Windspeed"
            });

            Plot.Legends.Add(new Legend() { LegendTitle = "", LegendPosition = LegendPosition.BottomRight, LegendTextColor = OxyColors.Gray });

            Airspeed = new AreaSeries()
            {
                StrokeThickness = 2,
                LineStyle = LineStyle.Solid,
                Color = OxyColors.Blue,
                Color2 = OxyColors.Transparent,
                Fill = OxyColors.Transparent,
                DataFieldX2 = "X",
                Title = L.GetResourceValue("Airspeed") + " (" + MainView.UnitsConverter.GetSpeedUnits + ")",
                MarkerType = MarkerType.None
            };

            Groundspeed = new AreaSeries()
            {
                StrokeThickness = 2,
                LineStyle = LineStyle.Solid,
                Color = OxyColors.SandyBrown,
                Color2 = OxyColors.Transparent,
                Fill = OxyColors.Transparent,
                DataFieldX2 = "X",
                Title = L.GetResourceValue("Groundspeed") + " (" + MainView.UnitsConverter.GetSpeedUnits + ")",
                MarkerType = MarkerType.None
            };

            Windspeed = new AreaSeries()
            {
                StrokeThickness = 2,
                LineStyle = LineStyle.Solid,
                Color = OxyColors.Red,
                Color2 = OxyColors.Transparent,
                Fill = OxyColors.Transparent,
                DataFieldX2 = "X",
                YAxisKey = "Windspeed",
                Title = L.GetResourceValue("Windspeed") + " (" + MainView.UnitsConverter.GetSpeedUnits + ")",
                MarkerType = MarkerType.None
            };

            // In the tracker format, slot {4} is the point's Y value, shown to one decimal with
            // the current speed unit.
            Airspeed.TrackerFormatString = L.GetResourceValue("Airspeed") + ": {4:0.0} " + MainView.UnitsConverter.GetSpeedUnits;
            Groundspeed.TrackerFormatString = L.GetResourceValue("Groundspeed") + ": {4:0.0} " + MainView.UnitsConverter.GetSpeedUnits;
            Windspeed.TrackerFormatString = L.GetResourceValue("Windspeed") + ": {4:0.0} " + MainView.UnitsConverter.GetSpeedUnits;

            Plot.Series.Add(Airspeed);
            Plot.Series.Add(Groundspeed);
            Plot.Series.Add(Windspeed);
            speedPlotOxy.Model = Plot;

            // init the plot timer
            timeStart = System.DateTime.Now;

            
            HookEvents();
            // Called after the legend exists because ToggleColors reads the first legend and would
            // throw on an empty list.
            ToggleColors(OxyColor.FromRgb(180, 180, 180));
        }

        #endregion

        private void ToggleColors(OxyColor color)
        {
            if (Plot != null)
            {
                Plot.TextColor = color;
                Plot.PlotAreaBorderColor = color;
                Plot.Legends.First().LegendTextColor = color;
                // Only the first two axes get the tick colour, so the wind axis on the right keeps
                // its own.
                if (Plot.Axes.Count > 0) Plot.Axes[0].TicklineColor = color;
                if (Plot.Axes.Count > 1) Plot.Axes[1].TicklineColor = color;
            }
        }

        private void HookEvents()
        {
            // events
            MainView.ColorModeSwitched += MainView_ColorModeSwitched;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaching the handler stops the event source from holding this disposed dock and
                // calling into it.
                MainView.ColorModeSwitched -= MainView_ColorModeSwitched;
                components?.Dispose();
            }
            base.Dispose(disposing);
        }
        private void MainView_ColorModeSwitched(object sender, EventArgs e)
        {
           
            // Night mode uses the darker grey (50), day mode the lighter one (180) that the
            // constructor also applies.
            if (!MainView.isDayMode)
                ToggleColors(OxyColor.FromRgb(50, 50, 50));
            else
                ToggleColors(OxyColor.FromRgb(180, 180, 180));
            
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.speedPlotOxy = new OxyPlot.WindowsForms.PlotView();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // speedPlotOxy
            // 
            this.speedPlotOxy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.speedPlotOxy.Location = new System.Drawing.Point(0, 25);
            this.speedPlotOxy.Name = "speedPlotOxy";
            this.speedPlotOxy.PanCursor = System.Windows.Forms.Cursors.Hand;
            this.speedPlotOxy.Size = new System.Drawing.Size(653, 145);
            this.speedPlotOxy.TabIndex = 0;
            this.speedPlotOxy.Text = "plotView1";
            this.speedPlotOxy.ZoomHorizontalCursor = System.Windows.Forms.Cursors.SizeWE;
            this.speedPlotOxy.ZoomRectangleCursor = System.Windows.Forms.Cursors.SizeNWSE;
            this.speedPlotOxy.ZoomVerticalCursor = System.Windows.Forms.Cursors.SizeNS;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // AirspeedPlotDock
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.speedPlotOxy);
            this.DefaultDockArea = DarkUI.Docking.DarkDockArea.Bottom;
            this.DockText = "Air- Ground speed Plot";
            this.Name = "AirspeedPlotDock";
            this.SerializationKey = "DockSpeedPlot";
            this.Size = new System.Drawing.Size(653, 170);
            this.Load += new System.EventHandler(this.AirspeedPlotDock_Load);
            this.VisibleChanged += new System.EventHandler(this.AirspeedPlotDock_VisibleChanged);
            this.ResumeLayout(false);

        }

        private LanguageProvider L = new LanguageProvider(typeof(AirspeedPlotDock));

        private DateTime timeStart = DateTime.MinValue;

        /// <summary>
        /// Starts true, so the first connected tick clears the series and moves timeStart to that
        /// moment.
        /// </summary>
        private bool doResetPlot = true;

        #region UI events

        private void AirspeedPlotDock_Load(object sender, EventArgs e)
        {
            doResetPlot = true;
        }

        private void AirspeedPlotDock_VisibleChanged(object sender, EventArgs e)
        {

        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // exit if not on display
            if (!IsOnDock)
                return;

            // exit if not created
            if (!IsHandleCreated)
                return;

            if (MainView.MavConnection != null && MainView.MavConnection.IsConnected)
            {
                try
                {
                    // The cast truncates, so 3.9 seconds still plots and only 4 or more skips the
                    // tick; an exception while reading the value is ignored and plotting goes on.
                    if ((int)MainView.MavConnection.CurrentState.telemetryLostSeconds > 3)
                    {
                        return;
                    }
                }
                catch
                {
                }

                if (doResetPlot)
                {
                    doResetPlot = false;
                    Airspeed.Points.Clear();
                    Groundspeed.Points.Clear();
                    Windspeed.Points.Clear();

                    timeStart = System.DateTime.Now;
                }

                // X values are whole seconds since the last reset, so two ticks in the same second
                // would share an X.
                int span = (int)(DateTime.Now - timeStart).TotalSeconds;
                // A sample where all three speeds are zero is skipped entirely, leaving a gap
                // along the X axis rather than a zero point.
                if ((MainView.MavConnection.CurrentState.VehicleAirSpeed != 0 ||
                     MainView.MavConnection.CurrentState.VehicleGroundSpeed != 0 ||
                     MainView.MavConnection.CurrentState.WindSpeed != 0))
                {
                    double airspeed = MainView.MavConnection.CurrentState.VehicleAirSpeed;
                    try
                    {
                        // The ASL altitude value zero is the case that skips the density
                        // correction and plots the raw airspeed.
                        if (MainView.MavConnection.CurrentState.VehicleAltitudeASL != 0)
                        {
                            double critspeed = MainView.MavConnection.CurrentState.VehicleAirSpeed;
                            var rho = Utilities.ISA.barometricDensity(MainView.MavConnection.CurrentState
                                .VehicleAltitudeASL);
                            // The speed is divided by the square root of density over 1.225; with
                            // rho 0.9048 the ratio is 0.7386, its root 0.8594, so 20 becomes about
                            // 23.27. A non-positive rho or any exception keeps the raw value.
                            if (rho > 0)
                                airspeed = (critspeed / Math.Sqrt(rho / 1.225));
                        }
                    }
                    catch
                    {
                    }

                    Airspeed.Points.Add(new DataPoint(span,  MainView.UnitsConverter.SpeedToDisplayUnits(airspeed)));
                    Groundspeed.Points.Add(new DataPoint(span,  MainView.UnitsConverter.SpeedToDisplayUnits(MainView.MavConnection.CurrentState.VehicleGroundSpeed)));
                    Windspeed.Points.Add(new DataPoint(span,  MainView.UnitsConverter.SpeedToDisplayUnits(MainView.MavConnection.CurrentState.WindSpeed)));

                    // remove old points after plot limit
                    if (Airspeed.Points.Count > PLOT_VALUES_LIMIT)
                    {
                        // The three series always gain a point together, so their counts stay
                        // equal and each check removes the oldest point once they pass 120.
                        Airspeed.Points.RemoveAt(0);
                    }

                    if (Groundspeed.Points.Count > PLOT_VALUES_LIMIT)
                    {
                        Groundspeed.Points.RemoveAt(0);
                    }

                    if (Windspeed.Points.Count > PLOT_VALUES_LIMIT)
                    {
                        Windspeed.Points.RemoveAt(0);
                    }

                    // The wind series is left out because it uses the right axis; the lower of the
                    // airspeed and groundspeed minima is scaled by 0.95, so a minimum of 10 sets
                    // the bottom to 9.5.
                    Plot.DefaultYAxis.Minimum = Math.Min(Airspeed.Points.Select(y => y.Y).Min(),
                                                    Groundspeed.Points.Select(y => y.Y).Min()) *
                                                0.95; // arspd_min

                    // update the plot if it is visible
                    if (Visible)
                        Plot.InvalidatePlot(true);
                }
            }
            else
            {
                // While no connection is live, nothing is plotted and the next connected tick
                // starts a fresh history.
                doResetPlot = true;
            }
        }

        #endregion
    }

}
