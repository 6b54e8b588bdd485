// Stand-in for the GMap.NET library: the map control. It projects lat/lng to control pixels with
// the Web-Mercator projection, draws a plain background where tiles would be (it fetches none),
// then the polygons, routes and markers of its overlays, a warning box and a wind indicator. The
// mouse wheel zooms about the mouse, DragButton pans, and hit tests on the markers' LocalArea
// raise the marker events.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GMap.NET.MapProviders;

namespace GMap.NET.WindowsForms
{
    public delegate void MarkerEnter(GMapMarker item);
    public delegate void MarkerLeave(GMapMarker item);
    public delegate void MarkerClick(GMapMarker item, MouseEventArgs e);

    public enum HelperLineOptions
    {
        DontShow
    }

    public enum ScaleModes
    {
        Fractional
    }

    public class GMapControl : UserControl
    {
        PointLatLng position;
        double zoom;
        double centerX, centerY;    // global pixel of Position at the current zoom
        int minZoom = 0, maxZoom = 24;
        GMapProvider mapProvider = EmptyProvider.Instance;
        bool showWarningOverlay;
        readonly List<KeyValuePair<string, Color>> warnings = new List<KeyValuePair<string, Color>>();
        float windDirection, windSpeed;
        bool windKnown;
        GMapMarker markerUnderMouse;
        bool dragging;
        Point dragStart;
        double dragCenterX, dragCenterY;

        public event MarkerEnter OnMarkerEnter;
        public event MarkerLeave OnMarkerLeave;
        public event MarkerClick OnMarkerClick;

        public GMapControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Overlays = new GMapCollection<GMapOverlay>(AttachOverlay, RequestRepaint);
            EmptyTileColor = Color.Gray;
            CanDragMap = true;
            // the left button is the program's (it pans and moves markers itself), the right one
            // opens the context menu
            DragButton = MouseButtons.Middle;
            MarkersEnabled = RoutesEnabled = PolygonsEnabled = true;
            MouseWheelZoomEnabled = true;
            Position = new PointLatLng(0, 0);
        }

        #region Settings without behaviour here (tiles, caching and helper drawing are not done)
        public float Bearing { get; set; }
        public bool GrayScaleMode { get; set; }
        public bool NegativeMode { get; set; }
        public HelperLineOptions HelperLineOption { get; set; }
        public ScaleModes ScaleMode { get; set; }
        public int LevelsKeepInMemory { get; set; }
        public int RetryLoadTile { get; set; }
        public bool ShowTileGridLines { get; set; }
        public Color SelectedAreaFillColor { get; set; }
        public bool MapScaleInfoEnabled { get; set; }
        public bool ForceDoubleBuffer { get; set; }
        public string CacheLocation { get; set; }
        public MouseWheelZoomType MouseWheelZoomType { get; set; }
        #endregion

        /// <summary>Colour of the world's area, where tiles would be drawn.</summary>
        public Color EmptyTileColor { get; set; }
        public bool CanDragMap { get; set; }
        public MouseButtons DragButton { get; set; }
        public bool MarkersEnabled { get; set; }
        public bool RoutesEnabled { get; set; }
        public bool PolygonsEnabled { get; set; }
        public bool MouseWheelZoomEnabled { get; set; }
        public bool DisableFocusOnMouseEnter { get; set; }
        /// <summary>While true, changes to overlays and markers do not repaint the control by themselves.</summary>
        public bool HoldInvalidation { get; set; }
        /// <summary>Set whenever the zoom changes; the program clears it.</summary>
        public bool IsZoomChanged { get; set; }

        public GMapCollection<GMapOverlay> Overlays { get; private set; }

        public GMapProvider MapProvider
        {
            get { return mapProvider; }
            set
            {
                mapProvider = value ?? EmptyProvider.Instance;
                Invalidate();
            }
        }

        /// <summary>The point at the centre of the control.</summary>
        public PointLatLng Position
        {
            get { return position; }
            set
            {
                position = value;
                MercatorProjection.ToPixel(value, zoom, out centerX, out centerY);
                ViewChanged();
            }
        }

        public int MinZoom
        {
            get { return minZoom; }
            set { minZoom = value; }
        }

        public int MaxZoom
        {
            get { return maxZoom; }
            set { maxZoom = value; }
        }

