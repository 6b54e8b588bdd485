/*
 * Exposes the camera report window as a widget plugin. Run builds a new PhotoCameraDock into
 * pluginUI and replaces the serialization key the dock sets for itself with "PhotoCameraPlugin",
 * so saved dock layouts can find it; the start and close hooks are empty.
 */
using DarkUI.Docking;
using Plugins;

namespace PhotoCameraPlugin
{
    public class PhotoCamera : IPlugin
    {
        public DarkToolWindow pluginUI { get; set; }

        public string Name => "Camera Reporter";

        public string MenuPath => "View/PhotoCamera";

        public string gcsVersion => "1.5.0.x";

        public bool isWidget => true;

        public bool isLicenseValidated { get; set; }

        #region plugin functions

        public void Run()
        {
            // create plugin dock
            pluginUI = new PhotoCameraDock();

            //Set Dock content key so that it will be serialized correctly
            pluginUI.SerializationKey = "PhotoCameraPlugin";
        }

        public void RunOnClose()
        {
        }

        public void RunOnStart()
        {
        }

        #endregion plugin functions
    }
}
