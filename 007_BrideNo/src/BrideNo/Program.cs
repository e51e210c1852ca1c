/*
 * Main loads the stored preferences, then parses the switches into the public static fields below,
 * then runs the main window. Because of that order, a switch can replace a stored setting. These
 * fields hold all the state that the window and its worker share. WriteToLog uses a lock so that
 * appends from both never interleave, and it ignores any failure to write.
 */
namespace BrideNo
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Windows.Forms;
    using Microsoft.Win32;

    /// <summary>
    /// Start of the cleaner. Main reads the preferences and the command line into the flags and
    /// settings below and runs the main window, which reads and sets them. Switches are named
    /// after the flags, case ignored: -detectmode, -productgroup:CEREC, -productcodes:{A},{B}.
    /// -restorefile:"x.sbd" (the .sbd association) names a backup to restore and starts in
    /// restore mode.
    /// </summary>
    public static class Program
    {
        public static string ApplicationTitle = "BrideNo Evvovik Product Manager " + typeof(Program).Assembly.GetName().Version;
        public static string ModeName = string.Empty;
        public static string FindGroup = string.Empty;
        public static string OutputFileName = string.Empty;
        /// <summary>
        /// The timestamped name in the temp folder is fixed when the type initializes, and -logfile
        /// replaces it. With "-foo -logfile:x.log", "Unknown switch: -foo" still goes to the temp
        /// file, because -foo is handled first.
        /// </summary>
        public static string LogFile = Path.Combine(Path.GetTempPath(), "BrideNo_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".log");
        /// <summary>
        /// Path below HKLM, opened in the 64-bit registry view by ReadPreferences.
        /// </summary>
        public static string PreferencesRegkey = @"SOFTWARE\Evvovik\BrideNo";

        /// <summary>
        /// Only switches set these flags, and several can be true at once; ModeName reports the
        /// first of them in a fixed order.
        /// </summary>
        public static bool AdminMode;
        public static bool QuietMode;
        public static bool DetectMode;
        public static bool FindMode;
        public static bool BackupMode;
        public static bool RestoreMode;
        public static bool RemoveMode;
        public static bool StartAndScan;

        public static string ProductGroup = string.Empty;
        public static string ProductType = string.Empty;
        public static string ProductCode = string.Empty;
        /// <summary>
        /// Each -productcodes switch adds to this list, and duplicates stay. For example,
        /// -productcodes:{A};{B},,{C} adds three codes, because empty entries are dropped.
        /// </summary>
        public static ArrayList ProductCodes = new ArrayList();
        public static string BackupDefinition = string.Empty;
        public static string BackupFolder = string.Empty;
        public static string ExportFolder = string.Empty;

        public static bool RemoveCodeMeter;
        public static bool RemoveLicenseManager;
        public static bool RemoveUEye;
        public static bool RemoveCADCAM;
        public static bool RemoveSiConfig;
        public static bool RemoveProducts;
        public static bool RemoveGroup;

        // Task flags: the window sets one before it starts the worker, which clears them all.
        public static bool DetectProducts;
        public static bool ScanProducts;
        public static bool BackupProducts;
        public static bool RestoreProducts;
        public static bool ExportProducts;
        public static bool ZippingLogs;
        public static bool RemoveSelected;

        /// <summary>
        /// Guards WriteToLog so that lines from the window thread and the worker thread do not
        /// interleave.
        /// </summary>
        private static readonly object _logLock = new object();

        /// <summary>
        /// Windows Forms needs a single-threaded apartment for its windows, dialogs and clipboard.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // Preferences are read first so that -backupfolder can override the stored folder.
            // -startandscan can only switch StartAndScan on, never off.
            ReadPreferences();
            ReadArguments(args);
            // Both calls must come before any window is created; SetCompatibleTextRenderingDefault
            // throws once a window exists.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Blocks until the main window closes.
            Application.Run(new ZalriFen.BrideNo());
        }

        /// <summary>
        /// BackupFolder and StartAndScan as the window stored them under PreferencesRegkey in HKLM.
        /// </summary>
        public static void ReadPreferences()
        {
            // The 64-bit view makes a 32-bit process read the same key as 64-bit code, not the
            // redirected WOW6432Node copy.
            using (RegistryKey hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (RegistryKey key = hklm.OpenSubKey(PreferencesRegkey))
            {
                // With no key, the defaults stay.
                if (key == null)
                    return;
                if (key.GetValue("BackupFolder") != null)
                    BackupFolder = key.GetValue("BackupFolder").ToString();
                // Accepts True or False in any case. Any other text makes TryParse set
                // StartAndScan to false.
                if (key.GetValue("StartAndScan") != null)
                    bool.TryParse(key.GetValue("StartAndScan").ToString(), out StartAndScan);
            }
        }

        public static void ReadArguments(string[] args)
        {
            foreach (string arg in args)
            {
                // Anything that is not a dash or slash switch is ignored silently, such as a bare
                // file path.
                if (arg.Length < 2 || (arg[0] != '-' && arg[0] != '/'))
                    continue;
                int colon = arg.IndexOf(':');
                // The name runs up to the first colon only. For /RestoreFile:"C:\x.sbd", name is
                // restorefile and value is C:\x.sbd, because later colons stay in the value.
                string name = (colon < 0 ? arg.Substring(1) : arg.Substring(1, colon - 1)).ToLower();
                // Trim removes quotes only at the two ends of the value.
                string value = colon < 0 ? string.Empty : arg.Substring(colon + 1).Trim('"');
                switch (name)
                {
                    case "adminmode": AdminMode = true; break;
                    case "quietmode": QuietMode = true; break;
                    case "detectmode": DetectMode = true; break;
                    case "findmode": FindMode = true; break;
                    case "backupmode": BackupMode = true; break;
                    case "restoremode": RestoreMode = true; break;
                    case "removemode": RemoveMode = true; break;
                    case "startandscan": StartAndScan = true; break;
                    case "productgroup": ProductGroup = value; break;
                    case "producttype": ProductType = value; break;
                    case "productcode": ProductCode = value; break;
                    case "productcodes": ProductCodes.AddRange(value.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)); break;
                    case "backupfolder": BackupFolder = value; break;
                    case "outputfilename": OutputFileName = value; break;
                    case "logfile": LogFile = value; break;
                    // Naming a backup file also forces restore mode.
                    case "restorefile": BackupDefinition = value; RestoreMode = true; break;
                    case "removecodemeter": RemoveCodeMeter = true; break;
                    case "removelicensemanager": RemoveLicenseManager = true; break;
                    case "removeueye": RemoveUEye = true; break;
                    case "removecadcam": RemoveCADCAM = true; break;
                    case "removesiconfig": RemoveSiConfig = true; break;
                    case "removeproducts": RemoveProducts = true; break;
                    case "removegroup": RemoveGroup = true; break;
                    default: WriteToLog("Unknown switch: " + arg); break;
                }
            }
            // Precedence: -detectmode and -removemode together give Detect.
            ModeName = DetectMode ? "Detect" : FindMode ? "Find" : BackupMode ? "Backup" : RestoreMode ? "Restore" : RemoveMode ? "Remove" : string.Empty;
            FindGroup = ProductGroup;
        }

        /// <summary>
        /// Appends the line to LogFile; the window and the worker both write here.
        /// </summary>
        public static void WriteToLog(string logentry)
        {
            lock (_logLock)
            {
                // Errors are swallowed, so a locked or unwritable log file never stops the
                // program.
                try
                {
                    File.AppendAllText(LogFile, logentry + Environment.NewLine);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
