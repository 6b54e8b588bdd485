/*
 * Manages add-in assemblies in the user plugins folder. First, two list files queue removals and
 * zip updates, and these are applied. Then every DLL in the Plugins subfolder is loaded and
 * scanned for concrete IPlugin types, and each instance is kept only if its required station
 * version passes isPluginCompatible. The pending methods and LoadPlugins all work on the same
 * Plugins folder, so the folder LoadPlugins scans shows whatever was removed or extracted before
 * it ran. Problems are appended to the caller's StringBuilder log rather than thrown.
 * InstalledPluginsInfo holds the name and version of every assembly that loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using torsaFen;

namespace Plugins
{
    // Define a structure to represent plugin information
    public struct PluginInfo
    {
        /// <summary>
        /// The loaded assembly's simple name plus ".dll", as filled in by LoadPlugins.
        /// </summary>
        public string PluginFileName { get; set; }
        public string PluginVersion { get; set; }
    }

    public class PluginLoader
    {
        // Variable to store information about installed plugins
        public static List<PluginInfo> InstalledPluginsInfo;

        // Method to split version string into integers
        public static Tuple<int, int, int> splitVersion(string version)
        {
            try
            {
                if (version.Split('.').Length < 3) throw new Exception("Application version is not full.");
                // Attempt to parse version numbers from the string
                int v1 = int.Parse(version.Split('.')[0]);
                int v2 = int.Parse(version.Split('.')[1]);
                int v3 = int.Parse(version.Split('.')[2]);

                // Return tuple containing version numbers
                return new Tuple<int, int, int>(v1, v2, v3);
            }
            catch (Exception ex)
            {
                // Log version split failure
                System.Diagnostics.Debug.WriteLine("Version split failed:" + ex.Message);
            }

            // Return null if version splitting failed
            return null;
        }

        // Method to check if a plugin is compatible with the current GCS version
        public static bool isPluginCompatible(string gcsVersion, string minVersion)
        {
            // Compares major, then minor, then patch, and only the first three parts count.
            // Example: station "2.3.0" against required "2.2.9" has equal majors and minor 3 > 2,
            // so true; against "2.3.1" the minors are equal and patch 0 < 1, so false.
            Tuple<int, int, int> v_gcs = splitVersion(gcsVersion);
            Tuple<int, int, int> v_plugin = splitVersion(minVersion);

            // An unparsable version on either side makes the plug-in count as incompatible.
            if (v_gcs == null) return false;
            if (v_plugin == null) return false;

            if (v_gcs.Item1 > v_plugin.Item1) return true;

            // Reached only when the station major is equal to or lower than the required one; a
            // lower major fails this test and ends in the else branch.
            if ((v_gcs.Item1 >= v_plugin.Item1) && (v_gcs.Item2 >= v_plugin.Item2))
            {
                if ((v_gcs.Item2 > v_plugin.Item2))
                {
                    return true;
                }

                if ((v_gcs.Item2 == v_plugin.Item2))
                {
                    if (v_gcs.Item3 >= v_plugin.Item3) return true; else return false;
                }

                return false;
            }
            else
            {
                return false;
            }
        }

        // Method to delete pending plugin files
        public static bool DeletePengingPlugins(ref StringBuilder sbLog)
        {
            // The removal list lives in the user data directory, one plug-in name per line without
            // extension. Each name points to a DLL under the Plugins subfolder of the user plugins
            // directory, and names with no matching file are skipped silently.
            string filename = System.IO.Path.Combine(Utilities.Settings.GetUserDataDirectory(), "to_be_deleted.txt");
            if (File.Exists(filename))
            {
                using (StreamReader sr = File.OpenText(filename))
                {
                    try
                    {
                        string s = "";
                        while ((s = sr.ReadLine()) != null)
                        {
                            string toBeDeleted = System.IO.Path.Combine(Utilities.Settings.GetUserPluginsDirectory(), "Plugins", s + ".dll");
                            try { if (File.Exists(toBeDeleted)) File.Delete(toBeDeleted); }
                            catch (Exception ex) { sbLog.AppendLine("Failed to delete .dll " + ex.Message); }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed read keeps the list, so the entries not yet removed are
                        // retried at the next start.
                        sbLog.AppendLine("Failed to delete .dll " + ex.Message);
                        return true;
                    }
                }
                File.Delete(filename);
            }

            // Always returns true; failures are reported only through sbLog.
            return true;
        }

        // Method to extract pending plugin files
        public static bool ExtractPengingPlugins(ref StringBuilder sbLog)
        {
            // The update list holds full paths to zip files, one per line. Each archive is
            // unpacked over the user plugins directory with overwrite on, so its entries need the
            // Plugins subfolder in their paths to land where LoadPlugins looks.
            string filename = System.IO.Path.Combine(Utilities.Settings.GetUserDataDirectory(), "to_be_updated.txt");
            if (File.Exists(filename))
            {

                using (StreamReader sr = File.OpenText(filename))
                {
                    try
                    {
                        string s = "";
                        while ((s = sr.ReadLine()) != null)
                        {
                            if (File.Exists(s))
                            {
                                try
                                {
                                    using (var fs = File.OpenRead(s))
                                    {
                                        using (var za = new ZipArchive(fs))
                                        {
                                            bool wasFailed;
                                            ExtractToDirectory(za, Utilities.Settings.GetUserPluginsDirectory(), true, out wasFailed);
                                            if (wasFailed) sbLog.AppendLine("ExtractPengingPlugins(): some entries of " + s + " were not extracted.");
                                        }
                                    }
                                }
                                catch (Exception ex) { sbLog.AppendLine("ExtractPengingPlugins():" + ex.Message); }

                                // The archive is deleted whether or not extraction succeeded; a
                                // failed extraction is logged above.
                                try { File.Delete(s); }
                                catch (Exception ex) { sbLog.AppendLine("ExtractPengingPlugins():" + ex.Message); }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed read keeps the list, so the updates not yet applied are
                        // retried at the next start.
                        sbLog.AppendLine("ExtractPengingPlugins():" + ex.Message);
                        return true;
                    }
                }

                File.Delete(filename);
            }

            return true;
        }

        // Method to load installed plugins
        public static ICollection<IPlugin> LoadPlugins(ref StringBuilder sbLog)
        {
            // Create new list
            InstalledPluginsInfo = new List<PluginInfo>();

            // Path to the plugins folder
            string plugins_path = Utilities.Settings.GetUserPluginsDirectory() + Path.DirectorySeparatorChar + "Plugins";

            // Returns if folder doen't exist
            if (!Directory.Exists(plugins_path)) return null;

            // Get array of plugin library files
            string[] pluginLibraryFiles = Directory.GetFiles(plugins_path, "*.dll");

            // Load and add plugin assemblies to collection
            ICollection<Assembly> plugins = new List<Assembly>(pluginLibraryFiles.Length);
            foreach (string pluginLibraryFile in pluginLibraryFiles)
            {
                // Reads the assembly identity from the file, and Assembly.Load then loads it by
                // that name. A load failure is logged as an incompatibility and the file is
                // skipped.
                AssemblyName assemblyName = null;

                try
                {
                    assemblyName = AssemblyName.GetAssemblyName(pluginLibraryFile);
                    Assembly assembly = Assembly.Load(assemblyName);
                    plugins.Add(assembly);
                }
                catch
                {
                    sbLog.AppendLine("Plugin " + (assemblyName != null ? assemblyName.Name : Path.GetFileNameWithoutExtension(pluginLibraryFile)) + " is not compatible with current GCS version.");
                }
            }

            // Get list of installed plugins
            Type pluginInterfaceType = typeof(IPlugin);
            ICollection<Type> pluginTypes = new List<Type>();
            foreach (Assembly plugin in plugins)
            {
                if (plugin != null)
                {
                    // Narrow down type to IPlugin
                    try
                    {
                        // GetTypes throws if any type in the assembly can't be loaded. The whole
                        // assembly then contributes no plug-in types, yet its name and version are
                        // still recorded below.
                        Type[] types = plugin.GetTypes();
                        foreach (Type type in types)
                        {
                            if (type.IsInterface || type.IsAbstract)
                            {
                                continue;
                            }
                            else
                            {
                                // Matches by the interface's full name, so a class implementing
                                // IPlugin directly or through a base type qualifies. Interfaces
                                // and abstract classes were skipped above because they can't be
                                // instantiated.
                                if (type.GetInterface(pluginInterfaceType.FullName) != null)
                                    pluginTypes.Add(type);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        sbLog.AppendLine("Unable to load plugin: " + plugin.FullName + ". Error:" + e.Message);
                    }

                    // One entry is made per loaded assembly, not per plug-in type, so an assembly
                    // with no IPlugin types still appears in InstalledPluginsInfo.
                    PluginInfo pi = new PluginInfo();
                    pi.PluginFileName = plugin.GetName().Name + ".dll";
                    pi.PluginVersion = plugin.GetName().Version.ToString();

                    InstalledPluginsInfo.Add(pi);

                }
            }

            // Create list of plugins
            ICollection<IPlugin> pluginObjects = new List<IPlugin>(pluginTypes.Count);

            // Each type needs a public parameterless constructor for Activator.CreateInstance. A
            // missing or throwing constructor is logged and the type is skipped. A null or
            // malformed gcsVersion makes the version check return false.
            foreach (Type pluginType in pluginTypes)
            {
                try
                {
                    // Create plugin instance
                    IPlugin plugin = (IPlugin)Activator.CreateInstance(pluginType);

                    // Check compatibility before adding to list
                    if (isPluginCompatible(typeof(MainView).Assembly.GetName().Version.ToString(), plugin.gcsVersion)) // Control.ProductVersion is 1.0.0.0 under Mono
                    {
                        // Store plugin information
                        pluginObjects.Add(plugin);
                    }
                    else
                    {
                        sbLog.AppendLine("Plugin " + pluginType.Name + " v" +
                                     pluginType.Assembly.GetName().Version.ToString() +
                                     " not loaded, min. ElvaVik version rerquired: " + plugin.gcsVersion);
                    }
                }
                catch (Exception e)
                {
                    sbLog.AppendLine("Plugin " + pluginType.Name + " was not loaded, Error: " + e.Message);
                }
            }


            // Return list of installed plugins
            return pluginObjects;
        }

        // Method to extract zip archive to a directory
        public static void ExtractToDirectory(ZipArchive archive, string destinationDirectoryName, bool overwrite, out bool extractWasFailed)
        {
            // Starts as success and is set only by skipped or failed entries in the overwrite
            // path.
            extractWasFailed = false;

            // Without overwrite, the library extraction is used, which throws if any target file
            // already exists; the flag stays false either way.
            if (!overwrite)
            {
                archive.ExtractToDirectory(destinationDirectoryName);
                return;
            }

            // An empty destination means the current directory. The trailing separator stops the
            // prefix check below from accepting a sibling folder such as C:\PluginsOld when the
            // root is C:\Plugins.
            string destinationRoot = System.IO.Path.GetFullPath(string.IsNullOrEmpty(destinationDirectoryName) ? Directory.GetCurrentDirectory() : destinationDirectoryName);
            if (!destinationRoot.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                destinationRoot += System.IO.Path.DirectorySeparatorChar;

            // This public method uses ZipArchiveEntry.ExtractToFile(),
            // so it resolves filename conflicts by ovewriting 'existing' files.
            foreach (ZipArchiveEntry file in archive.Entries)
            {
                string completeFileName = System.IO.Path.GetFullPath(System.IO.Path.Combine(destinationRoot, file.FullName));

                // Entries whose resolved path falls outside the destination root, for example
                // "..\x.dll", are not written and are reported through the flag.
                if (!completeFileName.StartsWith(destinationRoot, StringComparison.OrdinalIgnoreCase))
                {
                    extractWasFailed = true;
                    continue;
                }

                // Parent folders are created for every entry, including directory-only entries,
                // before any file is written.
                string directory = System.IO.Path.GetDirectoryName(completeFileName);
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                try
                {
                    // An empty Name marks a directory entry, which has nothing to write. An entry
                    // whose name contains "Localization.dll" is never extracted, so an existing
                    // copy is left as it is.
                    if ((file.Name != "") && (!file.Name.Contains("Localization.dll")))
                        file.ExtractToFile(completeFileName, true);
                }
                catch
                {
                    extractWasFailed = true;
                }

            }
        }
    }
}
