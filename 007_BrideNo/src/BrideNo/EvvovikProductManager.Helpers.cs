/*
 * Holds the shared types and helper routines for detecting and cleaning up products: records for
 * products, their update entries and per-product items, fixed product name tables, system paths
 * read from the environment, logging and progress reporting, and file system and registry probes.
 * Log text goes out through the OnLogUpdate event, so nothing is recorded when no handler is
 * attached. The directory helpers build on MyDirExists and IsDirectoryEmpty, and every deletion
 * here goes through DeleteDirectory. DetermineDataFolderLocation tries a product's configuration
 * file, then its uninstall registry key, then a folder under its install root, and returns the
 * first candidate that exists on disk.
 */
namespace BrideNo
{
    using Microsoft.VisualBasic;
    using Microsoft.Win32;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Management;
    using System.Runtime.CompilerServices;
    using System.Security.Policy;
    using System.Security.Principal;
    using System.Security.Cryptography;
    using System.Windows.Forms;

    public partial class EvvovikProductManager
    {
        /// <summary>
        /// Signature for progress listeners: DoProgress passes the increment for one step, not a
        /// running total, plus the step's log text.
        /// </summary>
        public delegate void ProgressUpdate(int value, string message);

        /// <summary>
        /// Signature for log listeners; WriteToLog and WriteToLogAlways call it with the finished
        /// entry.
        /// </summary>
        public delegate void LogUpdate(string message);

        /// <summary>
        /// One product as collected during detection; its update entries and items are held in
        /// lists that start empty, so they can be appended to without null checks.
        /// </summary>
        public class EvvovikProductDefinition
        {
            public string AppProductName;                // CERECPremium ...(added automatically when known)
            public string ProductCode;                   // with curly brackets here, eliminate curly brackets only when used
            public string Description;                   // ProductName
            public string ProviderKey;
            public string ProductGroup;
            public string AppType;                       // Application or User
            public string ReleaseType;
            public string InstallType;                   // Clinic or Lab etc.
            public string AppName;
            public string AppBaseName;
            public string AppDirName;                    // CEREC 12.x, CEREC 4.0, CEREC 3.8 (new installs) Connect 12.x etc.
            public string AppFullName;                   // CEREC 4.0.0.2883, CEREC 3.8.0.x (sort-able version for new Products) Connect 12.x
            public string BaseVersion;                   // 4.0.0 for sorting in newer Product.xml fils
            public string BaseFullVersion;               // 4.0.0.2883, not sort-able for ... but nice for display 
            public string BuildVersion;
            public string UpgradeCode;
            public string CreationDate;                  // 20200226-1412
            public string BundleUpgradeCode;
            public string InstallRoot;
            public string ApplicationPath;
            public bool IsInstalled;
            public bool IsScannedAlready;
            public string Policy;
            public List<EvvovikProductUpdateDefinition> EvvovikProductUpdateDefinitions = new List<EvvovikProductUpdateDefinition>();
            public List<EvvovikItem> ItemList = new List<EvvovikItem>();
            /// <summary>
            /// Copies the non-null update definitions into a new ArrayList, so callers can
            /// enumerate the copy without touching the stored list; gives an empty list when there
            /// are no updates.
            /// </summary>
            public IEnumerable GetPreviousProducts()
            {
                ArrayList previousProducts = new ArrayList();
                if (this.EvvovikProductUpdateDefinitions.Count > 0)
                {
                    foreach (EvvovikProductManager.EvvovikProductUpdateDefinition up in this.EvvovikProductUpdateDefinitions)
                    {
                        if (up != null)
                        {
                            previousProducts.Add(up);
                        }
                    }
                }
                return previousProducts;
            }
        }

        /// <summary>
        /// One earlier product or update tied to a product, kept in
        /// EvvovikProductDefinition.EvvovikProductUpdateDefinitions.
        /// </summary>
        public class EvvovikProductUpdateDefinition
        {
            public string AppProductName;
            public string ProductCode;
            public string Policy;
            public string BaseFullVersion;
            public string BuildVersion;
        }