        public double Zoom
        {
            get { return zoom; }
            set
            {
                double z = Math.Max(minZoom, Math.Min(maxZoom, value));
                if (z == zoom)
                    return;
                zoom = z;
                IsZoomChanged = true;
                MercatorProjection.ToPixel(position, zoom, out centerX, out centerY);
                ViewChanged();
            }
        }

        /// <summary>Pixel of the control (from its top-left corner) showing the point.</summary>
        public GPoint FromLatLngToLocal(PointLatLng point)
        {
            double x, y;
            MercatorProjection.ToPixel(point, zoom, out x, out y);
            return new GPoint((long)Math.Round(x - centerX + Width / 2.0), (long)Math.Round(y - centerY + Height / 2.0));
        }

        public PointLatLng FromLocalToLatLng(int x, int y)
        {
            return MercatorProjection.FromPixel(centerX + x - Width / 2.0, centerY + y - Height / 2.0, zoom);
        }

        /// <summary>Nothing is cached, so this only lays out and repaints the map again.</summary>
        public void ReloadMap()
        {
            ViewChanged();
        }

        /// <summary>
        /// Centres the map on the markers of the overlay with this Id and picks the largest whole
        /// zoom that shows them all. False when the overlay has no markers.
        /// </summary>
        public bool ZoomAndCenterMarkers(string overlayId)
        {
            double minX = double.MaxValue, minY = double.MaxValue, maxX = double.MinValue, maxY = double.MinValue;
            bool any = false;
            foreach (var overlay in Overlays.Snapshot())
            {
                if (overlay.Id != overlayId)
                    continue;
                foreach (var m in overlay.Markers.Snapshot())
                {
                    double x, y;
                    MercatorProjection.ToPixel(m.Position, 0, out x, out y);
                    minX = Math.Min(minX, x); maxX = Math.Max(maxX, x);
                    minY = Math.Min(minY, y); maxY = Math.Max(maxY, y);
                    any = true;
                }
            }
            if (!any)
                return false;

            double w = maxX - minX, h = maxY - minY;
            if (w > 0 || h > 0)
            {
                int z = maxZoom;
                while (z > minZoom && (w * Math.Pow(2, z) > Width || h * Math.Pow(2, z) > Height))
                    z--;
                Zoom = z;
            }
            Position = MercatorProjection.FromPixel((minX + maxX) / 2, (minY + maxY) / 2, 0);
            return true;
        }

        #region Warnings and wind
        public bool ShowWarningOverlay
        {
            get { return showWarningOverlay; }
            set
            {
                showWarningOverlay = value;
                RequestRepaint();
            }
        }

        public int GetWarningMessagesCount
        {
            get { lock (warnings) return warnings.Count; }
        }

        public void CleanWarningMessages()
        {
            lock (warnings)
                warnings.Clear();
            RequestRepaint();
        }

        public void PushWarningMessage(string message)
        {
            PushWarningMessage(message, Color.Orange);
        }

        public void PushWarningMessage(string message, Color color)
        {
            lock (warnings)
                warnings.Add(new KeyValuePair<string, Color>(message, color));
            RequestRepaint();
        }

        public string WindSpeedUnits { get; set; }

        /// <summary>Direction the wind comes from, degrees clockwise from north.</summary>
        public float WindDirection
        {
            get { return windDirection; }
            set
            {
                windDirection = value;
                RequestRepaint();
            }
        }

        public float WindSpeedTelemetry
        {
            get { return windSpeed; }
            set
            {
                windSpeed = value;
                windKnown = true;
                RequestRepaint();
            }
        }
        #endregion

        internal void UpdateLocalPosition(GMapMarker marker)
        {
            double x, y;
            MercatorProjection.ToPixel(marker.Position, zoom, out x, out y);
            marker.LocalPosition = new Point((int)Math.Round(x - centerX) + marker.Offset.X, (int)Math.Round(y - centerY) + marker.Offset.Y);
        }

        internal void RequestRepaint()
        {
            if (HoldInvalidation || !IsHandleCreated || IsDisposed)
                return;
            if (InvokeRequired)
                BeginInvoke((MethodInvoker)Invalidate);
            else
                Invalidate();
        }

