using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BrideNo;
using Microsoft.Win32;

// One window at a time: the tests share Program's static flags and the registry.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BrideNo.Tests
{
    /// <summary>
    /// The machine the tests work on (folders and registry under /tmp/BrideNo.Tests, see
    /// BrideNo.runsettings) and helpers to drive the main window.
    /// </summary>
    internal static class Machine
    {
        public const string Root = "/tmp/BrideNo.Tests";
        public const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

        static Machine()
        {
            Environment.SetEnvironmentVariable("ProgramFiles(x86)", Root + "/ProgramFilesX86");
            foreach (string dir in new[] { "Windows", "ProgramFilesX86", "ProgramData/Package Cache", "AppData", "home/Desktop", "Common/Desktop", "Common/Start Menu", "Common/Programs" })
                Directory.CreateDirectory(Path.Combine(Root, dir));
        }

        /// <summary>
        /// Empties the test registry and a scratch folder, and resets Program's settings.
        /// </summary>
        public static string Reset(string name)
        {
            // Every switch off and every setting the switches or the window set emptied.
            foreach (FieldInfo field in typeof(Program).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.FieldType == typeof(bool))
                    field.SetValue(null, false);
                else if (field.FieldType == typeof(string) && (field.Name.StartsWith("Product") || field.Name.EndsWith("Folder") || field.Name == "BackupDefinition" || field.Name == "OutputFileName"))
                    field.SetValue(null, string.Empty);
            }
            Program.ProductCodes.Clear();
            Program.AdminMode = true;
            // Through the registry API: Mono caches the keys it has loaded.
            foreach (RegistryKey hive in new[] { HKLM, RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64), RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64) })
            {
                foreach (string key in hive.GetSubKeyNames())
                    hive.DeleteSubKeyTree(key);
            }
            string scratch = Path.Combine(Root, name);
            if (Directory.Exists(scratch))
                Directory.Delete(scratch, true);
            Directory.CreateDirectory(scratch);
            // The machine's shell folders, read by the manager's constructor.
            using (RegistryKey key = HKLM.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders"))
            {
                key.SetValue("Common Desktop", Root + "/Common/Desktop");
                key.SetValue("Common Start Menu", Root + "/Common/Start Menu");
                key.SetValue("Common Programs", Root + "/Common/Programs");
            }
            return scratch;
        }

        public static RegistryKey HKLM => RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);

        /// <summary>
        /// An installed product as an installer leaves it: the uninstall key with DisplayName and
        /// InstallLocation, and root/CADCAM/dir/base.exe. Returns the application path as the code
        /// builds it (MONO_IOMAP=all maps its backslashes).
        /// </summary>
        public static string Install(string code, string displayname, string root, string dir, string basename)
        {
            Directory.CreateDirectory(root + "/CADCAM/" + dir);
            File.WriteAllText(root + "/CADCAM/" + dir + "/" + basename + ".exe", "exe");
            using (RegistryKey key = HKLM.CreateSubKey(Uninstall + code))
            {
                key.SetValue("DisplayName", displayname);
                key.SetValue("InstallLocation", root + "\\");
            }
            return root + "\\CADCAM\\" + dir + "\\";
        }

        /// <summary>
        /// A shell link (.lnk) with an empty item ID list and a LinkInfo that holds the local
        /// target path.
        /// </summary>
        public static void Shortcut(string lnkfile, string target)
        {
            byte[] path = System.Text.Encoding.ASCII.GetBytes(target + "\0\0");
            using (BinaryWriter w = new BinaryWriter(File.Create(lnkfile)))
            {
                w.Write(0x4C);
                w.Write(new byte[0x10]);
                w.Write(3);                     // HasLinkTargetIDList | HasLinkInfo
                w.Write(new byte[0x4C - 0x18]);
                w.Write((ushort)0);             // empty item ID list
                w.Write(0x1C + path.Length);    // LinkInfo size
                w.Write(0x1C);                  // LinkInfo header size
                w.Write(1);                     // VolumeIDAndLocalBasePath
                w.Write(0x1C);                  // VolumeID offset
                w.Write(0x1C);                  // LocalBasePath offset
                w.Write(0);
                w.Write(0x1C + path.Length - 1);
                w.Write(path);
            }
        }

        public static T Get<T>(object target, string name) =>
            (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

        /// <summary>
        /// Calls a handler of the window as its button, menu or mode would.
        /// </summary>
        public static void Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);

        /// <summary>
        /// Shows the window (its Load runs the start mode) and waits for the worker.
        /// </summary>
        public static ZalriFen.BrideNo Open()
        {
            ZalriFen.BrideNo form = new ZalriFen.BrideNo();
            form.Show();
            Wait(form);
            return form;
        }

        /// <summary>
        /// Pumps the window's messages until the worker has finished and its completion ran.
        /// </summary>
        public static void Wait(ZalriFen.BrideNo form)
        {
            var worker = Get<WinForms.Controls.ProgressWorker>(form, "progressWorker");
            DateTime until = DateTime.Now.AddSeconds(60);
            while (DateTime.Now < until && (worker.IsBusy || Program.DetectProducts || Program.ScanProducts || Program.RemoveSelected || Program.RemoveProducts))
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        public static string Log(ZalriFen.BrideNo form) => string.Join("\n", Get<System.Collections.Generic.List<string>>(form, "LogText"));
    }
}