        /// <summary>
        /// One file system or registry item; it carries its own ProductCode so items from several
        /// products can share one flat list.
        /// </summary>
        public class EvvovikItem
        {
            public string ItemName;                      // Directory or Key?
            public string ItemBase;                      // Parent, like an uninstall key or a directory
            public string ItemValueName;                 // Parameter or value name
            public string ItemValueContent;              // Value of... or Directory again
            public string ProductCode;                   // to allow all to be in one list!
            public string ItemType;                      // Directory, RegKey, DetectFile, RemoveFile, SPM,...
        }
        /// <summary>
        /// Longer names come before names that are their prefixes ("CEREC Premium CAM", then "CEREC
        /// Premium", then "CEREC"), so a scan that stops at its first match lands on the most
        /// specific name.
        /// </summary>
        public static string[] ProductNames = { "CEREC Connect"
                                              , "Evvovik Connect", "Connect"
                                              , "CEREC Ortho"
                                              , "CEREC Premium CAM", "CEREC Premium", "CEREC Guide", "CEREC" 
                                              , "inLab Stack"
                                              , "inLab CAM"
                                              , "inLab" };

        public static string[] AppProductNames = { "CERECConnect", "EvvovikConnect", "CERECOrtho", "CERECPremiumCAM", "CERECPremium", "CEREC", 
                                                    "inLabStack", "inLabCAM","inLab"};

        /// <summary>
        /// System locations read once when the class loads and normalized through
        /// TrailingBackslash; _packageCache is built without a final separator and gets one added
        /// where it is compared.
        /// </summary>
        private static string _windir = TrailingBackslash(Environment.GetEnvironmentVariable("windir"));
        private static string _programFiles = TrailingBackslash(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles));
        private static string _programFilesX86 = TrailingBackslash(Environment.GetEnvironmentVariable("ProgramFiles(x86)"));
        private static string _packageCache = TrailingBackslash(Environment.GetEnvironmentVariable("ProgramData")) + "Package Cache";
        private static string _systemTempDir = TrailingBackslash(System.IO.Path.GetTempPath());
        private static string _appDataDir = TrailingBackslash(Environment.GetEnvironmentVariable("AppData"));

        /// <summary>
        /// One static "already searched" flag per product family, all false at class load and
        /// shared by every instance.
        /// </summary>
        private static bool _bFindCERECDoneAlready = false;
        private static bool _bFindCERECGuideDoneAlready = false;
        private static bool _bFindCERECOrthoDoneAlready = false;
        private static bool _bFindCERECPremiumDoneAlready = false;
        private static bool _bFindCERECPremiumCAMDoneAlready = false;
        private static bool _bFindInLabDoneAlready = false;
        private static bool _bFindInLabCAMDoneAlready = false;
        private static bool _bFindEvvovikConnectDoneAlready = false;
        private static bool _bFindCodeMeterDoneAlready = false;
        private static bool _bFindLMDoneAlready = false;
        private static bool _bFindAppLMDoneAlready = false;
        private static bool _bFindConnectCenterDoneAlready = false;
        private static ArrayList _selectedProductCodes = new ArrayList();

        /// <summary>
        /// Hands the entry to OnLogUpdate, if anyone listens; always returns 0.
        /// </summary>
        public static int WriteToLog(string logentry)
        {
            if (OnLogUpdate != null) OnLogUpdate(logentry);
            return 0;
        }

        /// <summary>
        /// Same as WriteToLog, but prefixes the entry with "SPM: " so it stands out among the other
        /// lines.
        /// </summary>
        public static int WriteToLogAlways(string logentry)
        {
            if (OnLogUpdate != null) OnLogUpdate("SPM: " + logentry);
            return 0;
        }

        public void DoProgress(int mystep, string logentry)
        {
            if (!string.IsNullOrEmpty(logentry) && OnLogUpdate == null) WriteToLog(logentry);
            // OnProgressUpdate gets the increment for this step, not the running total. With
            // _progressStep 5 and mystep 2 it gets 10.
            if (_currentProgress < (_currentMaxProgress + (_progressStep * mystep))) _currentProgress += _progressStep*mystep;
            this.OnProgressUpdate?.Invoke(_progressStep*mystep, logentry);
        }

