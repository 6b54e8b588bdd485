// Stand-in for the GMap.NET library: the base of every map marker. LocalPosition is measured from
// the centre of the control (the control draws markers with its origin moved there), plus Offset.
using System;
using System.Drawing;
using GMap.NET.WindowsForms.ToolTips;

namespace GMap.NET.WindowsForms
{
    public enum MarkerTooltipMode
    {
        OnMouseOver,
        Never,
        Always
    }

    public abstract class GMapMarker
    {
        PointLatLng position;
        Point offset;

        protected GMapMarker(PointLatLng pos)
        {
            position = pos;
            IsHitTestVisible = true;
            ToolTipMode = MarkerTooltipMode.OnMouseOver;
            ToolTip = new GMapToolTip(this);
        }

        public PointLatLng Position
        {
            get { return position; }
            set
            {
                position = value;
                UpdateLocalPosition();
                if (Overlay != null && Overlay.Control != null)
                    Overlay.Control.RequestRepaint();
            }
        }

        public Point Offset
        {
            get { return offset; }
            set
            {
                offset = value;
                UpdateLocalPosition();
            }
        }

        public Point LocalPosition { get; internal set; }
        public Size Size { get; set; }
        public Rectangle LocalArea { get { return new Rectangle(LocalPosition, Size); } }
        public object Tag { get; set; }
        public GMapOverlay Overlay { get; internal set; }
        public bool IsHitTestVisible { get; set; }
        public bool IsMouseOver { get; internal set; }
        public GMapToolTip ToolTip { get; set; }
        public string ToolTipText { get; set; }
        public MarkerTooltipMode ToolTipMode { get; set; }

        public virtual void OnRender(Graphics g)
        {
        }

        /// <summary>
        /// Draws a caption in white bold text on a transparent bitmap. The font shrinks until the
        /// text is at most wprad pixels wide (down to 6 pt); txtSize is the bitmap's size.
        /// </summary>
        protected Bitmap MakeCaption(string caption, int wprad, out SizeF txtSize)
        {
            caption = caption ?? "";
            float fontSize = 9f;
            Font font;
            using (var measure = new Bitmap(1, 1))
            using (var mg = Graphics.FromImage(measure))
            {
                while (true)
                {
                    font = new Font(FontFamily.GenericSansSerif, fontSize, FontStyle.Bold);
                    txtSize = mg.MeasureString(caption, font);
                    if (txtSize.Width <= wprad || fontSize <= 6f)
                        break;
                    font.Dispose();
                    fontSize -= 0.5f;
                }
            }

            var bmp = new Bitmap(Math.Max(1, (int)Math.Ceiling(txtSize.Width)), Math.Max(1, (int)Math.Ceiling(txtSize.Height)));
            using (var g = Graphics.FromImage(bmp))
            {
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                g.DrawString(caption, font, Brushes.White, 0, 0);
            }
            font.Dispose();
            txtSize = bmp.Size;
            return bmp;
        }

        void UpdateLocalPosition()
        {
            if (Overlay != null && Overlay.Control != null)
                Overlay.Control.UpdateLocalPosition(this);
        }
    }
}