        void AttachOverlay(GMapOverlay overlay)
        {
            overlay.Control = this;
            foreach (var m in overlay.Markers.Snapshot())
            {
                m.Overlay = overlay;
                UpdateLocalPosition(m);
            }
        }

        void ViewChanged()
        {
            foreach (var overlay in Overlays.Snapshot())
                foreach (var m in overlay.Markers.Snapshot())
                    UpdateLocalPosition(m);
            if (!IsHandleCreated || IsDisposed)
                return;
            if (InvokeRequired)
                BeginInvoke((MethodInvoker)Invalidate);
            else
                Invalidate();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            ViewChanged();
        }

        #region Drawing
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            double size = MercatorProjection.WorldSize(zoom);
            var world = RectangleF.Intersect(ClientRectangle,
                new RectangleF((float)(Width / 2.0 - centerX), (float)(Height / 2.0 - centerY), (float)size, (float)size));
            if (world.Width > 0 && world.Height > 0)
                using (var brush = new SolidBrush(EmptyTileColor))
                    g.FillRectangle(brush, world);

            var overlays = Overlays.Snapshot();
            GraphicsState state = g.Save();
            g.TranslateTransform(Width / 2f, Height / 2f);
            if (PolygonsEnabled)
                foreach (var overlay in overlays)
                    foreach (var polygon in overlay.Polygons.Snapshot())
                        DrawPolygon(g, polygon);
            if (RoutesEnabled)
                foreach (var overlay in overlays)
                    foreach (var route in overlay.Routes.Snapshot())
                        DrawRoute(g, route);
            if (MarkersEnabled)
            {
                var markers = new List<GMapMarker>();
                foreach (var overlay in overlays)
                    markers.AddRange(overlay.Markers.Snapshot());
                foreach (var m in markers)
                    Render(g, m.OnRender);
                foreach (var m in markers)
                    if (m.ToolTip != null && (m.ToolTipMode == MarkerTooltipMode.Always || (m.ToolTipMode == MarkerTooltipMode.OnMouseOver && m.IsMouseOver)))
                        Render(g, m.ToolTip.OnRender);
            }
            g.Restore(state);

