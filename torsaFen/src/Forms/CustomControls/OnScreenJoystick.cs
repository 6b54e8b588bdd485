/*
 * Turns mouse movement over a round control into X/Y joystick deflection and draws a camera view
 * cone over a plane icon. The mouse enter, move and leave handlers update mouseIn and mousePoint
 * and work out JoystickMovX/JoystickMovY relative to centerPt, scaled by movementSizeScaling. They
 * then raise the public events, and listeners read the two public fields from those events. The
 * resize handler keeps the control square and recomputes the centre and the scale, so the centre
 * and scale always follow the current size. OnPaint clips the control to an ellipse and draws a
 * crosshair, then the knob and ray, then the camera cone from CamPitch, CamRoll and CamFOV.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

using DarkUI.Config;
using torsaFen.Properties;

namespace torsaFen.Forms.CustomControls
{
    class OnScreenJoystick : UserControl
    {
        public delegate void MouseNowInside();
        public delegate void MouseNowOutside();
        public delegate void MouseMoving();

        public event MouseNowInside MouseEnterEvent;
        public event MouseNowOutside MouseLeaveEvent;
        public event MouseMoving MouseMovingEvent;

        private Point mousePoint;
        private Point oldMousePoint;
        /// <summary>
        /// Midpoint in client pixels, used both as the zero point for deflection and as the anchor
        /// for the ray, the plane icon and the camera line.
        /// </summary>
        private Point centerPt;

        private Color lineColor;
        private float rayWidth;
        private LineCap rayCap;

        /// <summary>
        /// Set by the enter and leave handlers and read by OnPaint to choose between the knob at
        /// the mouse and the knob at the centre.
        /// </summary>
        private bool mouseIn;

        /// <summary>
        /// Pixels per unit of deflection, Width / 30, so a move from the centre to the rim gives
        /// about 15; with Width 200 this is 6.67 and the rim at X 200 gives (200 - 100) / 6.67 =
        /// 15.
        /// </summary>
        public double movementSizeScaling;

        /// <summary>
        /// OnPaint stops after the crosshair while this is false, and the field starts true.
        /// </summary>
        private bool isEnabled = true;

        [Description("Enabled"), DefaultValue(true)]
        public bool Enabled
        {
            get { return isEnabled; }
            set { if (value != isEnabled) isEnabled = value; }
        }

        /// <summary>
        /// Written on every mouse move and reset to zero on leave; Y grows downward because it
        /// follows screen coordinates.
        /// </summary>
        public double JoystickMovX = 0.0;
        public double JoystickMovY = 0.0;

        // Camera Stuff
        private float camPitch;
        private float camRoll;
        private float camFOV;

        private Bitmap PlaneIcon = new Bitmap(Properties.Resources.planetracker);

        private Container components = null;

        public OnScreenJoystick()
        {
            InitializeComponent();

            // Set center to midle of controll
            centerPt = new Point(Width / 2, Height / 2);
            mousePoint = new Point(0, 0);
            oldMousePoint = new Point(0, 0);
            mouseIn = false;


            BackColor = Color.Black;
            lineColor = Color.Lime;

            // To avoid flickering                               
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            // Set defult ray style
            RayCap = LineCap.ArrowAnchor;
            RayWidth = 5;

            // With the 200-pixel designer size this starts at 6.67; resizeAdjustScaling recomputes
            // it on every resize.
            movementSizeScaling = (double)Width / 30;

            // Register resize event
            this.Resize += new EventHandler(resizeAdjustScaling);

            // init camera
            camPitch = 0f;
            camRoll = 0f;
            camFOV = 0f;
            camInfoEnabled = true;
        }


		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            // 
            // JoyStickControl
            // 

            this.Name = "JoyStickControl";
            this.Size = new System.Drawing.Size(200, 200);
            this.Resize += new EventHandler(resizeAdjustScaling);
            this.ParentChanged += new EventHandler(resizeAdjustScaling);
            this.MouseEnter += new EventHandler(MouseInside);
            this.MouseMove += new MouseEventHandler(onMouseMoving);
            this.MouseLeave += new EventHandler(MouseOutside);
		}
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graph = e.Graphics;

            // Make this Controls shape a circle
            using (var grPath = new GraphicsPath())
            {
                grPath.AddEllipse(ClientRectangle);
                // Setting the region on every paint keeps the clip matched to the current size;
                // mouse input outside the ellipse does not reach the control, so leaving the
                // circle raises MouseLeave.
                Region = new Region(grPath);

                // Horizontal Line
                using (var pen = new Pen(Colors.LightBackground, 1))
                    graph.DrawLine(pen, 0, ClientRectangle.Height / 2, ClientRectangle.Width, ClientRectangle.Height / 2);
                // Vertical Line
                using (var pen = new Pen(Colors.LightBackground, 1))
                    graph.DrawLine(pen, ClientRectangle.Width / 2, 0, ClientRectangle.Width / 2, ClientRectangle.Height);

                // Returning here leaves only the crosshair, so a disabled joystick shows no knob,
                // ray, cone or outer ring.
                if (!isEnabled)
                    return;

                if (mouseIn)
                {
                    using (var pen = new Pen(Colors.LightBackground, 2))
                        graph.DrawLine(pen, centerPt, mousePoint);
                    using (var pen = new Pen(Colors.LightBackground, 3))
                        graph.DrawEllipse(pen, mousePoint.X - 10, mousePoint.Y - 10, 20, 20);
                    oldMousePoint = mousePoint;
                }
                else
                    using (var pen = new Pen(Colors.LightBackground, 3))
                        graph.DrawEllipse(pen, centerPt.X - 10, centerPt.Y - 10, 20, 20);


                if (camInfoEnabled)
                {
                    // Subtracting 90 degrees makes roll 0 point straight up, because screen Y
                    // grows downward: cos(-90°) = 0 and sin(-90°) = -1.
                    float camDirX = (float)Math.Cos((camRoll - 90) * Math.PI / 180);
                    float camDirY = (float)Math.Sin((camRoll - 90) * Math.PI / 180);
                    // Line length is cos(pitch) of the radius; with Width 200, pitch 0 gives 100
                    // px, pitch 60 gives 50 px and pitch 90 collapses the line to the centre.
                    float camScale = (float)Math.Cos((camPitch) * Math.PI / 180) * Width / 2;
                    camDirX *= camScale;
                    camDirY *= camScale;

                    // FillPie measures angles clockwise from the +X axis, so 270 is straight up;
                    // with roll 0 and FOV 60 the pie runs from 240 to 300 degrees, centred on the
                    // ray.
                    float FOVStart = camRoll + 270 - camFOV / 2;

                    graph.DrawImage(PlaneIcon, (centerPt.X - (PlaneIcon.Width / 2)), (centerPt.Y - (PlaneIcon.Height / 2)));
                    // The start angle and the sweep are cut to whole degrees by the int casts.
                    using (var brush = new SolidBrush(Color.FromArgb(70, Color.Green)))
                        graph.FillPie(brush, 0, 0, Width, Height, (int)FOVStart, (int)camFOV);
                    using (var pen = new Pen(Color.Yellow, 2))
                        graph.DrawLine(pen, (float)centerPt.X, (float)centerPt.Y, (float)(centerPt.X + camDirX), (float)(centerPt.Y + camDirY));
                }
                // The rim is drawn last so it sits on top of the cone.
                using (var pen = new Pen(Colors.LightBackground, 3))
                    graph.DrawEllipse(pen, ClientRectangle);
            }
        }

        private void MouseInside(object sender, EventArgs e)
        {
            mouseIn = true;
            MouseEnterEvent?.Invoke();
        }

        private void MouseOutside(object sender, EventArgs e)
        {
            // The values are zeroed before the event is raised, so a handler reading them gets a
            // centred stick.
            mouseIn = false;
            JoystickMovX = 0.0;
            JoystickMovY = 0.0;

            // Send zerro
            MouseLeaveEvent?.Invoke();
            Refresh();
        }

        private void onMouseMoving(object sender, MouseEventArgs e)
        {
            // This test is true for every move event, so each one updates the point, repaints and
            // raises MouseMovingEvent.
            if (e.X != oldMousePoint.X || e.X == oldMousePoint.X)
            {
                mousePoint = new Point(e.X, e.Y);
                Refresh();

                // With Width 200 and a scale of 6.67, a mouse X of 150 gives (150 - 100) / 6.67 =
                // 7.5.
                JoystickMovX = (double)(mousePoint.X - centerPt.X) / movementSizeScaling;
                JoystickMovY = (double)(mousePoint.Y - centerPt.Y) / movementSizeScaling;

                MouseMovingEvent?.Invoke();
            }
        }

        /// <summary>
        /// Registered for Resize twice and for ParentChanged, so this can run several times per
        /// change; each run gives the same result. Setting Width or Height here raises Resize
        /// again, and the second pass then finds the control already square.
        /// </summary>
        private void resizeAdjustScaling(object sender, EventArgs e)
        {
            // COnvert to square to avoid strange operation of circular joystick
            if (Width > Height) Width = Height;
            if (Width < Height) Height = Width;

            // Set center to midle of controll
            if (centerPt.X != Width / 2)
                centerPt = new Point(Width / 2, Height / 2);

            movementSizeScaling = (double)Width / 30;
        }

        [Category("Appearance"), Description("Color of joystick ray")]
        public Color RayColor
		{
            get { return lineColor; }
            set { lineColor = value; }
        }

        [Category("Appearance"), Description("Width of joystick ray")]
        public float RayWidth
		{
            get { return rayWidth; }
            set { rayWidth = value; }
        }

        [Category("Appearance"), Description("LineCap at end of joystick ray")]
        public LineCap RayCap
		{
            get { return rayCap; }
            set { rayCap = value; }
        }

        // Handle Camera stuff

        [Description("Camera Pitch")]
        public float CamPitch
		{
            get { return camPitch; }
            set { camPitch = value; }
        }

        /// <summary>
        /// The camera setters only store degrees and do not invalidate, so new angles show on the
        /// next repaint, such as the next mouse move or Refresh.
        /// </summary>
        [Description("Camera Roll")]
        public float CamRoll
		{
            get { return camRoll; }
            set { camRoll = value; }
        }

        [Description("Camera FOV")]
        public float CamFOV
		{
            get { return camFOV; }
            set { camFOV = value; }
        }

        /// <summary>
        /// Switches the plane icon, cone and camera line on or off; the constructor turns it on.
        /// </summary>
        [Description("Display Camera Info")]
        public bool camInfoEnabled { get; set; }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


	}
}
