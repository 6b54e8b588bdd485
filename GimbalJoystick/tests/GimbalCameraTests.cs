using System;
using System.IO;
using System.Threading;
using GimbalJoystick;
using JoystickControlApi;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GimbalJoystick.Tests
{
    [TestClass]
    public class GimbalCameraTests
    {
        [TestMethod]
        public void Joystick_MovesCameraState()
        {
            var gimbalCamera = new GimbalCamera();
            gimbalCamera.Joystick.m_iJoystickButtonsSelect[(int)GimbalCamera.JoystickFunctionIndex.ZOOM_IN] = 0;
            gimbalCamera.Joystick.m_iJoystickButtonsSelect[6] = 1; // record
            var updated = new AutoResetEvent(false);
            gimbalCamera.gotJoystickUpdate += (s, e) => updated.Set();
            gimbalCamera.StartJoystickThread();
            try
            {
                Assert.AreEqual("USB joystick 0", gimbalCamera.GetJoyName());

                JoystickControl.SetAxis(0, 255);
                Assert.IsTrue(updated.WaitOne(2000));
                Assert.AreEqual(0, gimbalCamera.Joystick.m_iJoystickRoll);  // full deflection, reversed by default
                Assert.AreEqual(512, gimbalCamera.Joystick.m_iJoystickPitch);

                JoystickControl.SetButton(0, true);
                Assert.IsTrue(updated.WaitOne(2000));
                Assert.IsTrue(gimbalCamera.Camera.ZoomInState);

                JoystickControl.SetButton(1, true);
                Assert.IsTrue(updated.WaitOne(2000));
                Assert.IsTrue(gimbalCamera.Camera.SetRecordStatus);

                JoystickControl.SetButton(0, false);
                Assert.IsTrue(updated.WaitOne(2000));
                Assert.IsFalse(gimbalCamera.Camera.ZoomInState);
                Assert.IsTrue(gimbalCamera.Camera.SetRecordStatus);  // record toggles on press only
            }
            finally
            {
                gimbalCamera.StopJoystickThread();
                JoystickControl.SetAxis(0, 128);
                JoystickControl.SetButton(1, false);
            }
        }

        [TestMethod]
        public void Configuration_SaveRestore_RoundTrip()
        {
            string file = Path.GetTempFileName();
            var saved = new GimbalCamera { InputMode = 1, PELCO_Port = "COM7", DoAutoTracking = false, MaxRepositionDistance = 80 };
            saved.Joystick.m_iJoystickButtonsSelect[6] = 3;
            saved.Joystick.m_iJoystickPitchReverse = 1;
            saved.Joystick.m_iSensitivity = 48.5f;
            saved.Joystick.m_joystickZoomAxisAnalogEnabled = true;
            saved.Camera.SharpnessIR = 2;
            saved.Camera.PilotAngle = -20.5f;
            saved.setUsbJoystickId(2);
            saved.setXboxJoystickId(1);
            saved.SaveConfiguration(file);

            var restored = new GimbalCamera();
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
            Assert.AreEqual(512, GimbalCamera.scaleJoystickInput(128, 1, 32));                  // centre
            Assert.AreEqual(552, GimbalCamera.scaleJoystickInput(160, 1, 32));
            Assert.AreEqual(472, GimbalCamera.scaleJoystickInput(160, -1, 32));                 // reverse mirrors about the centre
            Assert.AreEqual(592, GimbalCamera.scaleJoystickInput(160, 1, 64));                  // double sensitivity, double deflection
            Assert.AreEqual(1023, GimbalCamera.scaleJoystickInput(255, 1, 32));                 // clamped high
            Assert.AreEqual(0, GimbalCamera.scaleJoystickInput(0, 1, 32));                      // clamped low
        }
    }
}
