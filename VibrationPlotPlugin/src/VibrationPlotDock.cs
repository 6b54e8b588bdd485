/*
 * Shows a live chart of the X, Y and Z vibration values arriving over the MAVLink connection. The
 * constructor builds an OxyPlot model with two fixed axes, a legend and three line series. It then
 * hooks connection, disconnection and colour-mode events, and starts listening at once if a link
 * is already up. Each matching packet is handled on the UI thread: it appends one point per axis
 * at a shared x counter, trims every series to the newest samples and redraws when visible.
 * Disposal detaches these handlers again.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using torsaFen;
using Localization;
using MavLinkNet;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Legends;
using OxyPlot.Series;
using OxyPlot.WindowsForms;

namespace VibrationPlotPlugin
{
    public partial class VibrationPlotDock : DarkUI.Docking.DarkToolWindow
    {
        private OxyPlot.WindowsForms.PlotView LivePlotOxy;
        private OxyPlot.Series.AreaSeries vibrationX;
        private OxyPlot.Series.AreaSeries vibrationY;
        private OxyPlot.Series.AreaSeries vibrationZ;
        private OxyPlot.PlotModel Plot;
        /// <summary>
        /// Each series keeps at most this many points, dropping the oldest from the front, so the
        /// chart shows a sliding window of the latest samples.
        /// </summary>
        private const int VALUES_LIMIT = 100;
        /// <summary>
        /// Packets that arrive before the window has a parent control are ignored.
        /// </summary>
        bool IsOnDock { get { return (this.Parent == null) ? false : true; } }

        LanguageProvider L = new LanguageProvider(typeof(VibrationPlotDock));

        /// <summary>
        /// Shared x coordinate for all three series. It rises by one per sample, so the x axis
        /// counts samples rather than time.
        /// </summary>
        int ticker = 0;

        public VibrationPlotDock()
        {
            InitializeComponent();

            Plot = new PlotModel();
            // Zoom and pan are off on both axes, so the user cannot move the view away from the
            // incoming samples.
            Plot.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, IsZoomEnabled = false, IsPanEnabled = false }); // x Axes
            Plot.Axes.Add(new LinearAxis { Position = AxisPosition.Left, IsZoomEnabled = false, IsPanEnabled = false }); // y Axes
            Plot.Legends.Add(new OxyPlot.Legends.Legend { LegendTitle = "", LegendPosition = LegendPosition.LeftTop, LegendTextColor = OxyColors.Gray });

            // With Fill and Color2 transparent, only the stroke through the data points is
            // visible, drawn in the series colour.
            vibrationX = new AreaSeries
            {
                StrokeThickness = 2,
                LineStyle = LineStyle.Solid,
                Color = OxyColors.Green,
                Color2 = OxyColors.Transparent,
                Fill = OxyColors.Transparent,
                DataFieldX2 = "X",
                Title = L.GetResourceValue("Vibration X"),
                MarkerType = MarkerType.Circle,
            };
            // The tracker label shows the hovered point's value with one decimal, after the
            // localized axis name.
            vibrationX.TrackerFormatString = L.GetResourceValue("Vibration X") + ": {4:0.0}";
            Plot.Series.Add(vibrationX);

            vibrationY = new AreaSeries
            {
                StrokeThickness = 2,
                LineStyle = LineStyle.Solid,
                Color = OxyColors.Orange,
                Color2 = OxyColors.Transparent,
                Fill = OxyColors.Transparent,
                DataFieldX2 = "X",
                Title = L.GetResourceValue("Vibration Y"),
                MarkerType = MarkerType.Circle,
            };
            vibrationY.TrackerFormatString = L.GetResourceValue("Vibration Y") + ": {4:0.0}";
            Plot.Series.Add(vibrationY);

            vibrationZ = new AreaSeries
            {
                StrokeThickness = 2,
                LineStyle = LineStyle.Solid,
                Color = OxyColors.Red,
                Color2 = OxyColors.Transparent,
                Fill = OxyColors.Transparent,
                DataFieldX2 = "X",
                Title = L.GetResourceValue("Vibration Z"),
                MarkerType = MarkerType.Circle,
            };
            vibrationZ.TrackerFormatString = L.GetResourceValue("Vibration Z") + ": {4:0.0}";
            Plot.Series.Add(vibrationZ);

            LivePlotOxy.Model = Plot;

            // This is the same light gray that the colour-mode handler applies when isDayMode is
            // true.
            ToggleColors(OxyColor.FromRgb(180, 180, 180));
            HookEvents();

            //Invoke OnConnect if torsaFen is already connected to Drone
            if (torsaFen.MainView.MavConnection != null && torsaFen.MainView.GetInstance().IsConnected) {
                OnConnectEventHandle();
            }
        }

        private void ToggleColors(OxyColor color)
        {
            this.Plot.TextColor = color;
            this.Plot.PlotAreaBorderColor = color;

            // The constructor always adds one legend and two axes, so these lookups find them. The
            // count checks keep the axis indices in range.
            this.Plot.Legends.First().LegendTextColor = color;
            if (this.Plot.Axes.Count > 0) this.Plot.Axes[0].TicklineColor = color;
            if (this.Plot.Axes.Count > 1) this.Plot.Axes[1].TicklineColor = color;
        }

        private void HookEvents()
        {
            MainView.Connected += MainView_Connected;
            MainView.Disconnected += MainView_Disconnected;
            torsaFen.MainView.ColorModeSwitched += MainView_ColorModeSwitched;
            this.Disposed += VibrationPlotDock_Disposed;
        }

        private void MainView_Connected(object sender, EventArgs e)
        {
            OnConnectEventHandle();
        }

        private void MainView_Disconnected(object sender, EventArgs e)
        {
            OnDisconnectEventHandle();
        }

        /// <summary>
        /// Removes the handlers from the static MainView events and from the packet stream, so the
        /// disposed window is no longer called.
        /// </summary>
        private void VibrationPlotDock_Disposed(object sender, EventArgs e)
        {
            MainView.Connected -= MainView_Connected;
            MainView.Disconnected -= MainView_Disconnected;
            torsaFen.MainView.ColorModeSwitched -= MainView_ColorModeSwitched;
            OnDisconnectEventHandle();
        }

        private void MainView_ColorModeSwitched(object sender, EventArgs e)
        {
            
            // Night mode switches to a dark gray (50,50,50), and day mode restores the light gray
            // (180,180,180).
            if (!torsaFen.MainView.isDayMode)
            {
                this.ToggleColors(OxyColor.FromRgb(50, 50, 50));
            }
            else
            {
                this.ToggleColors(OxyColor.FromRgb(180, 180, 180));
            }
        }

        private void OnConnectEventHandle()
        {
            // MavConnection can be null when there is no link, so the subscription is skipped in
            // that case.
            if (torsaFen.MainView.MavConnection != null)
                torsaFen.MainView.MavConnection.OnPacketReceived += MAV_OnPacketReceived;
        }

        private void OnDisconnectEventHandle()
        {
            if (torsaFen.MainView.MavConnection != null)
                torsaFen.MainView.MavConnection.OnPacketReceived -= MAV_OnPacketReceived;
        }

        private void MAV_OnPacketReceived(object sender, MavLinkNet.MavLinkPacketBase e)
        {
            // Invoke needs a window that is placed in a parent, so packets are dropped until then.
            if(!IsOnDock)
                return;

            // Invoke runs the update on the window's UI thread and blocks the caller until it
            // finishes. This keeps changes to the point lists on the thread that renders them.
            this.Invoke(new MethodInvoker(delegate {
                UasMessage m = e.Message;
                
                if (m.MessageId == 241)
                {
                    var vib = m as UasVibration;
                    
                    // All three points share the current ticker, and only the Z add increments it.
                    // For example, a sample at ticker 7 is plotted at x=7 on every series, and
                    // ticker then becomes 8.
                    vibrationX.Points.Add(new DataPoint(ticker, vib.VibrationX));
                    vibrationY.Points.Add(new DataPoint(ticker, vib.VibrationY));
                    vibrationZ.Points.Add(new DataPoint(ticker++, vib.VibrationZ));

                    // After the 101st sample a series holds 101 points, so RemoveRange(0, 1) drops
                    // the oldest and keeps the last 100.
                    if (vibrationX.Points.Count > VALUES_LIMIT) vibrationX.Points.RemoveRange(0, vibrationX.Points.Count - VALUES_LIMIT);
                    if (vibrationY.Points.Count > VALUES_LIMIT) vibrationY.Points.RemoveRange(0, vibrationY.Points.Count - VALUES_LIMIT);
                    if (vibrationZ.Points.Count > VALUES_LIMIT) vibrationZ.Points.RemoveRange(0, vibrationZ.Points.Count - VALUES_LIMIT);

                    // Passing true makes the plot re-read the series data. While the window is
                    // hidden, points are still added and trimmed but not redrawn.
                    if (this.Visible) LivePlotOxy.InvalidatePlot(true);
                }
            }));
        }
    }
}
