using Microsoft.Win32;

namespace SiCommonPortalController
{
    /// <summary>
    /// Reads the portal's configuration from the registry, below basePath.
    /// </summary>
    internal static class SiCPortalRegistryHelper
    {
        public enum SiERegistryScope
        {
            System
        }

        public static string basePath;

        public static string GetConfigString(SiERegistryScope scope, string subKey, string name, string defaultValue)
        {
            // The paths are written with '/', the registry separates keys with '\'.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey((basePath + subKey).Replace('/', '\\')))
            {
                object value = key?.GetValue(name);
                return value != null ? value.ToString() : defaultValue;
            }
        }
    }
}