        /// <summary>
        /// Enumerates lazily and stops at the first entry, so large folders are not listed in full.
        /// A missing or empty path returns false, so a directory that does not exist never counts
        /// as empty.
        /// </summary>
        public static bool IsDirectoryEmpty(string path)
        {
            IEnumerable<string> items;

            if (!string.IsNullOrEmpty(path) && MyDirExists(path))
            {
                items = Directory.EnumerateFileSystemEntries(path);
                using (IEnumerator<String> en = items.GetEnumerator())
                {
                    return !en.MoveNext();
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false for paths that must not be deleted or written into. Example:
        /// "C:\Windows\System32\" contains the Windows directory and is refused, while
        /// "C:\Windows\Installer\x\" starts with the Installer folder and is allowed.
        /// </summary>
        public bool IsNoSystemDirectory(string path)
        {
            bool bIsNoSystemDir = true;

            path = TrailingBackslash(path);
            string tempinst = TrailingBackslash(EvvovikProductManager._windir) + "Installer\\";

            // this will be less restrictive so that we can keep installing files
            if (path.ToUpper().Contains(EvvovikProductManager._windir.ToUpper()) && !path.ToUpper().StartsWith(tempinst.ToUpper()))
            {
                bIsNoSystemDir = false;
            }  
            
            // These are exact matches, so subfolders of Program Files or Package Cache still pass;
            // only the roots themselves are refused.
            if (path.ToUpper() == EvvovikProductManager._programFiles.ToUpper()) bIsNoSystemDir = false;
            if (path.ToUpper() == EvvovikProductManager._programFilesX86.ToUpper()) bIsNoSystemDir = false;
            if (path.ToUpper() == TrailingBackslash(EvvovikProductManager._packageCache).ToUpper()) bIsNoSystemDir = false;

            // Rejects drive roots such as "C:\" (three characters) and anything shorter.
            if (path.Length<4) bIsNoSystemDir = false;

            if (!bIsNoSystemDir) WriteToLog("IsNoSystemDirectory false for: " + path);
            return bIsNoSystemDir;
        }

        /// <summary>
        /// Returns an empty string when the path is empty or the file is missing; otherwise it
        /// returns the ProductVersion from the file's version resource.
        /// </summary>
        public string GetExecutableProductVersion(string exefilepath)
        {
            string strExeVersion = string.Empty;

            if (!string.IsNullOrEmpty(exefilepath))
            {
                if (MyFileExists(exefilepath))
                {
                    FileVersionInfo fv = FileVersionInfo.GetVersionInfo(exefilepath);
                    strExeVersion = fv.ProductVersion;
                }
            }
            return strExeVersion;
        }

        /// <summary>
        /// Removes the vendor folder under the common Start menu programs path, but only once it
        /// holds no entries.
        /// </summary>
        public void DeleteEmptyEvvovikShortcutFolder()
        {
            string shpath = EvvovikProductManager.TrailingBackslash(_commonProgramsShortcutPath) + "Evvovik Dental Systems";
            if (MyDirExists(shpath) && IsDirectoryEmpty(shpath))
            {
                DeleteDirectory(shpath, false);
            }
        }

        /// <summary>
        /// Depth first: subfolders are cleared before their parent is tested, so a chain of nested
        /// empty folders disappears in one call, and startLocation itself is removed if it ends up
        /// empty. Paths shorter than five characters are refused, which keeps drive roots out.
        /// </summary>
        public static void DeleteEmptySubDirectories(string startLocation)
        {
            if (string.IsNullOrEmpty(startLocation) || startLocation.Length < 5)
            {
                WriteToLog("DeleteEmptySubDirectories error, path is invalid: " + startLocation);
                return;
            }
            startLocation = EvvovikProductManager.TrailingBackslash(startLocation);

            if (string.IsNullOrEmpty(startLocation) || (!MyDirExists(startLocation))) return;

            foreach (var directory in Directory.GetDirectories(startLocation))
            {
                DeleteEmptySubDirectories(directory);
                if (IsDirectoryEmpty(directory))
                {
                    DeleteDirectory(directory, false);
                }
            }

            if (IsDirectoryEmpty(startLocation))
            {
                DeleteDirectory(startLocation, false);
            }
        }

        /// <summary>
        /// Reads the target path straight from the binary Shell Link (.lnk) layout without COM. Any
        /// parse or I/O error, a non-.lnk extension, or an implausible length gives an empty
        /// string.
        /// </summary>
        public string GetShortcutTargetFile(string file)
        {
            try
            {
                if (string.IsNullOrEmpty(file) || Path.GetExtension(file).ToLower() != ".lnk")
                {
                    return string.Empty;
                }

                using (FileStream fileStream = File.Open(file, FileMode.Open, FileAccess.Read))
                using (BinaryReader fileReader = new BinaryReader(fileStream))
                {
                    fileStream.Seek(0x14, SeekOrigin.Begin);     // Seek to flags
                    uint flags = fileReader.ReadUInt32();        // Read flags
                    // Flag bit 0 means a shell item ID list follows the 0x4C-byte header; its
                    // 16-bit size is read and the list is skipped, so the stream lands on the link
                    // info structure.
                    if ((flags & 1) == 1)
                    {                      // Bit 1 set means we have to
                        // skip the shell item ID list
                        fileStream.Seek(0x4c, SeekOrigin.Begin); // Seek to the end of the header
                        uint offset = fileReader.ReadUInt16();   // Read the length of the Shell item ID list
                        fileStream.Seek(offset, SeekOrigin.Current); // Seek past it (to the file locator info)
                    }

                    long fileInfoStartsAt = fileStream.Position; // Store the offset where the file info
                    // structure begins
                    uint totalStructLength = fileReader.ReadUInt32(); // read the length of the whole struct
                    fileStream.Seek(0xc, SeekOrigin.Current); // seek to offset to base pathname
                    // (a little risky, but we're prepared to handle errors)
                    uint fileOffset = fileReader.ReadUInt32();   // Read the offset of the rest of the data within the file info structure
                    fileStream.Seek(fileInfoStartsAt + fileOffset, SeekOrigin.Begin);
                    // The path runs from the base path offset to the end of the structure, minus
                    // the 2 terminator bytes; anything below 0 or above 2048 is treated as
                    // unreadable.
                    long pathLength = (totalStructLength + fileInfoStartsAt) - fileStream.Position - 2;
                    if (pathLength < 0 || pathLength > 2048)
                    {
                        return string.Empty;
                    }
                    char[] linkTarget = fileReader.ReadChars((int)pathLength); // this is unicode so it's
                    // going to take 2 bytes per character +2 for the double null terminator
                    string link = new string(linkTarget);

                    // When the text contains a double null, the part between it and the null after
                    // the next "\\" is cut out and the pieces on either side are joined. For
                    // "C:\a\0\0x\\y\0b" this gives "C:\a" + "b".
                    var begin = link.IndexOf("\0\0");
                    if (begin > -1)
                    {
                        var end = link.IndexOf("\\\\", begin + 2) + 2;
                        end = link.IndexOf('\0', end) + 1;

                        string firstPart = link.Substring(0, begin);
                        string secondPart = link.Substring(end);
                        return firstPart + secondPart;
                    }
                    return link;
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Only "DATA", "CAMDATA" and "COMMONDATA" (in any case) try the configuration file first.
        /// applicationpath is joined directly to the file name, so it must already end with a
        /// separator.
        /// </summary>
        public string DetermineDataFolderLocation(string productcode, string installroot, string applicationpath, string dataname)
        {
            string strDataFolder = string.Empty;

            if (string.IsNullOrEmpty(dataname)) return string.Empty;

            if (dataname.ToUpper()=="DATA" || dataname.ToUpper() =="CAMDATA" || dataname.ToUpper() == "COMMONDATA")
            {
                string Cfgfile = applicationpath + "ConfigAndGroupParameters.cfg";
                if (!string.IsNullOrEmpty(applicationpath) && SCUtils.MyFileExists(Cfgfile))
                {
                    WriteToLog("ConfigAndGroupParameters.cfg does exist in: " + applicationpath);
                    try
                    {
                        string strDataPath = string.Empty;
                        if (dataname.ToUpper() == "DATA")
                        {
                            // Each data name maps to its own key in the compressed configuration
                            // file. Any exception from reading it is logged, and the lookup moves
                            // on to the registry.
                            strDataPath = ZLibCfg.ZLibCfg.GetCfgValue(Cfgfile, "ExternalDataPath");
                        }
                        else if (dataname.ToUpper() == "CAMDATA")
                        {
                            strDataPath = ZLibCfg.ZLibCfg.GetCfgValue(Cfgfile, "ExternalStackDataPath");
                        }
                        else if (dataname.ToUpper() == "COMMONDATA")
                        {
                            strDataPath = ZLibCfg.ZLibCfg.GetCfgValue(Cfgfile, "CommonDataPath");
                        }
                        WriteToLog("ExternalDataPath in Cfg:  " + strDataPath);
                        if (!string.IsNullOrEmpty(strDataPath) && SCUtils.MyDirExists(strDataPath))
                        {
                            strDataFolder = SCUtils.TrailingBackslash(strDataPath);
                            return EvvovikProductManager.TrailingBackslash(strDataFolder);
                        }
                    }
                    catch (Exception zx)
                    {
                        WriteToLog("Exception in GetCfgValue ExternalDataPath from: " + Cfgfile);
                        WriteToLog("Exception message: " + zx.Message);
                    }
                }
            }

            RegistryKey reguninstallKey;

            try
            {
                // Reads the 64-bit view of HKLM so the uninstall key is found even from a 32-bit
                // process; the value name is the data name plus "Location", for example
                // "DataLocation".
                reguninstallKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                reguninstallKey = reguninstallKey.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + productcode);
                if (reguninstallKey != null && reguninstallKey.GetValue(dataname + "Location") != null)
                {
                    strDataFolder = reguninstallKey.GetValue(dataname + "Location").ToString();
                    reguninstallKey.Close();
                    // If the registry value names a folder that does not exist, strDataFolder
                    // keeps that text; it is returned at the end when the install-root fallback
                    // finds nothing either.
                    if (!string.IsNullOrEmpty(strDataFolder) && SCUtils.MyDirExists(strDataFolder))
                    {
                        return EvvovikProductManager.TrailingBackslash(strDataFolder);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteToLog("DetermineFolderLocation Exception: " + ex.Message);
            }

            if (!string.IsNullOrEmpty(installroot) && SCUtils.MyDirExists(installroot))
            {
                // Last fallback: <installroot>\CADCAM\<dataname>\, used only if that folder
                // exists.
                string datapath = EvvovikProductManager.TrailingBackslash(installroot) + @"CADCAM\" + dataname + @"\";

                if (SCUtils.MyDirExists(datapath))
                {
                    return EvvovikProductManager.TrailingBackslash(datapath);
                }
            }
            return strDataFolder;
        }

        internal static bool MyDirExists(string foldernname)
        {
            if (!string.IsNullOrEmpty(foldernname))
            {
                DirectoryInfo dirinfo = new DirectoryInfo(foldernname);
                return dirinfo.Exists;
            }
            return false;
        }

        internal static bool MyFileExists(string filename)
        {
            if (!string.IsNullOrEmpty(filename))
            {
                FileInfo fixinfo = new FileInfo(filename);
                return fixinfo.Exists;
            }
            return false;
        }

        /// <summary>
        /// Returns the full path of the parent, or an empty string for an empty input or a root
        /// that has no parent.
        /// </summary>
        private string GetParentDir(string myfilename)
        {
            if (string.IsNullOrEmpty(myfilename)) return string.Empty;

            DirectoryInfo dirinfo = new DirectoryInfo(myfilename);
            string parentdir = string.Empty;
            if (dirinfo.Parent != null)
            {
                parentdir = dirinfo.Parent.FullName;
            }
            return parentdir;
        }

        /// <summary>
        /// Checks only the shape: 38 characters with braces at both ends.
        /// "{12345678-1234-1234-1234-123456789012}" passes, and so would any 36 characters between
        /// braces.
        /// </summary>
        public static bool IsProductCode(string productcode)
        {
            bool bIsProductCode = false;
            if (!string.IsNullOrEmpty(productcode) && productcode.Length == 38)
            {
                bIsProductCode = productcode[0] == '{' && productcode[37] == '}';
            }
            return bIsProductCode;
        }
    }
}
