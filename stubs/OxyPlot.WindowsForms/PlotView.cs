// Stand-in for the OxyPlot Windows Forms control: a PlotView that holds an OxyPlot.Core PlotModel
// and lets the model draw itself through a small GDI+ render context.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace OxyPlot.WindowsForms
{
    public class PlotView : Control, IPlotView
    {
        private PlotModel model;
        private IController controller;
        private bool invalidated = true, updateData = true;

        public PlotView()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public Cursor PanCursor { get; set; }
        public Cursor ZoomHorizontalCursor { get; set; }
        public Cursor ZoomRectangleCursor { get; set; }
        public Cursor ZoomVerticalCursor { get; set; }

        public PlotModel Model
        {
            get { return model; }
            set
            {
                if (model == value) return;
                if (model != null) ((IPlotModel)model).AttachPlotView(null);
                model = value;
                if (model != null) ((IPlotModel)model).AttachPlotView(this);
                InvalidatePlot(true);
            }
        }

        public PlotModel ActualModel => model;
        Model IView.ActualModel => model;
        public IController ActualController => controller ?? (controller = new PlotController());
        public OxyRect ClientArea => new OxyRect(0, 0, ClientSize.Width, ClientSize.Height);

        public void InvalidatePlot(bool updateData = true)
        {
            lock (this)
            {
                invalidated = true;
                this.updateData |= updateData;
            }
            if (!InvokeRequired) Invalidate();
            else if (IsHandleCreated) BeginInvoke((MethodInvoker)Invalidate);
        }

        public void SetCursorType(CursorType cursorType) { }
        public void HideTracker() { }
        public void ShowTracker(TrackerHitResult trackerHitResult) { }
        public void HideZoomRectangle() { }
        public void ShowZoomRectangle(OxyRect rectangle) { }
        public void SetClipboardText(string text) { }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var m = model;
            e.Graphics.Clear(BackColor);
            if (m == null || ClientSize.Width <= 0 || ClientSize.Height <= 0) return;
            lock (m.SyncRoot)
            {
                lock (this)
                {
                    if (invalidated) ((IPlotModel)m).Update(updateData);
                    invalidated = updateData = false;
                }
                ((IPlotModel)m).Render(new GdiRenderContext(e.Graphics), ClientArea);
            }
        }
    }

    internal class GdiRenderContext : RenderContextBase
    {
        private readonly Graphics g;
        private readonly Stack<GraphicsState> clips = new Stack<GraphicsState>();

        public GdiRenderContext(Graphics g)
        {
            this.g = g;
            g.SmoothingMode = SmoothingMode.AntiAlias;
        }

        public override int ClipCount => clips.Count;

        private static Color ToColor(OxyColor c) => Color.FromArgb(c.A, c.R, c.G, c.B);

        private static PointF[] ToPoints(IList<ScreenPoint> points) => points.Select(p => new PointF((float)p.X, (float)p.Y)).ToArray();

        private static Font MakeFont(string family, double size, double weight) =>
            new Font(family ?? "Arial", size > 0 ? (float)size : 12f, weight >= 700 ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);

        public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
        {
            if (points.Count < 2 || !stroke.IsVisible() || thickness <= 0) return;
            using (var pen = new Pen(ToColor(stroke), (float)thickness)) g.DrawLines(pen, ToPoints(points));
        }

        public override void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
        {
            if (points.Count < 2) return;
            var pts = ToPoints(points);
            if (fill.IsVisible()) using (var brush = new SolidBrush(ToColor(fill))) g.FillPolygon(brush, pts);
            if (stroke.IsVisible() && thickness > 0) using (var pen = new Pen(ToColor(stroke), (float)thickness)) g.DrawPolygon(pen, pts);
        }

        public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotate, HorizontalAlignment halign, VerticalAlignment valign, OxySize? maxSize)
        {
            if (string.IsNullOrEmpty(text) || !fill.IsVisible()) return;
            using (var font = MakeFont(fontFamily, fontSize, fontWeight))
            using (var brush = new SolidBrush(ToColor(fill)))
            {
                var size = g.MeasureString(text, font);
                var state = g.Save();
                g.TranslateTransform((float)p.X, (float)p.Y);
                if (rotate != 0) g.RotateTransform((float)rotate);
                float dx = halign == HorizontalAlignment.Center ? -size.Width / 2 : halign == HorizontalAlignment.Right ? -size.Width : 0;
                float dy = valign == VerticalAlignment.Middle ? -size.Height / 2 : valign == VerticalAlignment.Bottom ? -size.Height : 0;
                g.DrawString(text, font, brush, dx, dy);
                g.Restore(state);
            }
        }

        public override OxySize MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
        {
            if (string.IsNullOrEmpty(text)) return OxySize.Empty;
            using (var font = MakeFont(fontFamily, fontSize, fontWeight))
            {
                var size = g.MeasureString(text, font);
                return new OxySize(size.Width, size.Height);
            }
        }

        public override void PushClip(OxyRect rect)
        {
            clips.Push(g.Save());
            g.SetClip(new RectangleF((float)rect.Left, (float)rect.Top, (float)rect.Width, (float)rect.Height), CombineMode.Intersect);
        }

        public override void PopClip() => g.Restore(clips.Pop());
    }
}
