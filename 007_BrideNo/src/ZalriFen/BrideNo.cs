/*
 * Main window of a tool that lists installed products and can scan for their leftover files and
 * registry entries, remove them, back them up and restore them, and collect and zip log files.
 * Buttons, menus and context menus set one of the static Program task flags (ScanProducts,
 * RemoveSelected, BackupProducts and others), disable the controls and call
 * progressWorker.RunAsync. progressWorker_DoWork then runs each block whose flag is set, calls the
 * SPM product manager and sends messages through ReportProgress, which
 * progressWorker_ProgressChanged writes to the log box. progressWorker_RunCompleted clears the
 * flags and enables the controls again. Checked product rows become _checkedProductsList, the list
 * of product codes the worker acts on, and the startup mode comes from Program flags read in
 * FormMain_Load.
 */
namespace ZalriFen
{
    using global::BrideNo;
    using ComponentOwl.BetterListView;
    using Ionic.Zip;
    using Microsoft.Win32;
    using Evvovik_Converter;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using WinForms.Controls;

    /// <summary>
    /// One instance holds both the UI state and the task state it shares with
    /// progressWorker_DoWork: the checked product codes, the running progress value and the item
    /// counts. The mode and the current task live in Program's static fields, which the menus, the
    /// buttons and the worker all read and write.
    /// </summary>
    public class BrideNo : Form
    {
        /// <summary>
        /// Win32 SendMessage, imported for ScrollToBottom, which sends a scroll message straight to
        /// the log box's window handle.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto, SetLastError = false)]
        private static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Paths of backup definition files that EvvovikProductManager.CollectBackups returns for
        /// Program.BackupFolder. InitializeBackupsListView collects again only when this list is
        /// empty, so a forced refresh clears it first.
        /// </summary>
        private ArrayList _backupsList;
        /// <summary>
        /// Re-entry guard for BLVItemCheck. While it is true, any ItemCheck event raised as
        /// CheckItem changes the Checked state of linked rows returns at once instead of starting
        /// another round of linking.
        /// </summary>
        private bool _bCheckingBoxes;
        /// <summary>
        /// Running progress value that OnProgressUpdate builds from the step sizes SPM reports.
        /// progressWorker_DoWork sets it back to 0 at the start of every run.
        /// </summary>
        private int _currentProgress;
        /// <summary>
        /// Sum of the counts returned by the SPM find calls during a scan. It is set to 0 when a
        /// scan or restore begins and is shown in the scan's closing message. When it is above 0,
        /// the user is also asked to tick products.
        /// </summary>
        private int _foundItems;
        /// <summary>
        /// Log file paths that CollectLogs gathers from the temp and AppData folders for the Log
        /// files tab. As with _backupsList, an empty list makes InitializeLogsListView collect
        /// again.
        /// </summary>
        private ArrayList _logsList;
        /// <summary>
        /// Gate for OnLogUpdate. Entries raised by the product manager are passed to
        /// Program.WriteToLog only when this equals "Verbose", so with the initial "Nonverbose"
        /// they are dropped.
        /// </summary>
        private string _logMode = "Nonverbose";
        /// <summary>
        /// Target path of the log zip. BrowseZipFile fills it from the save dialog and empties it
        /// on cancel. If it is still empty when zipping starts, progressWorker_DoWork builds a
        /// timestamped name in the temp folder.
        /// </summary>
        private string _logZipFile = string.Empty;
        private string _restoreProductCode = string.Empty;
        private string _restoreDefinitionFile = string.Empty;
        /// <summary>
        /// Sum of the counts returned by the SPM remove calls during one removal run. A total of 0
        /// selects the nothing-found closing message.
        /// </summary>
        private int _removedItems;
        /// <summary>
        /// Position of the ProductCode value in a ProductsBLV row's SubItems. It is 2 because
        /// SubItems[0] holds the row text (the Product column) and SubItems[1] holds the hidden
        /// ProductName. It is set when the columns are first created, so it must match both the
        /// column order in InitializeProductsListView and the sub-item order in CreateItem.
        /// </summary>
        private int _iProductCodeIndex;

