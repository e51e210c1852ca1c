/*
 * Drives each job of the main window end to end on the test machine that Machine builds. Each test
 * calls Machine.Reset, which empties the registry hives, clears Program's static flags and
 * switches AdminMode on. It then lays out an installed product with Machine.Install and opens the
 * window. Machine.Call invokes a private handler by reflection, and Machine.Wait pumps messages
 * until the worker and Program's job flags are idle. Results are read back from private fields:
 * the ProductsBLV rows, the SPM manager and the LogText lines. The quiet-mode test instead runs
 * the built executable under mono as its own process.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Linq;
using BrideNo;
using ComponentOwl.BetterListView;
using Microsoft.Win32;
using Xunit;

namespace BrideNo.Tests
{
    /// <summary>
    /// One test per job of the window (detect, scan, remove and the options), through its own
    /// handlers.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Product code used as the uninstall key name by Install, and expected back in the row's
        /// code column.
        /// </summary>
        private const string Cerec = "{E7A00001-0000-4000-8000-000000000001}";

        /// <summary>
        /// Takes an array snapshot of the list's rows, so each call sees the list as it is at that
        /// moment.
        /// </summary>
        private static BetterListViewItem[] Rows(ZalriFen.BrideNo form) => Machine.Get<BetterListView>(form, "ProductsBLV").Items.ToArray();

        [Fact]
        public void DetectListsAnInstalledProductWithItsVersion()
        {
            string root = Machine.Reset("detect");
            // Writes the uninstall key with DisplayName and InstallLocation root\, creates
            // root/CADCAM/CEREC/CEREC.exe and returns root\CADCAM\CEREC\.
            string apppath = Machine.Install(Cerec, "CEREC SW 5.3.1.123", root, "CEREC", "CEREC");
            using (ZalriFen.BrideNo form = Machine.Open())
            {
                // Both handler arguments are passed as null; Machine.Call passes them straight
                // through.
                Machine.Call(form, "StartFindClick", null, null);
                Machine.Wait(form);
                BetterListViewItem row = Assert.Single(Rows(form));
                Assert.Equal("CEREC SW 5.3.1.123", row.Text);
                Assert.Equal(new[] { Cerec, "5.3.1", "123", apppath }, new[] { 2, 3, 5, 6 }.Select(i => row.SubItems[i].Text));
            }
        }

        [Fact]
        public void ScanFillsTheItemListsOfTheProducts()
        {
            string root = Machine.Reset("scan");
            // With no other application beside it, the whole install root is the product's folder.
            string apppath = Machine.Install(Cerec, "CEREC SW 5.3.1.123", root, "CEREC", "CEREC");
            // A SharedDLLs value named by a dll under the application path (DWord 1); the scan is
            // expected to report it as a Regvalue item.
            using (RegistryKey key = Machine.HKLM.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\SharedDLLs"))
                key.SetValue(apppath + "CEREC.dll", 1, RegistryValueKind.DWord);
            // A service whose ImagePath lies under the install root; the scan is expected to
            // report both the Service and its Regkey.
            using (RegistryKey key = Machine.HKLM.CreateSubKey(@"SYSTEM\CurrentControlSet\services\SiConfig"))
                key.SetValue("ImagePath", root + "\\SiConfig.exe");
            // The link goes in the folder that Reset registers as Common Desktop, and its LinkInfo
            // target is inside the application path.
            Machine.Shortcut(Machine.Root + "/Common/Desktop/CEREC.lnk", apppath + "CEREC.exe");
            // Two classes whose ProgID child names the product, one with two values and one with
            // none: each child is searched once.
            foreach (string clsid in new[] { "{C1A55000-0000-4000-8000-000000000001}", "{C1A55000-0000-4000-8000-000000000002}" })
            {
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64).CreateSubKey(@"CLSID\" + clsid))
                {
                    // Only the first class gets a default value and an AppID; the second has just
                    // its ProgID child.
                    if (clsid.EndsWith("1}"))
                    {
                        key.SetValue(string.Empty, "CEREC Document");
                        key.SetValue("AppID", clsid);
                    }
                    using (RegistryKey progid = key.CreateSubKey("ProgID"))
                        progid.SetValue(string.Empty, "CERECSW.Document.1");
                }
            }
            using (ZalriFen.BrideNo form = Machine.Open())
            {
                // Find-all mode is chosen before the scan starts.
                Machine.Call(form, "findAllProductsToolStripMenuItem_Click", null, null);
                Machine.Call(form, "StartScanClick", null, null);
                Machine.Wait(form);
                var spm = Machine.Get<EvvovikProductManager>(form, "SPM");
                // Flattens every definition's ItemList in order into "type name" strings,
                // appending the value name only for Regvalue items.
                string[] found = spm.EvvovikProductDefinitions.SelectMany(d => d.ItemList).Select(i => i.ItemType + " " + i.ItemName + (i.ItemType == "Regvalue" ? " " + i.ItemValueName : "")).ToArray();
                // Order matters here, and the CLSID keys are expected in lower case because Mono's
                // registry returns subkey names that way.
                Assert.Equal(new[]
                {
                    "Regkey CLSID\\{c1a55000-0000-4000-8000-000000000001}",
                    "Regkey CLSID\\{c1a55000-0000-4000-8000-000000000002}",
                    "Regvalue SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\SharedDLLs\\ " + apppath + "CEREC.dll",
                    "Regkey " + Machine.Uninstall + Cerec,
                    "File " + Machine.Root + "/Common/Desktop\\/CEREC.lnk",
                    "Folder " + root + "\\",
                    "Service SiConfig",
                    "Regkey SYSTEM\\CurrentControlSet\\services\\SiConfig"
                }, found);
                // The detected count of 8 matches the eight entries expected above.
                Assert.Contains("Unique items: 6 Detected items: 8", Machine.Log(form));
                Assert.Contains("Finished, total number of items found: 8", Machine.Log(form));
            }
        }

        [Fact]
        public void RemoveDeletesTheCheckedProductAndLogsItsItems()
        {
            string root = Machine.Reset("remove");
            Machine.Install(Cerec, "CEREC SW 5.3.1.123", root, "CEREC", "CEREC");
            // A fresh log folder, so that the single-file check further down cannot pick up a file
            // from an earlier run.
            string logfolder = Machine.Root + "/removelog";
            if (Directory.Exists(logfolder))
                Directory.Delete(logfolder, true);
            Directory.CreateDirectory(logfolder);
            // Parsed after Reset, so the admin mode and the output file name are still set when
            // the window opens.
            Program.ReadArguments(new[] { "-adminmode", "-outputfilename:" + logfolder + "/list.xml" });
            using (ZalriFen.BrideNo form = Machine.Open())
            {
                Machine.Call(form, "StartFindClick", null, null);
                Machine.Wait(form);
                // Assert.Single both requires exactly one detected row and returns it so it can be
                // checked for removal.
                Assert.Single(Rows(form)).Checked = true;
                Machine.Call(form, "StartRemoveClick", null, null);
                Machine.Wait(form);
                Assert.Null(Machine.HKLM.OpenSubKey(Machine.Uninstall + Cerec));
                // The product's application folder must be gone along with its uninstall key.
                Assert.False(Directory.Exists(root + "/CADCAM/CEREC"));
                Assert.Contains("Finished, total number of items deleted: ", Machine.Log(form));
                Assert.Empty(Rows(form));
                // Exactly one deletion log named BrideNo_*<code>.xml must exist in the output
                // folder, and it must list the uninstall key.
                string deleted = File.ReadAllText(Assert.Single(Directory.GetFiles(logfolder, "BrideNo_*" + Cerec + ".xml")));
                Assert.Contains(Machine.Uninstall + Cerec, deleted);
            }
        }

        [Fact]
        public void OptionsModesAndPreferencesSetTheWindowsState()
        {
            Machine.Reset("options");
            using (ZalriFen.BrideNo form = Machine.Open())
            {
                // Choosing this group sets Program.ProductGroup and unchecks the find-all item, so
                // the two menu items are exclusive.
                Machine.Call(form, "evvovikConnectCenterToolStripMenuItem_Click", null, null);
                Assert.Equal("EvvovikConnectCenter", Program.ProductGroup);
                Assert.True(Machine.Get<ToolStripMenuItem>(form, "evvovikConnectCenterToolStripMenuItem").Checked);
                Assert.False(Machine.Get<ToolStripMenuItem>(form, "findAllProductsToolStripMenuItem").Checked);
                // Backup mode clears FindMode and relabels the remove button.
                Machine.Call(form, "BackupModeStripMenuItem_Click", null, null);
                Assert.True(Program.BackupMode && !Program.FindMode);
                Assert.Equal("Create Backup", Machine.Get<Button>(form, "RemoveButton").Text);
                Machine.Call(form, "startAndScanToolStripMenuItem_Click", null, null);
            }
            // The flag is cleared and then read back from the preferences, which shows that the
            // start-and-scan handler stored it.
            Program.StartAndScan = false;
            Program.ReadPreferences();
            Assert.True(Program.StartAndScan);
        }

        [Fact]
        public void QuietModeEndsTheProgramAfterItsTask()
        {
            string root = Machine.Reset("quiet");
            // Runs BrideNo.exe from the test output folder under mono in admin, detect and quiet
            // mode, with its log in the scratch folder; the path is quoted so spaces survive.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "BrideNo.exe") + "\" -adminmode -detectmode -quietmode -logfile:" + root + "/quiet.log") { UseShellExecute = false };
            using (Process proc = Process.Start(start))
            {
                // WaitForExit returns false after 60 s if the process is still running, which
                // fails the test.
                Assert.True(proc.WaitForExit(60000));
                Assert.Equal(0, proc.ExitCode);
            }
            // The log file must record that the task finished.
            Assert.Contains("Task finished", File.ReadAllText(root + "/quiet.log"));
        }
    }
}
