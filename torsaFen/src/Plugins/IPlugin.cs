/*
 * The contract a plugin implements: a docking tool window, naming and menu-path text, widget and
 * license flags, and three parameterless hooks for start, close and run.
 */
using DarkUI.Docking;
using System;

namespace Plugins
{
    public interface IPlugin
    {
        DarkToolWindow pluginUI { get; set; }

        bool isWidget { get; }
        String Name { get; }
        String MenuPath { get; }
        String gcsVersion { get; }
        bool isLicenseValidated { get; set; }
        void RunOnStart();
        void RunOnClose();
        void Run();
    }
}
