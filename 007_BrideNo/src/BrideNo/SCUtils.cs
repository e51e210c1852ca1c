namespace BrideNo
{
    using System;
    using System.Configuration.Install;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.ServiceProcess;
    using Microsoft.Win32;

    /// <summary>
    /// Helpers for paths, services, processes, scheduled tasks and driver entries, used by the
    /// form and the product manager.
    /// </summary>
    public static class SCUtils
    {
        /// <summary>
        /// Driver entries live one level below the device class keys.
        /// </summary>
        private const string DriverClassKey = @"SYSTEM\CurrentControlSet\Control\Class";

        public static string TrailingBackslash(string inputstring) => EvvovikProductManager.TrailingBackslash(inputstring);

        public static bool MyDirExists(string foldername) => EvvovikProductManager.MyDirExists(foldername);

        public static bool MyFileExists(string filename) => EvvovikProductManager.MyFileExists(filename);

        /// <summary>
        /// Deletes the CodeMeter check and restart tasks with schtasks.
        /// </summary>
        public static void DeleteSchedulerTasks()
        {
            foreach (string taskname in new[] { "run CodeMeter check", "run CodeMeter restart" })
            {
                using (Process proc = Process.Start(new ProcessStartInfo("schtasks.exe", "/Delete /TN \"" + taskname + "\" /F") { UseShellExecute = false, CreateNoWindow = true }))
                {
                    proc.WaitForExit();
                }
            }
        }

        /// <summary>
        /// Counts the driver entries whose ProviderName is the vendor.
        /// </summary>
        public static int FindOEMDriverRegentries(string vendor) => ForEachOEMDriverRegentry(vendor, null);

        /// <summary>
        /// Deletes the driver entries whose ProviderName is the vendor; returns how many.
        /// </summary>
        public static int DeleteOEMDriverRegentries(string vendor) => ForEachOEMDriverRegentry(vendor, (classkey, name) => classkey.DeleteSubKeyTree(name));

        private static int ForEachOEMDriverRegentry(string vendor, Action<RegistryKey, string> action)
        {
            int count = 0;
            using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (RegistryKey classes = hklm.OpenSubKey(DriverClassKey))
            {
                if (classes == null)
                    return 0;
                foreach (string classname in classes.GetSubKeyNames())
                {
                    using (RegistryKey classkey = hklm.OpenSubKey(DriverClassKey + "\\" + classname, action != null))
                    {
                        if (classkey == null)
                            continue;
                        foreach (string drivername in classkey.GetSubKeyNames())
                        {
                            string provider;
                            using (RegistryKey driverkey = classkey.OpenSubKey(drivername))
                                provider = driverkey?.GetValue("ProviderName") as string;
                            if (string.Equals(provider, vendor, StringComparison.OrdinalIgnoreCase))
                            {
                                action?.Invoke(classkey, drivername);
                                count++;
                            }
                        }
                    }
                }
            }
            return count;
        }

        public static bool CheckServiceInSCM(string servicename) =>
            ServiceController.GetServices().Any(s => string.Equals(s.ServiceName, servicename, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Stops and deletes the service; true when the uninstall ran without error.
        /// </summary>
        public static bool DeleteService(string servicename)
        {
            using (ServiceInstaller installer = new ServiceInstaller())
            {
                installer.Context = new InstallContext();
                installer.ServiceName = servicename;
                installer.Uninstall(null);
            }
            return true;
        }

        private static Process[] GetProcesses(string exename) => Process.GetProcessesByName(Path.GetFileNameWithoutExtension(exename));

        public static bool IsProcessOpen(string exename) => GetProcesses(exename).Length > 0;

        /// <summary>
        /// The full image path of the first running process of that name, or empty.
        /// </summary>
        public static string GetOpenProcessPath(string exename)
        {
            foreach (Process proc in GetProcesses(exename))
            {
                try
                {
                    return proc.MainModule.FileName;
                }
                catch (Exception)
                {
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Kills every running process of that name; true when at least one was ended.
        /// </summary>
        public static bool KillProcess(string exename)
        {
            bool killed = false;
            foreach (Process proc in GetProcesses(exename))
            {
                proc.Kill();
                proc.WaitForExit();
                killed = true;
            }
            return killed;
        }
    }
}
