using System;
using System.IO;
using System.Threading;
using DalraDex;
using JoystickControlApi;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DalraDex.Tests
{
    [TestClass]
    public class CaldeLiaTests
    {
        [TestMethod]
        public void Joystick_MovesCameraState()
        {
            var caldeLia = new CaldeLia();
            caldeLia.Joystick.m_iJoystickButtonsSelect[(int)CaldeLia.JoystickFunctionIndex.ZOOM_IN] = 0;
            caldeLia.Joystick.m_iJoystickButtonsSelect[6] = 1; // record
            var updated = new AutoResetEvent(false);
            caldeLia.gotJoystickUpdate += (s, e) => updated.Set();
            caldeLia.StartJoystickThread();
            try
            {
                Assert.AreEqual("USB joystick 0", caldeLia.GetJoyName());

                JoystickControl.SetAxis(0, 255);
                Assert.IsTrue(updated.WaitOne(2000));
                Assert.AreEqual(0, caldeLia.Joystick.m_iJoystickRoll);  // full deflection, reversed by default
                Assert.AreEqual(512, caldeLia.Joystick.m_iJoystickPitch);

                JoystickControl.SetButton(0, true);
                Assert.IsTrue(updated.WaitOne(2000));
                Assert.IsTrue(caldeLia.Camera.ZoomInState);

                JoystickControl.SetButton(1, true);
                Assert.IsTrue(updated.WaitOne(2000));
                Assert.IsTrue(caldeLia.Camera.SetRecordStatus);

                JoystickControl.SetButton(0, false);
                Assert.IsTrue(updated.WaitOne(2000));
                Assert.IsFalse(caldeLia.Camera.ZoomInState);
                Assert.IsTrue(caldeLia.Camera.SetRecordStatus);  // record toggles on press only
            }
            finally
            {
                caldeLia.StopJoystickThread();
                JoystickControl.SetAxis(0, 128);
                JoystickControl.SetButton(1, false);
            }
        }

        [TestMethod]
        public void Configuration_SaveRestore_RoundTrip()
        {
            string file = Path.GetTempFileName();
            var saved = new CaldeLia { InputMode = 1, PELCO_Port = "COM7", DoAutoTracking = false, MaxRepositionDistance = 80 };
            saved.Joystick.m_iJoystickButtonsSelect[6] = 3;
            saved.Joystick.m_iJoystickPitchReverse = 1;
            saved.Joystick.m_iSensitivity = 48.5f;
            saved.Joystick.m_joystickZoomAxisAnalogEnabled = true;
            saved.Camera.SharpnessIR = 2;
            saved.Camera.PilotAngle = -20.5f;
            saved.setUsbJoystickId(2);
            saved.setXboxJoystickId(1);
            saved.SaveConfiguration(file);

            var restored = new CaldeLia();
            restored.RestoreConfiguration(file);
            File.Delete(file);

            Assert.AreEqual(1, restored.InputMode);
            Assert.AreEqual("COM7", restored.PELCO_Port);
            Assert.IsFalse(restored.DoAutoTracking);
            Assert.AreEqual(80, restored.MaxRepositionDistance);
            Assert.AreEqual(3, restored.Joystick.m_iJoystickButtonsSelect[6]);
            Assert.AreEqual(31, restored.Joystick.m_iJoystickButtonsSelect[0]);
            Assert.AreEqual(1, restored.Joystick.m_iJoystickPitchReverse);
            Assert.AreEqual(-1, restored.Joystick.m_iJoystickRollReverse);
            Assert.AreEqual(48.5f, restored.Joystick.m_iSensitivity);
            Assert.IsTrue(restored.Joystick.m_joystickZoomAxisAnalogEnabled);
            Assert.IsFalse(restored.Joystick.m_joystickZoomAxisEnabled);
            Assert.AreEqual(2, restored.Camera.SharpnessIR);
            Assert.AreEqual(-20.5f, restored.Camera.PilotAngle);
            Assert.AreEqual(2, restored.GetJoystickID());
            Assert.AreEqual(1, restored.GetXboxJoystickId());
        }

        [TestMethod]
        public void ScaleJoystickInput_ReverseSensitivityClamp()
        {
            Assert.AreEqual(512, CaldeLia.scaleJoystickInput(128, 1, 32));                  // centre
            Assert.AreEqual(552, CaldeLia.scaleJoystickInput(160, 1, 32));
            Assert.AreEqual(472, CaldeLia.scaleJoystickInput(160, -1, 32));                 // reverse mirrors about the centre
            Assert.AreEqual(592, CaldeLia.scaleJoystickInput(160, 1, 64));                  // double sensitivity, double deflection
            Assert.AreEqual(1023, CaldeLia.scaleJoystickInput(255, 1, 32));                 // clamped high
            Assert.AreEqual(0, CaldeLia.scaleJoystickInput(0, 1, 32));                      // clamped low
        }
    }
}
