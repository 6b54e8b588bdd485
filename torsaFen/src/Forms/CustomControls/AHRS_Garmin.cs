/*
 * Draws a cockpit-style flight display with OpenGL inside a Windows Forms control. Callers set the
 * flight values through properties, and each paint eases the displayed values toward them at a
 * rate scaled by the frame time. It then redraws every layer in a fixed order, from horizon to
 * actuator bars, in a pixel space with the origin at the top left and y pointing down. Each layer
 * moves the modelview origin with Translate/Rotate and resets it with LoadIdentity when done,
 * because the next layer expects identity. All shapes and text go through small GDI+-style helpers
 * that issue immediate-mode GL calls; text uses a per-glyph texture cache.
 */
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace torsaFen.Forms.CustomControls
{
    /// <summary>
    /// A OpenGL based experimental HUD
    /// </summary>
    internal class AHRS_Garmin : GLControl
    {
        /// <summary>
        /// Re-entrancy flag for OnPaint, read and written under lock(this), so a paint that arrives
        /// while another is still rendering returns at once.
        /// </summary>
        private bool inOnPaint = false;
        /// <summary>
        /// Stays false until OnLoad has set up GL state; OnPaint draws nothing before that.
        /// </summary>
        private bool started = false;
        /// <summary>
        /// Gradient end colours for RenderBackground. FillRectangle gives the Start colour to the
        /// top edge of each band and the End colour to the bottom edge.
        /// </summary>
        public Color SkyStartColor = Color.FromArgb(100, 100, 100);
        public Color SkyEndColor = Color.FromArgb(186, 186, 186);
        public Color GroundStartColor = Color.FromArgb(46, 46, 46);
        public Color GroundEndColor = Color.FromArgb(33, 33, 33);

        /// <summary>
        /// Seconds between the last two completed frames, capped at 0.25 by OnPaint. Every easing
        /// step in doRender multiplies by it, so the needles move at the same speed whatever the
        /// frame rate.
        /// </summary>
        float renderTime = 0f;
        DateTime renderLast = DateTime.Now;

        private float _roll = 0.0f;
        private float _pitch = 0.0f;

        private float _heading = 0.0f;

        private float _airspeed = 0.0f;
        private float _targetAirspeed = 0.0f;
        private float _alt = 0.0f;
        private float _targetAlt = 0.0f;
        private float _climbRate = 0.0f;

        //new ones
        private float _lidar_alt = 0.0f;
        /// <summary>
        /// Control-surface values are used directly as pixel lengths by RenderActuators; zero hides
        /// the bar, and the sign picks the fill colour and the direction.
        /// </summary>
        private int _aileron_left = 0;
        private int _aileron_right = 0;
        private int _vtail_left = 0;
        private int _vtail_right = 0;
        /// <summary>
        /// Compared as a raw number against the visible compass window and not wrapped into 0..360;
        /// NaN hides every home-bearing mark.
        /// </summary>
        private float _homeBearing = 0;

        /// <summary>
        /// Its family is used to build every glyph; its Size sets label sizes and spacing.
        /// </summary>
        Font ahrsFont = new Font("Consolas", 10);

        /// <summary>
        /// Drawn above the airspeed tape. Left null or empty, drawstring returns without drawing
        /// anything.
        /// </summary>
        public string AirspeedUnits { get; set; }

        public string AltitudeUnits { get; set; }

        public int AileronLeft
        {
            get
            {
                return _aileron_left;
            }
            set
            {
                if (_aileron_left != value) _aileron_left = value;
            }
        }
        public int AileronRight
        {
            get
            {
                return _aileron_right;
            }
            set
            {
                if (_aileron_right != value) _aileron_right = value;
            }
        }
        public int VtailLeft
        {
            get
            {
                return _vtail_left;
            }
            set
            {
                if (_vtail_left != value) _vtail_left = value;
            }
        }
        public int VtailRight
        {
            get
            {
                return _vtail_right;
            }
            set
            {
                if (_vtail_right != value) _vtail_right = value;
            }
        }

        public float HomeBearing
        {
            get
            {
                return _homeBearing;
            }
            set
            {
                if (_homeBearing != value) _homeBearing = value;
            }
        }

        #region And the Interesting STUFF
        /// <summary>
        /// Shown by RenderLidar only when non-zero, not NaN and below 25.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Values")]public float LidarAltitude
        {
            get
            {
                return _lidar_alt;
            }
            set
            {
                if (_lidar_alt != value)
                {
                    _lidar_alt = value;
                }
            }
        }

        /// <summary>
        /// Degrees, because it is passed straight to GL.Rotate. NaN skips the horizon, pitch, roll
        /// and centre layers.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Values")]
        public float Roll
        {
            get
            {
                return _roll;
            }
            set
            {
                if (_roll != value)
                {
                    _roll = value;
                }
            }
        }

        /// <summary>
        /// Degrees: RenderPitchLines labels its rungs with the same numbers it compares against
        /// this value.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Values")]
        public float Pitch
        {
            get
            {
                return _pitch;
            }
            set
            {
                if (_pitch != value)
                {
                    _pitch = value;
                }
            }
        }

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Values")]
        public float Heading
        {
            get
            {
                return _heading;
            }
            // A jump of 350 or more in either direction means the heading has crossed 0/360 (for
            // example 355 to 3 gives -352). In that case the eased compass value snaps straight to
            // the new heading, so the strip does not sweep back across the whole scale.
            set
            {
                if (value - _heading < 0)
                {
                    if (value - _heading <= -350f) {
                        dHeadingScroller = value;
                    }
                }     
                    
                if (value - _heading > 0) 
                { 
                    if(value - _heading >= 350f) {
                        dHeadingScroller = value; 
                    }   
                }
                if (_heading != value)
                {
                    _heading = value;
                }
            }
        }


        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Values")]
        public float Airspeed
        {
            get
            {
                return _airspeed;
            }
            // Negative airspeed is stored as 0, so the tape never starts below zero.
            set
            {
                if (_airspeed != value)
                {
                    _airspeed = (value < 0f ? 0f : value);
                }
            }
        }

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Values")]
        public float TargetAirspeed
        {
            get
            {
                return _targetAirspeed;
            }
            // Clamped like Airspeed. Zero also hides the light-blue target mark on the tape.
            set
            {
                if (_targetAirspeed != value)
                {
                    _targetAirspeed = (value < 0f ? 0f : value);
                }
            }
        }

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Values")]
        public float Altitude
        {
            get
            {
                return _alt;
            }
            set
            {
                if (_alt != value)
                {
                    _alt = value;
                }
            }
        }

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Values")]
        public float TargetAltitude
        {
            get
            {
                return _targetAlt;
            }
            // Not clamped. Zero hides the target mark on the altitude tape.
            set
            {
                if (_targetAlt != value)
                {
                    _targetAlt = value;
                }
            }
        }

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Values")]
        public float VerticalSpeed
        {
            get
            {
                return _climbRate;
            }
            // Stored on every set, without the equality check the other setters use. doRender adds
            // it to the altitude tape's easing so the tape runs ahead in the climb direction.
            set
            {
                _climbRate = value;
            }
        }
        #endregion

        /// <summary>
        /// One-time GL setup; the projection and viewport set here are set again by OnResize. The
        /// started flag is raised only at the end, so painting begins only after setup has run.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            BackColor = Color.Black;
            Dock = DockStyle.Fill;
            this.TabIndex = 0;
            this.VSync = false;

            // The viewport covers the whole control in pixels, matching the pixel coordinates
            // every drawing helper uses.
            GL.Viewport(0, 0, this.Width, this.Height);
            GL.ClearColor(0.086f, 0.137f, 0.173f, 1);

            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();

            // Bottom = Height and top = 0 give y increasing downward, so GDI+-style Rectangle and
            // Point values can be passed straight to GL.
            GL.Ortho(0.0, this.Width, this.Height, 0.0, -1, 1);

            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();

            // The depth test is off, so layers cover each other purely in draw order: the last
            // drawn is on top.
            GL.PushAttrib(AttribMask.DepthBufferBit);
            GL.Disable(EnableCap.DepthTest);
            // Standard alpha blending. The translucent tape backgrounds and the transparent areas
            // of the glyph textures need it.
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.Enable(EnableCap.Blend);
            // The hints go in a try so that a driver refusing one of them is logged rather than
            // stopping setup before started is set.
            try
            {
                GL.Hint(HintTarget.PerspectiveCorrectionHint, HintMode.Nicest);
                GL.Hint(HintTarget.LineSmoothHint, HintMode.Nicest);
                GL.Hint(HintTarget.PolygonSmoothHint, HintMode.Nicest);
                GL.Hint(HintTarget.PointSmoothHint, HintMode.Nicest);
                GL.Hint(HintTarget.TextureCompressionHint, HintMode.Nicest);
            }
            catch (Exception ex) { MainView.log.Error("AHRS_HUD: ", ex); }

            try
            {
                GL.Enable(EnableCap.LineSmooth);
                GL.Disable(EnableCap.PolygonSmooth);
            }
            catch (Exception ex) { MainView.log.Error("AHRS_HUD: ", ex); }

            started = true;

            renderLast = DateTime.Now;

            return;
        }

        /// <summary>
        /// Renders one frame when setup is done and no other paint is in progress. In both cases
        /// where it skips, renderLast is reset, so the skipped time does not appear as a large
        /// renderTime on the next frame.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (!started)
            {
                renderLast = DateTime.Now;
                return;
            }
            // The flag is tested and set inside one lock, so only one caller can get past this
            // point.
            lock (this)
            {
                if (inOnPaint)
                {
                    renderLast = DateTime.Now;
                    return;
                }
                inOnPaint = true;
            }
            try
            {
                // The context is made current for this thread and released after SwapBuffers, so
                // another thread can take it between frames.
                this.MakeCurrent();
                GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
                doRender();
                this.SwapBuffers();
                this.Context.MakeCurrent(null);

                // Example: 40 ms since the previous frame gives renderTime 0.04. A stall of 2 s is
                // capped at 0.25, which limits the easing step after a pause.
                renderTime = (float)Math.Min(0.25, (DateTime.Now - renderLast).TotalSeconds);
                renderLast = DateTime.Now;
            }
            catch (Exception ex) { MainView.log.Error("AHRS_HUD: ", ex); }
            // Runs after the try/catch, so the flag is cleared even when rendering threw and was
            // logged. Otherwise painting would stay blocked.
            lock (this)
            {
                inOnPaint = false;
            }
        }

        /// <summary>
        /// Rebuilds the projection and viewport for the new size, then forces a repaint.
        /// MakeCurrent comes first so the calls act on this control's context.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            MakeCurrent();
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            GL.Ortho(0.0, Width, Height, 0.0, -1, 1);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
            GL.Viewport(0, 0, Width, Height);
            this.Refresh();
        }

        /// <summary>
        /// Eased display values. Each one moves a fraction of the way toward its target every
        /// frame, and the tapes, strip and horizon are drawn from these values rather than from the
        /// raw fields.
        /// </summary>
        float dAirspeedScroller = 0f;
        float dAltitudeScroller = 0f;
        float dHeadingScroller = 0f;
        float dPitch = 0f;
        float dRoll = 0f;

        /// <summary>
        /// Draw order sets what covers what: horizon background first, then scales, tapes, compass
        /// and readouts, and the aircraft symbol with actuator bars last. A NaN input skips only
        /// its own layers.
        /// </summary>
        protected void doRender()
        {
            if (!float.IsNaN(_pitch) && !float.IsNaN(_roll))
            {
                // Exponential easing. With renderTime 0.02 the factor is 0.1, so if pitch is 10
                // and dPitch is 0, dPitch becomes 1, then 1.9, and so on. If a value becomes NaN,
                // it is reset straight to the target.
                dPitch += (_pitch - dPitch) * 5 * renderTime;
                if (float.IsNaN(dPitch)) dPitch = _pitch;
                dRoll += (_roll - dRoll) * 5 * renderTime;
                if (float.IsNaN(dRoll)) dRoll = _roll;
                RenderBackground(dRoll, dPitch);
                RenderPitchLines(dRoll, dPitch);
                RenderRollLines(dRoll, dPitch);
                RenderCenterNeedle();
            }
            if (!float.IsNaN(_heading))
            {
                dHeadingScroller += (_heading - dHeadingScroller) * 5 * renderTime;
                if (float.IsNaN(dHeadingScroller)) dHeadingScroller = _heading;
                RenderCompasBar(dHeadingScroller);

            }
            if (!float.IsNaN(_airspeed))
            {
                // Factor 0.5 instead of 5, so the tape eases ten times slower than attitude and
                // heading.
                dAirspeedScroller += (_airspeed - dAirspeedScroller) * 0.5f * renderTime;
                if (float.IsNaN(dAirspeedScroller)) dAirspeedScroller = _airspeed;
                RenderAirspeedScroller(dAirspeedScroller);
                // The arrow shows the raw value, not the eased one. The {0:F} format does nothing
                // to a string argument; the text is ToString("00.0"), with a comma decimal
                // separator turned into a dot.
                RenderArrowValue(new Rectangle(5, 50, 55, Height - 100), string.Format("{0:F}", _airspeed.ToString("00.0").Replace(',', '.')));
            }
            if (!float.IsNaN(_alt))
            {
                // The climb-rate term moves the tape by VerticalSpeed times elapsed seconds on top
                // of the easing. Example: climb rate 2 at renderTime 0.05 adds 0.1 per frame.
                dAltitudeScroller += ((_alt) - dAltitudeScroller) * 0.5f * renderTime + _climbRate * renderTime;
                if (float.IsNaN(dAltitudeScroller)) dAltitudeScroller = _alt;
                RenderAltitudeScroller(dAltitudeScroller);
                // Altitude is shown with at least three digits and no decimals (12.6 gives "013");
                // flip makes the arrow point left from the right edge.
                RenderArrowValue(new Rectangle(Width - 60, 50, 55, Height - 100), _alt.ToString("000"), true);
            }
            RenderLidar();
            RenderHDG();

            RenderActuators();
        }

        /// <summary>
        /// Draws actuator bars and the yellow aircraft symbol around the screen centre. Positive
        /// deflections use LightGray and negative ones use Gray. Each bar's height or shift is the
        /// raw value in pixels, so a value of 20 gives a 20-pixel bar.
        /// </summary>
        private void RenderActuators()
        {
            Pen p = new Pen(Color.Yellow,2);

            SolidBrush good = new SolidBrush(Color.LightGray);
            SolidBrush bad = new SolidBrush(Color.Gray);

            // Origin at the screen centre: the rectangles below are placed relative to it.
            // Example: Width 700 puts the _aileron_left rectangle from x 100 back to x 30, and its
            // height is the deflection value, downward when positive.
            GL.LoadIdentity();
            GL.Translate(Width/2, Height/2, 0);
            //aileron1
            if (_aileron_left != 0) { FillRectangle((_aileron_left > 0 ? good: bad), new Rectangle(Width / 7, 0, -Width / 10, _aileron_left));}
            //aileron2
            if (_aileron_right != 0) { FillRectangle((_aileron_right > 0 ? good : bad), new Rectangle(-Width / 7, 0, Width / 10, _aileron_right)); }
            //vtail1
            if (_vtail_left != 0)
            {
                // A four-sided band that starts on the symbol's left tail line, (-30,-20) to the
                // centre, and is pushed along x by the deflection.
                FillPolygon((_vtail_left > 0 ? good : bad), new Point[] { 
                    new Point(-30,-20),
                    new Point(0,0),
                    new Point(-_vtail_left, 0),
                    new Point(-30-_vtail_left, -20) }
                );
            }

            //vtail2
            if (_vtail_right != 0)
            {
                FillPolygon((_vtail_right > 0 ? good : bad), new Point[] {
                    new Point(30,-20),
                    new Point(0,0),
                    new Point(_vtail_right,0),
                    new Point(30+_vtail_right, -20) }
                );
            }
            // Drawn after the bars so the yellow symbol (centre dot, wing line and two tail lines)
            // stays on top of them.
            DrawEllipse(p, new Rectangle(-5, -5, 10, 10));

            DrawLine(p, -Width/6, 0, Width/6, 0);
            DrawLine(p, -30, -20, 0,0);
            DrawLine(p, 30, -20, 0, 0);
            p.Dispose();
            good.Dispose();
            bad.Dispose();

            GL.LoadIdentity();
        }

        /// <summary>
        /// Vertical tape on the left covering 16 units of airspeed around value. Major ticks with
        /// labels fall on multiples of 5, and there is a minor tick on every other whole unit.
        /// </summary>
        private void RenderAirspeedScroller(float value)
        {
            drawstring(AirspeedUnits, ahrsFont, ahrsFont.Size + 3, (SolidBrush)System.Drawing.Brushes.White, 12, 10);

            // The translucent background is drawn first, in untranslated coordinates. The narrower
            // drawArea below then sets the tick geometry.
            Rectangle drawArea = new Rectangle(5, 45, 55, Height - 90);
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(50, Color.Black))) FillRectangle(brush, drawArea);

            drawArea = new Rectangle(5, 50, 50, Height - 110);

            // Moves the origin down by the tape height, so drawArea.Top minus an offset measures
            // upward from the bottom of the tape.
            GL.Translate(0, drawArea.Height, 0);
            float space = 16f;
            // height is pixels per unit. Example: Height 510 gives a 400-pixel tape and 25 px per
            // unit. valueDiffOffset puts num = value at half the tape height above the bottom,
            // near the middle, where the value arrow is drawn.
            float height = (float)drawArea.Height / (float)space;
            float valueDiffOffset = value - ((float)space * 0.5f);
            // Covers the whole units within 8 of value; for value 100 that is 92 to 108.
            for (long num = (long)((float)value - (space/2)); num <= (long)((float)value + (space/2)); num++)
            {
                if (num % 5 == 0)
                {
                    using (Pen pen = new Pen(Color.White, 2)) DrawLine(pen, drawArea.Right, (float)drawArea.Top - height * (num - valueDiffOffset), (float)drawArea.Right - 15, (float)drawArea.Top - height * (num - valueDiffOffset));
                    drawstring(string.Format("{0,5}", num), ahrsFont, ahrsFont.Size, (SolidBrush)System.Drawing.Brushes.White, 0, (float)drawArea.Top - height * (num - valueDiffOffset) - ahrsFont.Size * 2);
                }
                else
                {
                    DrawLine(Pens.White, drawArea.Right, (float)drawArea.Top - height * (num - valueDiffOffset), (float)drawArea.Right - 10, (float)drawArea.Top - height * (num - valueDiffOffset));
                }

                // The target mark is drawn on the tick whose number equals the target truncated to
                // an integer; a target of 0 is never marked.
                if (num == (int)_targetAirspeed && _targetAirspeed != 0)
                {
                    using (Pen pen = new Pen(Color.LightBlue, 2)) DrawLine(pen, drawArea.Right, (float)drawArea.Top - height * (num - valueDiffOffset), (float)drawArea.Right - 30, (float)drawArea.Top - height * (num - valueDiffOffset));
                }
            }

            GL.LoadIdentity();
        }

        /// <summary>
        /// Mirror of the airspeed tape on the right edge, with ticks facing inward and a 32-unit
        /// window, so each unit takes half as many pixels.
        /// </summary>
        private void RenderAltitudeScroller(float value)
        {
            drawstring(AltitudeUnits, ahrsFont, ahrsFont.Size + 3, (SolidBrush)System.Drawing.Brushes.White, Width - 35, 10);

            Rectangle drawArea = new Rectangle(Width - 60, 45, 55, Height - 90);
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(50, Color.Black))) FillRectangle(brush, drawArea);

            drawArea = new Rectangle(Width - 55, 50, 50, Height - 110);

            // Example: Height 510 gives a 400-pixel tape and 12.5 px per unit.
            float space = 32;
            float height = (float)drawArea.Height / (float)space;
            float valueDiffOffset = value - ((float)space * 0.5f);
            GL.Translate(0, drawArea.Height, 0);
            // The start is truncated toward zero, and the end is compared as a float. For value
            // 100.4 the loop runs from 84 to 116.
            for (long num = (int)((float)value - space / 2); num <= (float)value + space / 2; num++)
            {
                if (num % 5 == 0)
                {
                    using (Pen pen = new Pen(Color.White, 2)) DrawLine(pen, drawArea.Left, (float)drawArea.Top - height * (num - valueDiffOffset), drawArea.Left + 15, (float)drawArea.Top - height * (num - valueDiffOffset));
                    drawstring(string.Format("{0,5}", num), ahrsFont, ahrsFont.Size, (SolidBrush)System.Drawing.Brushes.White, drawArea.Left + 5, (float)drawArea.Top - height * (num - valueDiffOffset) - ahrsFont.Size * 2);
                }
                else
                {
                    DrawLine(Pens.White, drawArea.Left, (float)drawArea.Top - height * (num - valueDiffOffset), drawArea.Left + 10, (float)drawArea.Top - height * (num - valueDiffOffset));
                }
                // Math.Round rounds halves to even by default, so a target of 12.5 is marked at
                // 12.
                if (num == Math.Round(_targetAlt) && _targetAlt != 0)
                {
                    using (Pen pen = new Pen(Color.LightBlue, 2)) DrawLine(pen, drawArea.Left, (float)drawArea.Top - height * (num - valueDiffOffset), drawArea.Left + 30, (float)drawArea.Top - height * (num - valueDiffOffset));
                }
            }

            GL.LoadIdentity();
        }

        /// <summary>
        /// Draws the boxed value pointer at half the control's height. Without flip it points right
        /// from x 5. With flip the same shape is rotated 180 degrees about the right margin, so it
        /// points left. The text is centred horizontally on the box from its measured width.
        /// </summary>
        private void RenderArrowValue(Rectangle drawArea, string value, bool flip = false)
        {
            // A 24-pixel-high box whose last 10 pixels narrow to a tip at x = drawArea.Width.
            Point[] polygon = new Point[]{
                new Point(0,-12),
                new Point(drawArea.Width-10,-12),
                new Point(drawArea.Width-10,-8),
                new Point(drawArea.Width,0),
                new Point(drawArea.Width-10,8),
                new Point(drawArea.Width-10,12),
                new Point(0,12)
            };
            // The measured size centres the text. Width is halved for the x offset; height adds a
            // small vertical shift.
            Size s = TextRenderer.MeasureText(value, ahrsFont);
            if (flip)
            {
                GL.Translate(Width - 5, Height / 2, 0);
                GL.Rotate(180, 0, 0, 1);
                FillPolygon(Brushes.Black, polygon);
                DrawPolygon(Pens.White, polygon);
                GL.LoadIdentity();
                // Text is drawn after LoadIdentity, without the rotation, so it stays upright. It
                // is centred on x = drawArea.Left + 30.
                GL.Translate(0, Height / 2, 0);
                drawstring(value, ahrsFont, ahrsFont.Size + 3, (SolidBrush)System.Drawing.Brushes.White, (int)(drawArea.Left) + 30 - s.Width * 0.5f, -ahrsFont.Size * 2 - (int)(s.Height * 0.3f));
            }
            else
            {
                // The left arrow's text is centred at x 23 from the translated origin.
                GL.Translate(5, Height / 2, 0);
                FillPolygon(Brushes.Black, polygon);
                DrawPolygon(Pens.White, polygon);
                drawstring(value, ahrsFont, ahrsFont.Size + 3, (SolidBrush)System.Drawing.Brushes.White, 23f - s.Width * 0.5f, -ahrsFont.Size * 2 - (int)(s.Height * 0.3f));
            }
            GL.LoadIdentity();
        }

        /// <summary>
        /// Horizontal compass strip along the bottom edge, 120 degrees wide and centred on value.
        /// Ticks every 5 degrees, cardinal letters every 45, numbers on the other multiples of 15,
        /// and home-bearing marks.
        /// </summary>
        private void RenderCompasBar(float value) // Compass rendering area
        {
            int space = 5;

            Rectangle drawArea = new Rectangle(space, Height - 40, Width - space * 2, 35);
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(50, Color.Black))) FillRectangle(brush, new Rectangle(drawArea.X, drawArea.Y, drawArea.Width, drawArea.Height));

            // Pixels per degree across the inner width. Offds is the degree at the left edge.
            // Example: Width 610 gives a strip 600 wide, 4.92 px per degree; value 90 gives Offds
            // 30, so 90 lands at 5 + 4.92 * 60 ≈ 300 from the strip's left edge.
            float width = (drawArea.Width - 10) / 120.0f;
            float Offds = (value - 60);
            float homeRel = ((_homeBearing - value) % 360f + 540f) % 360f - 180f;
            //bearing
            if (!float.IsNaN(_homeBearing))
            {
                // A home bearing more than 60 degrees left of the heading, measured the short
                // way round, gets a sky-blue triangle at the left end. One more than 60 degrees
                // right of it gets a triangle at the right end.
                if (homeRel < -60f)
                {
                    float pointa = drawArea.Left + 5 + width * (0f);
                    float pointb = drawArea.Bottom - 5;

                    FillPolygon(Brushes.SkyBlue, new PointF[] {
                    new PointF(pointa+7,pointb),
                    new PointF(pointa+7, drawArea.Top+5),
                    new PointF(pointa, drawArea.Top+18)
                    });
                }
                if (homeRel > 60f)
                {
                    float pointa = drawArea.Left + 5 + width * 120f;
                    float pointb = drawArea.Bottom - 5;
                    FillPolygon(Brushes.SkyBlue, new PointF[] {

                    new PointF(pointa-7,pointb),
                    new PointF(pointa-7, drawArea.Top+5),
                    new PointF(pointa, drawArea.Top+18)
                    });
                }
            }


            //text
            for (int num = (int)Math.Round((double)(value - 60), 1); num <= (float)value + 60; num++)
            {
                // The loop visits each whole degree from value-60 to value+60. Where the degree,
                // brought into 0..359, equals the truncated home bearing, it draws a sky-blue
                // vertical line.
                if (!float.IsNaN(_homeBearing))
                {
                    if ((num + 360) % 360 == (int)(_homeBearing))
                    {
                        float pointa = (drawArea.Left + 5 + width * (num - Offds));
                        float pointb = (drawArea.Bottom - 5);
                        using (Pen pen = new Pen(Color.SkyBlue, 3)) DrawLine(pen, pointa, pointb, pointa, drawArea.Top + 5);
                    }
                }

                // cnum brings num into 0..359 so the labels repeat around the circle. For example,
                // num -15 becomes 345 and num 375 becomes 15.
                if (num % 15 == 0) //big lines
                {
                    int cnum = num;
                    if (cnum < 0) cnum += 360;
                    cnum = cnum % 360;

                    if (cnum == 0)
                    {
                        drawstring("N", ahrsFont, ahrsFont.Size, (SolidBrush)System.Drawing.Brushes.White, drawArea.Left + width * (num - Offds), (int)(drawArea.Y));
                    }
                    else if (cnum == 45)
                    {
                        drawstring("NE", ahrsFont, ahrsFont.Size, (SolidBrush)System.Drawing.Brushes.White, drawArea.Left - 5 + width * (num - Offds), (int)(drawArea.Y));
                    }
                    else if (cnum == 90)
                    {
                        drawstring("E", ahrsFont, ahrsFont.Size, (SolidBrush)System.Drawing.Brushes.White, drawArea.Left + width * (num - Offds), (int)(drawArea.Y));
                    }
                    else if (cnum == 135)
                    {
                        drawstring("SE", ahrsFont, ahrsFont.Size, (SolidBrush)System.Drawing.Brushes.White, drawArea.Left + width * (num - Offds), (int)(drawArea.Y));
                    }
                    else if (cnum == 180)
                    {
                        drawstring("S", ahrsFont, ahrsFont.Size, (SolidBrush)System.Drawing.Brushes.White, drawArea.Left + width * (num - Offds), (int)(drawArea.Y));
                    }
                    else if (cnum == 225)
                    {
                        drawstring("SW", ahrsFont, ahrsFont.Size, (SolidBrush)System.Drawing.Brushes.White, drawArea.Left + width * (num - Offds), (int)(drawArea.Y));
                    }
                    else if (cnum == 270)
                    {
                        drawstring("W", ahrsFont, ahrsFont.Size, (SolidBrush)System.Drawing.Brushes.White, drawArea.Left + width * (num - Offds), (int)(drawArea.Y));
                    }
                    else if (cnum == 315)
                    {
                        drawstring("NW", ahrsFont, ahrsFont.Size, (SolidBrush)System.Drawing.Brushes.White, drawArea.Left - 5 + width * (num - Offds), (int)(drawArea.Y));
                    }
                    else
                    {
                        // Non-cardinal multiples of 15 get a smaller number, lower in the strip.
                        drawstring(string.Format("{0,3}", cnum % 360), ahrsFont, 4.5f, (SolidBrush)System.Drawing.Brushes.White, drawArea.Left - 5 + width * (num - Offds), drawArea.Y + 9);
                    }
                }
                else if (num % 5 == 0) //small lines
                {
                    // Minor 5-degree ticks are short lines near the bottom. The 15-degree
                    // positions get text only.
                    float pointa = (drawArea.Left + 5 + width * (num - Offds));
                    float pointb = drawArea.Bottom - 18;
                    DrawLine(Pens.White, pointa, pointb, pointa, pointb + 4);
                }
            }

            //middle selector
            using (Pen pen = new Pen(Color.Yellow, 2)) DrawLine(pen, Width * 0.5f, drawArea.Y, Width * 0.5f, drawArea.Y + drawArea.Height);
            GL.LoadIdentity();
        }

        /// <summary>
        /// Half the control size, used to centre and size the horizon rectangles.
        /// </summary>
        private float halfwidth { get { return Width / 2f; } }
        private float halfheight { get { return Height / 2f; } }
        /// <summary>
        /// Integer division: Height 510 gives -6. It is negative because screen y grows downward.
        /// Every pitch offset is a pitch in degrees multiplied by this, and below 85 pixels of
        /// height it is 0, so pitch no longer moves anything.
        /// </summary>
        private float every5deg { get { return -Height / 85; } }

        /// <summary>
        /// Draws the sky and ground bands and the white horizon line, rotated by -roll about the
        /// centre and split at the pitch offset. The bands are twice the control's width and height
        /// so the corners stay covered while rotated.
        /// </summary>
        private void RenderBackground(float roll, float pitch)
        {
            // Example: every5deg -6 and pitch 10 give PitchOff 60, so the horizon sits 60 px below
            // centre and more sky shows.
            float PitchOff = -pitch * every5deg;
            GL.Translate(Width / 2, Height / 2, 0);
            GL.Rotate(-roll, 0, 0, 1);

            // Sky runs from -Height down to the horizon, so its height is Height + PitchOff.
            RectangleF drawArea = new RectangleF(
                -halfwidth * 2,
                -halfheight * 2,
                Width * 2,
                halfheight * 2 + PitchOff
            );
            // Sky
            if (drawArea.Height != 0)
            {
                // The gradient brush is built only for a band with non-zero height.
                using (LinearGradientBrush skyBrush = new LinearGradientBrush(drawArea, SkyStartColor, SkyEndColor, LinearGradientMode.Vertical)) FillRectangle(skyBrush, drawArea);
            }
            // Ground
            drawArea = new RectangleF(
                             -halfwidth * 2,
                             PitchOff,
                             Width * 2,
                             halfheight * 2 - PitchOff
            );
            // Ground runs from the horizon to +Height, in the same rotated frame as the sky.
            if (drawArea.Height != 0)
            {
                using (LinearGradientBrush groundBrush = new LinearGradientBrush(drawArea, GroundStartColor, GroundEndColor, LinearGradientMode.Vertical)) FillRectangle(groundBrush, drawArea);
            }

            //ground white line
            using (Pen horizonPen = new Pen(Color.White, 2)) DrawLine(horizonPen, -halfwidth * 2, PitchOff + 0, halfwidth * 2, PitchOff + 0);

            GL.LoadIdentity();
        }

        /// <summary>
        /// Draws the pitch ladder in the same rotated and shifted frame as the background, so rungs
        /// line up with the horizon. Only rungs near the current pitch are drawn.
        /// </summary>
        private void RenderPitchLines(float roll, float pitch)
        {
            float PitchOff = -pitch * every5deg;

            GL.Translate(Width / 2, Height / 2, 0);
            GL.Rotate(-roll, 0, 0, 1);

            // The short 5-degree rungs span twice gapsizeMin. Labelled rungs reach lineHeightSmall
            // + 10 from centre, leaving a 50-pixel gap in the middle.
            int gapsizeMin = Width / 14;
            int lineHeightSmall = Width / 10;
            for (int deg = -100; deg <= 100; deg += 5)
            {
                // The window is 29 degrees below pitch and 20 above. At pitch 0 that means -25 to
                // 20 in steps of 5.
                if (deg >= (pitch - 29) && deg <= (pitch + 20))
                {
                    if (deg % 10 == 0)
                    {
                        // No rung at 0, because RenderBackground already draws the horizon line
                        // there.
                        if (deg != 0)
                        {
                            // Screen y of the rung. Example: PitchOff 60, deg 10 and every5deg -6
                            // give 0, so a 10-degree nose-up puts the 10 rung at centre.
                            float verticalDrawingPos = PitchOff + deg * every5deg;
                            //left
                            using (Pen pen = new Pen(Color.White, 2)) DrawLine(pen,
                                -lineHeightSmall - 10, verticalDrawingPos,
                                (Width / 2) - halfwidth - 25f, verticalDrawingPos
                            );
                            //right
                            using (Pen pen = new Pen(Color.White, 2)) DrawLine(pen,
                                (Width / 2) - halfwidth + 25f, verticalDrawingPos,
                                Width / 2 + lineHeightSmall - halfwidth + 10f, verticalDrawingPos
                            );

                            // The same number is printed left of the left segment and right of the
                            // right segment.
                            drawstring((deg).ToString(), ahrsFont, ahrsFont.Size, (SolidBrush)System.Drawing.Brushes.White,
                                    Width / 2 - lineHeightSmall - 35 - halfwidth,
                                    verticalDrawingPos - ahrsFont.Size * 2);
                            drawstring((deg).ToString(), ahrsFont, ahrsFont.Size, (SolidBrush)System.Drawing.Brushes.White,
                                    -1 * (Width / 2 - lineHeightSmall - 15 - halfwidth),
                                    verticalDrawingPos - ahrsFont.Size * 2);
                        }
                    }
                    else
                    {
                        DrawLine(Pens.White,
                            Width / 2 - gapsizeMin - halfwidth, PitchOff + deg * every5deg,
                            Width / 2 + gapsizeMin - halfwidth, PitchOff + deg * every5deg
                        );
                    }
                }
            }
            GL.LoadIdentity();

        }

        /// <summary>
        /// Draws the roll scale: labelled ticks on an arc above centre that turn with -roll, and a
        /// fixed white triangle pointer just inside the arc. The pointer stays still, so roll is
        /// read off where the ticks meet it.
        /// </summary>
        private void RenderRollLines(float roll, float pitch)
        {
            // Sizes follow the height. Example: Height 660 gives heightmul 10, heightRad 215,
            // ticks from radius 245 to 255, and a pointer 12 wide.
            int heightmul = Height / 66;
            int heightRad = (int)((((Height / 15.0) * 4.9f)));
            int the3rdTriangle = heightmul + 2;
            // Tick angles from the vertical; labels show the absolute value, so left and right
            // read the same.
            int[] Lines = new[] { -60, -45, -30, -20, -10, 0, 10, 20, 30, 45, 60 };
            foreach (int num in Lines)
            {
                GL.LoadIdentity();

                GL.Translate(Width / 2, Height / 2, 0);
                // Each tick is drawn straight up after rotating by its angle minus roll, which
                // puts it on the arc.
                GL.Rotate(num - roll, 0, 0, 1);
                drawstring(string.Format("{0,2}", Math.Abs(num)), ahrsFont, ahrsFont.Size, (SolidBrush)System.Drawing.Brushes.White,
                        2 - ahrsFont.Size,
                        -heightmul * 8 - heightRad - ahrsFont.Size);
                using (Pen pen = new Pen(Color.White, 2)) DrawLine(pen, 0, -heightmul * 3 - heightRad, 0, -heightmul * 3 - heightRad - heightmul);
            }
            GL.LoadIdentity();

            GL.Translate(Width / 2, Height / 2, 0);
            RectangleF rad13 = new RectangleF(-heightmul * 3 - heightRad, -heightmul * 3 - heightRad,
                                                ((heightRad + heightmul * 3) * 2),
                                                ((heightRad + heightmul * 3) * 2));
            // DrawArc turns 210 - roll into a start angle of 120 + roll at roll 0. Sweeping 120
            // degrees puts the arc over the ±60 ticks.
            using (Pen pen = new Pen(Color.White, 2)) DrawArc(pen, rad13, 210 + -roll, 120);

            GL.LoadIdentity();
            GL.Translate(Width / 2, Height / 2, 0);
            // The pointer is placed only by Translate, with no Rotate, so it stays at the top of
            // the scale.
            Point[] thirdTriangle = new Point[3];
            thirdTriangle[0] = new Point(-the3rdTriangle + 2, -the3rdTriangle - heightRad);
            thirdTriangle[1] = new Point(+the3rdTriangle - 2, -the3rdTriangle - heightRad);
            thirdTriangle[2] = new Point(0, -the3rdTriangle * 2 - heightRad);

            FillPolygon(Brushes.White, thirdTriangle);
            GL.LoadIdentity();

        }

        /// <summary>
        /// Fixed yellow bars from a quarter to a third of the width on each side of centre. They do
        /// not move with roll or pitch.
        /// </summary>
        private void RenderCenterNeedle()
        {
            GL.Translate(Width / 2, Height / 2, 0);
            using (Pen pen = new Pen(Color.Yellow, 4)) DrawLine(pen, -Width / 3, 0, -Width / 4, 0);
            using (Pen pen = new Pen(Color.Yellow, 4)) DrawLine(pen, Width / 3, 0, Width / 4, 0);
            GL.LoadIdentity();
        }

        /// <summary>
        /// Shows the lidar reading only while it is non-zero and below 25, in a box next to the
        /// bottom right of the compass.
        /// </summary>
        private void RenderLidar()
        {
            if (float.IsNaN(_lidar_alt)) return;
            if (_lidar_alt != 0 && _lidar_alt < 25.0f)
            {
                Rectangle drawArea = new Rectangle(Width - 140, Height - 70, 75, 20);
                FillRectangle(Brushes.Black, drawArea);
                DrawRectangle(Pens.White, drawArea.X, drawArea.Y, drawArea.Width, drawArea.Height);

                GL.Translate(0, Height - 70, 0);

                // The box is drawn in untranslated coordinates and the text after moving down to
                // the box's y, so the text's y is -10 instead of Height - 80.
                drawstring("LDR: " + _lidar_alt.ToString("0.0"), ahrsFont, ahrsFont.Size, (SolidBrush)System.Drawing.Brushes.LightPink, drawArea.Left + 5, -10);
                GL.LoadIdentity();
            }
        }

        /// <summary>
        /// Heading box at x 70; the heading is truncated to a whole number, so 359.9 shows 359.
        /// </summary>
        private void RenderHDG()
        {
            if (float.IsNaN(_heading)) return;
            Rectangle drawArea = new Rectangle(70, Height - 70, 75, 20);
            FillRectangle(Brushes.Black, drawArea);
            DrawRectangle(Pens.White, drawArea.X, drawArea.Y, drawArea.Width, drawArea.Height);

            GL.Translate(70, Height - 70, 0);

            // The origin was moved to x 70, so drawArea.Left - 65 puts the text 5 px inside the
            // box.
            drawstring("HDG: " + (int)_heading, ahrsFont, ahrsFont.Size, (SolidBrush)System.Drawing.Brushes.Lime, drawArea.Left - 65, -10);
            GL.LoadIdentity();
        }

        /// <summary>
        /// Outline of an axis-aligned rectangle as a closed line loop, in the current modelview
        /// frame.
        /// </summary>
        private void DrawRectangle(Pen penn, double x1, double y1, double width, double height)
        {
            GL.LineWidth(penn.Width);
            GL.Color4(penn.Color);
            GL.Begin(PrimitiveType.LineLoop);
            GL.Vertex2(x1, y1);
            GL.Vertex2(x1 + width, y1);
            GL.Vertex2(x1 + width, y1 + height);
            GL.Vertex2(x1, y1 + height);
            GL.End();
        }

        /// <summary>
        /// Despite the Pen argument this fills a disc: a triangle fan over 360 perimeter points,
        /// one per degree. The line width has no effect on the fill.
        /// </summary>
        private void DrawEllipse(Pen penn, Rectangle rect)
        {
            GL.LineWidth(penn.Width);
            GL.Color4(penn.Color);
            GL.Begin(PrimitiveType.TriangleFan);
            float cx;
            float cy;

            for (float num = 0; num < 360; num += 1)
            {
                // The degree count is scaled to radians for Sin/Cos. Sin gives x and Cos gives y,
                // so angle 0 is the bottom of the shape in this y-down space.
                cx = (float)(Math.Sin(num * 0.0174532925199433)) * (rect.Width / 2f);
                cy = (float)(Math.Cos(num * 0.0174532925199433)) * (rect.Height / 2f);
                cx = cx + rect.X + rect.Width / 2;
                cy = cy + rect.Y + rect.Height / 2;
                GL.Vertex2(cx, cy);
            }
            GL.End();
        }

        /// <summary>
        /// Closed outline through the points in order.
        /// </summary>
        private void DrawPolygon(Pen penn, Point[] list) // used vertex
        {
            GL.LineWidth(penn.Width);
            GL.Color4(penn.Color);
            GL.Begin(PrimitiveType.LineLoop);
            foreach (Point thepoint in list)
            {
                GL.Vertex2(thepoint.X, thepoint.Y);
            }
            GL.End();
        }

        private void DrawPolygon(Pen penn, PointF[] list) // used vertex
        {
            GL.LineWidth(penn.Width);
            GL.Color4(penn.Color);
            GL.Begin(PrimitiveType.LineLoop);
            foreach (PointF thepoint in list)
            {
                GL.Vertex2(thepoint.X, thepoint.Y);
            }
            GL.End();
        }

        /// <summary>
        /// Open polyline along an ellipse, one vertex per degree. With Sin for x and Cos for y,
        /// angle 180 is the top. The incoming start is turned into 330 minus start, so
        /// RenderRollLines' 210 becomes 120 and the 120-degree sweep is centred on the top.
        /// </summary>
        private void DrawArc(Pen penn, RectangleF rect, float start, float degrees) // used vertex
        {
            GL.LineWidth(penn.Width);
            GL.Color4(penn.Color);
            GL.Begin(PrimitiveType.LineStrip);

            start = 360 - start;
            start -= 30; //adjust for odd angle

            float cx = 0f;
            float cy = 0f;
            for (float num = start; num <= (float)start + degrees; num += 1)
            {
                cx = (float)(Math.Sin(num * 0.0174532925199433)) * (rect.Width / 2f);
                cy = (float)(Math.Cos(num * 0.0174532925199433)) * (rect.Height / 2f);
                cx = cx + rect.X + (rect.Width / 2f);
                cy = cy + rect.Y + (rect.Height / 2f);
                GL.Vertex2(cx, cy);
            }
            GL.End();
        }

        /// <summary>
        /// Fills a polygon as a triangle fan from its first point. This matches the outline only
        /// when every vertex is visible from the first point, as in the arrow and tail shapes used
        /// here. The brush must be a SolidBrush.
        /// </summary>
        private void FillPolygon(Brush brushh, Point[] list) // used vertex array
        {
            GL.Begin(PrimitiveType.TriangleFan);
            GL.Color4((brushh as SolidBrush).Color);
            foreach (Point thepoint in list)
            {
                GL.Vertex2(thepoint.X, thepoint.Y);
            }
            if (list.Length != 0) GL.Vertex2(list[list.Length - 1].X, list[list.Length - 1].Y);
            GL.End();
        }

        /// <summary>
        /// Fills with separate triangles. The compass arrows pass three points, which make a single
        /// triangle. The brush must be a SolidBrush.
        /// </summary>
        private void FillPolygon(Brush brushh, PointF[] list) // used vertex array
        {
            GL.Begin(PrimitiveType.Triangles);
            GL.Color4((brushh as SolidBrush).Color);
            foreach (PointF thepoint in list)
            {
                GL.Vertex2(thepoint.X, thepoint.Y);
            }
            GL.Vertex2(list[0].X, list[0].Y);
            GL.End();
        }

        /// <summary>
        /// Single line segment in the current modelview frame with the pen's colour and width.
        /// </summary>
        private void DrawLine(Pen penn, double x1, double y1, double x2, double y2) // used color+line and vertex array
        {
            GL.Color4(penn.Color);
            GL.LineWidth(penn.Width);
            GL.Begin(PrimitiveType.Lines);
            GL.Vertex2(x1, y1);
            GL.Vertex2(x2, y2);
            GL.End();
        }

        /// <summary>
        /// Fills a rectangle as a two-triangle fan. A LinearGradientBrush is drawn by giving the
        /// top two vertices its first colour and the bottom two its second, so GL blends them
        /// vertically. Any other brush must be a SolidBrush.
        /// </summary>
        private void FillRectangle(Brush brushh, RectangleF rectf) // used vertex array
        {
            float x = rectf.X;
            float y = rectf.Y;
            float width = rectf.Width;
            float height = rectf.Height;
            GL.Begin(PrimitiveType.TriangleFan);
            GL.LineWidth(0);

            if (brushh.GetType() == typeof(System.Drawing.Drawing2D.LinearGradientBrush))
            {
                System.Drawing.Drawing2D.LinearGradientBrush lb = (LinearGradientBrush)brushh;
                GL.Color4(lb.LinearColors[0]);
            }
            else
            {
                GL.Color4(
                    (brushh as SolidBrush).Color.R / 255f,
                    (brushh as SolidBrush).Color.G / 255f,
                    (brushh as SolidBrush).Color.B / 255f,
                    (brushh as SolidBrush).Color.A / 255f
                    );
            }
            GL.Vertex2(x, y);
            GL.Vertex2(x + width, y);

            if (brushh.GetType() == typeof(System.Drawing.Drawing2D.LinearGradientBrush))
            {
                System.Drawing.Drawing2D.LinearGradientBrush lb = (LinearGradientBrush)brushh;
                GL.Color4(lb.LinearColors[1]);
            }
            else
            {
                GL.Color4(
                    (brushh as SolidBrush).Color.R / 255f,
                    (brushh as SolidBrush).Color.G / 255f,
                    (brushh as SolidBrush).Color.B / 255f,
                    (brushh as SolidBrush).Color.A / 255f
                );
            }
            GL.Vertex2(x + width, y + height);
            GL.Vertex2(x, y + height);

            GL.End();
        }

        /// <summary>
        /// Glyph cache that lives as long as the control, keyed by character, font size and colour.
        /// Each entry owns a GL texture created in this control's context.
        /// </summary>
        Dictionary<int, character> charDict = new Dictionary<int, character>();
        /// <summary>
        /// One cached glyph: the outline path, the 128x128 bitmap it was drawn into, the GL texture
        /// made from it, and the advance width in pixels.
        /// </summary>
        class character
        {
            public GraphicsPath pth;
            public Bitmap bitmap;
            public int gltextureid;
            public int width;
            public int size;
        }

        /// <summary>
        /// Draws text at (x, y) one glyph after another, each as a 128x128 textured square with its
        /// top-left at the pen position. Glyphs not yet cached are rendered with GDI+ and uploaded
        /// first. Null or empty text draws nothing.
        /// </summary>
        private void drawstring(string text, Font font, float fontsize, System.Drawing.SolidBrush brush, float x, float y)
        {
            if (text == null || text == "") return;

            float fontheight = 1;

            foreach (char tChar in text)
            {
                int n = (int)tChar;
                // Character code, fontsize * 1000 and the ARGB colour are combined with XOR. The
                // same character in a different size or colour gets its own texture.
                int charkey = n ^ ((int)(fontsize * 1000)) ^ brush.Color.ToArgb();
                // add to cache
                if (!charDict.ContainsKey(charkey))
                {
                    AHRS_Garmin.character temp = new character();
                    // A fixed 128x128 canvas, so each glyph at the sizes used here fits inside it.
                    temp.bitmap = new Bitmap(128, 128, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    temp.size = (int)(fontsize);
                    temp.bitmap.MakeTransparent(Color.Transparent);
                    // Integer division; this starting value is also the smallest advance a glyph
                    // can get.
                    float width = Width / 150;
                    using (Graphics gfx = Graphics.FromImage(temp.bitmap))
                    {
                        GraphicsPath pth = new GraphicsPath();
                        // The outline is built at fontsize + 5, shifted down by fontsize, filled
                        // with the brush and edged in dark gray, so the ink sits some way below
                        // the quad's top. Callers shift y upward to make up for this.
                        if(text != null) pth.AddString((tChar.ToString() ?? ""), font.FontFamily, (int)FontStyle.Regular, fontsize + 5, new Point(0, (int)fontsize), StringFormat.GenericTypographic);
                        temp.pth = pth;
                        gfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        gfx.DrawPath(new Pen(Color.DarkGray, 1), pth);
                        gfx.FillPath(brush, pth);
                        // The advance is the rightmost point of the outline plus 2 pixels. A space
                        // has no outline points and keeps the starting width.
                        if(pth.PointCount > 0)
                        {
                            foreach (PointF cpoint in pth.PathPoints)
                            {
                                if (cpoint.X > width) width = cpoint.X;
                                if (cpoint.Y > fontheight) fontheight = cpoint.Y;
                            }
                        }
                    }
                    temp.width = (int)(width + 2);
                    // Replace mode makes the texture's own colour and alpha appear unchanged, so
                    // the current GL colour does not tint the text.
                    GL.TexEnv(TextureEnvTarget.TextureEnv, TextureEnvParameter.TextureEnvMode, (int)TextureEnvMode.Replace);
                    // set data from bitmap
                    Bitmap bmp = temp.bitmap;
                    int texture;
                    GL.GenTextures(1, out texture);
                    GL.BindTexture(TextureTarget.Texture2D, texture);
                    // Generate RGBA8 texture.
                    System.Drawing.Imaging.BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    // GDI+ stores Format32bppArgb pixels as B, G, R, A bytes, so the upload reads
                    // them as Bgra into an RGBA texture.
                    GL.TexImage2D(OpenTK.Graphics.OpenGL.TextureTarget.Texture2D, 0, OpenTK.Graphics.OpenGL.PixelInternalFormat.Rgba, data.Width, data.Height, 0, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, OpenTK.Graphics.OpenGL.PixelType.UnsignedByte, data.Scan0);
                    // Setup filtering, wrapping, etc.
                    GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
                    GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
                    GL.Flush();
                    bmp.UnlockBits(data);
                    temp.gltextureid = texture;
                    charDict[charkey] = temp;
                }
                float scale = 1;
                // Spaces are cached but not drawn; the pen position still moves by their advance
                // below.
                if (tChar != ' ') //dont draw space!
                {
                    GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
                    GL.Enable(EnableCap.Texture2D);
                    GL.BindTexture(TextureTarget.Texture2D, charDict[charkey].gltextureid);
                    GL.Begin(PrimitiveType.TriangleFan);
                    GL.TexCoord2(0, 0);
                    GL.Vertex2(x, y);
                    GL.TexCoord2(1, 0);
                    GL.Vertex2(x + charDict[charkey].bitmap.Width * scale, y);
                    GL.TexCoord2(1, 1);
                    GL.Vertex2(x + charDict[charkey].bitmap.Width * scale, y + charDict[charkey].bitmap.Height * scale);
                    GL.TexCoord2(0, 1);
                    GL.Vertex2(x + 0, y + charDict[charkey].bitmap.Height * scale);
                    GL.End();
                    GL.Disable(EnableCap.Texture2D);
                }
                // The pen moves by the glyph's measured advance, not by the 128-pixel quad, so
                // neighbouring quads overlap and their transparent areas blend over each other.
                x += charDict[charkey].width * scale;
            }
        }
    }
}
