// Stand-in for the joystick device API (USB and Xbox joysticks): one simulated device whose axes and
// buttons a caller sets; each open control reports a changed state through JoystickInfo on its next Poll.
using System;

namespace JoystickControlApi
{
    public delegate void DeviceEventHandler(object sender, JoystickControlEventArgs e, bool a_iStatus);

    public class JoystickDeviceInfo
    {
        public int[] m_axis = { 128, 128, 128, 128 };
        public int[] m_aButtons = new int[32];
    }

    public class JoystickControlEventArgs : EventArgs
    {
        public JoystickDeviceInfo m_deviceInfo;
    }

    public interface IJoystickControl
    {
        event DeviceEventHandler JoystickInfo;
        void Poll();
        void CloseInputPort();
        string GetName();
    }

    public abstract class JoystickControl : IJoystickControl
    {
        private static readonly JoystickDeviceInfo device = new JoystickDeviceInfo();
        private static int version;
        private int seenVersion = version;

        public uint m_oJoyId;
        public event DeviceEventHandler JoystickInfo;

        /// <summary>Moves an axis of the device (0..255, centre 128).</summary>
        public static void SetAxis(int axis, int value) { lock (device) { device.m_axis[axis] = value; version++; } }

        /// <summary>Presses or releases a button of the device.</summary>
        public static void SetButton(int button, bool pressed) { lock (device) { device.m_aButtons[button] = pressed ? 1 : 0; version++; } }

        /// <summary>Reports the device state through JoystickInfo if it changed since the last poll.</summary>
        public void Poll()
        {
            var info = new JoystickDeviceInfo();
            lock (device)
            {
                if (seenVersion == version) return;
                seenVersion = version;
                device.m_axis.CopyTo(info.m_axis, 0);
                device.m_aButtons.CopyTo(info.m_aButtons, 0);
            }
            JoystickInfo?.Invoke(this, new JoystickControlEventArgs { m_deviceInfo = info }, true);
        }

        public void CloseInputPort() { }

        public abstract string GetName();
    }

    public class JoystickControlUSB : JoystickControl
    {
        public static int getJoysticksCount() { return 1; }

        public override string GetName() { return "USB joystick " + m_oJoyId; }
    }

    public class JoystickControlX : JoystickControl
    {
        public override string GetName() { return "Xbox controller " + m_oJoyId; }
    }
}
