/*
 * Tests that an installed product can be backed up, both directly through EvvovikProductManager
 * and through the window's menu, and restored from an .sbd file on the command line. They also
 * check that a registry key exported to a .reg file and imported again comes back unchanged.
 * Backup and Uninstall are shared steps: the first installs a product into a scratch folder, adds
 * a settings file and backs it up, and the second removes its folders and uninstall key, so a
 * later check can only pass if the restore put them back. Dialogs.Answer must be armed before the
 * window opens, so that the confirmation the window shows on start is answered.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrideNo;
using ComponentOwl.BetterListView;
using Microsoft.Win32;
using Xunit;

namespace BrideNo.Tests
{
    /// <summary>
    /// Creating a backup and restoring it, and the .sbd and .reg round trip
    /// they rest on.
    /// </summary>
    public class BackupRestoreTests
    {
        /// <summary>
        /// The product code, used as the uninstall key's name and as the start of the backup's .sbd
        /// and .reg file names.
        /// </summary>
        private const string Cerec = "{E7A00001-0000-4000-8000-000000000001}";

        /// <summary>
        /// An installed product and a backup of it, made by the manager as the window's worker
        /// makes it. Returns the .sbd file.
        /// </summary>
        internal static string Backup(string scratch, out string apppath)
        {
            apppath = Machine.Install(Cerec, "CEREC SW 5.3.1.123", scratch + "/Evvovik", "CEREC", "CEREC");
            // This file is written after the install and before the backup, so after a restore its
            // text can only have come from the backup.
            File.WriteAllText(scratch + "/Evvovik/CADCAM/CEREC/settings.ini", "colour=blue");
            Directory.CreateDirectory(scratch + "/backups");
            EvvovikProductManager spm = new EvvovikProductManager();
            spm.InitializeProductDefinitions(string.Empty);
            spm.FindInstalledProducts(string.Empty, "App");
            Assert.True(spm.CreateBackup(Cerec, scratch + "/backups"));
            // Single fails unless exactly one .sbd exists anywhere under backups, including the
            // folder each backup gets.
            return Directory.GetFiles(scratch + "/backups", "*.sbd", SearchOption.AllDirectories).Single();
        }

        /// <summary>
        /// The product gone again: its folders and its uninstall key.
        /// </summary>
        private static void Uninstall(string scratch)
        {
            Directory.Delete(scratch + "/Evvovik", true);
            Machine.HKLM.DeleteSubKeyTree(Machine.Uninstall + Cerec);
        }

        [Fact]
        public void CreateBackupFromTheFileMenuWritesDefinitionRegfileAndArchives()
        {
            string scratch = Machine.Reset("backup");
            Machine.Install(Cerec, "CEREC SW 5.3.1.123", scratch + "/Evvovik", "CEREC", "CEREC");
            Directory.CreateDirectory(scratch + "/backups");
            // Set before the window opens, because the menu command writes its backup into this
            // folder.
            Program.BackupFolder = scratch + "/backups";
            using (ZalriFen.BrideNo form = Machine.Open())
            {
                Machine.Call(form, "StartFindClick", null, null);
                Machine.Wait(form);
                // Assert.Single also returns the one detected row, and checking it is what selects
                // the product for the backup command.
                Assert.Single(Machine.Get<BetterListView>(form, "ProductsBLV").Items).Checked = true;
                Machine.Call(form, "CreateBackup_Click", null, null);
                Machine.Wait(form);
                string folder = Directory.GetDirectories(scratch + "/backups").Single();
                Assert.StartsWith("CEREC_SW_5.3.1.123_", Path.GetFileName(folder));
                string[] files = Directory.GetFiles(folder).Select(Path.GetFileName).ToArray();
                Assert.Single(files, f => f.StartsWith(Cerec + "_") && f.EndsWith(".sbd"));
                Assert.Single(files, f => f.StartsWith(Cerec + "_") && f.EndsWith(".reg"));
                // Contains rather than Single, since more than one folder archive may be written.
                Assert.Contains(files, f => f.StartsWith("Folder_") && f.EndsWith(".zip"));
                // The Backups tab is reloaded with the new backup.
                Assert.Equal(Cerec, Assert.Single(Machine.Get<BetterListView>(form, "BackupsBLV").Items).SubItems[1].Text);
            }
        }

        [Fact]
        public void RestoreFileOnTheCommandLinePutsFilesAndKeysBack()
        {
            string scratch = Machine.Reset("restore");
            string apppath;
            string sbd = Backup(scratch, out apppath);
            Uninstall(scratch);
            // regedit is started by its bare name, so it is found in the program's folder, from
            // which the program is started.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // The restore file goes in quoted, as it would be typed on a command line.
            Program.ReadArguments(new[] { "-adminmode", "-restorefile:\"" + sbd + "\"" });
            // The dialog is answered Yes ahead of time, because the window asks before restoring
            // while it is opening.
            Dialogs.Answer(DialogResult.Yes);
            using (ZalriFen.BrideNo form = Machine.Open())
            {
                Machine.Wait(form);
                Assert.Equal("colour=blue", File.ReadAllText(scratch + "/Evvovik/CADCAM/CEREC/settings.ini"));
                Assert.True(File.Exists(scratch + "/Evvovik/CADCAM/CEREC/CEREC.exe"));
                using (RegistryKey key = Machine.HKLM.OpenSubKey(Machine.Uninstall + Cerec))
                    Assert.Equal("CEREC SW 5.3.1.123", key.GetValue("DisplayName"));
                // Detection after the restore lists the product again.
                Assert.Equal(apppath, Assert.Single(Machine.Get<BetterListView>(form, "ProductsBLV").Items).SubItems[6].Text);
            }
        }

        [Fact]
        public void DefinitionAndRegfileRoundTrip()
        {
            string scratch = Machine.Reset("roundtrip");
            string apppath;
            string sbd = Backup(scratch, out apppath);
            string code = string.Empty, productname = string.Empty, path = string.Empty, x = string.Empty;
            // All fields come back by ref, and x takes every field this test does not check, each
            // call overwriting the last.
            Assert.True(EvvovikProductManager.GetBackupInfo(sbd, ref code, ref x, ref x, ref x, ref x, ref productname, ref x, ref x, ref x, ref x, ref x, ref x, ref path, ref x));
            Assert.Equal(new[] { Cerec, "CEREC SW 5.3.1.123", apppath }, new[] { code, productname, path });

            // Every value kind regedit writes, names that need escaping, and a subkey.
            string regkey = @"SOFTWARE\Evvovik\RoundTrip";
            using (RegistryKey key = Machine.HKLM.CreateSubKey(regkey))
            {
                key.SetValue(string.Empty, "default");
                key.SetValue("Path \"quoted\"", @"C:\Apps\X\");
                // A negative DWord checks that the unsigned hex in the file reads back as the same
                // signed value.
                key.SetValue("Count", -2, RegistryValueKind.DWord);
                // 1L << 40 needs more than 32 bits, so a value cut to a DWord would fail the
                // check.
                key.SetValue("Big", 1L << 40, RegistryValueKind.QWord);
                key.SetValue("Expand", @"%ProgramData%\X", RegistryValueKind.ExpandString);
                key.SetValue("Multi", new[] { "a", "b c" }, RegistryValueKind.MultiString);
                // Forty bytes make the hex text long enough that the import's joining of
                // backslash-ended lines is used if the export wraps it.
                key.SetValue("Bytes", Enumerable.Range(0, 40).Select(i => (byte)i).ToArray(), RegistryValueKind.Binary);
                using (RegistryKey sub = key.CreateSubKey("Sub"))
                    sub.SetValue("Inner", "1");
            }
            EvvovikProductManager spm = new EvvovikProductManager();
            var items = new System.Collections.Generic.List<EvvovikProductManager.EvvovikItem>
            {
                new EvvovikProductManager.EvvovikItem { ItemType = "Regkey", ItemBase = "HKLM", ItemName = regkey, ItemValueName = "", ItemValueContent = "" }
            };
            Assert.True(spm.ExportToRegfile(scratch, "roundtrip.reg", items));
            // Deleting the key first means every value read back below can only come from the
            // import.
            Machine.HKLM.DeleteSubKeyTree(regkey);
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Assert.True(spm.ImportRegfile(scratch + "/roundtrip.reg"));
            using (RegistryKey key = Machine.HKLM.OpenSubKey(regkey))
            {
                Assert.Equal("default", key.GetValue(string.Empty));
                Assert.Equal(@"C:\Apps\X\", key.GetValue("Path \"quoted\""));
                Assert.Equal(-2, key.GetValue("Count"));
                Assert.Equal(1L << 40, key.GetValue("Big"));
                Assert.Equal(RegistryValueKind.ExpandString, key.GetValueKind("Expand"));
                // The value is read unexpanded, so the raw %ProgramData% text is compared and not
                // a path that depends on the machine.
                Assert.Equal(@"%ProgramData%\X", key.GetValue("Expand", null, RegistryValueOptions.DoNotExpandEnvironmentNames));
                Assert.Equal(new[] { "a", "b c" }, key.GetValue("Multi"));
                Assert.Equal(Enumerable.Range(0, 40).Select(i => (byte)i).ToArray(), key.GetValue("Bytes"));
                Assert.Equal("1", key.OpenSubKey("Sub").GetValue("Inner"));
            }

            // A restore that put everything back reports success.
            Uninstall(scratch);
            Assert.True(spm.RestoreBackup(string.Empty, sbd));
            // apppath ends in a separator, since the file name is appended to it directly.
            Assert.True(File.Exists(apppath + "settings.ini"));
        }
    }

    /// <summary>
    /// Answers the next dialog the window shows, as the user would click its button.
    /// </summary>
    internal static class Dialogs
    {
        public static void Answer(DialogResult result)
        {
            // A Windows Forms timer ticks on the UI thread, so it still fires while a modal dialog
            // runs its own message loop.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // ToArray takes a copy first, because setting DialogResult closes the modal form
                // and so changes OpenForms.
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                {
                    timer.Stop();
                    timer.Dispose();
                    dialog.DialogResult = result;
                }
            };
            timer.Start();
        }
    }
}
