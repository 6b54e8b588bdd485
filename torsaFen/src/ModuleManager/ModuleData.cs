/*
 * Plain data holders for what RepositoryClient returns. ModuleData fills one ModuleControlUI row,
 * with AssemblyVersion becoming Version and FilePathUri becoming ModulePathRemote. A ModulePackage
 * becomes a top bar button whose PackageTitle filters the module list.
 */
using System;

namespace torsaFen.ModuleManager
{
    public class ModuleData
    {
        public string Title { get; set; }

        public string ProductName { get; set; }
        
        public string Description { get; set; }

        public string Company { get; set; }

        public Guid Guid { get; set; }

        public string AssemblyVersion { get; set; }

        public string AssemblyFileVersion { get; set; }
                
        public string FilePathUri { get; set; }
    }
    

    public class ModulePackage
    {
        public string PackageTitle { get; set; }

        public string PackageDescription { get; set; }

        public string PackageContents { get; set; }

        public string Metadata { get; set; }
    }
}
