/*
 * Loads a portal client assembly from a path built once from a folder and a file name.
 * LoadAssembly reports its result as a state value instead of throwing, and only on success sets
 * UsedAssembly.
 */
using System;
using System.IO;
using System.Reflection;

namespace SiCommonPortalController
{
    /// <summary>
    /// Loads the portal client assembly from a folder.
    /// </summary>
    internal class SiCPortalAssemblyManager
    {
        /// <summary>
        /// The type in the portal client assembly that is created once per client type.
        /// </summary>
        public const string PortalManagerHubName = "Evvovik.PortalClient.PortalManagerHub";

        public enum LoadAssemblyStates
        {
            OK,
            ErrorUnknown,
            ErrorFileNotFound
        }

        private readonly string assemblyPath;

        public SiCPortalAssemblyManager(string folder, string fileName)
        {
            // Path.Combine returns fileName alone when fileName is rooted, so "C:\\a" with "b.dll"
            // gives "C:\\a\\b.dll", but with "D:\\b.dll" it gives "D:\\b.dll".
            this.assemblyPath = Path.Combine(folder, fileName);
        }

        public Assembly UsedAssembly { get; set; }

        public LoadAssemblyStates LoadAssembly()
        {
            if (!File.Exists(this.assemblyPath))
            {
                // UsedAssembly is left as it was when the file is missing.
                return LoadAssemblyStates.ErrorFileNotFound;
            }
            try
            {
                this.UsedAssembly = Assembly.LoadFrom(this.assemblyPath);
                return LoadAssemblyStates.OK;
            }
            catch (Exception ex)
            {
                // Any load failure, such as a bad image, is logged and mapped to ErrorUnknown, and
                // UsedAssembly keeps its earlier value.
                SiCPortalLogger.Instance.Warn("Could not load " + this.assemblyPath, ex);
                return LoadAssemblyStates.ErrorUnknown;
            }
        }

        public override string ToString()
        {
            return this.assemblyPath;
        }
    }
}
