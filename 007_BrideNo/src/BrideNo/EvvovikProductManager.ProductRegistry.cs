/*
 * Decides whether a Windows Installer product is present and removes what it left behind, using
 * HKLM in the 64-bit registry view together with the caller's product definitions.
 * IsProductInstalled layers values from the definition, the Uninstall key, the Installer Products
 * key, file-system probes and the executable's version. It then writes the merged names, paths and
 * versions back into the definition. The DeleteProductRegistry overloads all end in the
 * five-argument form. That form collects items with FindProductRegistryEx, removes them with
 * RemoveItems, then clears shared data folders and empty directories. Some overloads set
 * AddDriverItems on the instance before forwarding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Win32;
using System.IO;
using System.ServiceProcess;
using System.Management;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;

namespace BrideNo
{
    public partial class EvvovikProductManager
    {
        public string InstallRoot { get; set; }

        /// <summary>
        /// Set by the DeleteProductRegistry and FindProductRegistry overloads that take
        /// adddriveritems, and kept on the instance for later calls.
        /// </summary>
        public bool AddDriverItems { get; set; }
        /// <summary>
        /// Recomputed at the start of every five-argument DeleteProductRegistry call, as the
        /// negation of FindOtherAppsInFolder on the install root's CADCAM folder.
        /// </summary>
        public bool NoOtherEvvovikApps { get; set; } // flag to indicate no other evvovik apps installed (besides evvovik health)

        /// <summary>
        /// The ref arguments are both inputs and outputs. A value the caller passes survives unless
        /// a later source replaces it, so callers should pass empty strings for a fresh lookup.
        /// Returns true if the Installer Products key exists, the Uninstall key exists, or the
        /// application exe is found under the CADCAM layout.
        /// </summary>
        public bool IsProductInstalled(string myproductcode, ref string prevAppProductName, ref string prevAppBaseName, ref string prevInstallRoot, ref string prevApplicationPath, ref string prevAppDirName, ref string prevAppFullName, ref string prevBaseFullVersion, ref string prevBuildVersion, ref string prevReleaseType)
        {
            bool productfound = false;
            string displayname = String.Empty;
            string iconpath = String.Empty;
            string appexename = String.Empty;
            string appversion = String.Empty;
            string appdirname = String.Empty;
            string appparentdir = String.Empty;
            string applicationlocation = String.Empty;
            string appprovkey = String.Empty;
            // If the conversion yields null or empty, the method returns false before any ref
            // argument is touched.
            string convertcode = this.ConvertProductGUIDToCode(myproductcode);
            if (String.IsNullOrEmpty(convertcode))
            {
                WriteToLog("IsProductInstalled convertcode could not be created from: " + myproductcode);
                return false;
            }
            // A missing definition is only logged. Detection goes on from the registry alone, and
            // every later step that needs SSItem is skipped.
            EvvovikProductDefinition SSItem = this.GetProductDefinition(myproductcode);
            if (SSItem == null)
            {
                WriteToLog("IsProductInstalled product not found in definitions: " + myproductcode);
            }
            else
            {
                // Each non-empty definition field overwrites the caller's ref value. ProviderKey
                // goes only into a local, which later gates the CADCAM fallback probes.
                if (!String.IsNullOrEmpty(SSItem.AppProductName))
                {
                    prevAppProductName = SSItem.AppProductName;
                }
                if (!String.IsNullOrEmpty(SSItem.AppBaseName))
                {
                    prevAppBaseName = SSItem.AppBaseName;
                }
                if (!String.IsNullOrEmpty(SSItem.AppDirName))
                {
                    prevAppDirName = SSItem.AppDirName;
                }
                if (!String.IsNullOrEmpty(SSItem.AppFullName))
                {
                    prevAppFullName = SSItem.AppFullName;
                }
                if (!String.IsNullOrEmpty(SSItem.BaseFullVersion))
                {
                    prevBaseFullVersion = SSItem.BaseFullVersion;
                }
                if (!String.IsNullOrEmpty(SSItem.BuildVersion))
                {
                    prevBuildVersion = SSItem.BuildVersion;
                }
                if (!String.IsNullOrEmpty(SSItem.InstallRoot))
                {
                    prevInstallRoot = SSItem.InstallRoot;
                }
                if (!String.IsNullOrEmpty(SSItem.ApplicationPath))
                {
                    prevApplicationPath = SSItem.ApplicationPath;
                }
                if (!String.IsNullOrEmpty(SSItem.ProviderKey))
                {
                    appprovkey = SSItem.ProviderKey;
                }
            }
            RegistryKey uninstallregkey = null;
            try
            {
                // The explicit 64-bit view makes a 32-bit process read the native Uninstall key
                // instead of the redirected WOW6432Node copy.
                uninstallregkey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                uninstallregkey = uninstallregkey.OpenSubKey(("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + myproductcode));
                if ((uninstallregkey != null) && (uninstallregkey.GetValue("DisplayName") != null))
                {
                    displayname = uninstallregkey.GetValue("DisplayName").ToString();
                    uninstallregkey.Close();
                    displayname = displayname.Replace(" (MSI)", "");
                }
            }
            catch (Exception ex)
            {
                WriteToLog("Exception in IsProductInstalled GetValue DisplayName");
                WriteToLog("Exception: " + ex.Message);
            }
            // Names are parsed from the display name only when the definition gave no product
            // name. Example: "Foo Bar SW 5.2" is cut to "Foo Bar", which becomes the base and dir
            // names if those are empty; the product name becomes "FooBar".
            if (String.IsNullOrEmpty(prevAppProductName) && !String.IsNullOrEmpty(displayname))
            {
                string s1 = displayname;
                if (s1.Contains(" SW"))
                {
                    s1 = s1.Substring(0, s1.IndexOf(" SW"));
                }
                // A display name with no space is used unchanged as the product name, and the base
                // and dir names are left alone. The base and dir names are taken before " Build"
                // is cut. For "Foo Build 7" that gives base "Foo Build 7" and product name "Foo".
                if (s1.Contains(" "))
                {
                    if (String.IsNullOrEmpty(prevAppBaseName))
                    {
                        prevAppBaseName = s1;
                    }
                    if (String.IsNullOrEmpty(prevAppDirName))
                    {
                        prevAppDirName = s1;
                    }
                    if (s1.Contains(" Build"))
                    {
                        s1 = s1.Substring(0, s1.IndexOf(" Build")).Replace(" Build", "");
                    }
                    s1 = s1.Replace(" ", String.Empty);
                }
                prevAppProductName = s1;
            }
            RegistryKey installerprodregkey = null;
            try
            {
                installerprodregkey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                // The Installer Products key is keyed by the converted code, not by the GUID. Its
                // existence alone marks the product as found.
                installerprodregkey = installerprodregkey.OpenSubKey(("SOFTWARE\\Classes\\Installer\\Products\\" + convertcode));
            }
            catch (Exception ex)
            {
                WriteToLog("Exception in IsProductInstalled OpenSubKey SOFTWARE\\Classes\\Installer\\Products\\");
                WriteToLog("Exception: " + ex.Message);
            }
            if (installerprodregkey != null)
            {
                productfound = true;
                if (installerprodregkey.GetValue("ProductIcon") != null)
                {
                    iconpath = installerprodregkey.GetValue("ProductIcon").ToString();
                    // The icon path is used only if the file exists and does not lie under the
                    // Windows Installer cache. Its folder becomes the application path, and an
                    // .exe icon also becomes the exe to read the version from.
                    if (!String.IsNullOrEmpty(iconpath) && MyFileExists(iconpath) && !iconpath.ToUpper().Contains("\\WINDOWS\\INSTALLER\\"))
                    {
                        FileInfo finfo = new FileInfo(iconpath);
                        prevApplicationPath = finfo.Directory.FullName;
                        if (iconpath.ToUpper().EndsWith(".EXE"))
                        {
                            appexename = iconpath;
                        }
                    }
                }
            }
            if (installerprodregkey != null)
            {
                if (installerprodregkey.GetValue("ProductName") != null)
                {
                    // ProductName replaces any full name from the definition, with the " (MSI)"
                    // suffix stripped.
                    prevAppFullName = installerprodregkey.GetValue("ProductName").ToString();
                    prevAppFullName = prevAppFullName.Replace(" (MSI)", "");
                }
                installerprodregkey.Close();
            }
            RegistryKey reguninstallinstallprod = null;
            try
            {
                reguninstallinstallprod = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                reguninstallinstallprod = reguninstallinstallprod.OpenSubKey(("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + myproductcode));
                if ((reguninstallinstallprod != null) && (reguninstallinstallprod.GetValue("InstallLocation") != null))
                {
                    // InstallLocation replaces the caller's or the definition's install root and
                    // always ends in a backslash, so the CADCAM paths below can be joined by plain
                    // concatenation.
                    prevInstallRoot = TrailingBackslash(reguninstallinstallprod.GetValue("InstallLocation").ToString());
                    reguninstallinstallprod.Close();
                }
            }
            catch (Exception ex)
            {
                WriteToLog("Exception in IsProductInstalled GetValue InstallLocation");
                WriteToLog("Exception: " + ex.Message);
            }
            // Three layouts are probed in order: root\CADCAM\AppDirName\AppBaseName.exe, then the
            // same with AppBaseName as the folder, then that folder alone. The last two are tried
            // only when no provider key is defined. A folder with no exe sets the path but does
            // not mark the product as found.
            if (!String.IsNullOrEmpty(prevInstallRoot) && MyDirExists(prevInstallRoot))
            {
                if (MyFileExists((prevInstallRoot + "CADCAM\\" + prevAppDirName + "\\" + prevAppBaseName + ".exe")))
                {
                    prevApplicationPath = (prevInstallRoot + "CADCAM\\" + prevAppDirName + "\\");
                    productfound = true;
                }
                else if (String.IsNullOrEmpty(appprovkey) && MyFileExists((prevInstallRoot + "CADCAM\\" + prevAppBaseName + "\\" + prevAppBaseName + ".exe")))
                {
                    prevApplicationPath = (prevInstallRoot + "CADCAM\\" + prevAppBaseName + "\\");
                    productfound = true;
                }
                else if (String.IsNullOrEmpty(appprovkey) && MyDirExists((prevInstallRoot + "CADCAM\\" + prevAppBaseName + "\\")))
                {
                    prevApplicationPath = (prevInstallRoot + "CADCAM\\" + prevAppBaseName + "\\");
                }
            }
            try
            {
                // The Uninstall key is opened again because the earlier handle may already be
                // closed. ApplicationLocation, when present, overrides every earlier source for
                // the application path.
                reguninstallinstallprod = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                reguninstallinstallprod = reguninstallinstallprod.OpenSubKey(("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + myproductcode));
                if (reguninstallinstallprod != null)
                {
                    productfound = true;
                    if (reguninstallinstallprod.GetValue("ApplicationLocation") != null)
                    {
                        applicationlocation = TrailingBackslash(reguninstallinstallprod.GetValue("ApplicationLocation").ToString());
                        if (!String.IsNullOrEmpty(applicationlocation))
                        {
                            prevApplicationPath = TrailingBackslash(applicationlocation);
                        }
                        reguninstallinstallprod.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                WriteToLog("Exception in IsProductInstalled GetValue ApplicationLocation");
                WriteToLog("Exception: " + ex.Message);
            }
            try
            {
                if (!String.IsNullOrEmpty(prevInstallRoot))
                {
                    prevInstallRoot = TrailingBackslash(prevInstallRoot);
                }
                // When an application path is known, the install root is recomputed as
                // GetParentDir applied twice to it. This overrides InstallLocation. The result is
                // not given a trailing backslash here.
                if (!String.IsNullOrEmpty(prevApplicationPath))
                {
                    appparentdir = this.GetParentDir(prevApplicationPath);
                    prevInstallRoot = this.GetParentDir(appparentdir);
                }
            }
            catch (Exception ex)
            {
                WriteToLog("Exception in IsProductInstalled GetParentDir");
                WriteToLog("Exception: " + ex.Message);
            }
            // For a product not found, the method returns false, but the ref values changed above
            // stay changed.
            if (!productfound)
            {
                return false;
            }
            if (!String.IsNullOrEmpty(prevApplicationPath) && MyDirExists(prevApplicationPath))
            {
                // If the icon gave no usable exe, the path is built as AppBaseName.exe under the
                // application path.
                if (String.IsNullOrEmpty(appexename) || !MyFileExists(appexename))
                {
                    appexename = (TrailingBackslash(prevApplicationPath) + prevAppBaseName + ".exe");
                }
                if (MyFileExists(appexename))
                {
                    appversion = this.GetExecutableProductVersion(appexename);
                }
            }
            if (!String.IsNullOrEmpty(appversion) && appversion.Contains("."))
            {
                int i = appversion.LastIndexOf(".");
                prevBuildVersion = appversion.Substring((i + 1));
                prevBaseFullVersion = appversion.Remove(i);
            }
            if (!String.IsNullOrEmpty(displayname) && displayname.Contains("."))
            {
                int j = displayname.LastIndexOf(".");
                int k = this.countOccurrences(".", displayname);
                if (j > 0 && k > 2)
                {
                    string dnbuild = displayname.Substring((j + 1));
                    if (dnbuild.Contains(" "))
                    {
                        dnbuild = dnbuild.Remove(dnbuild.IndexOf(" "));
                    }
                    int buildver = 0;
                    try
                    {
                        // An empty or non-numeric build throws and is logged, leaving buildver at
                        // 0, so any numeric display-name build then wins.
                        buildver = Convert.ToInt32(prevBuildVersion);
                    }
                    catch (Exception ex)
                    {
                        WriteToLog("Exception in IsProductInstalled convert version");
                        WriteToLog("Exception: " + ex.Message);
                    }
                    try
                    {
                        // A non-numeric display-name build throws into the catch below, and the
                        // versions stay as they were.
                        if (Convert.ToInt32(dnbuild) > buildver)
                        {
                            prevBuildVersion = dnbuild;
                            prevBaseFullVersion = displayname.Remove(j);
                            prevBaseFullVersion = prevBaseFullVersion.Substring((prevBaseFullVersion.LastIndexOf(" ") + 1));
                        }
                    }
                    catch (Exception ex)
                    {
                        WriteToLog("Exception in IsProductInstalled displayname handling");
                        WriteToLog("Exception: " + ex.Message);
                    }
                }
            }
            string buildfullname = prevAppBaseName;
            if (!String.IsNullOrEmpty(prevBaseFullVersion))
            {
                if (IsEvvovikAppName(prevAppBaseName))
                {
                    buildfullname = (buildfullname + " SW " + prevBaseFullVersion);
                }
                else
                {
                    buildfullname = (buildfullname + " " + prevBaseFullVersion);
                }
                if (!String.IsNullOrEmpty(prevBuildVersion))
                {
                    buildfullname = (buildfullname + "." + prevBuildVersion);
                }
            }
            if (!String.IsNullOrEmpty(displayname) && displayname.Length > buildfullname.Length)
            {
                buildfullname = displayname;
            }
            if (!String.IsNullOrEmpty(buildfullname) && buildfullname.Length > prevAppFullName.Length)
            {
                prevAppFullName = buildfullname;
            }
            if (!String.IsNullOrEmpty(prevApplicationPath))
            {
                prevApplicationPath = TrailingBackslash(prevApplicationPath);
                // The dir name is replaced by the path's last folder name when it is empty or not
                // found as a segment of the upper-cased path.
                if (String.IsNullOrEmpty(prevAppDirName) || !prevApplicationPath.ToUpper().Contains("\\" + prevAppDirName + "\\"))
                {
                    prevAppDirName = new DirectoryInfo(prevApplicationPath).Name;
                }
            }
            // appdirname is always empty here, because nothing assigned it earlier. It is derived
            // from the base version: "5.2.0" has two dots and ends in ".0", so it becomes "5.2";
            // "5.0" has only one dot and stays "5.0".
            if (String.IsNullOrEmpty(appdirname) && !String.IsNullOrEmpty(prevBaseFullVersion))
            {
                if (this.countOccurrences(".", prevBaseFullVersion) > 1 && prevBaseFullVersion.EndsWith(".0"))
                {
                    appdirname = prevBaseFullVersion.Substring(0, (prevBaseFullVersion.Length - 2));
                }
                else
                {
                    appdirname = prevBaseFullVersion;
                }
            }
            // The check is case-insensitive. A full name containing "beta" or " IDS" is reported
            // as Beta; anything else is Release.
            prevReleaseType = "Release";
            if (prevAppFullName.ToUpper().Contains("BETA") || prevAppFullName.ToUpper().Contains(" IDS"))
            {
                prevReleaseType = "Beta";
            }
            // The definition fills only the gaps the registry and file probes left empty.
            if (SSItem != null)
            {
                if (String.IsNullOrEmpty(prevAppProductName))
                {
                    prevAppProductName = SSItem.AppProductName;
                }
                if (String.IsNullOrEmpty(prevAppBaseName))
                {
                    prevAppBaseName = SSItem.AppBaseName;
                }
                if (String.IsNullOrEmpty(prevAppFullName))
                {
                    prevAppFullName = SSItem.AppFullName;
                }
                if (String.IsNullOrEmpty(prevBaseFullVersion))
                {
                    prevBaseFullVersion = SSItem.BaseFullVersion;
                }
                if (String.IsNullOrEmpty(appdirname))
                {
                    appdirname = SSItem.BaseVersion;
                }
                if (String.IsNullOrEmpty(prevBuildVersion))
                {
                    prevBuildVersion = SSItem.BuildVersion;
                }
                if (prevAppFullName.ToUpper().Contains(prevBuildVersion.ToUpper()))
                {
                    //funky version number on auto installed application
                    string versiondetail = prevAppFullName.Substring((prevAppFullName.LastIndexOf(prevBuildVersion) + prevBuildVersion.Length));
                    if (!SSItem.AppDirName.ToUpper().Contains(versiondetail.ToUpper()))
                    {
                        string noBetadesc = SSItem.AppDirName.Replace(" Beta", "");
                        noBetadesc = noBetadesc.Replace(" IDS", "");
                        noBetadesc = noBetadesc.Replace(" RC", "");
                        prevAppDirName = (noBetadesc + prevAppFullName.Substring((prevAppFullName.LastIndexOf(prevBuildVersion) + prevBuildVersion.Length)));
                    }
                }
                if (String.IsNullOrEmpty(prevAppDirName))
                {
                    prevAppDirName = SSItem.AppDirName;
                }
            }
            // Results are written back only for a found product. AppProductName is set only if the
            // definition had none; the other fields are overwritten whenever the merged value is
            // non-empty.
            if (productfound && SSItem != null)
            {
                SSItem.IsInstalled = true;
                if (!String.IsNullOrEmpty(prevAppProductName) && String.IsNullOrEmpty(SSItem.AppProductName))
                {
                    SSItem.AppProductName = prevAppProductName;
                }
                if (!String.IsNullOrEmpty(prevAppBaseName))
                {
                    SSItem.AppBaseName = prevAppBaseName;
                }
                if (!String.IsNullOrEmpty(prevInstallRoot))
                {
                    SSItem.InstallRoot = prevInstallRoot;
                }
                //Elite Health and Evvovik Health are installed in the CAD/CAM directory
                if (SSItem.AppType != "App" && !String.IsNullOrEmpty(SSItem.InstallRoot) && String.IsNullOrEmpty(SSItem.ApplicationPath))
                {
                    SSItem.ApplicationPath = SSItem.InstallRoot;
                }
                else if (!String.IsNullOrEmpty(prevApplicationPath))
                {
                    // Reached for App types, and for other types whose definition already has a
                    // path or lacks an install root. It replaces the definition's path with the
                    // detected one.
                    SSItem.ApplicationPath = prevApplicationPath;
                }
                if (!String.IsNullOrEmpty(prevAppDirName))
                {
                    SSItem.AppDirName = prevAppDirName;
                }
                if (!String.IsNullOrEmpty(prevAppFullName))
                {
                    SSItem.AppFullName = prevAppFullName;
                }
                if (!String.IsNullOrEmpty(prevBaseFullVersion))
                {
                    SSItem.BaseFullVersion = prevBaseFullVersion;
                }
                if (!String.IsNullOrEmpty(appdirname))
                {
                    SSItem.BaseVersion = appdirname;
                }
                if (!String.IsNullOrEmpty(prevBuildVersion))
                {
                    SSItem.BuildVersion = prevBuildVersion;
                }
            }
            return productfound;
        }

        /// <summary>
        /// Only the first definition whose code matches (case-insensitive) and whose AppType
        /// matches, or with apptype "ANY", is used; the break stops the search. Returns 0 when
        /// nothing matches. The definition's provider key is used only when the caller passed none.
        /// </summary>
        public int DeleteProductRegistryByProductDefinition(string productcode, string providerkey, string apptype)
        {
            int itemsdeleted = 0;
            foreach (EvvovikProductDefinition sd in this.EvvovikProductDefinitions)
            {
                if (sd.ProductCode.ToUpper() == productcode.ToUpper())
                {
                    if (sd.AppType.ToUpper() == apptype.ToUpper() || apptype.ToUpper() == "ANY")
                    {
                        if (String.IsNullOrEmpty(providerkey))
                        {
                            providerkey = sd.ProviderKey;
                        }
                        WriteToLog("DeleteProductRegistryByProductDefinition: " + productcode + " ProviderKey: " + providerkey + " InstallRoot: " + sd.InstallRoot + " ApplicationPath: " + sd.ApplicationPath);
                        itemsdeleted += this.DeleteProductRegistry(productcode, sd.AppProductName, providerkey, sd.InstallRoot, sd.ApplicationPath);
                        break;
                    }
                }
            }
            return itemsdeleted;
        }

        /// <summary>
        /// Sets AddDriverItems on the instance before forwarding, so the flag persists for later
        /// calls.
        /// </summary>
        public int DeleteProductRegistry(string productcode, bool adddriveritems)
        {
            this.AddDriverItems = adddriveritems;
            return this.DeleteProductRegistry(productcode, _emptyParameter, _emptyParameter, _emptyParameter, _emptyParameter);
        }

        /// <summary>
        /// Passes _emptyParameter for the product name and provider key.
        /// </summary>
        public int DeleteProductRegistry(string productcode, string installroot, string applicationpath)
        {
            return this.DeleteProductRegistry(productcode, _emptyParameter, _emptyParameter, installroot, applicationpath);
        }

        /// <summary>
        /// Collects the product's items, deletes them, then removes shared data folders if no other
        /// app remains, and finally prunes empty directories. Returns the count from RemoveItems;
        /// the number of items found is not returned.
        /// </summary>
        public int DeleteProductRegistry(string productcode, string productname, string providerkey, string installroot, string applicationpath)
        {
            DoProgress(1, "DeleteProductRegistry for ProductCode: " + productcode + " in InstallRoot: " + installroot + " AplicationPath: " + applicationpath);
            // This is evaluated before any removal, so the product being removed is still on disk
            // when its CADCAM folder is checked.
            NoOtherEvvovikApps = !FindOtherAppsInFolder(TrailingBackslash(installroot) + "CADCAM", String.Empty, String.Empty);
            int itemsfound = 0;
            int itemsdeleted = 0;
            List<EvvovikItem> myEvvovikItemList = new List<EvvovikItem>();
            //Find all things installed for this application
            itemsfound = itemsfound + FindProductRegistryEx(productcode, productname, providerkey, installroot, applicationpath, ref myEvvovikItemList);
            itemsdeleted = RemoveItems(productcode, installroot, applicationpath, ref myEvvovikItemList);
            String appparentdir = String.Empty;
            String installparentdir = String.Empty;
            // When only an application path is given, the app parent and install parent are
            // derived from it by GetParentDir. Otherwise the install root and its CADCAM subfolder
            // are used, even if the install root is empty.
            if (String.IsNullOrEmpty(installroot) && !String.IsNullOrEmpty(applicationpath))
            {
                appparentdir = TrailingBackslash(GetParentDir(applicationpath));
                installparentdir = TrailingBackslash(GetParentDir(appparentdir));
            }
            else
            {
                installparentdir = TrailingBackslash(installroot);
                appparentdir = (TrailingBackslash(installroot) + "CADCAM\\");
            }

            // Clears empty folders left inside the application folder after the item removal.
            if (!String.IsNullOrEmpty(applicationpath) && MyDirExists(applicationpath))
            {
                DeleteEmptySubDirectories(applicationpath);
            }
            // The shared data folders are deleted only when FindOtherAppsInFolder finds no other
            // application in the parent. This app's own folder name and product name are passed to
            // it.
            if (MyDirExists(appparentdir) && !String.IsNullOrEmpty(applicationpath))
            {
                DirectoryInfo finfo = new DirectoryInfo(applicationpath);
                String installdirname = SCUtils.TrailingBackslash(finfo.Name);
                //also checking for all applications here - not just "CADCAM" apps.
                if (!FindOtherAppsInFolder(appparentdir, installdirname, productname))
                {
                    WriteToLog("No other apps found, deleting data folders in: " + appparentdir);
                    DeleteDirectory(appparentdir + "TLib\\", true);
                    DeleteDirectory(appparentdir + "Data\\", true);
                    DeleteDirectory(appparentdir + "TLibBio\\", true);
                    DeleteDirectory(appparentdir + "CAMdata\\", true);
                    DeleteDirectory(appparentdir + "Stackdata\\", true);
                    DeleteDirectory(appparentdir + "CommonData\\", true);
                    DeleteDirectory(appparentdir + "2Dto3D\\", true);
                    DeleteDirectory(appparentdir + "Logs\\", true);
                    DeleteDirectory(appparentdir + "Infinidentdata\\", true);
                }
            }
            WriteToLog("Deleting empty folders in: " + appparentdir);
            // Pruning runs on the app parent and the install root unconditionally. The two calls
            // after it run only if those parents exist and are already empty.
            DeleteEmptySubDirectories(appparentdir);
            WriteToLog("Deleting empty folders in: " + installroot);
            DeleteEmptySubDirectories(installroot);
            if (!String.IsNullOrEmpty(appparentdir) && MyDirExists(appparentdir) && IsDirectoryEmpty(appparentdir))
            {
                DeleteEmptySubDirectories(appparentdir);
            }
            if (!String.IsNullOrEmpty(installparentdir) && MyDirExists(installparentdir) && IsDirectoryEmpty(installparentdir))
            {
                DeleteEmptySubDirectories(installparentdir);
            }
            DoProgress(0, "Items deleted: " + itemsdeleted.ToString());
            return itemsdeleted;
        }

        /// <summary>
        /// Same as the overload below but sets AddDriverItems first, so the flag persists on the
        /// instance.
        /// </summary>
        public int FindProductRegistry(string productcode, bool adddriveritems)
        {
            this.AddDriverItems = adddriveritems;
            return this.FindProductRegistry(productcode, _emptyParameter, _emptyParameter, _emptyParameter, _emptyParameter);
        }

        public int FindProductRegistry(string productcode)
        {
            return this.FindProductRegistry(productcode, _emptyParameter, _emptyParameter, _emptyParameter, _emptyParameter);
        }

        /// <summary>
        /// Fills the caller's list, so the found items can be inspected or passed to removal.
        /// </summary>
        public int FindProductRegistry(string productcode, ref List<EvvovikItem> myEvvovikItemList)
        {
            return this.FindProductRegistryEx(productcode, _emptyParameter, _emptyParameter, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
        }

        public int FindProductRegistry(string productcode, string applicationpath, ref List<EvvovikItem> myEvvovikItemList)
        {
            return this.FindProductRegistryEx(productcode, _emptyParameter, _emptyParameter, _emptyParameter, applicationpath, ref myEvvovikItemList);
        }

        /// <summary>
        /// The items are gathered into a local list that is then dropped, so only the count reaches
        /// the caller.
        /// </summary>
        public int FindProductRegistry(string productcode, string productname, string providerkey, string installroot, string applicationpath)
        {
            int itemsfound = 0;
            List<EvvovikItem> myEvvovikItemList = new List<EvvovikItem>();
            itemsfound = itemsfound + FindProductRegistryEx(productcode, productname, providerkey, installroot, applicationpath, ref myEvvovikItemList);
            return itemsfound;
        }
    }
}