        /// <summary>
        /// Product codes the worker acts on when it exports, backs up or removes checked rows.
        /// GetCheckedProductsList rebuilds it from the checked rows and each EnableMenuItems call
        /// replaces it, so progressWorker_DoWork iterates whatever it holds when RunAsync is
        /// called.
        /// </summary>
        private ArrayList _checkedProductsList;
        private RichTextBox LogTextBox;
        /// <summary>
        /// Every line written through WriteToLog or WriteErrorToLog, kept alongside the text in
        /// LogTextBox.
        /// </summary>
        private List<string> LogText = new List<string>();
        private Button RemoveButton;
        /// <summary>
        /// Worker control whose DoWork, ProgressChanged and RunCompleted events are wired in the
        /// constructor. Each long task starts by setting a Program flag and calling RunAsync on it.
        /// </summary>
        private ProgressWorker progressWorker;
        private Button FindButton;
        /// <summary>
        /// Product manager that holds the product definitions found on this machine and runs
        /// detection, scanning, export, backup, restore and removal. Its ProgressUpdate event
        /// drives OnProgressUpdate.
        /// </summary>
        private EvvovikProductManager SPM = new EvvovikProductManager();
        private MenuStrip menuStrip1;
        private ToolStripMenuItem FileStripMenuItem;
        private ToolStripMenuItem exportListOfProductsToolStripMenuItem;
        private ToolStripMenuItem exportItemsForSelectedProductToolStripMenuItem;
        private ToolStripMenuItem HelpStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private SplitContainer splitContainer1;
        private BetterListView ProductsBLV;
        private TabPage ProductListTab;
        private TabPage BackupListTab;
        private TabPage LogListTab;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private ToolStripMenuItem findAllProductsToolStripMenuItem;
        private ToolStripMenuItem findAllAppsToolStripMenuItem1;
        private ToolStripMenuItem findSpecificAppToolStripMenuItem;
        private ToolStripMenuItem cERECToolStripMenuItem;
        private ToolStripMenuItem evvovikConnectToolStripMenuItem;
        private ToolStripMenuItem cERECOrthoToolStripMenuItem;
        private ToolStripMenuItem cERECPremiumToolStripMenuItem;
        private ToolStripMenuItem cERECPremiumCAMToolStripMenuItem;
        private ToolStripMenuItem inLabToolStripMenuItem;
        private ToolStripMenuItem inLabCAMToolStripMenuItem;
        private ToolStripMenuItem findAllUtilsToolStripMenuItem;
        private ToolStripMenuItem findSpecificUtilToolStripMenuItem;
        private ToolStripMenuItem evvovikConnectCenterToolStripMenuItem;
        private ToolStripMenuItem licenseManagerToolStripMenuItem;
        private ToolStripMenuItem siConfigToolStripMenuItem;
        private ToolStripMenuItem evvovikCertToolStripMenuItem;
        private ToolStripMenuItem findCodeMeterToolStripMenuItem;
        private ToolStripMenuItem findSpecificDriversToolStripMenuItem;
        private ToolStripMenuItem cADCAMDriversToolStripMenuItem;
        private ToolStripMenuItem iDSUEyeToolStripMenuItem;
        private ToolStripMenuItem drOmniStripMenuItem;
        private ToolStripMenuItem omnicamHeaterToolStripMenuItem;
        private ToolStripMenuItem omnicamNetworkConifguratorToolStripMenuItem;
        private ToolStripMenuItem dXDCOMConverterSiRSTConvSrvToolStripMenuItem;
        private ToolStripMenuItem CreateBackupToolStripMenuItem;
        private TabControl ProductsTabControl;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private BetterListView BackupsBLV;
        private ContextMenuStrip ProductsBLVContextMenuStripGroups;
        private ContextMenuStrip BackupsBLVContextMenuStripGroups;
        private ContextMenuStrip LogsBLVContextMenuStripGroups;
        private IContainer components;
        /// <summary>
        /// Lock object taken around writes to Program.ExportFolder and Program.BackupDefinition and
        /// around the XML export call.
        /// </summary>
        private object syncobj = new object();
        private ToolStripMenuItem PreferencesToolStripMenuItem;
        private ToolStripMenuItem BackupFolderToolStripMenuItem;
        private ToolStripMenuItem FindProductCodesMenuItem;
        private ToolStripComboBox ProductCodesComboBox;
        private ToolStripMenuItem ProgramModeStripMenuItem;
        private ToolStripMenuItem BackupModeStripMenuItem;
        private ToolStripMenuItem CleanerModeStripMenuItem;
        private TabPage tabPage3;
        private BetterListView LogsBLV;
        private Button ScanButton;
        private ToolStripMenuItem RestoreBackupToolStripMenuItem;
        /// <summary>
        /// Temp, desktop and AppData folders, each passed through SCUtils.TrailingBackslash so that
        /// a file name can be added by plain concatenation, as the default zip and XML names are.
        /// </summary>
        private string systemtempdir = SCUtils.TrailingBackslash(Path.GetTempPath());
        private string userdesktop_shortcutpath = SCUtils.TrailingBackslash(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
        private string appdatadir = SCUtils.TrailingBackslash(Environment.GetEnvironmentVariable("AppData"));
        private ToolStripMenuItem startAndScanToolStripMenuItem;

        /// <summary>
        /// Wires the worker events and the manager's progress and log events once
        /// InitializeComponent has created progressWorker. This happens before FormMain_Load, so
        /// messages from the first detection already reach the form.
        /// EvvovikProductManager.OnLogUpdate is static and is subscribed through the type, not
        /// through SPM.
        /// </summary>
        public BrideNo()
        {
            this.InitializeComponent();
            this.Text = Program.ApplicationTitle;
            this._backupsList = new ArrayList();
            this._logsList = new ArrayList();
            this.progressWorker.DoWork += new DoWorkEventHandler(this.progressWorker_DoWork);
            this.progressWorker.ProgressChanged += new ProgressChangedEventHandler(this.progressWorker_ProgressChanged);
            this.SPM.OnProgressUpdate += new EvvovikProductManager.ProgressUpdate(this.OnProgressUpdate);
            EvvovikProductManager.OnLogUpdate += new EvvovikProductManager.LogUpdate(this.OnLogUpdate);
            this.progressWorker.RunCompleted += new RunWorkerCompletedEventHandler(this.progressWorker_RunCompleted);
        }

        /// <summary>
        /// Startup sequence. It logs the settings held in Program, registers the .sbd file
        /// association, asks for confirmation in cleaning modes, prepares the tabs and lists, and
        /// then runs the branch for the active mode. The menus stay disabled from DisableMenuItems
        /// until EnableMenuItems at the end, which also builds _checkedProductsList from any rows
        /// already checked.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e)
        {
            this.WriteToLog(Program.ApplicationTitle);
            this.WriteToLog("Program Settings");
            this.WriteToLog("------------------------------------------------------------------------------");
            this.WriteToLog("AdminMode: " + Program.AdminMode.ToString());
            this.WriteToLog("BackupMode: " + Program.BackupMode.ToString());
            this.WriteToLog("FindMode: " + Program.FindMode.ToString());
            this.WriteToLog("RestoreMode: " + Program.RestoreMode.ToString());
            this.WriteToLog("DetectMode: " + Program.DetectMode.ToString());
            this.WriteToLog("ModeName: " + Program.ModeName);
            this.WriteToLog("FindGroup: " + Program.FindGroup);
            this.WriteToLog("LogFile: " + Program.LogFile);
            this.WriteToLog("OutputFileName: " + Program.OutputFileName);
            this.WriteToLog("BackupFolder: " + Program.BackupFolder);
            if (Program.ProductCodes.Count > 0)
            {
                foreach (object productCode in Program.ProductCodes)
                    this.WriteToLog("ProductCodes: " + productCode);
            }
            this.WriteToLog("ProductGroup: " + Program.ProductGroup);
            this.WriteToLog("ProductType: " + Program.ProductType);
            this.WriteToLog("RemoveMode: " + Program.RemoveMode.ToString());
            this.WriteToLog("StartAndScan: " + Program.StartAndScan.ToString());
            this.WriteToLog("------------------------------------------------------------------------------");

            // Registers .sbd files to open with this executable and the argument
            // -restorefile:"path". This runs on every load, so the association always points at
            // the executable's current location.
            string executableFullName = Process.GetCurrentProcess().MainModule.FileName;
            this.CreateFileAssociation(".sbd", executableFullName, "-restorefile:\"%1\"");

            // In any mode other than backup, a user without AdminMode must confirm the warning,
            // and Cancel ends the process at once with exit code 0. AdminMode skips the dialog.
            if (Program.BackupMode)
            {
                this.WriteToLog("This utility offers to create backups of Evvovik application installations and to restore them.");
                this.WriteToLog("");
            }
            else
            {
                this.WriteToLog("This utility will search and optionally delete associated files, folders and registry entries of a product.");
                this.WriteToLog("");

                string caption = "This tool will search and then offer to delete all Evvovik-associated apps, files and registry entries.";
                string userDataWarning = "This will include user data - please make sure you create a current backup before you click the 'Remove' button.";
                string reinstallNotice = "A complete reinstall of Evvovik applications will be necessary after removal.";
                if (!Program.AdminMode)
                {
                    DialogResult dialogResult = MessageBox.Show(this, caption + "\n\n" + userDataWarning + "\n\n" + reinstallNotice, Program.ApplicationTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (dialogResult == DialogResult.Cancel)
                    {
                        Environment.Exit(0);
                        Application.Exit();
                    }
                }
            }

            // Must run before ShowButtons or any click handler, because they compare
            // ProductsTabControl.SelectedTab with ProductListTab, BackupListTab and LogListTab,
            // and those fields are set only here.
            this.InitializeProductsTabControl();
            // A command-line output file and product codes are handed to SPM before any detection,
            // so the first detection run already uses them.
            if (!string.IsNullOrEmpty(Program.OutputFileName))
                this.SPM.ProductOutputFile = Program.OutputFileName;
            if (Program.ProductCodes.Count > 0)
                this.SPM.SelectedProductCodes = Program.ProductCodes;
            // ItemCheck fires before a check state changes and runs the linked-row logic in
            // CheckItem. ItemChecked fires afterwards and updates the menus and the Remove button
            // from the final state.
            this.ProductsBLV.ItemCheck += new BetterListViewItemCheckEventHandler(this.BLVItemCheck);
            this.ProductsBLV.ItemChecked += new BetterListViewItemCheckedEventHandler(this.BLVItemChecked);
            this.ProductsBLV.MouseDoubleClick += new MouseEventHandler(this.BLVMouseDoubleClick);
            this.BackupsBLV.MouseDoubleClick += new MouseEventHandler(this.BackupsBLVMouseDoubleClick);
            // With neither a group nor a type given, the type defaults to "App". Detection then
            // looks for apps, and RefreshOptionsMenu checks "Find Apps only" rather than "Find all
            // Apps + Utils".
            if (string.IsNullOrEmpty(Program.ProductGroup) && string.IsNullOrEmpty(Program.ProductType))
                Program.ProductType = "App";

            this.RefreshOptionsMenu();
            this.DisableMenuItems();
            this.progressWorker.Reset();
            // The mode branches are tested in this order and only the first true flag runs:
            // DetectMode, FindMode, BackupMode, RestoreMode, RemoveMode. With none set, the window
            // opens with an empty product list and only the menus enabled.
            if (Program.DetectMode)
            {
                this.WriteToLog("Running in Detection mode");
                this.WriteToLog("");

                // DetectProducts sets Program.DetectProducts and starts the worker.
                // InitializeProductsListView then fills the list from the definitions SPM holds at
                // this moment, and the worker fills it again when its detection finishes.
                DetectProducts();
                InitializeProductsListView(true);
                this.WriteToLog("");
                // With the default app-only search and no group, only a short line is logged. Any
                // other selection points the user to the Scan button.
                if (Program.ProductType == "App" && string.IsNullOrEmpty(Program.ProductGroup))
                    this.WriteToLog("Running in default Find apps mode");
                else
                {
                    this.WriteToLog("The above list shows applications currently known in the Windows Add/Remove Programs panel.");
                    this.WriteToLog("Please click on the Scan button to start searching the system for remnants of other installations.");
                }
                this.WriteToLog("");
                this.ProductsBLV.Visible = true;
                this.ShowButtons();

                // A non-admin run starts a detection pass straight away through StartFindClick. An
                // admin run waits for a product choice and enables the options menu here, although
                // the other menus stay disabled until the end of Load.
                if (!Program.AdminMode)
                {
                    this.StartFindClick(null, null);
                }
                else
                {
                    this.WriteToLog("Select the products to scan in the Scan options menu");
                    this.WriteToLog("Removing products will be possible after the system was scanned");
                    this.WriteToLog("");

                    this.optionsToolStripMenuItem.Enabled = true;
                }
            }
            else if (Program.FindMode)
            {
                // Find mode calls ExecuteDetectProducts directly from Load rather than through the
                // worker, so the list can be filled as soon as it returns.
                this.WriteToLog("Running in Find mode");
                this.WriteToLog("");
                if (!string.IsNullOrEmpty(Program.ProductGroup))
                    this.WriteToLog("Scanning for ProductGroup: " + Program.ProductGroup);
                if (!string.IsNullOrEmpty(Program.ProductType))
                    this.WriteToLog("Scanning for ProductType: " + Program.ProductType);
                this.WriteToLog("");
                this.ExecuteDetectProducts(true);
                this.InitializeProductsListView(true);
                this.ProductsBLV.Visible = true;
                this.ShowButtons();

                if (!Program.AdminMode)
                {
                    this.StartFindClick(null, null);
                }
            }
            else if (Program.BackupMode)
            {
                this.WriteToLog("Running in Backup mode");
                this.WriteToLog("");
                this.ProductsBLV.Visible = false;
                // Backup mode looks up the folder that holds the running executable. When SPM
                // returns a product definition for that folder, its code joins
                // Program.ProductCodes and detection runs again without messages, so
                // SPM.SelectedProductCodes now includes it. Starting the tool from an installed
                // product's application folder therefore selects that product.
                string currentexecutable = Process.GetCurrentProcess().MainModule.FileName;
                FileInfo fileInfo = new FileInfo(currentexecutable);
                string currentworkingdir = SCUtils.TrailingBackslash(fileInfo.Directory.FullName);
                this.ExecuteDetectProducts(true);
                EvvovikProductManager.EvvovikProductDefinition spd = SPM.GetProductDefinitionFromApplicationPath(currentworkingdir);
                if (spd != null)
                {
                    Program.ProductCodes.Add(spd.ProductCode);
                    this.ExecuteDetectProducts(false);
                }
                this.InitializeProductsListView(true);
                this.ProductsBLV.Visible = true;
                EnableProductsBLV();
                this.ShowButtons();
                RefreshOptionsMenu();
            }
            else if (Program.RestoreMode)
            {
                this.WriteToLog("Running in Restore mode");
                this.WriteToLog("");
                this.ProductsBLV.Visible = false;

                this.ExecuteDetectProducts(true);
                this.InitializeProductsListView(true);
                this.ProductsBLV.Visible = true;
                EnableProductsBLV();
                this.ShowButtons();
                RefreshOptionsMenu();

                // A restore starts only when Program.BackupDefinition names an existing file.
                // StartRestoreClick still asks Yes/No before the worker restores it.
                if (!string.IsNullOrEmpty(Program.BackupDefinition))
                {
                    if (SCUtils.MyFileExists(Program.BackupDefinition))
                    {
                        this.StartRestoreClick(null, null);
                    }
                }
            }
            else if (Program.RemoveMode)
            {
                // Remove mode goes straight to ExecuteRemove after detection. Unlike
                // StartRemoveClick, this path shows no confirmation dialog.
                this.WriteToLog("Running in Remove mode");
                this.WriteToLog("");
                this.ProductsBLV.Visible = false;
                this.ExecuteDetectProducts(true);
                this.InitializeProductsListView(true);
                this.ProductsBLV.Visible = true;
                EnableProductsBLV();
                this.ShowButtons();
                RefreshOptionsMenu();
                this.ExecuteRemove(null, null);
            }
            this.EnableMenuItems();
        }

        /// <summary>
        /// Console check of generic product discovery. It asks SPM for the product codes that match
        /// the single prefix in viable_product_prefixes, prints the properties each one reports,
        /// and then ends the process with exit code 0.
        /// </summary>
        private void TestAssembly()
        {
            Console.WriteLine("Starting to search installed products ..." + Environment.NewLine);

            string[] viable_product_prefixes = new string[1]
            {
                "CEREC"
            };
            ArrayList productcodes = SPM.FindInstalledProductCodesGenerically(viable_product_prefixes);
            if (productcodes.Count == 0)
                Console.WriteLine("No installed products found");
            foreach (string productcode in productcodes)
            {
                Console.WriteLine(Environment.NewLine + "Found productcode: " + productcode);
                string appproductname = string.Empty;
                string appversion_major = string.Empty;
                string appversion_minor = string.Empty;
                string applicationpath = string.Empty;
                string releasetype = string.Empty;
                // GetInstalledProductProperties fills the five strings through ref parameters.
                // They are printed only when it returns true, so a code whose properties cannot be
                // read shows only its "Found productcode" line.
                if (SPM.GetInstalledProductProperties(productcode, ref appproductname, ref appversion_major, ref appversion_minor, ref applicationpath, ref releasetype))
                {
                    Console.WriteLine("AppProductName: " + appproductname);
                    Console.WriteLine("Fullversion: " + appversion_major + "." + appversion_minor);
                    Console.WriteLine("ApplicationPath: " + applicationpath);
                    Console.WriteLine("ReleaseType: " + releasetype);
                }
            }
            Console.WriteLine(Environment.NewLine + "All done");

            Environment.Exit(0);
        }

        /// <summary>
        /// Starts a scan like StartScanClick but without the busy check or the tab test, and it
        /// relabels FindButton rather than ScanButton.
        /// </summary>
        private void ScanProductsClick(object sender, EventArgs e)
        {
            Program.ScanProducts = true;
            this.ProductsBLV.Enabled = false;
            this.ScanButton.Enabled = false;
            this.FindButton.Enabled = false;
            this.RemoveButton.Enabled = false;
            this.FindButton.Text = "Detecting ...";
            this.progressWorker.RunAsync();
        }

        /// <summary>
        /// Starts a detection run in the worker. The controls disabled here are enabled again by
        /// progressWorker_RunCompleted through ShowButtons and EnableProductsBLV.
        /// </summary>
        private void DetectProducts()
        {
            Program.DetectProducts = true;
            this.ProductsBLV.Enabled = false;
            this.ScanButton.Enabled = false;
            this.FindButton.Enabled = false;
            this.RemoveButton.Enabled = false;
            this.FindButton.Text = "Detecting ...";
            this.progressWorker.RunAsync();
        }

        /// <summary>
        /// Assigns the tab pages by position: index 0 is products, 1 is backups and 2 is logs. This
        /// matches the order in which InitializeComponent adds tabPage1, tabPage2 and tabPage3, so
        /// changing that order changes which list each tab shows. The backup and log lists are
        /// loaded here; the mode branch loads the product list later.
        /// </summary>
        private void InitializeProductsTabControl()
        {
            this.InitializeBackupsListView(true);
            this.InitializeLogsListView(true);

            this.ProductListTab = this.ProductsTabControl.TabPages[0];
            this.ProductListTab.Text = "Installed products";

            this.BackupListTab = this.ProductsTabControl.TabPages[1];
            this.BackupListTab.Text = "Backups";

            this.LogListTab = this.ProductsTabControl.TabPages[2];
            this.LogListTab.Text = "Log files";
        }

        /// <summary>
        /// Fills ProductsBLV from SPM.EvvovikProductDefinitions. With forcerefresh the rows are
        /// cleared first. Without it, existing rows stay and only definitions not yet shown are
        /// added, which is how a scan appends what it found. Each installed definition becomes one
        /// row, placed in a group named after its ProductGroup.
        /// </summary>
        private void InitializeProductsListView(bool forcerefresh = false)
        {
            if (forcerefresh)
                this.ProductsBLV.Clear();

            // Columns are created only when none exist. A width of 0 hides ProductName and AppName
            // but keeps their values in each row, where CheckItem reads AppName by sub-item name.
            if (this.ProductsBLV.Columns.Count == 0)
            {
                this.ProductsBLV.Columns.Add("Product", 300);
                this.ProductsBLV.Columns.Add("ProductName", 0);
                this.ProductsBLV.Columns.Add("ProductCode", 100);
                this._iProductCodeIndex = 2;
                this.ProductsBLV.Columns.Add("Version", 78);
                this.ProductsBLV.Columns.Add("AppName", 0);
                this.ProductsBLV.Columns.Add("Build", 88);
                this.ProductsBLV.Columns.Add("ApplicationPath", 550);
            }

            // Every column sorts automatically when its header is clicked.
            foreach (BetterListViewColumnHeader column in this.ProductsBLV.Columns)
            {
                column.SortMethod = BetterListViewSortMethod.Auto;
                column.Style = BetterListViewColumnHeaderStyle.Sortable;
            }

            // Definitions not marked IsInstalled are skipped.
            foreach (EvvovikProductManager.EvvovikProductDefinition spd in this.SPM.EvvovikProductDefinitions)
            {
                if (spd.IsInstalled)
                {
                    BetterListViewItem myitem = CreateItem(spd);
                    bool bFound = false;

                    // A definition already has a row when some row's text equals its AppFullName
                    // and that row's ProductCode cell equals its ProductCode, both compared
                    // without case. Example: a row "App 1" with code "ab" blocks a new definition
                    // "APP 1" with code "AB", but not one with the same name and a different code.
                    foreach (BetterListViewItem test_item in this.ProductsBLV.Items)
                    {
                        if (!string.IsNullOrEmpty(test_item.Text) && test_item.Text.ToUpper() == spd.AppFullName.ToUpper() && test_item.SubItems[this._iProductCodeIndex].Text.ToUpper() == spd.ProductCode.ToUpper())
                        {
                            bFound = true;
                            break;
                        }
                    }
                    // A new row joins the group keyed by its ProductGroup. The group is created on
                    // first use, with that value as both key and header.
                    if (!bFound)
                    {
                        this.ProductsBLV.Items.Add(myitem);
                        if (!this.ProductsBLV.Groups.ContainsKey(spd.ProductGroup))
                        {
                            BetterListViewGroup group = new BetterListViewGroup(spd.ProductGroup, spd.ProductGroup);
                            this.ProductsBLV.Groups.Add(group);
                            group.Items.Add(myitem);
                        }
                        else
                        {
                            int indexOfKey = this.ProductsBLV.Groups.IndexOfKey(spd.ProductGroup);
                            this.ProductsBLV.Groups[indexOfKey].Items.Add(myitem);
                        }
                    }
                }
            }

            this.ProductsBLV.CheckBoxes = BetterListViewCheckBoxes.TwoState;
            this.ProductsBLV.FullRowSelect = true;
            this.ProductsBLV.ShowGroups = true;
            this.ProductsBLV.SortedColumnsRowsHighlight = BetterListViewSortedColumnsRowsHighlight.ShowAlways;
            this.ProductsBLV.View = BetterListViewView.Details;

            // A new context menu is built on each call and the handler is attached to that new
            // strip, so one click runs ProductsBLVContextMenuClicked once. The handler matches the
            // menu items by their caption text.
            this.ProductsBLVContextMenuStripGroups = new ContextMenuStrip();
            this.ProductsBLVContextMenuStripGroups.Items.Add("Create backup for selected products");
            this.ProductsBLVContextMenuStripGroups.Items.Add("Remove checked products");
            this.ProductsBLVContextMenuStripGroups.Items.Add("Export item list for selected products");
            this.ProductsBLV.ContextMenuStrip = this.ProductsBLVContextMenuStripGroups;
            this.ProductsBLVContextMenuStripGroups.ItemClicked += new ToolStripItemClickedEventHandler(this.ProductsBLVContextMenuClicked);

            this.ProductsBLV.EndUpdate();
        }

        /// <summary>
        /// Builds one ProductsBLV row. The row text is AppFullName, and the six sub-items follow
        /// the column order set in InitializeProductsListView: ProductName, ProductCode, Version,
        /// AppName, Build, ApplicationPath. CheckItem looks up sub-items by their Name values, such
        /// as "AppName" and "ApplicationPath", so those names must match its lookups.
        /// </summary>
        private BetterListViewItem CreateItem(EvvovikProductManager.EvvovikProductDefinition spd)
        {
            BetterListViewSubItem subitem2 = new BetterListViewSubItem(spd.AppProductName);
            subitem2.Key = spd.AppProductName;
            subitem2.Name = "ProductName";

            BetterListViewSubItem subitem3 = new BetterListViewSubItem(spd.ProductCode);
            subitem3.Key = spd.ProductCode;
            subitem3.Name = "ProductCode";

            BetterListViewSubItem subitem4 = new BetterListViewSubItem(spd.BaseFullVersion);
            subitem4.Key = spd.BaseFullVersion;
            subitem4.Name = "BaseFullVersion";

            BetterListViewSubItem subitem5 = new BetterListViewSubItem(spd.AppName);
            subitem5.Key = spd.AppName;
            subitem5.Name = "AppName";

            BetterListViewSubItem subitem6 = new BetterListViewSubItem(spd.BuildVersion);
            subitem6.Key = spd.BuildVersion;
            subitem6.Name = "BuildVersion";

            BetterListViewSubItem subitem7 = new BetterListViewSubItem(spd.ApplicationPath);
            subitem7.Key = spd.ApplicationPath;
            subitem7.Name = "ApplicationPath";

            BetterListViewItem item;
            item = new BetterListViewItem(spd.AppFullName);
            item.SubItems.AddRange(new BetterListViewSubItem[6]
            {
        subitem2,
        subitem3,
        subitem4,
        subitem5,
        subitem6,
        subitem7
            });
            return item;
        }

        /// <summary>
        /// Dispatches the product list's context menu by comparing the clicked item's text with the
        /// captions added in InitializeProductsListView. Renaming a caption there needs the same
        /// change here. Exceptions are written to the log rather than leaving the handler.
        /// </summary>
        private void ProductsBLVContextMenuClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                this.ProductsBLVContextMenuStripGroups.Visible = false;
                if (e.ClickedItem == null)
                    return;

                if (e.ClickedItem.ToString() == "Create backup for selected products")
                {
                    CreateBackup_Click(null, null);
                    return;
                }

                if (e.ClickedItem.ToString() == "Remove checked products")
                {
                    // This path starts removal of the checked rows without the confirmation dialog
                    // that StartRemoveClick shows. When nothing is checked, nothing starts.
                    // Control then reaches the export test, which does not match this caption, and
                    // returns.
                    Program.RemoveSelected = true;
                    this._checkedProductsList = (ArrayList)this.GetCheckedProductsList();
                    if (this._checkedProductsList.Count == 0)
                        return;
                    this.RemoveButton.Text = "Removing ...";
                    this.ProductsBLV.Enabled = false;
                    this.ScanButton.Enabled = false;
                    this.FindButton.Enabled = false;
                    this.RemoveButton.Enabled = false;
                    this.progressWorker.RunAsync();
                }
                if (!(e.ClickedItem.ToString() == "Export item list for selected products"))
                    return;
                this.ExportSelectedProductsStripMenuItem_Click(null, null);
            }
            catch (Exception ex)
            {
                this.WriteToLog("ProductsBLVContextMenuClicked Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// A double-click on a row toggles every selected row, and CheckItem also toggles the rows
        /// linked to each one.
        /// </summary>
        private void BLVMouseDoubleClick(object sender, MouseEventArgs e)
        {
            if ((this.ProductsBLV.HitTest().Locations & BetterListViewHitTestLocations.Item) == BetterListViewHitTestLocations.Item)
            {
                foreach (BetterListViewItem selectedItem in this.ProductsBLV.SelectedItems)
                    this.CheckItem(selectedItem, !selectedItem.Checked);
            }
        }

        /// <summary>
        /// Runs after a check state has changed. EnableMenuItems rebuilds _checkedProductsList, and
        /// the Remove button is enabled only while at least one row is checked.
        /// </summary>
        private void BLVItemChecked(object sender, BetterListViewItemCheckedEventArgs e)
        {
            this.EnableMenuItems();
            if (this.ProductsBLV.CheckedItems.Count > 0)
            {
                this.RemoveButton.Enabled = true;
            }
            else
            {
                this.RemoveButton.Enabled = false;
            }
        }

        /// <summary>
        /// Applies the event's new state to each affected row through CheckItem. _bCheckingBoxes is
        /// set meanwhile, so the check changes CheckItem makes on linked rows do not re-enter this
        /// handler. The flag is cleared afterwards so the next click is handled again.
        /// </summary>
        private void BLVItemCheck(object sender, BetterListViewItemCheckEventArgs e)
        {
            if (this._bCheckingBoxes)
                return;
            this._bCheckingBoxes = true;
            foreach (BetterListViewItem myitem in e.Items)
                this.CheckItem(myitem, e.NewCheckState == CheckState.Checked);
            this.ProductsBLV.Refresh();
            this._bCheckingBoxes = false;
        }

        /// <summary>
        /// Sets one row's check state and colour (light green when checked, white when not) and
        /// then gives the same state to linked rows. A row whose AppName contains one of the three
        /// upper-case markers tested below links by equal AppName; any other row links by equal
        /// ApplicationPath. Rows with the same ProductCode as the clicked row are left out in both
        /// cases.
        /// </summary>
        private void CheckItem(BetterListViewItem myitem, bool newstatechecked)
        {
            if (newstatechecked)
            {
                myitem.BackColor = Color.LightGreen;
                myitem.Checked = true;
            }
            else
            {
                myitem.BackColor = Color.White;
                myitem.Checked = false;
            }

            // A row without a product code gets only the colour and check change; no linking is
            // attempted.
            BetterListViewSubItemCollection subitems = myitem.SubItems;
            string text = subitems[this._iProductCodeIndex].Text;
            if (string.IsNullOrEmpty(text))
                return;
            EvvovikProductManager.EvvovikProductDefinition productDefinition = this.SPM.GetProductDefinition(text);
            if (productDefinition.AppName.ToUpper().Contains("CODEMETER") || productDefinition.AppName.ToUpper().Contains("LICENSEMANAGER") || productDefinition.AppName.ToUpper().Contains("CADCAMDRIVERS"))
            {
                // Example: two rows share a marked AppName and have codes A and B. Checking A
                // checks B, and unchecking A unchecks B. AppName is compared without case.
                foreach (BetterListViewItem testitem in this.ProductsBLV.Items)
                {
                    if (testitem.SubItems[this._iProductCodeIndex].Text != productDefinition.ProductCode)
                    {
                        if (testitem.SubItems["AppName"].Text.ToUpper() == productDefinition.AppName.ToUpper())
                        {
                            this.ProductsBLV.CheckedItems.Add(testitem);
                            if (newstatechecked)
                            {
                                testitem.Checked = true;
                                testitem.BackColor = Color.LightGreen;
                            }
                            else
                            {
                                testitem.Checked = false;
                                testitem.BackColor = Color.White;
                            }
                        }
                    }
                }
            }
            else
            {
                // Linking by path needs a non-empty ApplicationPath on both rows and ignores case.
                // Two rows with different codes whose paths name the same folder in different
                // letter case are checked and unchecked together. A row with an empty path never
                // links.
                foreach (BetterListViewItem betterListViewItem in this.ProductsBLV.Items)
                {
                    if (!string.IsNullOrEmpty(productDefinition.ApplicationPath) && !string.IsNullOrEmpty(betterListViewItem.SubItems["ApplicationPath"].Text) && betterListViewItem.SubItems[this._iProductCodeIndex].Text != productDefinition.ProductCode && betterListViewItem.SubItems["ApplicationPath"].Text.ToUpper() == productDefinition.ApplicationPath.ToUpper())
                    {
                        this.ProductsBLV.CheckedItems.Add(betterListViewItem);
                        if (newstatechecked)
                        {
                            betterListViewItem.Checked = true;
                            betterListViewItem.BackColor = Color.LightGreen;
                        }
                        else
                        {
                            betterListViewItem.Checked = false;
                            betterListViewItem.BackColor = Color.White;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the product codes of the checked rows. A row counts only if its ProductCode
        /// cell is not empty and SPM has a definition for that code, and the definition's own
        /// ProductCode is what gets stored. The result is an ArrayList, which callers cast back to
        /// ArrayList. With nothing checked it is empty, not null.
        /// </summary>
        private IEnumerable GetCheckedProductsList()
        {
            ArrayList productCodes = new ArrayList();
            foreach (BetterListViewItem checkedItem in this.ProductsBLV.CheckedItems)
            {
                if (!string.IsNullOrEmpty(checkedItem.SubItems[this._iProductCodeIndex].Text))
                {
                    EvvovikProductManager.EvvovikProductDefinition productDefinition = this.SPM.GetProductDefinition(checkedItem.SubItems[this._iProductCodeIndex].Text);
                    if (productDefinition != null)
                        productCodes.Add(productDefinition.ProductCode);
                }
            }
            return productCodes;
        }

        /// <summary>
        /// Turns Program.ProductGroup into removal flags, logs what will be removed, and starts the
        /// worker, whose removal block acts on these flags. ProductGroup is upper-cased before each
        /// test, so any casing of a recognised group sets its flag. A flag already set before this
        /// call is logged even when the group does not match. The group "GenericOnly" skips all of
        /// this and only logs the mode.
        /// </summary>
        private void ExecuteRemove(object sender, EventArgs e)
        {
            this.ShowButtons();

            if (Program.ProductGroup != "GenericOnly")
            {
                if (Program.ProductGroup.ToUpper() == "CODEMETER")
                    Program.RemoveCodeMeter = true;
                if (Program.RemoveCodeMeter)
                    this.WriteToLog("RemoveCodeMeter mode enabled: all Wibu CodeMeter items will be deleted");
                if (Program.ProductGroup.ToUpper() == "LICENSEMANAGER")
                    Program.RemoveLicenseManager = true;
                if (Program.RemoveLicenseManager)
                    this.WriteToLog("RemoveLicenseManager mode enabled: all LicenseManager Standalone items will be deleted");
                if (Program.ProductGroup.ToUpper() == "IDSUEYE")
                    Program.RemoveUEye = true;
                if (Program.RemoveUEye)
                    this.WriteToLog("RemoveUEye mode enabled: all uEye IDS Imaging Development Systems entries will be deleted");
                if (Program.ProductGroup.ToUpper() == "CADCAMDRIVERS")
                    Program.RemoveCADCAM = true;
                if (Program.RemoveCADCAM)
                    this.WriteToLog("RemoveCADCAM mode enabled: all CADCAM Drivers entries will be deleted");
                if (Program.ProductGroup.ToUpper() == "SICONFIG")
                    Program.RemoveSiConfig = true;
                if (Program.RemoveSiConfig)
                    this.WriteToLog("RemoveSiConfig mode enabled: SiConfig service and items will be deleted");
                // The IsProductCode test only decides which message is logged for RemoveProducts.
                // The worker's RemoveProducts block reads Program.ProductCode itself.
                if (Program.RemoveProducts)
                {
                    if (EvvovikProductManager.IsProductCode(Program.ProductCode))
                    {
                        this.WriteToLog("RemoveProducts mode enabled, all items will be deleted for product: " + Program.ProductCode);
                    }
                    else
                        this.WriteToLog("Error: no valid productcode defined for RemoveProducts");
                }
                // RemoveGroup logs the group name, or an error line when the group is empty.
                if (Program.RemoveGroup)
                {
                    if (!string.IsNullOrEmpty(Program.ProductGroup))
                        this.WriteToLog("RemoveGroup mode enabled: all items will be deleted for product group: " + Program.ProductGroup);
                    else
                        this.WriteToLog("Error: no group defined");
                }
            }
            else
                this.WriteToLog("GenericOnly mode enabled");
            this.WriteToLog("");
            this.progressWorker.RunAsync();
        }

        /// <summary>
        /// Runs the task or tasks selected by the static Program flags. The blocks run in a fixed
        /// order (export, detect, scan, backup, restore, zip, remove), and every flag that is set
        /// runs its block, so several can run in one pass. Work on controls goes through Invoke,
        /// messages go out through ReportProgress, and each block ends by reporting 100. At the end
        /// the log box is scrolled to its last line.
        /// </summary>
        private void progressWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Progress starts at 0 for each run, and SPM.ResetFindStatus is called before any task
            // begins.
            this._currentProgress = 0;
            this.SPM.ResetFindStatus();
            // The product list, the tabs and the menus stay disabled for the whole run;
            // progressWorker_RunCompleted enables them again.
            this.Invoke((Action)(() =>
           {
               this.DisableProductsBLV();
               this.ProductsTabControl.Enabled = false;
               this.DisableMenuItems();
           }));

            // Writes item lists for every code in _checkedProductsList into Program.ExportFolder.
            // The message each export returns becomes that step's progress text.
            if (Program.ExportProducts)
            {
                int exportProgress = 0;
                foreach (string productCode in this._checkedProductsList)
                {
                    string message = this.SPM.ExportProductItemLists(productCode, string.Empty, Program.ExportFolder, string.Empty, true);
                    // Progress rises by 3 for each exported product and is held at 90. Example:
                    // after 30 products it is 90, and the 31st gives 93, which is cut back to 90.
                    exportProgress += 3;
                    if (exportProgress > 90)
                        exportProgress = 90;
                    this.progressWorker.ReportProgress(exportProgress, message);
                }
                this.progressWorker.ReportProgress(97, "");
                this.progressWorker.ReportProgress(98, "Task finished");
                this.progressWorker.ReportProgress(100, "");
            }
            // Detection clears and rebuilds SPM's definitions. The list is then rebuilt through
            // Invoke with forcerefresh, so rows for products no longer found disappear.
            if (Program.DetectProducts)
            {
                this.ExecuteDetectProducts(true);
                this.Invoke((Action)(() => this.InitializeProductsListView(true)));
                this.progressWorker.ReportProgress(98, "Task finished");
                this.progressWorker.ReportProgress(100, "");
            }
            // A scan first runs detection and then searches for more items. Explicit
            // Program.ProductCodes take precedence; without them the search uses
            // Program.ProductGroup and Program.ProductType, plus a generic search with the group
            // as its only prefix. Each find call returns a count that is added to _foundItems.
            if (Program.ScanProducts)
            {
                this._foundItems = 0;
                this.ExecuteDetectProducts(true);
                this.Invoke((Action)(() => this.InitializeProductsListView(true)));
                this.progressWorker.ReportProgress(0, "Starting to scan for products ...");
                if (Program.ProductCodes.Count > 0)
                {
                    foreach (string productCode in Program.ProductCodes)
                        this._foundItems += this.SPM.FindProductByCode(productCode);
                }
                else
                {
                    string[] viable_product_prefixes = new string[1]
                    {
            Program.ProductGroup
                    };
                    if (Program.ProductGroup != "GenericOnly")
                    {
                        this._foundItems += this.SPM.FindProductByName(Program.ProductGroup, Program.ProductType);
                        this._foundItems += this.SPM.FindProductsGenerically(viable_product_prefixes, true);
                    }
                    else
                    {
                        // GenericOnly starts from an empty definition set. The definitions are
                        // cleared and re-initialised with LoadProductDefinitions switched off for
                        // that one call, then the switch is set back to true for later runs.
                        this.SPM.EvvovikProductDefinitions.Clear();
                        this.SPM.LoadProductDefinitions = false;
                        this.SPM.InitializeProductDefinitions(string.Empty);
                        this.SPM.LoadProductDefinitions = true;
                        this.progressWorker.ReportProgress(0, "Scanning generically only");
                        this._foundItems += this.SPM.FindProductsGenerically(viable_product_prefixes, true);
                    }
                }
                // The list is refreshed without forcerefresh, so the rows from detection stay and
                // only the definitions the scan added appear as new rows.
                this.Invoke((Action)(() => this.InitializeProductsListView()));
                this.progressWorker.ReportProgress(97, "");
                this.progressWorker.ReportProgress(98, "Finished, total number of items found: " + this._foundItems);
                if (this._foundItems > 0)
                    this.progressWorker.ReportProgress(99, "Please select the products by toggling the checkboxes.");
                this.progressWorker.ReportProgress(100, "");
            }
            // Backups prefer the checked rows: one checked code uses CreateBackup and several use
            // CreateBackups. Only when nothing is checked are the command-line
            // Program.ProductCodes backed up, split the same way into one or several. With
            // neither, only the closing messages are sent.
            if (Program.BackupProducts)
            {
                if (this._checkedProductsList.Count == 1)
                {
                    this.progressWorker.ReportProgress(0, "Starting to backup checked product ...");
                    foreach (string productCode in this._checkedProductsList)
                        this.SPM.CreateBackup(productCode, Program.BackupFolder);
                }
                else if (this._checkedProductsList.Count > 1)
                {
                    this.progressWorker.ReportProgress(0, "Starting to create backups for checked products ...");
                    this.SPM.CreateBackups(this._checkedProductsList, Program.BackupFolder);
                }
                else if (Program.ProductCodes.Count == 1)
                {
                    this.progressWorker.ReportProgress(0, "Starting to backup productcode ...");
                    foreach (string productCode in Program.ProductCodes)
                        this.SPM.CreateBackup(productCode, Program.BackupFolder);
                }
                else if (Program.ProductCodes.Count > 1)
                {
                    this.progressWorker.ReportProgress(0, "Starting to backup productcodes ...");
                    this.SPM.CreateBackups(Program.ProductCodes, Program.BackupFolder);
                }
                this.progressWorker.ReportProgress(97, "");
                this.progressWorker.ReportProgress(98, "Task finished");
                this.progressWorker.ReportProgress(100, "");
            }
            // Restores the backup named by Program.BackupDefinition, if one is set, and clears
            // that field so the same file is not restored again on the next run. Each selected row
            // of the Backups tab is then restored, and detection and the product list are
            // refreshed so that restored products show up.
            if (Program.RestoreProducts)
            {
                this._foundItems = 0;
                this.progressWorker.ReportProgress(0, "Starting to restore selected backup ...");
                if (!string.IsNullOrEmpty(Program.BackupDefinition))
                {
                    if (SCUtils.MyFileExists(Program.BackupDefinition))
                    {
                        this.SPM.RestoreBackup(string.Empty, Program.BackupDefinition);
                        Program.BackupDefinition = string.Empty;
                    }
                    else
                        this.WriteToLog("Error: backup definition file does not exist: " + Program.BackupDefinition);
                }
                foreach (BetterListViewItem selectedItem in this.BackupsBLV.SelectedItems)
                {
                    // Reads the ProductCode cell (SubItems[1]) and the definition file path
                    // (SubItems[4]) by position, following the sub-item order in
                    // InitializeBackupsListView. A row missing either value is skipped.
                    string sourcefoldername = selectedItem.SubItems[1].Text;
                    string backupdefinition = selectedItem.SubItems[4].Text;
                    if (!string.IsNullOrEmpty(sourcefoldername) && !string.IsNullOrEmpty(backupdefinition))
                        this.SPM.RestoreBackup(sourcefoldername, backupdefinition);
                }
                this.ExecuteDetectProducts(true);
                this.Invoke((Action)(() => this.InitializeProductsListView(true)));
                this.progressWorker.ReportProgress(96, "");
                this.progressWorker.ReportProgress(98, "Task finished");
                this.progressWorker.ReportProgress(100, "");
            }
            // Zips the selected rows of the Log files tab. The file this program is logging to,
            // Program.LogFile, is left out; the paths are compared without case.
            if (Program.ZippingLogs)
            {
                this.progressWorker.ReportProgress(0, "Starting to zip log files ...");
                ArrayList filestozip = new ArrayList();
                foreach (BetterListViewItem selectedItem in this.LogsBLV.SelectedItems)
                {
                    if (selectedItem.Selected)
                    {
                        string fileiter = selectedItem.SubItems[0].Text;
                        if (fileiter.ToUpper() != Program.LogFile.ToUpper())
                            filestozip.Add(fileiter);
                    }
                }
                if (filestozip.Count > 0)
                {
                    // An empty name falls back to a timestamped file in the temp folder,
                    // "Evvovik_Logfiles_<yyyyMMddHHmmss>_<user>_<machine>.zip".
                    if (string.IsNullOrEmpty(this._logZipFile))
                    {
                        DateTime now = DateTime.Now;
                        this._logZipFile = this.systemtempdir + "Evvovik_Logfiles_" + now.ToString("yyyyMMddHHmmss") + "_" + Environment.UserName + "_" + Environment.MachineName + ".zip";
                    }
                    this.SPM.ZipFilesList(this._logZipFile, filestozip);
                }
                this.progressWorker.ReportProgress(96, "");
                this.progressWorker.ReportProgress(98, "Task finished");
                this.progressWorker.ReportProgress(100, "");
            }
            // Removal first handles the checked rows when RemoveSelected is set, then runs every
            // removal flag set by ExecuteRemove or the command line. These steps run
            // independently, so one product can be handled both by a checked row and by a group
            // flag in the same run. The total in _removedItems picks the closing message.
            if (Program.RemoveProducts || Program.RemoveSelected)
            {
                this._removedItems = 0;
                if (Program.RemoveSelected)
                {
                    bool codeMeterRemoved = false;
                    bool licenseManagerRemoved = false;
                    this.progressWorker.ReportProgress(0, "Starting to remove selected products ...");
                    // The CodeMeter and LicenseManager removals sweep the whole product.
                    // codeMeterRemoved and licenseManagerRemoved make each run at most once, however
                    // many matching rows are checked.
                    // The CADCAM and uEye removals run once per matching row. The name tests go by
                    // AppProductName in this order, and the first match wins.
                    foreach (string checkedProduct in this._checkedProductsList)
                    {
                        EvvovikProductManager.EvvovikProductDefinition productDefinition = this.SPM.GetProductDefinition(checkedProduct);
                        if (productDefinition.AppProductName.ToUpper().Contains("CODEMETER"))
                        {
                            if (!codeMeterRemoved)
                                this._removedItems += this.SPM.RemoveCodeMeter(true);
                            codeMeterRemoved = true;
                        }
                        else if (productDefinition.AppProductName.ToUpper().Contains("LICENSEMANAGER"))
                        {
                            if (!licenseManagerRemoved)
                                this._removedItems += this.SPM.RemoveLicenseManager(string.Empty);
                            licenseManagerRemoved = true;
                        }
                        else if (productDefinition.AppProductName.ToUpper().Contains("CADCAMDRIVERS"))
                            this._removedItems += this.SPM.RemoveCADCAM(string.Empty);
                        else if (productDefinition.AppProductName.ToUpper().Contains("UEYE"))
                            this._removedItems += this.SPM.RemoveUEye(checkedProduct);
                        else
                            this._removedItems += this.SPM.RemoveProduct(checkedProduct);
                    }
                    Program.RemoveSelected = true;
                }
                // The flag-driven removals run after the checked-row loop, in this order:
                // RemoveCodeMeter, RemoveLicenseManager, RemoveUEye, RemoveCADCAM, RemoveSiConfig,
                // RemoveProducts, RemoveGroup.
                if (Program.RemoveCodeMeter)
                {
                    this.progressWorker.ReportProgress(0, "Starting RemoveCodeMeter ... searching for known CodeMeter versions 4.20b and higher");
                    this._removedItems += this.SPM.RemoveCodeMeter(true);
                }
                if (Program.RemoveLicenseManager)
                {
                    this.progressWorker.ReportProgress(0, "Starting RemoveLicenseManager ... searching for known LicenseManager Standalone versions 4.4.0 and higher");
                    this._removedItems += this.SPM.RemoveLicenseManager(string.Empty);
                }
                if (Program.RemoveUEye)
                {
                    this.progressWorker.ReportProgress(0, "Starting RemoveUEye ... searching for known IDS UEye items");
                    this._removedItems += this.SPM.RemoveUEye(string.Empty);
                }
                if (Program.RemoveCADCAM)
                {
                    this.progressWorker.ReportProgress(0, "Starting RemoveCADCAM ... searching for known CADCAM Drivers items");
                    this._removedItems += this.SPM.RemoveCADCAM(string.Empty);
                }
                if (Program.RemoveSiConfig)
                {
                    this.progressWorker.ReportProgress(0, "Starting RemoveSiConfig ... searching for SiConfig service items");
                    this._removedItems += this.SPM.RemoveProductByName("SiConfig");
                }
                if (Program.RemoveProducts)
                {
                    this.progressWorker.ReportProgress(0, "Starting RemoveProducts ... searching items for product: " + Program.ProductCode);
                    this._removedItems += this.SPM.RemoveProduct(Program.ProductCode);
                }
                if (Program.RemoveGroup)
                {
                    this.progressWorker.ReportProgress(0, "Starting RemoveGroup ... searching items for product group: " + Program.ProductGroup);
                    this._removedItems += this.SPM.RemoveProductByName(Program.ProductGroup);
                }
                this.progressWorker.ReportProgress(96, "");
                this.progressWorker.ReportProgress(97, "");
                if (this._removedItems > 0)
                    this.progressWorker.ReportProgress(98, "Finished, total number of items deleted: " + this._removedItems);
                else
                    this.progressWorker.ReportProgress(98, "Finished, there was nothing found to delete.");
                // After removal, detection and the product list are refreshed with forcerefresh,
                // so removed products disappear from the list.
                this.ExecuteDetectProducts(true);
                this.Invoke((Action)(() => this.InitializeProductsListView(true)));
                this.progressWorker.ReportProgress(99, "");
                this.progressWorker.ReportProgress(100, "");
            }
            // Once all blocks are done, the caret and the scroll position move to the end of the
            // log box.
            this.Invoke((Action)(() =>
           {
               this.LogTextBox.SelectionStart = this.LogTextBox.Text.Length;
               this.ScrollToBottom(this.LogTextBox);
           }));
        }

        /// <summary>
        /// Turns each step size SPM reports into a running total and reports it. A step is added
        /// only while _currentProgress + value stays below 96, so this path never reaches the 96 to
        /// 100 range that the closing messages use. Example: at 90, a step of 5 gives 95; a further
        /// step of 5 is refused because 95 is not below 91, and 95 is reported again with the new
        /// message. It runs through Invoke, so the total is read and written on the UI thread.
        /// </summary>
        private void OnProgressUpdate(int value, string message) =>
            this.Invoke((Action)(() =>
           {
               if (this._currentProgress < 96 - value)
                   this._currentProgress += value;
               this.progressWorker.ReportProgress(this._currentProgress, message);
           }));

        /// <summary>
        /// Every ReportProgress call becomes one log line from its message, so the empty messages
        /// sent near the end of each block add blank lines between tasks. The message must not be
        /// null, because ToString is called on it.
        /// </summary>
        private void progressWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) =>
            this.WriteToLog(e.UserState.ToString());

        /// <summary>
        /// Finishes a run. After a backup run the Backups tab is reloaded to show the new backups,
        /// and in QuietMode the process ends here with exit code 0. Otherwise the menus, log list,
        /// product list and tabs are enabled again, and all task flags are cleared so the next
        /// RunAsync runs only the flag its caller sets. ShowButtons then restores the button texts.
        /// </summary>
        private void progressWorker_RunCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (Program.BackupProducts)
            {
                this.Invoke((Action)(() => this.InitializeBackupsListView(true)));
            }
            if (Program.QuietMode)
            {
                Environment.Exit(0);
                Application.Exit();
            }
            this.Invoke((Action)(() =>
           {
               this.EnableMenuItems();
               this.InitializeLogsListView(true);
               this.EnableProductsBLV();
               this.ProductsTabControl.Enabled = true;
               Program.BackupProducts = false;
               Program.DetectProducts = false;
               Program.ExportProducts = false;
               Program.RemoveProducts = false;
               Program.RestoreProducts = false;
               Program.ScanProducts = false;
               Program.ZippingLogs = false;
               Program.RemoveSelected = false;
               this.ShowButtons();
           }));
            this.progressWorker.Reset();
        }

        /// <summary>
        /// Rebuilds SPM's definitions from scratch. It clears and re-initialises them, passes any
        /// command-line product codes as SelectedProductCodes, then searches by group and type plus
        /// a generic search with the group as its only prefix; "GenericOnly" runs the generic
        /// search alone. With verbose false no progress messages are sent, which Load uses for its
        /// quiet second pass in backup mode.
        /// </summary>
        private void ExecuteDetectProducts(bool verbose)
        {
            if (verbose)
                this.progressWorker.ReportProgress(0, "Starting to detect products ...");
            this.SPM.EvvovikProductDefinitions.Clear();
            // A failed initialisation is logged with code SPM1003, but the searches below still
            // run.
            if (!this.SPM.InitializeProductDefinitions(string.Empty))
                this.WriteToLog("Fatal error, InitializeProductDefinitions failed, ErrorCode: SPM1003");
            if (Program.ProductCodes.Count > 0)
                this.SPM.SelectedProductCodes = Program.ProductCodes;
            string[] viable_product_prefixes = new string[1]
            {
                Program.ProductGroup
            };
            if (Program.ProductGroup != "GenericOnly")
            {
                this.SPM.FindInstalledProducts(Program.ProductGroup, Program.ProductType);
                this.SPM.FindProductsGenerically(viable_product_prefixes, false);
            }
            else
            {
                this.SPM.FindProductsGenerically(viable_product_prefixes, false);
            }
            if (!verbose)
                return;
            this.progressWorker.ReportProgress(0, "Finished detecting products");
            this.progressWorker.ReportProgress(0, "");
        }

        /// <summary>
        /// Starts an item-list export of the checked products. If the worker is busy, a click asks
        /// it to cancel instead. With nothing checked, nothing starts.
        /// </summary>
        private void StartExportProducts()
        {
            if (progressWorker.IsBusy)
            {
                this.ScanButton.Enabled = false;
                this.FindButton.Enabled = false;
                this.progressWorker.CancelAsync();
            }
            else
            {
                this._checkedProductsList = (ArrayList)this.GetCheckedProductsList();
                if (this._checkedProductsList.Count == 0)
                    return;
                Program.ExportProducts = true;
                this.ProductsBLV.Enabled = false;
                this.ScanButton.Enabled = false;
                this.FindButton.Enabled = false;
                this.RemoveButton.Enabled = false;
                this.RemoveButton.Text = "Exporting ...";
                this.progressWorker.RunAsync();
            }
        }

        /// <summary>
        /// Starts a backup of the checked products. CheckBackupFolder may first ask the user for a
        /// folder. The backup starts only when an existing folder is set afterwards and at least
        /// one product is checked.
        /// </summary>
        private void CreateBackup_Click(object sender, EventArgs e)
        {
            if (this.CheckBackupFolder(false))
            {
                this._checkedProductsList = (ArrayList)this.GetCheckedProductsList();
                if (this._checkedProductsList.Count == 0)
                    return;
                Program.BackupProducts = true;
                this.ProductsBLV.Enabled = false;
                this.ScanButton.Enabled = false;
                this.FindButton.Enabled = false;
                this.RemoveButton.Enabled = false;
                this.RemoveButton.Text = "Saving ...";
                this.progressWorker.RunAsync();
            }
        }

        /// <summary>
        /// Returns the root of the ready drive with the most free space on which a EvvovikBackups
        /// folder exists or can be created, such as "D:\". Returns empty when no drive qualifies.
        /// Drive names end with a backslash, so appending gives "D:\EvvovikBackups\".
        /// </summary>
        private string FindLargestDrive()
        {
            DriveInfo[] drives = DriveInfo.GetDrives();
            string result = string.Empty;
            long availableFreeSpace = 0;
            foreach(DriveInfo drive in drives)
            {
                if (drive.IsReady)
                {
                    bool bCreated = false;
                    string tempbackupdir = drive.Name + @"EvvovikBackups\";
                    // Only a drive with strictly more free space than the best found so far is
                    // probed, so among equal drives the first one wins. Example: C: has 50 GB and
                    // D: has 200 GB; C: is accepted first and D: then replaces it.
                    if(drive.AvailableFreeSpace > availableFreeSpace)
                    {
                        try
                        {
                            // The EvvovikBackups folder is created only to test that the drive is
                            // writable. If this code created it, it is deleted again once the
                            // drive is accepted; a folder that already existed is left alone.
                            if (!SCUtils.MyDirExists(tempbackupdir))
                            {
                                Directory.CreateDirectory(tempbackupdir);
                                bCreated = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            this.WriteToLog("FindLargestDrive Exception Directory.CreateDirectory: " + tempbackupdir);
                            this.WriteToLog("Exception: " + ex.Message);
                        }

                        if (SCUtils.MyDirExists(tempbackupdir))
                        {
                            result = drive.Name;
                            availableFreeSpace = drive.AvailableFreeSpace;
                            try
                            {
                                if (bCreated)
                                {
                                    Directory.Delete(tempbackupdir);
                                }
                            }
                            catch (Exception ex)
                            {
                                this.WriteToLog("FindLargestDrive CheckBackupFolder Directory.Delete: " + tempbackupdir);
                                this.WriteToLog("Exception: " + ex.Message);
                            }
                        }
                    }
                }
            }
            return result;
        }

        private void SelectBackupFolder(object sender, EventArgs e) => this.CheckBackupFolder(true);

        /// <summary>
        /// Makes sure Program.BackupFolder names an existing folder. If it does not, or
        /// selectFolder is true, the user picks one. The dialog starts at the current folder or at
        /// a EvvovikBackups folder on the drive FindLargestDrive suggests. The choice is stored
        /// under the preferences key in HKLM, so it applies machine-wide. Returns false when no
        /// existing folder is set afterwards, for example when the first choice is cancelled.
        /// </summary>
        private bool CheckBackupFolder(bool selectFolder)
        {
            bool bIsSet = false;
            bool bCreated = false;
            string backupidentified = string.Empty;
            string initializefolder = string.Empty;
            // A folder that is set and exists is kept unless the caller asks to pick another. An
            // empty or missing folder always leads to the picker.
            if (!string.IsNullOrEmpty(Program.BackupFolder) && SCUtils.MyDirExists(Program.BackupFolder))
                bIsSet = true;
            else
                selectFolder = true;
            if (selectFolder)
            {
                if (!bIsSet)
                {
                    // With no folder set, a suggestion is made on the drive FindLargestDrive
                    // returns, and its EvvovikBackups folder is created so the picker can open
                    // inside it. If no drive qualifies, found_safe_drive and backupidentified stay
                    // empty, and the message shows an empty line where the drive would be.
                    string found_safe_drive = FindLargestDrive();
                    if (!string.IsNullOrEmpty(found_safe_drive))
                    {
                        this.WriteToLog("Viable drive for BackupFolder identified as: " + found_safe_drive);
                        backupidentified = found_safe_drive + @"EvvovikBackups\";

                        try
                        {
                            if (!SCUtils.MyDirExists(backupidentified))
                            {
                                Directory.CreateDirectory(backupidentified);
                                bCreated = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            this.WriteToLog("CheckBackupFolder Exception Directory.CreateDirectory: " + backupidentified);
                            this.WriteToLog("Exception: " + ex.Message);
                        }
                    }

                    string text = 
                        "A default folder to store your backups has not been set yet." + Environment.NewLine + Environment.NewLine +
                        "A viable drive for the BackupFolder has been identified as:" + Environment.NewLine + Environment.NewLine +
                        found_safe_drive + Environment.NewLine + Environment.NewLine +
                        "Please confirm the identified folder or select your own backup location in the next dialog.";

                    // The message box offers only OK, so the flow always goes on to the picker,
                    // which starts in the suggested folder.
                    DialogResult localresult = MessageBox.Show(text, Program.ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    if (localresult == DialogResult.Cancel)
                        return false;
                    initializefolder = backupidentified;
                }
                else
                    initializefolder = Program.BackupFolder;
                string outputfolder = string.Empty;
                // The chosen folder is kept only when the picker returns OK and the folder exists.
                // It goes into Program.BackupFolder for this session and into the BackupFolder
                // value under Program.PreferencesRegkey in HKLM for later runs. A cancelled picker
                // leaves the previous setting unchanged.
                if (this.FolderBrowse(initializefolder, ref outputfolder) && SCUtils.MyDirExists(outputfolder))
                {
                    Program.BackupFolder = outputfolder;
                    this.WriteToLog("BackupFolder has been set to: " + Program.BackupFolder);
                    EvvovikProductManager.AddRegkeyEntry("HKLM", Program.PreferencesRegkey, "BackupFolder", Program.BackupFolder);
                    // The EvvovikBackups folder created for the suggestion is removed again if the
                    // user picked a different folder.
                    if (!string.IsNullOrEmpty(outputfolder) && outputfolder.ToUpper() != backupidentified.ToUpper() && bCreated)
                    {
                        try
                        {
                            if (SCUtils.MyDirExists(backupidentified))
                            {
                                Directory.Delete(backupidentified);
                            }
                        }
                        catch (Exception ex)
                        {
                            this.WriteToLog("Exception CheckBackupFolder Directory.Delete: " + backupidentified);
                            this.WriteToLog("Exception: " + ex.Message);
                        }
                    }
                }
            }
            // The result is checked again here, so a folder set before this call that still exists
            // gives true even if the user cancelled the picker.
            return !string.IsNullOrEmpty(Program.BackupFolder) && SCUtils.MyDirExists(Program.BackupFolder);
        }

        /// <summary>
        /// Handler for RemoveButton, whose action depends on the tab. On the product tab it backs
        /// up the checked products in backup mode and removes them otherwise; on the Backups tab it
        /// restores, and on the Log files tab it zips all listed logs. RemoveButton is also the
        /// form's AcceptButton, so pressing Enter runs this too. While the worker is busy, a click
        /// only requests cancellation.
        /// </summary>
        private void StartRemoveClick(object sender, EventArgs e)
        {
            if (this.progressWorker.IsBusy)
            {
                this.ScanButton.Enabled = false;
                this.FindButton.Enabled = false;
                this.RemoveButton.Enabled = false;
                this.progressWorker.CancelAsync();
            }
            else
            {
                if (this.ProductsTabControl.SelectedTab == this.ProductListTab)
                {
                    // In backup mode the backup folder must be valid first; if the user ends up
                    // without one, nothing starts.
                    if (Program.BackupMode)
                    {
                        if (this.CheckBackupFolder(false))
                        {
                            Program.BackupProducts = true;
                            this._checkedProductsList = (ArrayList)this.GetCheckedProductsList();
                            if (this._checkedProductsList.Count > 0)
                                this.RemoveButton.Text = "Creating backup ...";
                        }
                        else
                            return;
                    }
                    else
                    {
                        // Removal asks for confirmation unless AdminMode is on, and Cancel returns
                        // before any flag is set.
                        string text = "Are you absolutely certain you want to remove the selected products?\n\nThis will delete all found files and registry entries.\nAll app data folders in the CADCAM parent folder of a selected applicationpath will be removed.\n\nA complete reinstall of Evvovik applications will be necessary afterwards.";
                        if (!Program.AdminMode)
                        {
                            DialogResult dialogResult = MessageBox.Show(text, Program.ApplicationTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                            if (dialogResult == DialogResult.Cancel)
                                return;
                        }
                        Program.RemoveSelected = true;
                        this._checkedProductsList = (ArrayList)this.GetCheckedProductsList();
                        this.RemoveButton.Text = "Removing ...";
                    }
                }
                else if (this.ProductsTabControl.SelectedTab == this.BackupListTab)
                {
                    this.StartRestoreClick(null, null);
                    return;
                }
                else if (this.ProductsTabControl.SelectedTab == this.LogListTab && this.BrowseZipFile(true, ref this._logZipFile))
                {
                    Program.ZippingLogs = true;
                    this.LogsBLV.SelectedItems.Set((IEnumerable<BetterListViewItem>)this.LogsBLV.Items);
                    this.RemoveButton.Text = "Zipping ...";
                }
                // The three buttons and the product list are disabled before the worker starts;
                // progressWorker_RunCompleted enables them again.
                this.ProductsBLV.Enabled = false;
                this.ScanButton.Enabled = false;
                this.FindButton.Enabled = false;
                this.RemoveButton.Enabled = false;
                this.progressWorker.RunAsync();
            }
        }

        /// <summary>
        /// Handler for FindButton, which ShowButtons labels "Refresh". On the product tab it runs
        /// detection in the worker. On the Backups and Log files tabs it reloads that list
        /// directly, with forcerefresh, without using the worker.
        /// </summary>
        private void StartFindClick(object sender, EventArgs e)
        {
            if (progressWorker.IsBusy)
            {
                this.FindButton.Enabled = false;
                this.progressWorker.CancelAsync();
            }
            else
            {
                if (this.ProductsTabControl.SelectedTab == this.ProductListTab)
                {
                    Program.DetectProducts = true;

                    this.ProductsBLV.Enabled = false;
                    this.FindButton.Enabled = false;
                    this.RemoveButton.Enabled = false;
                    this.FindButton.Text = "Detecting ...";
                    this.progressWorker.RunAsync();
                    return;
                }
                if (this.ProductsTabControl.SelectedTab == this.BackupListTab)
                {
                    this.InitializeBackupsListView(true);
                    return;
                }

                if (this.ProductsTabControl.SelectedTab == this.LogListTab)
                {
                    this.InitializeLogsListView(true);
                    return;
                }
            }
        }

        /// <summary>
        /// Handler for ScanButton. It starts a scan only from the product tab, and ShowButtons
        /// hides the button on the other tabs.
        /// </summary>
        private void StartScanClick(object sender, EventArgs e)
        {
            if (progressWorker.IsBusy)
            {
                this.FindButton.Enabled = false;
                this.progressWorker.CancelAsync();
            }
            else
            {
                if (this.ProductsTabControl.SelectedTab == this.ProductListTab)
                {
                    Program.ScanProducts = true;

                    this.ProductsBLV.Enabled = false;
                    this.FindButton.Enabled = false;
                    this.ScanButton.Enabled = false;
                    this.RemoveButton.Enabled = false;
                    this.ScanButton.Text = "Scanning ...";
                    this.progressWorker.RunAsync();
                }
            }
        }

        /// <summary>
        /// Starts a backup with no folder check and no product selection of its own. The worker
        /// backs up _checkedProductsList, or Program.ProductCodes when that list is empty.
        /// </summary>
        private void StartBackupClick(object sender, EventArgs e)
        {
            if (this.progressWorker.IsBusy)
            {
                this.FindButton.Enabled = false;
                this.ScanButton.Enabled = false;
                this.progressWorker.CancelAsync();
            }
            else
            {
                Program.BackupProducts = true;
                this.RemoveButton.Text = "Creating backup ...";
                this.progressWorker.RunAsync();
            }
        }

        /// <summary>
        /// Asks Yes/No before any restore, and any answer other than Yes returns without setting
        /// the flag. The worker then restores Program.BackupDefinition, if set, and each selected
        /// row of the Backups tab.
        /// </summary>
        private void StartRestoreClick(object sender, EventArgs e)
        {
            if (this.progressWorker.IsBusy)
            {
                this.ScanButton.Enabled = false;
                this.FindButton.Enabled = false;
                this.progressWorker.CancelAsync();
            }
            else
            {
                string text = "You have selected a backup to restore onto this system." + Environment.NewLine + Environment.NewLine + "Restored data will overwrite existing data on the system." + Environment.NewLine + Environment.NewLine + "Are you sure you want to restore the backup now?";
                DialogResult dialogResult = MessageBox.Show(text, Program.ApplicationTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dialogResult != DialogResult.Yes)
                    return;

                Program.RestoreProducts = true;
                this.RemoveButton.Text = "Restoring ...";
                this.progressWorker.RunAsync();
            }
        }

        /// <summary>
        /// Starts zipping the selected log rows into _logZipFile; callers choose that file first
        /// with BrowseZipFile.
        /// </summary>
        private void StartZipLogsClick(object sender, EventArgs e)
        {
            if (this.progressWorker.IsBusy)
            {
                this.ScanButton.Enabled = false;
                this.FindButton.Enabled = false;
                this.progressWorker.CancelAsync();
            }
            else
            {
                Program.ZippingLogs = true;
                this.RemoveButton.Text = "Zipping ...";
                this.progressWorker.RunAsync();
            }
        }

        /// <summary>
        /// Refreshes _checkedProductsList from the checked rows and enables the export and backup
        /// menu items only when it is not empty. The mode, options and preferences menus are always
        /// enabled here.
        /// </summary>
        private void EnableMenuItems()
        {
            this._checkedProductsList = (ArrayList)this.GetCheckedProductsList();
            bool hasCheckedProducts = this._checkedProductsList.Count > 0;
            this.exportItemsForSelectedProductToolStripMenuItem.Enabled = hasCheckedProducts;
            this.exportListOfProductsToolStripMenuItem.Enabled = hasCheckedProducts;
            this.CreateBackupToolStripMenuItem.Enabled = hasCheckedProducts;
            this.ProgramModeStripMenuItem.Enabled = true;
            this.optionsToolStripMenuItem.Enabled = true;
            this.PreferencesToolStripMenuItem.Enabled = true;
        }

        /// <summary>
        /// Counterpart of EnableMenuItems. It is used at startup and for the length of a worker
        /// run, so no second task can be started from the menus.
        /// </summary>
        private void DisableMenuItems()
        {
            this.exportItemsForSelectedProductToolStripMenuItem.Enabled = false;
            this.exportListOfProductsToolStripMenuItem.Enabled = false;
            this.CreateBackupToolStripMenuItem.Enabled = false;
            this.ProgramModeStripMenuItem.Enabled = false;
            this.optionsToolStripMenuItem.Enabled = false;
            this.PreferencesToolStripMenuItem.Enabled = false;
        }

        /// <summary>
        /// Black text on white marks the product list as usable; DisableProductsBLV switches the
        /// text to sky blue while the list is disabled.
        /// </summary>
        private void EnableProductsBLV()
        {
            this.ProductsBLV.Enabled = true;
            this.ProductsBLV.ForeColor = Color.Black;
            this.ProductsBLV.BackColor = Color.White;
        }

        private void DisableProductsBLV()
        {
            this.ProductsBLV.Enabled = false;
            this.ProductsBLV.ForeColor = Color.SkyBlue;
            this.ProductsBLV.BackColor = Color.White;
        }

        /// <summary>
        /// Switching to the Log files or Backups tab loads that list only if it is still empty,
        /// because these calls pass no forcerefresh; the Refresh button forces a reload.
        /// ShowButtons then sets the buttons for the new tab.
        /// </summary>
        private void TabSelectedChanged(object sender, TabControlEventArgs e)
        {
            if (this.ProductsTabControl.SelectedTab != this.ProductListTab)
            {
                if (this.ProductsTabControl.SelectedTab == this.LogListTab)
                {
                    this.InitializeLogsListView();
                }
                else if (this.ProductsTabControl.SelectedTab == this.BackupListTab)
                {
                    this.InitializeBackupsListView();
                }
            }
            this.ShowButtons();
        }

        /// <summary>
        /// Sets the button texts and states for the current tab. Find is always enabled and
        /// labelled "Refresh". On the product tab, Scan is shown and Remove reads "Create Backup"
        /// or "Remove Product" depending on the mode, enabled only when rows are checked. On the
        /// other two tabs Scan is hidden, and Remove is enabled only when the list has rows.
        /// </summary>
        private void ShowButtons()
        {
            this.FindButton.Enabled = true;
            this.FindButton.Text = "Refresh";
            this.RemoveButton.Visible = true;
            if (this.ProductsTabControl.SelectedTab == this.ProductListTab)
            {
                this.ScanButton.Text = "Scan";
                this.ScanButton.Visible = true;
                this.ScanButton.Enabled = true;
                if (Program.BackupMode)
                {
                    this.RemoveButton.Text = "Create Backup";
                }
                else
                {
                    this.RemoveButton.Text = "Remove Product";
                }

                if (this.ProductsBLV.CheckedItems.Count > 0)
                {
                    this.RemoveButton.Enabled = true;
                }
                else
                {
                    this.RemoveButton.Enabled = false;
                }
            }
            else if (this.ProductsTabControl.SelectedTab == this.BackupListTab)
            {
                this.ScanButton.Visible = false;
                this.RemoveButton.Text = "Restore Product";
                if (this.BackupsBLV.Items.Count > 0)
                {
                    this.RemoveButton.Enabled = true;
                }
                else
                    this.RemoveButton.Enabled = false;
            }
            else
            {
                if (this.ProductsTabControl.SelectedTab != this.LogListTab)
                    return;
                this.ScanButton.Visible = false;
                this.RemoveButton.Text = "Zip all log files";
                if (this.LogsBLV.Items.Count > 0)
                {
                    this.RemoveButton.Enabled = true;
                }
                else
                    this.RemoveButton.Enabled = false;
            }
        }

        /// <summary>
        /// Shows the About box modally at the main window's location and disposes it when it
        /// closes.
        /// </summary>
        private void AboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (AboutBox aboutBox = new AboutBox())
            {
                aboutBox.FormLocation = this.Location;
                aboutBox.ShowDialog();
            }
        }

        /// <summary>
        /// Opens a folder picker at inputfolder, creating that folder first if it does not exist; a
        /// failed creation is logged and the picker still opens. On OK it returns the chosen path
        /// with a trailing backslash and true. On any other result outputfolder is left unchanged
        /// and it returns false.
        /// </summary>
        private bool FolderBrowse(string inputfolder, ref string outputfolder)
        {
            try
            {
                if (!SCUtils.MyDirExists(inputfolder))
                    Directory.CreateDirectory(inputfolder);
            }
            catch (Exception ex)
            {
                this.WriteToLog("FolderBrowse Exception: " + ex.Message);
            }

            FolderBrowser2 folderBrowser = new FolderBrowser2();
            folderBrowser.DirectoryPath = inputfolder;

            DialogResult result = folderBrowser.ShowDialog(null, FolderBrowser2.FOS.FOS_PICKFOLDERS, false);
            if (result == DialogResult.OK)
            {
                outputfolder = SCUtils.TrailingBackslash(folderBrowser.DirectoryPath);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Asks for the export folder, starting from Program.ExportFolder or from the temp folder
        /// if that does not exist, then starts the export of the checked products.
        /// Program.ExportFolder is written under syncobj and read by the worker.
        /// </summary>
        private void ExportSelectedProductsStripMenuItem_Click(object sender, EventArgs e)
        {
            string initializefolder = string.Empty;
            if (!string.IsNullOrEmpty(Program.ExportFolder))
                initializefolder = SCUtils.TrailingBackslash(Program.ExportFolder);
            if (!SCUtils.MyDirExists(initializefolder))
                initializefolder = this.systemtempdir;
            string outputfolder = string.Empty;

            if (this.FolderBrowse(initializefolder, ref outputfolder) && SCUtils.MyDirExists(outputfolder))
            {
                lock (this.syncobj)
                    Program.ExportFolder = outputfolder;
                this.StartExportProducts();
            }
        }

        /// <summary>
        /// Asks for a zip file name and suggests a desktop file named with the current time, user
        /// and machine. zipfilename is emptied before the dialog opens, so a cancel leaves it empty
        /// and returns false; the worker then builds its own name in the temp folder.
        /// </summary>
        private bool BrowseZipFile(bool suggestfilename, ref string zipfilename)
        {
            bool fileChosen = false;
            zipfilename = string.Empty;
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                DateTime now = DateTime.Now;
                string suggestedFileName = this.userdesktop_shortcutpath + "Evvovik_Logfiles_" + now.ToString("yyyyMMddHHmmss") + "_" + Environment.UserName + "_" + Environment.MachineName + ".zip";
                saveFileDialog.AddExtension = true;
                saveFileDialog.Filter = "Zip file (*.zip|*.zip|All files (*.*)|*.*";
                saveFileDialog.Title = Application.ProductName + " save as Zip file";
                if (suggestfilename)
                {
                    saveFileDialog.FileName = suggestedFileName;
                    saveFileDialog.InitialDirectory = this.userdesktop_shortcutpath;
                }
                if (DialogResult.OK == saveFileDialog.ShowDialog())
                {
                    fileChosen = true;
                    zipfilename = saveFileDialog.FileName;
                }
            }
            return fileChosen;
        }

        /// <summary>
        /// Saves SPM's product definitions as XML under a name the user confirms. The suggested
        /// name is in the temp folder and includes the current time, user and machine. The export
        /// runs under syncobj.
        /// </summary>
        private void ExportInstalledProductsStripMenuItem_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                DateTime now = DateTime.Now;
                string path = this.systemtempdir + "BrideNo_ExportProductItemlist_" + now.ToString("yyyyMMddHHmmss") + "_" + Environment.UserName + "_" + Environment.MachineName + ".xml";
                saveFileDialog.AddExtension = true;
                saveFileDialog.Filter = "XML file (*.xml|*.xml|All files (*.*)|*.*";
                saveFileDialog.Title = Application.ProductName + " save as XML file";
                saveFileDialog.FileName = path;
                if (DialogResult.OK == saveFileDialog.ShowDialog())
                {
                    lock (this.syncobj)
                    {
                        string fileName = saveFileDialog.FileName;
                        this.SPM.ExportProductDefinitions(string.Empty, fileName, true);
                    }
                }
            }
        }

        /// <summary>
        /// Receives log entries raised by the product manager and writes them only to Program's
        /// log; they never appear in the log box.
        /// </summary>
        private void OnLogUpdate(string logentry)
        {
            if (!(this._logMode == "Verbose"))
                return;
            Program.WriteToLog(logentry);
        }

        /// <summary>
        /// Writes one entry to Program's log, to LogText and to the end of LogTextBox, then scrolls
        /// to it. It changes the control directly, so it must run on the UI thread. It always
        /// returns 0.
        /// </summary>
        private int WriteToLog(string logentry)
        {
            Program.WriteToLog(logentry);
            this.LogText.Add(logentry);
            this.LogTextBox.AppendText(logentry + Environment.NewLine);
            this.LogTextBox.SelectionStart = this.LogTextBox.TextLength;
            this.LogTextBox.ScrollToCaret();
            return 0;
        }

        /// <summary>
        /// Like WriteToLog, but the text added by this call is coloured red. The selection start
        /// saved before the append marks where the new text begins; that range is selected and
        /// coloured, and the caret then moves to the end.
        /// </summary>
        private int WriteErrorToLog(string logentry)
        {
            Program.WriteToLog(logentry);
            int appendStart = this.LogTextBox.SelectionStart;
            this.LogText.Add(logentry);
            this.LogTextBox.AppendText(logentry + Environment.NewLine);
            this.LogTextBox.SelectionStart = appendStart;
            this.LogTextBox.Select(appendStart, this.LogTextBox.TextLength);
            this.LogTextBox.SelectionColor = Color.Red;
            this.LogTextBox.SelectionStart = this.LogTextBox.TextLength;
            this.LogTextBox.ScrollToCaret();
            return 0;
        }

        /// <summary>
        /// Sends WM_VSCROLL with SB_PAGEBOTTOM to the box's window handle so the view scrolls to
        /// its last page.
        /// </summary>
        private void ScrollToBottom(RichTextBox MyRichTextBox)
        {
            const int WM_VSCROLL = 277;

            const int SB_PAGEBOTTOM = 7;

            SendMessage(MyRichTextBox.Handle, WM_VSCROLL, (System.IntPtr)SB_PAGEBOTTOM, System.IntPtr.Zero);
        }

        /// <summary>
        /// Environment.Exit ends the process at once with exit code 0.
        /// </summary>
        private void Exit_Click(object sender, EventArgs e)
        {
            Environment.Exit(0);
            Application.Exit();
        }

        private void LogTextBox_Enter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Yields every ToolStripMenuItem below item, depth first, with each nested entry before
        /// its parent. Entries of any other type, such as ProductCodesComboBox, are skipped
        /// together with anything beneath them.
        /// </summary>
        private IEnumerable<ToolStripMenuItem> GetItems(ToolStripMenuItem item)
        {
            foreach (var subitem in item.DropDownItems)
            {
                if (subitem.GetType() == typeof(ToolStripMenuItem))
                {
                    foreach (var subsubitem in this.GetItems((ToolStripMenuItem)subitem))
                        yield return subsubitem;
                    yield return (ToolStripMenuItem)subitem;
                }
            }
        }

        /// <summary>
        /// Rebuilds the options menu check marks from Program state. All marks are cleared, then
        /// the entries for the current selection are set. ProductCodes take precedence over group
        /// and type, and clear both. recognisedSelections counts recognised selections.
        /// </summary>
        private void RefreshOptionsMenu()
        {
            int recognisedSelections = 0;

            // The mode marks come from Program: backup mode on its own, and cleaner mode when
            // find, detect or remove mode is on.
            this.BackupModeStripMenuItem.Checked = Program.BackupMode;
            this.CleanerModeStripMenuItem.Checked = Program.FindMode || Program.DetectMode || Program.RemoveMode;

            List<ToolStripMenuItem> allitems = new List<ToolStripMenuItem>();

            // Each entry directly under the options menu is cast to ToolStripMenuItem, so an entry
            // of another type placed there would throw. Deeper entries come from GetItems.
            foreach (ToolStripMenuItem item in this.optionsToolStripMenuItem.DropDownItems)
            {
                allitems.Add(item);
                if (item.HasDropDownItems)
                    allitems.AddRange(this.GetItems(item));
            }
            foreach (ToolStripMenuItem allitem in allitems)
                allitem.Checked = false;

            // With product codes set, "Find ProductCodes" is checked and the group and type are
            // emptied in Program itself, not only in the menu.
            if (Program.ProductCodes.Count > 0)
            {
                this.FindProductCodesMenuItem.Checked = true;
                foreach (string productCode in Program.ProductCodes)
                {
                    // Each code is added to the sorted combo box and index 0 is selected, which is
                    // the first code in sort order.
                    this.ProductCodesComboBox.Items.Add(productCode);
                    this.ProductCodesComboBox.SelectedIndex = 0;
                }
                Program.ProductGroup = string.Empty;
                Program.ProductType = string.Empty;
                ++recognisedSelections;
            }
            else if (!string.IsNullOrEmpty(Program.ProductGroup) || !string.IsNullOrEmpty(Program.ProductType))
            {
                ++recognisedSelections;
                // Group names are upper-cased before comparing, so any casing of a listed group
                // selects the same entry. The group tests run before the type tests, so a
                // recognised group takes precedence over a type.
                if (Program.ProductGroup.ToUpper() == "CEREC")
                {
                    this.cERECToolStripMenuItem.Checked = true;
                    this.findSpecificAppToolStripMenuItem.Checked = true;
                }
                else if (Program.ProductGroup.ToUpper() == "EVVOVIKCONNECT")
                {
                    this.evvovikConnectToolStripMenuItem.Checked = true;
                    this.findSpecificAppToolStripMenuItem.Checked = true;
                }
                else if (Program.ProductGroup.ToUpper() == "CERECORTHO")
                {
                    this.cERECOrthoToolStripMenuItem.Checked = true;
                    this.findSpecificAppToolStripMenuItem.Checked = true;
                }
                else if (Program.ProductGroup.ToUpper() == "CERECPREMIUM")
                {
                    this.cERECPremiumToolStripMenuItem.Checked = true;
                    this.findSpecificAppToolStripMenuItem.Checked = true;
                }
                else if (Program.ProductGroup.ToUpper() == "CERECPREMIUMCAM")
                {
                    this.cERECPremiumCAMToolStripMenuItem.Checked = true;
                    this.findSpecificAppToolStripMenuItem.Checked = true;
                }
                else if (Program.ProductGroup.ToUpper() == "INLAB")
                {
                    this.inLabToolStripMenuItem.Checked = true;
                    this.findSpecificAppToolStripMenuItem.Checked = true;
                }
                else if (Program.ProductGroup.ToUpper() == "INLABCAM")
                {
                    this.inLabCAMToolStripMenuItem.Checked = true;
                    this.findSpecificAppToolStripMenuItem.Checked = true;
                }
                else if (Program.ProductGroup.ToUpper() == "EVVOVIKCONNECTCENTER")
                {
                    this.evvovikConnectCenterToolStripMenuItem.Checked = true;
                    this.findSpecificUtilToolStripMenuItem.Checked = true;
                }
                else if (Program.ProductGroup.ToUpper() == "LICENSEMANAGER")
                {
                    this.licenseManagerToolStripMenuItem.Checked = true;
                    this.findSpecificUtilToolStripMenuItem.Checked = true;
                }
                else if (Program.ProductGroup.ToUpper() == "SICONFIG")
                {
                    this.siConfigToolStripMenuItem.Checked = true;
                    this.findSpecificUtilToolStripMenuItem.Checked = true;
                }
                else if (Program.ProductGroup.ToUpper() == "EVVOVIKCERT")
                {
                    this.evvovikCertToolStripMenuItem.Checked = true;
                    this.findSpecificUtilToolStripMenuItem.Checked = true;
                }
                else if (Program.ProductGroup.ToUpper() == "DROMNI")
                {
                    this.drOmniStripMenuItem.Checked = true;
                    this.findSpecificUtilToolStripMenuItem.Checked = true;
                }
                else if (Program.ProductGroup.ToUpper() == "OMNICAMHEATER")
                {
                    this.omnicamHeaterToolStripMenuItem.Checked = true;
                    this.findSpecificUtilToolStripMenuItem.Checked = true;
                }
                else if (Program.ProductGroup.ToUpper() == "OMNICAMNETWORKCONFIGURATOR")
                {
                    this.omnicamNetworkConifguratorToolStripMenuItem.Checked = true;
                    this.findSpecificUtilToolStripMenuItem.Checked = true;
                }
                else if (Program.ProductGroup.ToUpper().Contains("DXD") || Program.ProductGroup.ToUpper().Contains("SIRSTCONVSRV"))
                {
                    this.dXDCOMConverterSiRSTConvSrvToolStripMenuItem.Checked = true;
                    this.findSpecificUtilToolStripMenuItem.Checked = true;
                }
                else if (Program.ProductGroup.ToUpper() == "CODEMETER")
                    this.findCodeMeterToolStripMenuItem.Checked = true;
                else if (Program.ProductGroup.ToUpper() == "CADCAMDRIVERS")
                {
                    this.cADCAMDriversToolStripMenuItem.Checked = true;
                    this.findSpecificDriversToolStripMenuItem.Checked = true;
                }
                else if (Program.ProductGroup.ToUpper() == "IDSUEYE")
                {
                    this.iDSUEyeToolStripMenuItem.Checked = true;
                    this.findSpecificDriversToolStripMenuItem.Checked = true;
                }
                else if (Program.ProductType == "App")
                    this.findAllAppsToolStripMenuItem1.Checked = true;
                else if (Program.ProductType == "Util")
                    this.findAllUtilsToolStripMenuItem.Checked = true;
                else
                    --recognisedSelections;
            }
            // recognisedSelections is 0 when nothing is selected or the group and type are not
            // recognised. In that case "Find all Apps + Utils" is checked.
            if (recognisedSelections == 0)
                this.findAllProductsToolStripMenuItem.Checked = true;

            // The scan-on-start mark follows Program.StartAndScan, independent of the product
            // selection.
            this.startAndScanToolStripMenuItem.Checked = Program.StartAndScan;
        }

        /// <summary>
        /// Clearing the group, type and codes leaves recognisedSelections at 0 in
        /// RefreshOptionsMenu, which then marks "Find all Apps + Utils".
        /// </summary>
        private void findAllProductsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = string.Empty;
            Program.ProductType = string.Empty;
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        /// <summary>
        /// Type "App" with no group marks "Find Apps only".
        /// </summary>
        private void findAllAppsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = string.Empty;
            Program.ProductType = "App";
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        /// <summary>
        /// The app-group handlers set the group and clear the codes but leave Program.ProductType
        /// unchanged. The util and driver handlers below also empty the type.
        /// </summary>
        private void cERECToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = "CEREC";
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        private void evvovikConnectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = "EvvovikConnect";
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        private void cERECOrthoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = "CERECOrtho";
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        private void cERECPremiumToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = "CERECPremium";
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        private void cERECPremiumCAMToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = "CERECPremiumCAM";
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        private void inLabToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = "inLab";
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        private void inLabCAMToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = "inLabCAM";
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        /// <summary>
        /// Type "Util" with no group marks "Find Utils only".
        /// </summary>
        private void findAllUtilsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = string.Empty;
            Program.ProductType = "Util";
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        private void evvovikConnectCenterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = "EvvovikConnectCenter";
            Program.ProductType = string.Empty;
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        private void licenseManagerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = "LicenseManager";
            Program.ProductType = string.Empty;
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        private void siConfigToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = "SiConfig";
            Program.ProductType = string.Empty;
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        private void evvovikCertToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = "EvvovikCert";
            Program.ProductType = string.Empty;
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        private void findCodeMeterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = "CodeMeter";
            Program.ProductType = string.Empty;
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        private void cADCAMDriversToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = "CADCAMDrivers";
            Program.ProductType = string.Empty;
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        private void iDSUEyeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = "IDSUEye";
            Program.ProductType = string.Empty;
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        /// <summary>
        /// This group text contains both DXD and SIRSTCONVSRV, and RefreshOptionsMenu recognises it
        /// by substring.
        /// </summary>
        private void dXDCOMConverterSiRSTConvSrvToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = "DXD COM Converter (SiRSTConvSrv)";
            Program.ProductType = string.Empty;
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        /// <summary>
        /// Toggles scan-on-start and stores "True" or "False" under the preferences key in HKLM, so
        /// the choice carries over to later runs on this machine.
        /// </summary>
        private void startAndScanToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.StartAndScan = !Program.StartAndScan;
            this.startAndScanToolStripMenuItem.Checked = Program.StartAndScan;
            EvvovikProductManager.AddRegkeyEntry("HKLM", Program.PreferencesRegkey, "StartAndScan", Program.StartAndScan.ToString());
            this.RefreshOptionsMenu();
        }

        private void drOmniStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = "DrOmni";
            Program.ProductType = string.Empty;
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        private void omnicamHeaterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = "OmnicamHeater";
            Program.ProductType = string.Empty;
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        private void omnicamNetworkConifguratorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.ProductGroup = "OmnicamNetworkConfigurator";
            Program.ProductType = string.Empty;
            Program.ProductCode = string.Empty;
            Program.ProductCodes.Clear();
            this.RefreshOptionsMenu();
        }

        private void findUtilToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Fills the Backups tab from the definition files found under Program.BackupFolder. Rows
        /// are rebuilt only when the cached list is empty, which forcerefresh guarantees; when
        /// there are no backups the list stays empty and every call collects again. Each row shows
        /// the product name, ProductCode, backup date and ApplicationPath, plus a hidden column
        /// holding the definition file path used for restore and delete.
        /// </summary>
        private void InitializeBackupsListView(bool forcerefresh = false)
        {
            if (forcerefresh)
            {
                this._backupsList.Clear();
                this.BackupsBLV.Clear();
            }
            if (this._backupsList.Count == 0)
            {
                // Without a backup folder nothing is collected, but the view still gets its
                // columns and an empty list.
                if (string.IsNullOrEmpty(Program.BackupFolder))
                    this.WriteToLog("BackupFolder is not defined yet");
                else if (!EvvovikProductManager.CollectBackups(Program.BackupFolder, ref this._backupsList))
                {
                    this.WriteToLog("Error: could not collect backups list");
                }
                this.BackupsBLV.Clear();
                this.BackupsBLV.BeginUpdate();
                if (this.BackupsBLV.Columns.Count == 0)
                {
                    this.BackupsBLV.Columns.Add("Name of backed up product", 300);
                    this.BackupsBLV.Columns.Add("ProductCode", 100);
                    this.BackupsBLV.Columns.Add("Backup date", 170);
                    this.BackupsBLV.Columns.Add("Original ApplicationPath", 550);
                    this.BackupsBLV.Columns.Add("Backup definition file", 0);
                }
                foreach (BetterListViewColumnHeader column in this.BackupsBLV.Columns)
                {
                    column.SortMethod = BetterListViewSortMethod.Auto;
                    column.Style = BetterListViewColumnHeaderStyle.Sortable;
                }
                foreach (string backupsList in this._backupsList)
                {
                    string productcode = string.Empty;
                    string backupfoldername = string.Empty;
                    string backuppath = string.Empty;
                    string version_major = string.Empty;
                    string version_minor = string.Empty;
                    string version_build = string.Empty;
                    string productname = string.Empty;
                    string productversion = string.Empty;
                    string appname = string.Empty;
                    string backupdate = string.Empty;
                    string executable = string.Empty;
                    string releasetype = string.Empty;
                    string productgroup = string.Empty;
                    string applicationpath = string.Empty;
                    // GetBackupInfo fills fourteen values through ref parameters, of which only
                    // productcode, productname and applicationpath are shown. A failure is logged,
                    // and the row is still added with whatever values were set.
                    if (!EvvovikProductManager.GetBackupInfo(backupsList, ref productcode, ref backupfoldername, ref version_major, ref version_minor, ref version_build, ref productname, ref productversion, ref appname, ref backupdate, ref executable, ref releasetype, ref productgroup, ref applicationpath, ref backuppath))
                        this.WriteToLog("InitializeBackupsListView error, could not get info for: " + backupsList);
                    string dateshort = string.Empty;
                    string formatteddate = string.Empty;
                    DateTime result = new DateTime();
                    // The date comes from the file name: the text after the last "}_", with the
                    // extension removed. Example: a name ending in "}_YYYYMMDDhhmmss.sbd" gives
                    // the 14-digit stamp, which becomes "YYYY-MM-DD  hh:mm:ss" with two spaces
                    // between date and time. A stamp of any other length leaves the date cell
                    // empty.
                    if (backupsList.Contains("}_"))
                    {
                        dateshort = backupsList.Substring(backupsList.LastIndexOf("}_") + 2).ToUpper().Replace(".SBD", string.Empty);
                        if (dateshort.Length == 14)
                            formatteddate = dateshort.Substring(0, 4) + "-" + dateshort.Substring(4, 2) + "-" + dateshort.Substring(6, 2) + "  " + dateshort.Substring(8, 2) + ":" + dateshort.Substring(10, 2) + ":" + dateshort.Substring(12, 2);
                        // ParseExact only checks that the stamp is a real time and its result is
                        // not used. A failure is logged, and the row keeps the text formatted
                        // above.
                        try
                        {
                            result = DateTime.ParseExact(dateshort, "yyyyMMddHHmmss", null);
                            result.ToString(CultureInfo.CurrentCulture.DateTimeFormat);
                        }
                        catch (Exception ex)
                        {
                            this.WriteToLog("InitializeBackupsListView exception while trying to convert date: " + dateshort);
                            this.WriteToLog("Exception: " + ex.Message);
                        }
                    }
                    BetterListViewSubItem subitem2 = new BetterListViewSubItem(formatteddate);
                    subitem2.Key = formatteddate;
                    subitem2.Name = "BackupDate";
                    BetterListViewSubItem subitem3 = new BetterListViewSubItem(productcode);
                    subitem3.Key = productcode;
                    subitem3.Name = "ProductCode";
                    BetterListViewSubItem subitem4 = new BetterListViewSubItem(applicationpath);
                    subitem4.Key = applicationpath;
                    subitem4.Name = "ApplicationPath";
                    BetterListViewSubItem subitem5 = new BetterListViewSubItem(backupsList);
                    subitem5.Key = backupsList;
                    subitem5.Name = "Backup definition file";
                    BetterListViewItem item = new BetterListViewItem(productname);
                    // Sub-items are added in the order ProductCode, date, ApplicationPath,
                    // definition file, to match the columns. The worker and the delete handler
                    // read positions 1 and 4.
                    item.SubItems.AddRange(new BetterListViewSubItem[4]
                    {
            subitem3,
            subitem2,
            subitem4,
            subitem5
                    });
                    this.BackupsBLV.Items.Add(item);
                }
            }
            this.BackupsBLV.FullRowSelect = true;
            this.BackupsBLV.SortedColumnsRowsHighlight = BetterListViewSortedColumnsRowsHighlight.ShowAlways;
            // Sorting the date column in descending order shows the newest backup first. The
            // "yyyy-MM-dd  HH:mm:ss" text sorts in time order because every field has a fixed
            // width.
            this.BackupsBLV.Columns[2].Style = BetterListViewColumnHeaderStyle.Sortable;
            this.BackupsBLV.Columns[2].PreferredSortOrderAscending = false;
            this.BackupsBLV.Sort(2, false);
            this.BackupsBLV.View = BetterListViewView.Details;

            // As with the product list, a new context menu with its own handler is built on every
            // call.
            this.BackupsBLVContextMenuStripGroups = new ContextMenuStrip();
            this.BackupsBLVContextMenuStripGroups.Items.Add("Restore selected backups");
            this.BackupsBLVContextMenuStripGroups.Items.Add("Delete selected backups");
            this.BackupsBLV.ContextMenuStrip = this.BackupsBLVContextMenuStripGroups;
            this.BackupsBLVContextMenuStripGroups.ItemClicked += new ToolStripItemClickedEventHandler(this.BackupsBLVContextMenuClicked);

            this.BackupsBLV.EndUpdate();
        }

        /// <summary>
        /// Handles the Backups context menu by caption. Delete asks for OK, then removes the whole
        /// folder that contains each selected row's definition file, including everything inside
        /// it, and reloads the list. Rows whose file no longer exists are skipped.
        /// </summary>
        private void BackupsBLVContextMenuClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                this.BackupsBLVContextMenuStripGroups.Visible = false;
                if (e.ClickedItem == null)
                    return;
                if (e.ClickedItem.ToString() == "Restore selected backups")
                {
                    this.StartRestoreClick(null, null);
                }
                else
                {
                    if (!(e.ClickedItem.ToString() == "Delete selected backups"))
                        return;
                    string text = "Are you absolutely certain you want to remove the selected backup files?";
                    DialogResult dialogResult = MessageBox.Show(text, Program.ApplicationTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (dialogResult == DialogResult.OK)
                    {
                        foreach (BetterListViewItem selectedItem in this.BackupsBLV.SelectedItems)
                        {
                            FileInfo fileInfo = new FileInfo(selectedItem.SubItems[4].Text);
                            if (SCUtils.MyFileExists(selectedItem.SubItems[4].Text))
                            {
                                string backupfolder = SCUtils.TrailingBackslash(fileInfo.Directory.FullName);
                                this.WriteToLog("Deleting backup folder: " + backupfolder);
                                EvvovikProductManager.DeleteDirectory(backupfolder, true);
                            }
                        }
                        this.WriteToLog(string.Empty);
                        this.InitializeBackupsListView(true);
                    }
                }
            }
            catch (Exception ex)
            {
                this.WriteToLog("BackupsBLVContextMenuClicked Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Fills the Log files tab from the temp and AppData folders, without searching subfolders.
        /// As with backups, rows are rebuilt only when the cached list is empty. Each row shows the
        /// full path and a creation date, taken from the file name where possible and otherwise
        /// from the file's creation time.
        /// </summary>
        private void InitializeLogsListView(bool forcerefresh = false)
        {
            if (forcerefresh)
            {
                this._logsList.Clear();
                this.LogsBLV.Clear();
            }
            if (this._logsList.Count == 0)
            {
                if (!string.IsNullOrEmpty(this.systemtempdir) && !this.CollectLogs(this.systemtempdir, ref this._logsList, false))
                    this.WriteToLog("Error: could not collect logs list in:" + this.systemtempdir);

                if (!string.IsNullOrEmpty(this.appdatadir) && !this.CollectLogs(this.appdatadir, ref this._logsList, false))
                    this.WriteToLog("Error: could not collect logs list in:" + this.appdatadir);

                this.LogsBLV.Clear();
                this.LogsBLV.BeginUpdate();
                if (this.LogsBLV.Columns.Count == 0)
                {
                    this.LogsBLV.Columns.Add("Log file name", 700);
                    this.LogsBLV.Columns.Add("Log creation date", 150);
                }
                foreach (BetterListViewColumnHeader column in this.LogsBLV.Columns)
                {
                    column.SortMethod = BetterListViewSortMethod.Auto;
                    column.Style = BetterListViewColumnHeaderStyle.Sortable;
                }
                foreach (string logsList in this._logsList)
                {
                    string dateshort = string.Empty;
                    string formatteddate = string.Empty;
                    DateTime result = new DateTime();
                    string fulllogfilename = logsList;
                    // Searches the name for a 14-digit stamp that starts right after "_2" and is
                    // followed by "_" or ".". When a candidate fails, everything up to and
                    // including that "_2" is dropped and the search repeats on the rest. Example:
                    // in "Setup_2_YYYYMMDDhhmmss.log" the first "_2" has no separator 15 places
                    // on, so the search goes on in "_YYYYMMDDhhmmss.log", where "_2" meets the
                    // year and "." follows 15 places on.
                    while (string.IsNullOrEmpty(dateshort) && fulllogfilename.Length > 17 && fulllogfilename.Contains("_2"))
                    {
                        int startIndex = fulllogfilename.IndexOf("_2");
                        if (fulllogfilename.Length > startIndex + 15 && (fulllogfilename[startIndex + 15] == '_' || fulllogfilename[startIndex + 15] == '.'))
                        {
                            string s = fulllogfilename.Substring(startIndex + 1, 14);
                            try
                            {
                                result = DateTime.ParseExact(s, "yyyyMMddHHmmss", null);
                                result.ToString(CultureInfo.CurrentCulture.DateTimeFormat);
                                dateshort = s;
                            }
                            catch (Exception) { }
                        }
                        if (string.IsNullOrEmpty(dateshort))
                            fulllogfilename = fulllogfilename.Substring(fulllogfilename.IndexOf("_2") + 2);
                    }
                    // When the name holds no stamp, the file's creation time is used instead,
                    // formatted the same way.
                    if (string.IsNullOrEmpty(dateshort))
                    {
                        try
                        {
                            FileInfo fileInfo = new FileInfo(logsList);
                            result = fileInfo.CreationTime;
                            dateshort = result.ToString("yyyyMMddHHmmss");
                        }
                        catch (Exception) { }
                    }

                    if (dateshort.Length == 14)
                        formatteddate = dateshort.Substring(0, 4) + "-" + dateshort.Substring(4, 2) + "-" + dateshort.Substring(6, 2) + "  " + dateshort.Substring(8, 2) + ":" + dateshort.Substring(10, 2) + ":" + dateshort.Substring(12, 2);
                    BetterListViewSubItem subitem2 = new BetterListViewSubItem(formatteddate);
                    subitem2.Key = formatteddate;
                    subitem2.Name = "Log creation date";
                    BetterListViewItem item = new BetterListViewItem(logsList);
                    item.SubItems.AddRange(new BetterListViewSubItem[1] { subitem2 });
                    this.LogsBLV.Items.Add(item);
                }
            }
            this.LogsBLV.FullRowSelect = true;
            this.LogsBLV.SortedColumnsRowsHighlight = BetterListViewSortedColumnsRowsHighlight.ShowAlways;
            // Sorting the date column in descending order lists the newest log first.
            this.LogsBLV.Columns[1].Style = BetterListViewColumnHeaderStyle.Sortable;
            this.LogsBLV.Columns[1].PreferredSortOrderAscending = false;
            this.LogsBLV.Sort(1, false);
            this.LogsBLV.View = BetterListViewView.Details;

            this.LogsBLVContextMenuStripGroups = new ContextMenuStrip();
            this.LogsBLVContextMenuStripGroups.Items.Add("Zip selected logs");
            this.LogsBLVContextMenuStripGroups.Items.Add("Delete selected logs");
            this.LogsBLV.ContextMenuStrip = this.LogsBLVContextMenuStripGroups;
            this.LogsBLVContextMenuStripGroups.ItemClicked += new ToolStripItemClickedEventHandler(this.LogsBLVContextMenuClicked);

            this.LogsBLV.EndUpdate();
        }

        /// <summary>
        /// Handles the log list's context menu by caption. Zip asks for a target file first and
        /// starts zipping only if one was chosen. Delete asks for OK, deletes each selected file
        /// that still exists and reloads the list.
        /// </summary>
        private void LogsBLVContextMenuClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                this.LogsBLVContextMenuStripGroups.Visible = false;
                if (e.ClickedItem == null)
                    return;
                if (e.ClickedItem.ToString() == "Zip selected logs")
                {
                    if (this.BrowseZipFile(true, ref this._logZipFile))
                        this.StartZipLogsClick(null, null);
                }
                else
                {
                    if (!(e.ClickedItem.ToString() == "Delete selected logs"))
                        return;
                    string text = "Are you absolutely certain you want to remove the selected log files?";
                    DialogResult dialogResult = MessageBox.Show(text, Program.ApplicationTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (dialogResult == DialogResult.OK)
                    {
                        foreach (BetterListViewItem selectedItem in this.LogsBLV.SelectedItems)
                        {
                            string path = selectedItem.SubItems[0].Text;
                            if (SCUtils.MyFileExists(path))
                            {
                                this.WriteToLog("Deleting log file: " + path);
                                EvvovikProductManager.DeleteEvvovikFile(path);
                            }
                        }
                        this.WriteToLog(string.Empty);
                        this.InitializeLogsListView(true);
                    }
                }
            }
            catch (Exception ex)
            {
                this.WriteToLog("LogsBLVContextMenuClicked Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Adds to logfileslist the files in path that end in .log, .txt or .xml and that either
        /// start with one of three listed name prefixes or have one of four listed words anywhere
        /// in their full path, all compared upper-cased. Program.LogFile is left out. Returns false
        /// for an empty, too short or missing path, and when listing the files throws.
        /// </summary>
        public bool CollectLogs(string path, ref ArrayList logfileslist, bool recursive)
        {
            if (string.IsNullOrEmpty(path))
            {
                this.WriteToLog("CollectLogs error, path is empty");
                return false;
            }
            // A path that contains ":\" and is shorter than 4 characters is a bare drive root such
            // as "C:\", which is refused.
            if (path.ToUpper().Contains(":\\") && path.Length < 4)
            {
                this.WriteToLog("CollectLogs error, path too short: '" + path + "'");
                return false;
            }
            if (!SCUtils.MyDirExists(path))
            {
                this.WriteToLog("CollectLogs error, path does not exist: '" + path + "'");
                return false;
            }
            // With recursive set, subfolders are searched first, and a failure in any of them ends
            // the search with false. An exception while listing the subfolders is only logged.
            if (recursive)
            {
                try
                {
                    foreach (string directory in Directory.GetDirectories(path))
                    {
                        if (!this.CollectLogs(directory, ref logfileslist, recursive))
                        {
                            this.WriteToLog("CollectLogs error in path: '" + directory + "'");
                            return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.WriteToLog("CollectLogs exception: " + ex.Message);
                }
            }
            try
            {
                foreach (string file in Directory.GetFiles(path))
                {
                    if (file.ToUpper().EndsWith(".LOG") || file.ToUpper().EndsWith(".TXT") || file.ToUpper().EndsWith(".XML"))
                    {
                        // The StartsWith tests look at the file name; the Contains checks run on
                        // the full path returned by GetFiles, so they also match folder names.
                        if (Path.GetFileName(file).ToUpper().StartsWith("SETUP LOG") || Path.GetFileName(file).ToUpper().StartsWith("INSTALL") || file.ToUpper().Contains("CEREC") || file.ToUpper().Contains("INLAB") || file.ToUpper().Contains("CONNECT") || file.ToUpper().Contains("EVVOVIK") || Path.GetFileName(file).ToUpper().StartsWith("WIBU"))
                        {
                            if (file.ToUpper() != Program.LogFile.ToUpper())
                                logfileslist.Add(file);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.WriteToLog("Exception while CollectLogs in path: '" + path + "'");
                this.WriteToLog("Exception message: " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Double-clicking a backup row asks whether to restore, and StartRestoreClick then
        /// restores the selected rows.
        /// </summary>
        private void BackupsBLVMouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (this.BackupsBLV.HitTest().ItemDisplay != null)
                    this.StartRestoreClick(null, null);
            }
            catch (Exception ex)
            {
                this.WriteToLog("BackupsBLVMouseDoubleClick Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Toggles backup mode, sets find mode to the opposite and clears detect and remove mode,
        /// so exactly one of the two mode marks ends up checked.
        /// </summary>
        private void BackupModeStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.BackupMode = !Program.BackupMode;
            Program.FindMode = !Program.BackupMode;
            Program.DetectMode = false;
            Program.RemoveMode = false;
            this.BackupModeStripMenuItem.Checked = Program.BackupMode;
            this.CleanerModeStripMenuItem.Checked = !Program.BackupMode;
            this.ShowButtons();
        }

        /// <summary>
        /// Find mode turns on only if none of find, detect or remove mode was on, and backup mode
        /// becomes its opposite. Example: with detect mode on, a click gives find false and backup
        /// true; a second click then gives find true and backup false.
        /// </summary>
        private void CleanerModeStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.FindMode = !Program.FindMode && !Program.DetectMode && !Program.RemoveMode;
            Program.BackupMode = !Program.FindMode;
            Program.DetectMode = false;
            Program.RemoveMode = false;
            this.BackupModeStripMenuItem.Checked = Program.BackupMode;
            this.CleanerModeStripMenuItem.Checked = !Program.BackupMode;
            this.ShowButtons();
        }

        /// <summary>
        /// Deletes the file if it exists; a failed delete is logged rather than thrown.
        /// </summary>
        public void ClearFile(string deletefile)
        {
            if (SCUtils.MyFileExists(deletefile))
            {
                try
                {
                    File.Delete(deletefile);
                }
                catch (Exception ex)
                {
                    this.WriteToLog("Exception ClearFile in File.Delete: " + deletefile);
                    this.WriteToLog("Exception message: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Lets the user pick a .sbd file. A chosen file that exists becomes
        /// Program.BackupDefinition, under syncobj, and a restore is started, which still asks
        /// Yes/No first.
        /// </summary>
        private void RestoreBackup_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog saveFileDialog = new OpenFileDialog())
            {
                saveFileDialog.AddExtension = true;
                saveFileDialog.Filter = "SBD file (*.sbd|*.sbd|All files (*.*)|*.*";
                saveFileDialog.Title = Application.ProductName + " restore Backup from .sbd file";
                saveFileDialog.FileName = "*.sbd";
                if (DialogResult.OK == saveFileDialog.ShowDialog() && SCUtils.MyFileExists(saveFileDialog.FileName))
                {
                    lock (this.syncobj)
                    {
                        Program.BackupDefinition = saveFileDialog.FileName;
                        this.WriteToLog("Selected file to restore: " + Program.BackupDefinition);
                        this.StartRestoreClick(null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Registers the extension per user under HKCU\Software\Classes with the ProgID
        /// "EvvovikProductManager". Windows replaces %1 with the opened file's path, and the quotes
        /// around the executable and in the arguments keep paths with spaces whole.
        /// </summary>
        private void CreateFileAssociation(string fileextension, string executablepath, string arguments)
        {
            EvvovikProductManager.AddRegkeyEntry("HKCU", "Software\\Classes\\" + fileextension, string.Empty, "EvvovikProductManager");
            EvvovikProductManager.AddRegkeyEntry("HKCU", "Software\\Classes\\EvvovikProductManager\\shell\\open\\command", string.Empty, "\"" + executablepath + "\" " + arguments);
        }

        /// <summary>
        /// Disposes the components container when the form is disposed, then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the window's controls and menus. RemoveButton, FindButton and ScanButton are
        /// wired to StartRemoveClick, StartFindClick and StartScanClick, the tab control's Selected
        /// event to TabSelectedChanged, and Load to FormMain_Load. The tab pages are added in the
        /// order products, backups, logs, which InitializeProductsTabControl relies on. The export
        /// and backup menu items start disabled until EnableMenuItems finds checked products.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BrideNo));
            this.LogTextBox = new RichTextBox();
            this.RemoveButton = new Button();
            this.progressWorker = new ProgressWorker();
            this.FindButton = new Button();
            this.menuStrip1 = new MenuStrip();
            this.FileStripMenuItem = new ToolStripMenuItem();
            this.exportListOfProductsToolStripMenuItem = new ToolStripMenuItem();
            this.exportItemsForSelectedProductToolStripMenuItem = new ToolStripMenuItem();
            this.CreateBackupToolStripMenuItem = new ToolStripMenuItem();
            this.RestoreBackupToolStripMenuItem = new ToolStripMenuItem();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.ProgramModeStripMenuItem = new ToolStripMenuItem();
            this.BackupModeStripMenuItem = new ToolStripMenuItem();
            this.CleanerModeStripMenuItem = new ToolStripMenuItem();
            this.optionsToolStripMenuItem = new ToolStripMenuItem();
            this.FindProductCodesMenuItem = new ToolStripMenuItem();
            this.ProductCodesComboBox = new ToolStripComboBox();
            this.findAllProductsToolStripMenuItem = new ToolStripMenuItem();
            this.findAllAppsToolStripMenuItem1 = new ToolStripMenuItem();
            this.findSpecificAppToolStripMenuItem = new ToolStripMenuItem();
            this.cERECToolStripMenuItem = new ToolStripMenuItem();
            this.evvovikConnectToolStripMenuItem = new ToolStripMenuItem();
            this.cERECOrthoToolStripMenuItem = new ToolStripMenuItem();
            this.cERECPremiumToolStripMenuItem = new ToolStripMenuItem();
            this.cERECPremiumCAMToolStripMenuItem = new ToolStripMenuItem();
            this.inLabToolStripMenuItem = new ToolStripMenuItem();
            this.inLabCAMToolStripMenuItem = new ToolStripMenuItem();
            this.findAllUtilsToolStripMenuItem = new ToolStripMenuItem();
            this.findSpecificUtilToolStripMenuItem = new ToolStripMenuItem();
            this.evvovikConnectCenterToolStripMenuItem = new ToolStripMenuItem();
            this.licenseManagerToolStripMenuItem = new ToolStripMenuItem();
            this.siConfigToolStripMenuItem = new ToolStripMenuItem();
            this.evvovikCertToolStripMenuItem = new ToolStripMenuItem();
            this.drOmniStripMenuItem = new ToolStripMenuItem();
            this.omnicamHeaterToolStripMenuItem = new ToolStripMenuItem();
            this.omnicamNetworkConifguratorToolStripMenuItem = new ToolStripMenuItem();
            this.dXDCOMConverterSiRSTConvSrvToolStripMenuItem = new ToolStripMenuItem();
            this.findCodeMeterToolStripMenuItem = new ToolStripMenuItem();
            this.findSpecificDriversToolStripMenuItem = new ToolStripMenuItem();
            this.cADCAMDriversToolStripMenuItem = new ToolStripMenuItem();
            this.iDSUEyeToolStripMenuItem = new ToolStripMenuItem();
            this.PreferencesToolStripMenuItem = new ToolStripMenuItem();
            this.BackupFolderToolStripMenuItem = new ToolStripMenuItem();
            this.HelpStripMenuItem = new ToolStripMenuItem();
            this.aboutToolStripMenuItem = new ToolStripMenuItem();
            this.splitContainer1 = new SplitContainer();
            this.ProductsTabControl = new TabControl();
            this.tabPage1 = new TabPage();
            this.ProductsBLV = new BetterListView();
            this.tabPage2 = new TabPage();
            this.BackupsBLV = new BetterListView();
            this.tabPage3 = new TabPage();
            this.LogsBLV = new BetterListView();
            this.ScanButton = new Button();
            this.startAndScanToolStripMenuItem = new ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            ((ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.ProductsTabControl.SuspendLayout();
            this.tabPage1.SuspendLayout();
            ((ISupportInitialize)this.ProductsBLV).BeginInit();
            this.tabPage2.SuspendLayout();
            ((ISupportInitialize)this.BackupsBLV).BeginInit();
            this.tabPage3.SuspendLayout();
            ((ISupportInitialize)this.LogsBLV).BeginInit();
            this.SuspendLayout();
            // 
            // LogTextBox
            // 
            this.LogTextBox.Dock = DockStyle.Fill;
            this.LogTextBox.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.LogTextBox.Location = new Point(0, 0);
            this.LogTextBox.Margin = new Padding(4);
            this.LogTextBox.Name = "LogTextBox";
            this.LogTextBox.ReadOnly = true;
            this.LogTextBox.Size = new Size(1224, 203);
            this.LogTextBox.TabIndex = 0;
            this.LogTextBox.Text = "";
            this.LogTextBox.Enter += new EventHandler(this.LogTextBox_Enter);
            // 
            // RemoveButton
            // 
            this.RemoveButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.RemoveButton.Location = new Point(1038, 619);
            this.RemoveButton.Margin = new Padding(4);
            this.RemoveButton.Name = "RemoveButton";
            this.RemoveButton.Size = new Size(169, 30);
            this.RemoveButton.TabIndex = 1;
            this.RemoveButton.Text = "Remove";
            this.RemoveButton.UseVisualStyleBackColor = true;
            this.RemoveButton.Click += new EventHandler(this.StartRemoveClick);
            // 
            // progressWorker
            // 
            this.progressWorker.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.progressWorker.Location = new Point(16, 619);
            this.progressWorker.Margin = new Padding(4);
            this.progressWorker.Name = "progressWorker";
            this.progressWorker.Size = new Size(660, 30);
            this.progressWorker.TabIndex = 2;
            // 
            // FindButton
            // 
            this.FindButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.FindButton.Location = new Point(861, 619);
            this.FindButton.Margin = new Padding(4);
            this.FindButton.Name = "FindButton";
            this.FindButton.Size = new Size(169, 30);
            this.FindButton.TabIndex = 4;
            this.FindButton.Text = "Refresh";
            this.FindButton.UseVisualStyleBackColor = true;
            this.FindButton.Click += new EventHandler(this.StartFindClick);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.FileStripMenuItem,
            this.ProgramModeStripMenuItem,
            this.optionsToolStripMenuItem,
            this.PreferencesToolStripMenuItem,
            this.HelpStripMenuItem});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(1224, 24);
            this.menuStrip1.TabIndex = 5;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // FileStripMenuItem
            // 
            this.FileStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.exportListOfProductsToolStripMenuItem,
            this.exportItemsForSelectedProductToolStripMenuItem,
            this.CreateBackupToolStripMenuItem,
            this.RestoreBackupToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.FileStripMenuItem.Name = "FileStripMenuItem";
            this.FileStripMenuItem.Size = new Size(37, 20);
            this.FileStripMenuItem.Text = "File";
            // 
            // exportListOfProductsToolStripMenuItem
            // 
            this.exportListOfProductsToolStripMenuItem.Enabled = false;
            this.exportListOfProductsToolStripMenuItem.Name = "exportListOfProductsToolStripMenuItem";
            this.exportListOfProductsToolStripMenuItem.Size = new Size(277, 22);
            this.exportListOfProductsToolStripMenuItem.Text = "Export list of installed products to XML";
            this.exportListOfProductsToolStripMenuItem.Click += new EventHandler(this.ExportInstalledProductsStripMenuItem_Click);
            // 
            // exportItemsForSelectedProductToolStripMenuItem
            // 
            this.exportItemsForSelectedProductToolStripMenuItem.Enabled = false;
            this.exportItemsForSelectedProductToolStripMenuItem.Name = "exportItemsForSelectedProductToolStripMenuItem";
            this.exportItemsForSelectedProductToolStripMenuItem.Size = new Size(277, 22);
            this.exportItemsForSelectedProductToolStripMenuItem.Text = "Export selected products items to XML";
            this.exportItemsForSelectedProductToolStripMenuItem.Click += new EventHandler(this.ExportSelectedProductsStripMenuItem_Click);
            // 
            // CreateBackupToolStripMenuItem
            // 
            this.CreateBackupToolStripMenuItem.Enabled = false;
            this.CreateBackupToolStripMenuItem.Name = "CreateBackupToolStripMenuItem";
            this.CreateBackupToolStripMenuItem.Size = new Size(277, 22);
            this.CreateBackupToolStripMenuItem.Text = "Create backup for selected products";
            this.CreateBackupToolStripMenuItem.Click += new EventHandler(this.CreateBackup_Click);
            // 
            // RestoreBackupToolStripMenuItem
            // 
            this.RestoreBackupToolStripMenuItem.Name = "RestoreBackupToolStripMenuItem";
            this.RestoreBackupToolStripMenuItem.Size = new Size(277, 22);
            this.RestoreBackupToolStripMenuItem.Text = "Restore Backup from selected folder";
            this.RestoreBackupToolStripMenuItem.Click += new EventHandler(this.RestoreBackup_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new Size(277, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new EventHandler(this.Exit_Click);
            // 
            // ProgramModeStripMenuItem
            // 
            this.ProgramModeStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.BackupModeStripMenuItem,
            this.CleanerModeStripMenuItem});
            this.ProgramModeStripMenuItem.Name = "ProgramModeStripMenuItem";
            this.ProgramModeStripMenuItem.Size = new Size(99, 20);
            this.ProgramModeStripMenuItem.Text = "Program mode";
            // 
            // BackupModeStripMenuItem
            // 
            this.BackupModeStripMenuItem.Name = "BackupModeStripMenuItem";
            this.BackupModeStripMenuItem.Size = new Size(148, 22);
            this.BackupModeStripMenuItem.Text = "Backup Mode";
            this.BackupModeStripMenuItem.Click += new EventHandler(this.BackupModeStripMenuItem_Click);
            // 
            // CleanerModeStripMenuItem
            // 
            this.CleanerModeStripMenuItem.Name = "CleanerModeStripMenuItem";
            this.CleanerModeStripMenuItem.Size = new Size(148, 22);
            this.CleanerModeStripMenuItem.Text = "Cleaner Mode";
            this.CleanerModeStripMenuItem.Click += new EventHandler(this.CleanerModeStripMenuItem_Click);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.FindProductCodesMenuItem,
            this.findAllProductsToolStripMenuItem,
            this.findAllAppsToolStripMenuItem1,
            this.findSpecificAppToolStripMenuItem,
            this.findAllUtilsToolStripMenuItem,
            this.findSpecificUtilToolStripMenuItem,
            this.findCodeMeterToolStripMenuItem,
            this.findSpecificDriversToolStripMenuItem});
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new Size(104, 20);
            this.optionsToolStripMenuItem.Text = "Product options";
            // 
            // FindProductCodesMenuItem
            // 
            this.FindProductCodesMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.ProductCodesComboBox});
            this.FindProductCodesMenuItem.Name = "FindProductCodesMenuItem";
            this.FindProductCodesMenuItem.Size = new Size(179, 22);
            this.FindProductCodesMenuItem.Text = "Find ProductCodes";
            // 
            // ProductCodesComboBox
            // 
            this.ProductCodesComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ProductCodesComboBox.Name = "ProductCodesComboBox";
            this.ProductCodesComboBox.Size = new Size(121, 23);
            this.ProductCodesComboBox.Sorted = true;
            // 
            // findAllProductsToolStripMenuItem
            // 
            this.findAllProductsToolStripMenuItem.Name = "findAllProductsToolStripMenuItem";
            this.findAllProductsToolStripMenuItem.Size = new Size(179, 22);
            this.findAllProductsToolStripMenuItem.Text = "Find all Apps + Utils";
            this.findAllProductsToolStripMenuItem.Click += new EventHandler(this.findAllProductsToolStripMenuItem_Click);
            // 
            // findAllAppsToolStripMenuItem1
            // 
            this.findAllAppsToolStripMenuItem1.Name = "findAllAppsToolStripMenuItem1";
            this.findAllAppsToolStripMenuItem1.Size = new Size(179, 22);
            this.findAllAppsToolStripMenuItem1.Text = "Find Apps only";
            this.findAllAppsToolStripMenuItem1.Click += new EventHandler(this.findAllAppsToolStripMenuItem1_Click);
            // 
            // findSpecificAppToolStripMenuItem
            // 
            this.findSpecificAppToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.cERECToolStripMenuItem,
            this.evvovikConnectToolStripMenuItem,
            this.cERECOrthoToolStripMenuItem,
            this.cERECPremiumToolStripMenuItem,
            this.cERECPremiumCAMToolStripMenuItem,
            this.inLabToolStripMenuItem,
            this.inLabCAMToolStripMenuItem});
            this.findSpecificAppToolStripMenuItem.Name = "findSpecificAppToolStripMenuItem";
            this.findSpecificAppToolStripMenuItem.Size = new Size(179, 22);
            this.findSpecificAppToolStripMenuItem.Text = "Find specific App";
            // 
            // cERECToolStripMenuItem
            // 
            this.cERECToolStripMenuItem.Name = "cERECToolStripMenuItem";
            this.cERECToolStripMenuItem.Size = new Size(185, 22);
            this.cERECToolStripMenuItem.Text = "CEREC";
            this.cERECToolStripMenuItem.Click += new EventHandler(this.cERECToolStripMenuItem_Click);
            // 
            // evvovikConnectToolStripMenuItem
            // 
            this.evvovikConnectToolStripMenuItem.Name = "evvovikConnectToolStripMenuItem";
            this.evvovikConnectToolStripMenuItem.Size = new Size(185, 22);
            this.evvovikConnectToolStripMenuItem.Text = "EvvovikConnect";
            this.evvovikConnectToolStripMenuItem.Click += new EventHandler(this.evvovikConnectToolStripMenuItem_Click);
            // 
            // cERECOrthoToolStripMenuItem
            // 
            this.cERECOrthoToolStripMenuItem.Name = "cERECOrthoToolStripMenuItem";
            this.cERECOrthoToolStripMenuItem.Size = new Size(185, 22);
            this.cERECOrthoToolStripMenuItem.Text = "CERECOrtho";
            this.cERECOrthoToolStripMenuItem.Click += new EventHandler(this.cERECOrthoToolStripMenuItem_Click);
            // 
            // cERECPremiumToolStripMenuItem
            // 
            this.cERECPremiumToolStripMenuItem.Name = "cERECPremiumToolStripMenuItem";
            this.cERECPremiumToolStripMenuItem.Size = new Size(185, 22);
            this.cERECPremiumToolStripMenuItem.Text = "CERECPremium";
            this.cERECPremiumToolStripMenuItem.Click += new EventHandler(this.cERECPremiumToolStripMenuItem_Click);
            // 
            // cERECPremiumCAMToolStripMenuItem
            // 
            this.cERECPremiumCAMToolStripMenuItem.Name = "cERECPremiumCAMToolStripMenuItem";
            this.cERECPremiumCAMToolStripMenuItem.Size = new Size(185, 22);
            this.cERECPremiumCAMToolStripMenuItem.Text = "CERECPremiumCAM";
            this.cERECPremiumCAMToolStripMenuItem.Click += new EventHandler(this.cERECPremiumCAMToolStripMenuItem_Click);
            // 
            // inLabToolStripMenuItem
            // 
            this.inLabToolStripMenuItem.Name = "inLabToolStripMenuItem";
            this.inLabToolStripMenuItem.Size = new Size(185, 22);
            this.inLabToolStripMenuItem.Text = "inLab";
            this.inLabToolStripMenuItem.Click += new EventHandler(this.inLabToolStripMenuItem_Click);
            // 
            // inLabCAMToolStripMenuItem
            // 
            this.inLabCAMToolStripMenuItem.Name = "inLabCAMToolStripMenuItem";
            this.inLabCAMToolStripMenuItem.Size = new Size(185, 22);
            this.inLabCAMToolStripMenuItem.Text = "inLabCAM";
            this.inLabCAMToolStripMenuItem.Click += new EventHandler(this.inLabCAMToolStripMenuItem_Click);
            // 
            // findAllUtilsToolStripMenuItem
            // 
            this.findAllUtilsToolStripMenuItem.Name = "findAllUtilsToolStripMenuItem";
            this.findAllUtilsToolStripMenuItem.Size = new Size(179, 22);
            this.findAllUtilsToolStripMenuItem.Text = "Find Utils only";
            this.findAllUtilsToolStripMenuItem.Click += new EventHandler(this.findAllUtilsToolStripMenuItem_Click);
            // 
            // findSpecificUtilToolStripMenuItem
            // 
            this.findSpecificUtilToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.evvovikConnectCenterToolStripMenuItem,
            this.licenseManagerToolStripMenuItem,
            this.siConfigToolStripMenuItem,
            this.evvovikCertToolStripMenuItem,
            this.drOmniStripMenuItem,
            this.omnicamHeaterToolStripMenuItem,
            this.omnicamNetworkConifguratorToolStripMenuItem,
            this.dXDCOMConverterSiRSTConvSrvToolStripMenuItem});
            this.findSpecificUtilToolStripMenuItem.Name = "findSpecificUtilToolStripMenuItem";
            this.findSpecificUtilToolStripMenuItem.Size = new Size(179, 22);
            this.findSpecificUtilToolStripMenuItem.Text = "Find specific Util";
            this.findSpecificUtilToolStripMenuItem.Click += new EventHandler(this.findUtilToolStripMenuItem_Click);
            // 
            // evvovikConnectCenterToolStripMenuItem
            // 
            this.evvovikConnectCenterToolStripMenuItem.Name = "evvovikConnectCenterToolStripMenuItem";
            this.evvovikConnectCenterToolStripMenuItem.Size = new Size(267, 22);
            this.evvovikConnectCenterToolStripMenuItem.Text = "EvvovikConnectCenter";
            this.evvovikConnectCenterToolStripMenuItem.Click += new EventHandler(this.evvovikConnectCenterToolStripMenuItem_Click);
            // 
            // licenseManagerToolStripMenuItem
            // 
            this.licenseManagerToolStripMenuItem.Name = "licenseManagerToolStripMenuItem";
            this.licenseManagerToolStripMenuItem.Size = new Size(267, 22);
            this.licenseManagerToolStripMenuItem.Text = "LicenseManager";
            this.licenseManagerToolStripMenuItem.Click += new EventHandler(this.licenseManagerToolStripMenuItem_Click);
            // 
            // siConfigToolStripMenuItem
            // 
            this.siConfigToolStripMenuItem.Name = "siConfigToolStripMenuItem";
            this.siConfigToolStripMenuItem.Size = new Size(267, 22);
            this.siConfigToolStripMenuItem.Text = "SiConfig";
            this.siConfigToolStripMenuItem.Click += new EventHandler(this.siConfigToolStripMenuItem_Click);
            // 
            // evvovikCertToolStripMenuItem
            // 
            this.evvovikCertToolStripMenuItem.Name = "evvovikCertToolStripMenuItem";
            this.evvovikCertToolStripMenuItem.Size = new Size(267, 22);
            this.evvovikCertToolStripMenuItem.Text = "EvvovikCert";
            this.evvovikCertToolStripMenuItem.Click += new EventHandler(this.evvovikCertToolStripMenuItem_Click);
            // 
            // drOmniStripMenuItem
            // 
            this.drOmniStripMenuItem.Name = "drOmniStripMenuItem";
            this.drOmniStripMenuItem.Size = new Size(267, 22);
            this.drOmniStripMenuItem.Text = "Dr. Omni";
            this.drOmniStripMenuItem.Click += new EventHandler(this.drOmniStripMenuItem_Click);
            // 
            // omnicamHeaterToolStripMenuItem
            // 
            this.omnicamHeaterToolStripMenuItem.Name = "omnicamHeaterToolStripMenuItem";
            this.omnicamHeaterToolStripMenuItem.Size = new Size(267, 22);
            this.omnicamHeaterToolStripMenuItem.Text = "Omnicam Heater";
            this.omnicamHeaterToolStripMenuItem.Click += new EventHandler(this.omnicamHeaterToolStripMenuItem_Click);
            // 
            // omnicamNetworkConifguratorToolStripMenuItem
            // 
            this.omnicamNetworkConifguratorToolStripMenuItem.Name = "omnicamNetworkConifguratorToolStripMenuItem";
            this.omnicamNetworkConifguratorToolStripMenuItem.Size = new Size(267, 22);
            this.omnicamNetworkConifguratorToolStripMenuItem.Text = "Omnicam Network Conifgurator";
            this.omnicamNetworkConifguratorToolStripMenuItem.Click += new EventHandler(this.omnicamNetworkConifguratorToolStripMenuItem_Click);
            // 
            // dXDCOMConverterSiRSTConvSrvToolStripMenuItem
            // 
            this.dXDCOMConverterSiRSTConvSrvToolStripMenuItem.Name = "dXDCOMConverterSiRSTConvSrvToolStripMenuItem";
            this.dXDCOMConverterSiRSTConvSrvToolStripMenuItem.Size = new Size(267, 22);
            this.dXDCOMConverterSiRSTConvSrvToolStripMenuItem.Text = "DXD COM Converter (SiRSTConvSrv)";
            this.dXDCOMConverterSiRSTConvSrvToolStripMenuItem.Click += new EventHandler(this.dXDCOMConverterSiRSTConvSrvToolStripMenuItem_Click);
            // 
            // findCodeMeterToolStripMenuItem
            // 
            this.findCodeMeterToolStripMenuItem.Name = "findCodeMeterToolStripMenuItem";
            this.findCodeMeterToolStripMenuItem.Size = new Size(179, 22);
            this.findCodeMeterToolStripMenuItem.Text = "Find CodeMeter";
            this.findCodeMeterToolStripMenuItem.Click += new EventHandler(this.findCodeMeterToolStripMenuItem_Click);
            // 
            // findSpecificDriversToolStripMenuItem
            // 
            this.findSpecificDriversToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.cADCAMDriversToolStripMenuItem,
            this.iDSUEyeToolStripMenuItem});
            this.findSpecificDriversToolStripMenuItem.Name = "findSpecificDriversToolStripMenuItem";
            this.findSpecificDriversToolStripMenuItem.Size = new Size(179, 22);
            this.findSpecificDriversToolStripMenuItem.Text = "Find specific Drivers";
            // 
            // cADCAMDriversToolStripMenuItem
            // 
            this.cADCAMDriversToolStripMenuItem.Name = "cADCAMDriversToolStripMenuItem";
            this.cADCAMDriversToolStripMenuItem.Size = new Size(164, 22);
            this.cADCAMDriversToolStripMenuItem.Text = "CADCAM Drivers";
            this.cADCAMDriversToolStripMenuItem.Click += new EventHandler(this.cADCAMDriversToolStripMenuItem_Click);
            // 
            // iDSUEyeToolStripMenuItem
            // 
            this.iDSUEyeToolStripMenuItem.Name = "iDSUEyeToolStripMenuItem";
            this.iDSUEyeToolStripMenuItem.Size = new Size(164, 22);
            this.iDSUEyeToolStripMenuItem.Text = "IDS UEye";
            this.iDSUEyeToolStripMenuItem.Click += new EventHandler(this.iDSUEyeToolStripMenuItem_Click);
            // 
            // PreferencesToolStripMenuItem
            // 
            this.PreferencesToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.BackupFolderToolStripMenuItem,
            this.startAndScanToolStripMenuItem});
            this.PreferencesToolStripMenuItem.Name = "PreferencesToolStripMenuItem";
            this.PreferencesToolStripMenuItem.Size = new Size(80, 20);
            this.PreferencesToolStripMenuItem.Text = "Preferences";
            // 
            // BackupFolderToolStripMenuItem
            // 
            this.BackupFolderToolStripMenuItem.Name = "BackupFolderToolStripMenuItem";
            this.BackupFolderToolStripMenuItem.Size = new Size(152, 22);
            this.BackupFolderToolStripMenuItem.Text = "Backup folder";
            this.BackupFolderToolStripMenuItem.Click += new EventHandler(this.SelectBackupFolder);
            // 
            // HelpStripMenuItem
            // 
            this.HelpStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.HelpStripMenuItem.Name = "HelpStripMenuItem";
            this.HelpStripMenuItem.Size = new Size(44, 20);
            this.HelpStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new Size(107, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new EventHandler(this.AboutToolStripMenuItem_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.splitContainer1.Location = new Point(0, 27);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.ProductsTabControl);
            this.splitContainer1.Panel2.Controls.Add(this.LogTextBox);
            this.splitContainer1.Size = new Size(1224, 574);
            this.splitContainer1.SplitterDistance = 367;
            this.splitContainer1.TabIndex = 6;
            // 
            // ProductsTabControl
            // 
            this.ProductsTabControl.Controls.Add(this.tabPage1);
            this.ProductsTabControl.Controls.Add(this.tabPage2);
            this.ProductsTabControl.Controls.Add(this.tabPage3);
            this.ProductsTabControl.Dock = DockStyle.Fill;
            this.ProductsTabControl.Location = new Point(0, 0);
            this.ProductsTabControl.Name = "ProductsTabControl";
            this.ProductsTabControl.SelectedIndex = 0;
            this.ProductsTabControl.Size = new Size(1224, 367);
            this.ProductsTabControl.TabIndex = 5;
            this.ProductsTabControl.Selected += new TabControlEventHandler(this.TabSelectedChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.ProductsBLV);
            this.tabPage1.Location = new Point(4, 26);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(3);
            this.tabPage1.Size = new Size(1216, 337);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // ProductsBLV
            // 
            this.ProductsBLV.BackColor = Color.White;
            this.ProductsBLV.BackgroundImage = ((Image)(resources.GetObject("ProductsBLV.BackgroundImage")));
            this.ProductsBLV.BackgroundImageAlignment = ContentAlignment.MiddleCenter;
            this.ProductsBLV.BackgroundImageLayout = ImageLayout.Center;
            this.ProductsBLV.BackgroundImageOpacity = ((byte)(20));
            this.ProductsBLV.Dock = DockStyle.Fill;
            this.ProductsBLV.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.ProductsBLV.FontColumns = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.ProductsBLV.FontGroups = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.ProductsBLV.Location = new Point(3, 3);
            this.ProductsBLV.Name = "ProductsBLV";
            this.ProductsBLV.ShowGroups = true;
            this.ProductsBLV.Size = new Size(1210, 331);
            this.ProductsBLV.TabIndex = 4;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.BackupsBLV);
            this.tabPage2.Location = new Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new Padding(3);
            this.tabPage2.Size = new Size(1216, 341);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // BackupsBLV
            // 
            this.BackupsBLV.Dock = DockStyle.Fill;
            this.BackupsBLV.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold);
            this.BackupsBLV.FontGroups = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold);
            this.BackupsBLV.Location = new Point(3, 3);
            this.BackupsBLV.Name = "BackupsBLV";
            this.BackupsBLV.Size = new Size(1210, 335);
            this.BackupsBLV.TabIndex = 0;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.LogsBLV);
            this.tabPage3.Location = new Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new Padding(3);
            this.tabPage3.Size = new Size(1216, 341);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // LogsBLV
            // 
            this.LogsBLV.Dock = DockStyle.Fill;
            this.LogsBLV.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold);
            this.LogsBLV.FontGroups = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold);
            this.LogsBLV.Location = new Point(3, 3);
            this.LogsBLV.Name = "LogsBLV";
            this.LogsBLV.Size = new Size(1210, 335);
            this.LogsBLV.TabIndex = 0;
            // 
            // ScanButton
            // 
            this.ScanButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.ScanButton.Location = new Point(684, 619);
            this.ScanButton.Margin = new Padding(4);
            this.ScanButton.Name = "ScanButton";
            this.ScanButton.Size = new Size(169, 30);
            this.ScanButton.TabIndex = 7;
            this.ScanButton.Text = "Scan";
            this.ScanButton.UseVisualStyleBackColor = true;
            this.ScanButton.Click += new EventHandler(this.StartScanClick);
            // 
            // startAndScanToolStripMenuItem
            // 
            this.startAndScanToolStripMenuItem.Name = "startAndScanToolStripMenuItem";
            this.startAndScanToolStripMenuItem.Size = new Size(152, 22);
            this.startAndScanToolStripMenuItem.Text = "Scan on start";
            this.startAndScanToolStripMenuItem.Click += new EventHandler(this.startAndScanToolStripMenuItem_Click);
            // 
            // BrideNo
            // 
            this.AcceptButton = this.RemoveButton;
            this.AutoScaleDimensions = new SizeF(8F, 17F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = Color.LightSteelBlue;
            this.ClientSize = new Size(1224, 662);
            this.Controls.Add(this.ScanButton);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.FindButton);
            this.Controls.Add(this.progressWorker);
            this.Controls.Add(this.RemoveButton);
            this.Controls.Add(this.menuStrip1);
            this.Font = new Font("Segoe UI Semibold", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new Padding(4);
            this.MinimumSize = new Size(600, 400);
            this.Name = "BrideNo";
            this.Text = "BrideNo";
            this.Load += new EventHandler(this.FormMain_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ProductsTabControl.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            ((ISupportInitialize)this.ProductsBLV).EndInit();
            this.tabPage2.ResumeLayout(false);
            ((ISupportInitialize)this.BackupsBLV).EndInit();
            this.tabPage3.ResumeLayout(false);
            ((ISupportInitialize)this.LogsBLV).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
