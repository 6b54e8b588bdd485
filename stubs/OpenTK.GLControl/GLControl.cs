// Stand-in for OpenTK's GLControl: a UserControl that owns an OpenGL context (OpenTK 2.0.0) on its own window.
// Under Mono the X11 display, screen and root window are read from Mono's Windows Forms driver.
using System;
using System.Reflection;
using System.Windows.Forms;
using OpenTK.Graphics;
using OpenTK.Platform;

namespace OpenTK
{
    public class GLControl : UserControl
    {
        private IGraphicsContext context;
        private IWindowInfo windowInfo;
        private bool vsync;

        public GLControl()
        {
            SetStyle(ControlStyles.Opaque | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            DoubleBuffered = false;
        }

        public IGraphicsContext Context => context;

        public bool VSync
        {
            get { return vsync; }
            set
            {
                vsync = value;
                if (context == null) return;
                MakeCurrent();
                context.SwapInterval = value ? 1 : 0;
            }
        }

        public void MakeCurrent()
        {
            if (!IsHandleCreated) CreateControl();
            context.MakeCurrent(windowInfo);
        }

        public void SwapBuffers()
        {
            context.SwapBuffers();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            var x11 = Type.GetType("System.Windows.Forms.XplatUIX11, System.Windows.Forms");
            if (x11 == null)
                windowInfo = Utilities.CreateWindowsWindowInfo(Handle);
            else
            {
                Func<string, object> field = name => x11.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                windowInfo = Utilities.CreateX11WindowInfo((IntPtr)field("DisplayHandle"), (int)field("ScreenNo"), Handle, (IntPtr)field("RootWindow"), IntPtr.Zero);
            }
            context = new GraphicsContext(GraphicsMode.Default, windowInfo);
            context.MakeCurrent(windowInfo);
            context.LoadAll();
            VSync = vsync;
            base.OnHandleCreated(e);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (context != null) context.Dispose();
            context = null;
            if (windowInfo != null) windowInfo.Dispose();
            windowInfo = null;
            base.OnHandleDestroyed(e);
        }
    }
}