            DrawWarnings(g);
            DrawWind(g);
            base.OnPaint(e);
        }

        static void Render(Graphics g, Action<Graphics> render)
        {
            // one item that fails to draw must not stop the others
            GraphicsState state = g.Save();
            try
            {
                render(g);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Map item failed to draw: " + ex.Message);
            }
            g.Restore(state);
        }

        PointF[] ToCenterPixels(List<PointLatLng> points)
        {
            var result = new PointF[points.Count];
            for (int i = 0; i < result.Length; i++)
            {
                double x, y;
                MercatorProjection.ToPixel(points[i], zoom, out x, out y);
                result[i] = new PointF((float)(x - centerX), (float)(y - centerY));
            }
            return result;
        }

        void DrawPolygon(Graphics g, GMapPolygon polygon)
        {
            PointF[] pts = ToCenterPixels(polygon.Points);
            if (pts.Length < 2)
                return;
            if (polygon.Fill != null)
                g.FillPolygon(polygon.Fill, pts);
            if (polygon.Stroke != null)
                g.DrawPolygon(polygon.Stroke, pts);
        }

        void DrawRoute(Graphics g, GMapRoute route)
        {
            PointF[] pts = ToCenterPixels(route.Points);
            if (pts.Length >= 2 && route.Stroke != null)
                g.DrawLines(route.Stroke, pts);
        }

        void DrawWarnings(Graphics g)
        {
            List<KeyValuePair<string, Color>> lines;
            lock (warnings)
                lines = new List<KeyValuePair<string, Color>>(warnings);
            if (!showWarningOverlay || lines.Count == 0)
                return;

            using (var font = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold))
            {
                float width = 0, height = 0;
                var sizes = new SizeF[lines.Count];
                for (int i = 0; i < lines.Count; i++)
                {
                    sizes[i] = g.MeasureString(lines[i].Key, font);
                    width = Math.Max(width, sizes[i].Width);
                    height += sizes[i].Height;
                }
                float x = (Width - width) / 2f, y = 10;
                using (var back = new SolidBrush(Color.FromArgb(160, Color.Black)))
                    g.FillRectangle(back, x - 8, y - 4, width + 16, height + 8);
                for (int i = 0; i < lines.Count; i++)
                {
                    using (var brush = new SolidBrush(lines[i].Value))
                        g.DrawString(lines[i].Key, font, brush, (Width - sizes[i].Width) / 2f, y);
                    y += sizes[i].Height;
                }
            }
        }

        void DrawWind(Graphics g)
        {
            if (!windKnown)
                return;
            const float r = 24;
            float cx = Width - r - 16, cy = r + 16;
            using (var back = new SolidBrush(Color.FromArgb(160, Color.Black)))
                g.FillEllipse(back, cx - r, cy - r, 2 * r, 2 * r);
            g.DrawEllipse(Pens.White, cx - r, cy - r, 2 * r, 2 * r);

            // the arrow points where the wind blows to
            GraphicsState state = g.Save();
            g.TranslateTransform(cx, cy);
            g.RotateTransform(windDirection + 180 - Bearing);
            using (var pen = new Pen(Color.White, 3))
                g.DrawLine(pen, 0, r - 6, 0, -r + 14);
            g.FillPolygon(Brushes.White, new[] { new PointF(0, -r + 4), new PointF(-7, -r + 16), new PointF(7, -r + 16) });
            g.Restore(state);

            string text = windSpeed.ToString("0.0") + " " + WindSpeedUnits;
            using (var font = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Bold))
            {
                SizeF size = g.MeasureString(text, font);
                g.DrawString(text, font, Brushes.White, cx - size.Width / 2, cy + r + 2);
            }
        }
        #endregion

        #region Mouse
        /// <summary>The topmost hit-testable marker whose LocalArea holds the control pixel.</summary>
        GMapMarker HitTest(Point p)
        {
            if (!MarkersEnabled)
                return null;
            var local = new Point((int)(p.X - Width * 0.5), (int)(p.Y - Height * 0.5));
            var overlays = Overlays.Snapshot();
            for (int i = overlays.Count - 1; i >= 0; i--)
            {
                var markers = overlays[i].Markers.Snapshot();
                for (int j = markers.Count - 1; j >= 0; j--)
                    if (markers[j].IsHitTestVisible && markers[j].LocalArea.Contains(local))
                        return markers[j];
            }
            return null;
        }

        void SetMarkerUnderMouse(GMapMarker marker)
        {
            if (marker == markerUnderMouse)
                return;
            GMapMarker old = markerUnderMouse;
            markerUnderMouse = marker;
            if (old != null)
            {
                old.IsMouseOver = false;
                if (OnMarkerLeave != null)
                    OnMarkerLeave(old);
            }
            if (marker != null)
            {
                marker.IsMouseOver = true;
                if (OnMarkerEnter != null)
                    OnMarkerEnter(marker);
            }
            RequestRepaint();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            if (!DisableFocusOnMouseEnter)
                Focus();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (CanDragMap && e.Button == DragButton)
            {
                dragging = true;
                dragStart = e.Location;
                dragCenterX = centerX;
                dragCenterY = centerY;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (dragging)
            {
                centerX = dragCenterX - (e.X - dragStart.X);
                centerY = dragCenterY - (e.Y - dragStart.Y);
                position = MercatorProjection.FromPixel(centerX, centerY, zoom);
                ViewChanged();
            }
            else
            {
                SetMarkerUnderMouse(HitTest(e.Location));
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == DragButton)
                dragging = false;
            base.OnMouseUp(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            GMapMarker marker = HitTest(e.Location);
            if (marker != null && OnMarkerClick != null)
                OnMarkerClick(marker, e);
            base.OnMouseClick(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!MouseWheelZoomEnabled || e.Delta == 0)
                return;
            // keep the point under the mouse where it is
            PointLatLng underMouse = FromLocalToLatLng(e.X, e.Y);
            Zoom = zoom + (e.Delta > 0 ? 1 : -1);
            double x, y;
            MercatorProjection.ToPixel(underMouse, zoom, out x, out y);
            centerX = x - (e.X - Width / 2.0);
            centerY = y - (e.Y - Height / 2.0);
            position = MercatorProjection.FromPixel(centerX, centerY, zoom);
            ViewChanged();
        }
        #endregion
    }
}
