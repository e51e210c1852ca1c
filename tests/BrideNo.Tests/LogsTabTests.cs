/*
 * Drives the main window's Logs and Backups tabs through its private fields and handlers. Each
 * test seeds files on disk, selects the tab and pumps messages so the list fills, then zips or
 * deletes the selected rows and checks both the list and the disk. Confirmation dialogs are
 * answered before the handler that asks them runs, and Machine.Wait pumps messages until the
 * background worker has finished.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrideNo;
using ComponentOwl.BetterListView;
using SharpCompress.Archives;
using Xunit;

namespace BrideNo.Tests
{
    /// <summary>
    /// The Logs tab (list, zip, delete) and the Backups tab (list, delete).
    /// </summary>
    public class LogsTabTests
    {
        /// <summary>
        /// Builds the arguments a context menu raises when its item with this text is clicked, so a
        /// menu handler can be invoked directly without showing the menu.
        /// </summary>
        private static ToolStripItemClickedEventArgs Menu(string text) => new ToolStripItemClickedEventArgs(new ToolStripMenuItem(text));

        [Fact]
        public void LogsTabListsZipsAndDeletesLogFiles()
        {
            Machine.Reset("logs");
            string appdata = Environment.GetEnvironmentVariable("AppData");
            // Every file already in the AppData folder is deleted so the rows checked below come
            // only from the files written here.
            foreach (string file in Directory.GetFiles(appdata))
                File.Delete(file);
            // Matched by the start of the file name, by a product name in it, or not at all.
            string[] logs = { "Setup Log 2026-01-02.txt", "Install_20260103100000.log", "WIBU_x.log", "CEREC_Setup.log" };
            // "other.log" and "Install.dat" are written too but are left out of the expected set,
            // so the list must skip them.
            foreach (string name in logs.Concat(new[] { "other.log", "Install.dat" }))
                File.WriteAllText(Path.Combine(appdata, name), name);
            using (ZalriFen.BrideNo form = Machine.Open())
            {
                BetterListView list = Machine.Get<BetterListView>(form, "LogsBLV");
                TabControl tabs = Machine.Get<TabControl>(form, "ProductsTabControl");
                tabs.SelectedTab = Machine.Get<TabPage>(form, "LogListTab");
                // Lets the tab change run so the list is filled before it is read.
                Application.DoEvents();
                // Only rows under the AppData folder are compared, since the list may also show
                // logs from other folders.
                BetterListViewItem[] mine = list.Items.Where(i => i.Text.StartsWith(appdata)).ToArray();
                Assert.Equal(logs.OrderBy(n => n), mine.Select(i => Path.GetFileName(i.Text)).OrderBy(n => n));
                // The date column comes from the digits in the name: "20260103100000" becomes
                // "2026-01-03  10:00:00", with two spaces between date and time.
                Assert.Equal("2026-01-03  10:00:00", mine.Single(i => i.Text.Contains("Install_")).SubItems[1].Text);

                // Zip selected logs, to the file chosen in its dialog.
                string zip = Machine.Root + "/logs/selected.zip";
                // The zip path is written into the private field the save dialog would fill, so no
                // dialog is shown.
                typeof(ZalriFen.BrideNo).GetField("_logZipFile", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(form, zip);
                list.SelectedItems.Set(mine.Take(2));
                Machine.Call(form, "StartZipLogsClick", null, null);
                Machine.Wait(form);
                // The archive entries must be exactly the two selected file names, with no folder
                // part.
                using (IArchive archive = ArchiveFactory.Open(zip))
                    Assert.Equal(mine.Take(2).Select(i => Path.GetFileName(i.Text)).OrderBy(n => n), archive.Entries.Select(e => e.Key).OrderBy(n => n));

                // Delete selected logs, confirmed.
                BetterListViewItem gone = list.Items.First(i => i.Text.StartsWith(appdata));
                list.SelectedItems.Set(new[] { gone });
                // The OK answer is set before the handler runs, because the confirmation is asked
                // inside it.
                Dialogs.Answer(DialogResult.OK);
                Machine.Call(form, "LogsBLVContextMenuClicked", null, Menu("Delete selected logs"));
                Assert.False(File.Exists(gone.Text));
                // The deleted file's row is removed, leaving one row fewer under AppData.
                Assert.Equal(logs.Length - 1, list.Items.Count(i => i.Text.StartsWith(appdata)));
            }
        }

        [Fact]
        public void BackupsTabListsBackupsWithTheirInfoAndDeletesThem()
        {
            string scratch = Machine.Reset("backups");
            string apppath;
            // Creates a backup under the scratch folder and returns its path, with the application
            // path through the out argument.
            string sbd = BackupRestoreTests.Backup(scratch, out apppath);
            // Set after Reset, which empties every Program field ending in "Folder", and before
            // Open so the window lists this folder.
            Program.BackupFolder = scratch + "/backups";
            using (ZalriFen.BrideNo form = Machine.Open())
            {
                BetterListView list = Machine.Get<BetterListView>(form, "BackupsBLV");
                Machine.Get<TabControl>(form, "ProductsTabControl").SelectedTab = Machine.Get<TabPage>(form, "BackupListTab");
                Application.DoEvents();
                BetterListViewItem row = Assert.Single(list.Items);
                // The 14 characters after the last "}_" in the backup path are read as a
                // timestamp; e.g. "20260103100000" is cut by the substrings below into "2026-01-03
                // 10:00:00".
                string stamp = sbd.Substring(sbd.LastIndexOf("}_") + 2, 14);
                string date = stamp.Substring(0, 4) + "-" + stamp.Substring(4, 2) + "-" + stamp.Substring(6, 2) + "  " + stamp.Substring(8, 2) + ":" + stamp.Substring(10, 2) + ":" + stamp.Substring(12, 2);
                // The five columns are display name, product code, date, application path and
                // backup file path.
                Assert.Equal(new[] { "CEREC SW 5.3.1.123", "{E7A00001-0000-4000-8000-000000000001}", date, apppath, sbd }, Enumerable.Range(0, 5).Select(i => row.SubItems[i].Text));

                list.SelectedItems.Set(new[] { row });
                Dialogs.Answer(DialogResult.OK);
                Machine.Call(form, "BackupsBLVContextMenuClicked", null, Menu("Delete selected backups"));
                // The whole folder holding the backup file is removed, not only the file.
                Assert.False(Directory.Exists(Path.GetDirectoryName(sbd)));
                Assert.Empty(list.Items);
            }
        }
    }
}
