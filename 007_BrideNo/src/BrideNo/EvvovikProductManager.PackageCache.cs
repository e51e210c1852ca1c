namespace BrideNo
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Win32;

    public partial class EvvovikProductManager
    {
        /// <summary>
        /// Writes a string value under regbase\subkeyname in the 64-bit view, creating the key when
        /// needed. An empty valuename sets the key's default value.
        /// </summary>
        public static bool AddRegkeyEntry(string regbase, string subkeyname, string valuename, string valuecontent)
        {
            RegistryHive hive;
            if (regbase == "HKLM")
                hive = RegistryHive.LocalMachine;
            else if (regbase == "HKCR")
                hive = RegistryHive.ClassesRoot;
            else if (regbase == "HKCU")
                hive = RegistryHive.CurrentUser;
            else if (regbase == "HKU")
                hive = RegistryHive.Users;
            else
                return false;
            try
            {
                using (RegistryKey basekey = RegistryKey.OpenBaseKey(hive, RegistryView.Registry64))
                using (RegistryKey key = basekey.CreateSubKey(subkeyname))
                {
                    key.SetValue(valuename, valuecontent);
                }
                return true;
            }
            catch (Exception ex)
            {
                WriteToLog("Exception in AddRegkeyEntry: " + regbase + "\\" + subkeyname + " Value: " + valuename);
                WriteToLog("Exception: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Lists the folders in the Package Cache whose path contains the product code.
        /// </summary>
        public int FindPackageCache(string productcode, ref List<EvvovikItem> myEvvovikItemList)
        {
            if (string.IsNullOrEmpty(productcode) || !MyDirExists(_packageCache))
                return 0;
            return FindEvvovikIdentifierInPath(productcode, _packageCache, productcode.ToUpper(), ref myEvvovikItemList);
        }

        /// <summary>
        /// Deletes the Package Cache folders of the product code; returns how many are gone.
        /// </summary>
        public int DeletePackageCache(string productcode)
        {
            int ret = 0;
            List<EvvovikItem> cacheitems = new List<EvvovikItem>();
            FindPackageCache(productcode, ref cacheitems);
            foreach (EvvovikItem cacheitem in cacheitems)
            {
                WriteToLog("Deleting package cache: " + cacheitem.ItemName);
                DeleteDirectory(cacheitem.ItemName, true);
                if (!MyDirExists(cacheitem.ItemName))
                    ret++;
            }
            return ret;
        }

        /// <summary>
        /// Finds installed products whose uninstall DisplayName contains one of the prefixes and
        /// that have no definition yet, and adds each as an installed definition of that group.
        /// Empty prefixes are skipped. With scan set, the items of each added product are searched
        /// as well and the item count is returned; otherwise the number of added products.
        /// </summary>
        public int FindProductsGenerically(string[] searchprefixes, bool scan)
        {
            int ret = 0;
            foreach (string search in searchprefixes)
            {
                if (string.IsNullOrEmpty(search))
                    continue;
                List<EvvovikItem> newitems = new List<EvvovikItem>();
                FindEvvovikValuecontentInSubkeyValuesAndAddSubkey("GenericProduct_" + search, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\", search, ref newitems);
                foreach (EvvovikItem newitem in newitems)
                {
                    if (newitem.ItemType != "Regvalue" || string.IsNullOrEmpty(newitem.ItemValueName) || newitem.ItemValueName.ToUpper() != "DISPLAYNAME" || string.IsNullOrEmpty(newitem.ItemValueContent))
                        continue;
                    string pc = newitem.ItemName.Substring(newitem.ItemName.LastIndexOf(@"\") + 1);
                    if (string.IsNullOrEmpty(pc) || GetProductDefinition(pc) != null)
                        continue;

                    // Names are derived from the display name as in FindInstalledProductCodesGenerically.
                    string appproductname = newitem.ItemValueContent.Replace(" (MSI)", "");
                    string appfullname = appproductname;
                    string appbasename = appproductname;
                    if (appbasename.Contains(" Build"))
                        appbasename = appbasename.Substring(0, appbasename.IndexOf(" Build"));
                    if (appbasename.Contains(" SW"))
                        appbasename = appbasename.Substring(0, appbasename.IndexOf(" SW"));
                    string appdirname = appbasename;
                    appproductname = appbasename.Replace(" ", "");
                    string installroot = string.Empty;
                    string applicationpath = string.Empty;
                    string basefullversion = string.Empty;
                    string buildversion = string.Empty;
                    if (!IsProductInstalled(pc, ref appproductname, ref appbasename, ref installroot, ref applicationpath, ref appdirname, ref appfullname, ref basefullversion, ref buildversion))
                        continue;

                    EvvovikProductDefinitions.Add(new EvvovikProductDefinition
                    {
                        ProductCode = pc,
                        Description = newitem.ItemValueContent,
                        ProductGroup = search,
                        AppType = string.Empty,
                        AppName = appbasename,
                        AppProductName = appproductname,
                        AppBaseName = appbasename,
                        AppDirName = appdirname,
                        AppFullName = appfullname,
                        BaseFullVersion = basefullversion,
                        BuildVersion = buildversion,
                        InstallRoot = installroot,
                        ApplicationPath = applicationpath,
                        IsInstalled = true
                    });
                    DoProgress(0, "Found new AppProductName=" + appproductname + " ProductCode=" + pc + " FullName=" + appfullname + " ApplicationPath=" + applicationpath);
                    ret += scan ? FindProductByCode(pc) : 1;
                }
            }
            return ret;
        }
    }
}
