/*
 * Finds, reads and deletes registry traces of installed products and their bootstrapper bundles,
 * and keeps the in-memory product definitions in step with what is installed. The search methods
 * walk the Wow6432Node Uninstall key and the Installer\Dependencies keys under HKCR and
 * HKLM\SOFTWARE\Classes. They append what they find as EvvovikItem entries to a list and sum the
 * counts the helpers report. DeleteBAUninstallEntries runs such a search and then deletes each
 * entry and, for product codes, its package cache. The lookups read the shared
 * EvvovikProductDefinitions list by case-insensitive product code, name or path, and several
 * methods write installed paths and versions back into those shared definitions. The
 * IsProductInstalled overloads expose fewer or more ref outputs and all pass through to the
 * overload that also reports a release type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Linq;

namespace BrideNo
{
    public partial class EvvovikProductManager
    {
        /// <summary>
        /// Gathers the bundle's traces and then deletes them. The traces are uninstall subkeys tied
        /// to providerkey or to thisbundleupgradecode, and the providerkey dependency key seen
        /// through HKLM\SOFTWARE\Classes and through HKCR. Key items are deleted as keys; value
        /// items are deleted only when their content is a product code. Any item whose key path
        /// contains IgnoreUninstallCode, compared case-insensitively, is left in place.
        /// </summary>
        public int DeleteBAUninstallEntries(string providerkey, string thisbauninstallcode, string thisbundleupgradecode)
        {
            // Sums what DeleteEvvovikRegkey, DeleteEvvovikRegvalue and the value-branch
            // DeletePackageCache return; that sum is the result.
            int ret = 0;

            // Logged before the empty check, so even a call that does nothing leaves a line in the
            // log.
            WriteToLog("DeleteBAUninstallEntries ProviderKey=" + providerkey + " BAUninstallCode=" + thisbauninstallcode + " BundleUpgradeCode=" + thisbundleupgradecode);

            // With no provider key there is nothing to search by, so 0 comes back without touching
            // the registry.
            if (String.IsNullOrEmpty(providerkey))
                return 0;

            // Local list; the four searches below append to it and only this method reads it.
            List<EvvovikItem> myEvvovikItemList = new List<EvvovikItem>();

            int foundEvvovikItems = 0;
            // The first search matches uninstall entries by the provider key and the second by the
            // bundle upgrade code; both feed the same local list, which is walked afterwards.
            foundEvvovikItems = foundEvvovikItems + FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(providerkey, "HKLM", @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\", providerkey, ref myEvvovikItemList, false);
            foundEvvovikItems = foundEvvovikItems + FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(providerkey, "HKLM", @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\", thisbundleupgradecode, ref myEvvovikItemList, false);

            // The dependency key is looked up through both HKLM\SOFTWARE\Classes and HKCR; the
            // delete later uses each item's own ItemBase as the hive.
            foundEvvovikItems = foundEvvovikItems + FindEvvovikRegkey(providerkey, "HKLM", @"SOFTWARE\Classes\Installer\Dependencies\" + providerkey, ref myEvvovikItemList);
            foundEvvovikItems = foundEvvovikItems + FindEvvovikRegkey(providerkey, "HKCR", @"Installer\Dependencies\" + providerkey, ref myEvvovikItemList);
            string mySubkeyname;
            // All searches finish before the first deletion, and items are handled in the order
            // they were found.
            foreach (EvvovikItem reginfo in myEvvovikItemList)
            {
                if (reginfo.ItemType == "Regkey")
                {
                    // Reduces the key path to its last segment: for example
                    // SOFTWARE\...\Uninstall\{X}\ loses its trailing backslash and becomes {X}. A
                    // path without any backslash is kept whole, because LastIndexOf returns -1 and
                    // Substring then starts at 0.
                    mySubkeyname = reginfo.ItemName;

                    // remove endslash from subkey if needed
                    if (mySubkeyname[mySubkeyname.Length - 1] == '\\')
                        mySubkeyname = mySubkeyname.Remove(mySubkeyname.Length - 1);

                    // remove basename
                    mySubkeyname = mySubkeyname.Substring(mySubkeyname.LastIndexOf("\\") + 1);

                    // The ignore test looks for IgnoreUninstallCode anywhere in the full key path,
                    // upper-cased on both sides, so a match in any segment protects both the key
                    // and its package cache.
                    if (!String.IsNullOrEmpty(IgnoreUninstallCode) && reginfo.ItemName.ToUpper().Contains(IgnoreUninstallCode.ToUpper()))
                    {
                        WriteToLog("Skipping to delete regkey: HKLM\\" + reginfo.ItemName);
                    }
                    else
                    {
                        WriteToLog("Deleting BA regkey: HKLM\\" + reginfo.ItemName);
                        // The hive is taken from the item's ItemBase, the path from ItemName.
                        ret = ret + DeleteEvvovikRegkey(reginfo.ItemBase, reginfo.ItemName);

                        // Only a key whose last segment has product-code form gets its package
                        // cache removed, and that segment is checked against the ignore code once
                        // more first.
                        if (IsProductCode(mySubkeyname))
                        {
                            if (!String.IsNullOrEmpty(IgnoreUninstallCode) && mySubkeyname.ToUpper().Contains(IgnoreUninstallCode.ToUpper()))
                            {
                                WriteToLog("Skipping to delete package cache: HKLM\\" + reginfo.ItemName + " Value: " + reginfo.ItemValueName);
                            }
                            else
                            {
                                DeletePackageCache(mySubkeyname);
                            }
                        }
                    }
                }
                else if (reginfo.ItemType == "Regvalue" && IsProductCode(reginfo.ItemValueContent))
                {
                    // A value is handled only if it holds a product code. The ignore code is
                    // checked first against the key path holding the value, then against the
                    // product code in the value before its package cache is removed.
                    if (!String.IsNullOrEmpty(IgnoreUninstallCode) && reginfo.ItemName.ToUpper().Contains(IgnoreUninstallCode.ToUpper()))
                    {
                        WriteToLog("Skipping to delete regvalue: HKLM\\" + reginfo.ItemName + " Value: " + reginfo.ItemValueName);
                    }
                    else
                    {
                        // Both the value name and its expected content are passed; the product
                        // code in the content then names the package cache to remove.
                        ret = ret + DeleteEvvovikRegvalue(reginfo.ItemBase, reginfo.ItemName, reginfo.ItemValueName, reginfo.ItemValueContent);
                        if (!String.IsNullOrEmpty(IgnoreUninstallCode) && reginfo.ItemValueContent.ToUpper().Contains(IgnoreUninstallCode.ToUpper()))
                        {
                            WriteToLog("Skipping to delete package cache: HKLM\\" + reginfo.ItemName + " Value: " + reginfo.ItemValueName);
                        }
                        else
                        {
                            ret = ret + DeletePackageCache(reginfo.ItemValueContent);
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Reads BundleProviderKey from the HKLM Wow6432Node Uninstall key named productcode.
        /// providerkey is written as soon as the value exists, even when the result is false
        /// because the value is not in product-code form. A missing base key, key or value, or any
        /// exception, gives false.
        /// </summary>
        public bool FindEvvovikBundleProviderKey(string productcode, ref string providerkey)
        {
            RegistryKey myBaseKey;
            RegistryKey myRegkey;

            string regbase = "HKLM";
            string subkeyname = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" + productcode;
            string subkeyvalue = "BundleProviderKey";

            try
            {
                myBaseKey = GetBaseKey(regbase);
                // if baseregkey not found return false
                if (myBaseKey == null)
                    return false;

                // Opened read-only with ExecuteKey rights, which is enough to read its values.
                myRegkey = myBaseKey.OpenSubKey(subkeyname, RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);

                // The value is read twice: once to test for null and once to take its text.
                if (myRegkey != null && myRegkey.GetValue(subkeyvalue) != null)
                {
                    providerkey = myRegkey.GetValue(subkeyvalue).ToString();

                    return IsProductCode(providerkey);
                }
            }
            catch (Exception exp)
            {
                WriteToLog("Exception raised in FindBundleProvider while attempting to open regkey: " + regbase + "\\" + subkeyname);
                WriteToLog("Exception message: " + exp.Message);
            }
            return false;
        }

        /// <summary>
        /// Collects uninstall entries that refer to providerkey or bundleupgradecode, plus
        /// providerkey's dependency values under HKCR and HKLM\SOFTWARE\Classes, passing
        /// productcode first to each helper. If providerkey is not in product-code form, nothing is
        /// searched, the list stays as passed in, and 0 is returned.
        /// </summary>
        public int FindEvvovikBundleItems(string productcode, string providerkey, string bundleupgradecode, ref List<EvvovikItem> myEvvovikItemList)
        {
            int foundEvvovikItems = 0;

            if (IsProductCode(providerkey))
            {
                foundEvvovikItems = foundEvvovikItems + FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKLM", @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\", providerkey, ref myEvvovikItemList, false);
                foundEvvovikItems = foundEvvovikItems + FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKLM", @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\", bundleupgradecode, ref myEvvovikItemList, false);

                // find dependencies - always registred with providerkey
                foundEvvovikItems = foundEvvovikItems + FindEvvovikRegvalue(productcode, "HKCR", @"Installer\Dependencies\" + providerkey, "", ref myEvvovikItemList);
                foundEvvovikItems = foundEvvovikItems + FindEvvovikRegvalue(productcode, "HKLM", @"SOFTWARE\Classes\Installer\Dependencies\" + providerkey, "", ref myEvvovikItemList);
            }

            return foundEvvovikItems;
        }
        /// <summary>
        /// Scans the HKLM Uninstall key without the Wow6432Node segment. It returns the first
        /// product-code subkey that has a named value whose text starts with searchstring, ignoring
        /// case. For example, searchstring Acme matches a value ACME Tools 3. Subkeys follow
        /// GetSubKeyNames order and the first hit wins. No match, a missing key or an exception
        /// gives an empty string.
        /// </summary>
        public string FindUninstallProductCode(string searchstring)
        {
            string ret = string.Empty;
            // Placeholder arrays; GetSubKeyNames and GetValueNames replace them before use.
            string[] subkeynames = { "" };
            string[] valuenames = { "" };
            string valueContent = String.Empty;

            string regbase = "HKLM";
            string subkeyname = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

            try
            {
                RegistryKey myBaseKey = GetBaseKey(regbase);
                // if baseregkey not found return string.Empty
                if (myBaseKey == null)
                    return string.Empty;

                RegistryKey myRegkey = myBaseKey.OpenSubKey(subkeyname, RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);
                if (myRegkey != null)
                {
                    subkeynames = myRegkey.GetSubKeyNames();

                    foreach (string subkeyName in subkeynames)
                    {
                        if (IsProductCode(subkeyName) == true)
                        {
                            // The subkey is opened by joining the parent path, which already ends
                            // in a backslash, with the subkey name.
                            RegistryKey myAllUninstallKey = myBaseKey.OpenSubKey(subkeyname + subkeyName, RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);
                            if (myAllUninstallKey != null)
                            {
                                valuenames = myAllUninstallKey.GetValueNames();
                                foreach (string valuename in valuenames)
                                {
                                    // The unnamed default value comes back as an empty name and is
                                    // skipped.
                                    if (!String.IsNullOrEmpty(valuename))
                                    {
                                        // Reset per value, so a value that reads as null is
                                        // treated as empty and never matched against the previous
                                        // value's text.
                                        valueContent = string.Empty;
                                        if (myAllUninstallKey.GetValue(valuename) != null)
                                        {
                                            valueContent = myAllUninstallKey.GetValue(valuename).ToString();
                                        }

                                        if (!String.IsNullOrEmpty(valueContent) && valueContent.ToUpper().StartsWith(searchstring.ToUpper()) == true)
                                        {
                                            WriteToLog("FindUninstallProductCode: " + subkeyName + " for valuecontent: " + valueContent);
                                            return subkeyName;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                WriteToLog("Exception in FindUninstallProductCode");
                WriteToLog("Exception: " + exp.Message);
            }

            return ret;
        }

        /// <summary>
        /// Looks at every product-code subkey of regbase\subkeyname that carries a
        /// BundleProviderKey. For each, it collects the uninstall entries referring to that
        /// provider key and the provider's dependency values from HKCR and HKLM\SOFTWARE\Classes.
        /// The provider key is always read from the HKLM Wow6432Node Uninstall key, whatever
        /// regbase is. An empty subkeyname returns 0; an exception is logged and the count gathered
        /// so far is returned.
        /// </summary>
        public int FindEvvovikBundles(string productcode, string regbase, string subkeyname, ref List<EvvovikItem> myEvvovikItemList)
        {
            int ret = 0;

            string providerkey = string.Empty;

            if (String.IsNullOrEmpty(subkeyname))
                return 0;

            try
            {
                RegistryKey myBaseKey = GetBaseKey(regbase);
                if (myBaseKey == null)
                    return ret;

                RegistryKey myRegkey = myBaseKey.OpenSubKey(subkeyname, RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);
                if (myRegkey != null)
                {
                    string[] subKeyNames = { "" };
                    subKeyNames = myRegkey.GetSubKeyNames();
                    foreach (string subkeysubkeyname in subKeyNames)
                    {
                        // Cleared each pass, so a provider key read for an earlier subkey never
                        // carries into this one.
                        providerkey = string.Empty;

                        // The product-code test runs first, so BundleProviderKey is read only for
                        // subkeys named like product codes.
                        if (IsProductCode(subkeysubkeyname) && FindEvvovikBundleProviderKey(subkeysubkeyname, ref providerkey))
                        {
                            WriteToLog("Found dependent BA uninstall entry: " + subkeysubkeyname + " with providerkey: " + providerkey);

                            // Here the provider key is both the first argument and the content
                            // searched for.
                            ret = ret + FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(providerkey, "HKLM", @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\", providerkey, ref myEvvovikItemList, false);

                            // find dependencies - always registred with providerkey
                            ret = ret + FindEvvovikRegvalue(providerkey, "HKCR", @"Installer\Dependencies\" + providerkey, "", ref myEvvovikItemList);
                            ret = ret + FindEvvovikRegvalue(providerkey, "HKLM", @"SOFTWARE\Classes\Installer\Dependencies\" + providerkey, "", ref myEvvovikItemList);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                WriteToLog("Exception in FindEvvovikBundles");
                WriteToLog("Exception: " + exp.Message);
            }

            return ret;
        }

        /// <summary>
        /// Collects the bundle's uninstall entry and dependency values into a local list. It then
        /// adds the package caches of every product code they name except thisbauninstallcode, and
        /// finally appends all of it to addtoEvvovikItemList. Returns the total of found items,
        /// cache items included.
        /// </summary>
        public int FindEvvovikBAUninstallEntries(string providerkey, string thisbauninstallcode, ref List<EvvovikItem> addtoEvvovikItemList)
        {
            int ret = 0;

            // Product codes named by the found entries; the ArrayList may hold duplicates, which
            // are dropped before the cache search.
            ArrayList allmyProductCodes = new ArrayList();
            List<EvvovikItem> myEvvovikItemList = new List<EvvovikItem>();
            // Reports progress 0 as this search starts.
            DoProgress(0, "Find BA uninstall entries");

            // find uninstall correspondent
            ret = ret + FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(providerkey, "HKLM", @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\", providerkey, ref myEvvovikItemList, false);
            ret = ret + FindEvvovikRegvalue(providerkey, "HKCR", @"Installer\Dependencies\" + providerkey, "", ref myEvvovikItemList);
            ret = ret + FindEvvovikRegvalue(providerkey, "HKLM", @"SOFTWARE\Classes\Installer\Dependencies\" + providerkey, "", ref myEvvovikItemList);

            string subkeynameonly;

            // Product codes are only recorded in this loop. The cache search that extends
            // myEvvovikItemList runs afterwards, because adding to a List while a foreach walks it
            // throws InvalidOperationException.
            foreach (EvvovikItem myEvvovikItem in myEvvovikItemList)
            {
                if (myEvvovikItem.ItemType == "Regkey")
                {
                    // find other dependencies - except own uninstall code
                    subkeynameonly = myEvvovikItem.ItemName;

                    // remove endslash from subkey if needed
                    if (subkeynameonly[subkeynameonly.Length - 1] == '\\')
                        subkeynameonly = subkeynameonly.Remove(subkeynameonly.Length - 1);

                    // remove basename
                    subkeynameonly = subkeynameonly.Substring(subkeynameonly.LastIndexOf("\\") + 1);
                    // A key counts when its last segment is in product-code form and differs from
                    // thisbauninstallcode ignoring case, so the bundle's own uninstall code is not
                    // passed to FindPackageCache.
                    if (subkeynameonly.ToUpper() != thisbauninstallcode.ToUpper() && IsProductCode(subkeynameonly ) && subkeynameonly.ToUpper() != thisbauninstallcode.ToUpper())
                    {
                        allmyProductCodes.Add(subkeynameonly);
                    }
                }
                else if (myEvvovikItem.ItemType == "Regvalue" && IsProductCode(myEvvovikItem.ItemValueContent) && myEvvovikItem.ItemValueContent.ToUpper() != thisbauninstallcode.ToUpper())
                {
                    // Value items count when their content is a product code other than the
                    // bundle's own.
                    allmyProductCodes.Add(myEvvovikItem.ItemValueContent);
                }
            }

            try
            {
                // Distinct on the boxed strings uses string equality, which is case-sensitive:
                // {abc} and {ABC} would both stay and both be searched.
                IEnumerable<object> noDupes = allmyProductCodes.Cast<object>().Distinct();
                foreach (string s in noDupes)
                {
                    WriteToLog("Find package cache for: " + s);
                    // FindPackageCache appends its hits to the same local list, so they are merged
                    // into the caller's list below and their count is added to ret.
                    ret = ret + FindPackageCache(s, ref myEvvovikItemList);
                }
            }
            catch (Exception exp)
            {
                WriteToLog("Exception in FindEvvovikBAUninstallEntries noDupes");
                WriteToLog("Exception: " + exp.Message);
            }
            try
            {
                // The caller's list receives the local items in found order, cache items last; it
                // is only appended to here, never cleared.
                foreach (EvvovikItem myEvvovikItem in myEvvovikItemList)
                {
                    addtoEvvovikItemList.Add(myEvvovikItem);
                }
            }
            catch (Exception exp)
            {
                WriteToLog("Exception in FindEvvovikBAUninstallEntries mergelists");
                WriteToLog("Exception: " + exp.Message);
            }

            return ret;
        }

        /// <summary>
        /// Returns the first definition whose ApplicationPath equals applicationpath once both are
        /// upper-cased and passed through TrailingBackslash, so paths differing only in case still
        /// match. Definitions without an ApplicationPath are skipped; empty input or no match gives
        /// null.
        /// </summary>
        public EvvovikProductDefinition GetProductDefinitionFromApplicationPath(string applicationpath)
        {
            EvvovikProductDefinition ret;
            if (!string.IsNullOrEmpty(applicationpath))
            {
                foreach (EvvovikProductDefinition myEvvovikProduct in EvvovikProductDefinitions)
                {
                    if (!string.IsNullOrEmpty(myEvvovikProduct.ApplicationPath) && TrailingBackslash(myEvvovikProduct.ApplicationPath.ToUpper()) == TrailingBackslash(applicationpath.ToUpper()))
                    {
                        ret = myEvvovikProduct;
                        return ret;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Linear search for the first definition whose ProductCode equals productcode ignoring
        /// case; null when the code is empty or unknown. GetProductDefinitionApplicationPath,
        /// GetProductDefinitionValues and GetInstalledProductProperties call it.
        /// </summary>
        public EvvovikProductDefinition GetProductDefinition(string productcode)
        {
            EvvovikProductDefinition ret;
            if (!string.IsNullOrEmpty(productcode))
            {
                foreach (EvvovikProductDefinition myEvvovikProduct in EvvovikProductDefinitions)
                {
                    if (myEvvovikProduct.ProductCode.ToUpper() == productcode.ToUpper())
                    {
                        ret = myEvvovikProduct;
                        return ret;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// An unknown code gives an empty string rather than null.
        /// </summary>
        public string GetProductDefinitionApplicationPath(string myProductCode)
        {
            EvvovikProductDefinition myEvvovikProduct = GetProductDefinition(myProductCode);

            if (myEvvovikProduct == null)
                return string.Empty;

            return TrailingBackslash(myEvvovikProduct.ApplicationPath);
        }

        /// <summary>
        /// The result comes from the first definition in list order whose AppProductName equals
        /// productgroup ignoring case. No version comparison takes place and IsInstalled is not
        /// consulted. Its BaseFullVersion and BuildVersion are joined with a dot, so 4.2.1 and 17
        /// give 4.2.1.17. An empty group or no match gives null.
        /// </summary>
        public string GetLatestInstalledProductVersion(string productgroup)
        {
            // find the latest installed product version;
            string ret = null;

            if (!string.IsNullOrEmpty(productgroup))
            {
                foreach (EvvovikProductDefinition myEvvovikProduct in EvvovikProductDefinitions)
                {
                    if (myEvvovikProduct.AppProductName.ToUpper() == productgroup.ToUpper())
                    {
                        ret = myEvvovikProduct.BaseFullVersion + "." + myEvvovikProduct.BuildVersion;
                        return ret;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Copies a definition's fields into the ref parameters, but only the non-empty ones, so a
        /// caller's preset value survives wherever the definition leaves a field empty. Returns
        /// false, touching nothing, when no definition matches.
        /// </summary>
        public bool GetProductDefinitionValues(string myProductCode, ref string appProductName, ref string appName, ref string appBaseName, ref string appDirName, ref string appFullName, ref string baseVersion, ref string baseFullVersion, ref string buildVersion, ref string upgradeCode, ref string creationDate, ref string installRoot, ref string applicationPath)
        {
            EvvovikProductDefinition myEvvovikProduct = GetProductDefinition(myProductCode);

            if (myEvvovikProduct == null)
                return false;


            // get detailed data - however leaves empty unset

            if (!string.IsNullOrEmpty(myEvvovikProduct.AppProductName))
                appProductName = myEvvovikProduct.AppProductName;

            if (!string.IsNullOrEmpty(myEvvovikProduct.AppName))
                appName = myEvvovikProduct.AppName;

            if (!string.IsNullOrEmpty(myEvvovikProduct.AppBaseName))
                appBaseName = myEvvovikProduct.AppBaseName;

            if (!string.IsNullOrEmpty(myEvvovikProduct.AppDirName))
                appDirName = myEvvovikProduct.AppDirName;

            if (!string.IsNullOrEmpty(myEvvovikProduct.AppFullName))
                appFullName = myEvvovikProduct.AppFullName;

            if (!string.IsNullOrEmpty(myEvvovikProduct.BaseVersion))
                baseVersion = myEvvovikProduct.BaseVersion;

            if (!string.IsNullOrEmpty(myEvvovikProduct.BaseFullVersion))
                baseFullVersion = myEvvovikProduct.BaseFullVersion;

            if (!string.IsNullOrEmpty(myEvvovikProduct.BuildVersion))
                buildVersion = myEvvovikProduct.BuildVersion;

            if (!string.IsNullOrEmpty(myEvvovikProduct.UpgradeCode))
                upgradeCode = myEvvovikProduct.UpgradeCode;

            if (!string.IsNullOrEmpty(myEvvovikProduct.CreationDate))
                creationDate = myEvvovikProduct.CreationDate;

            if (!string.IsNullOrEmpty(myEvvovikProduct.InstallRoot))
                installRoot = myEvvovikProduct.InstallRoot;

            // if application new always keep installroot from official definition
            if (myEvvovikProduct.AppType != "App" && !string.IsNullOrEmpty(myEvvovikProduct.InstallRoot) && string.IsNullOrEmpty(myEvvovikProduct.ApplicationPath))
                myEvvovikProduct.ApplicationPath = myEvvovikProduct.InstallRoot;

            // ApplicationPath is read after the line above may have filled it from InstallRoot in
            // the shared definition, so that change also persists for later lookups.
            if (!string.IsNullOrEmpty(myEvvovikProduct.ApplicationPath))
                applicationPath = myEvvovikProduct.ApplicationPath;

            return true;
        }

        /// <summary>
        /// Checks the definition with the given product code. When it is installed, marks it
        /// IsInstalled and writes back what IsProductInstalled reports. Returns 1 for an installed
        /// match, otherwise 0.
        /// </summary>
        public int FindInstalledProduct(string productcode)
        {
            int ret = 0;

            string appProductName = String.Empty;
            string appBaseName = String.Empty;
            string installRoot = String.Empty;
            string applicationPath = String.Empty;
            string appDirName = String.Empty;
            string appFullName = String.Empty;
            string BaseFullVersion = String.Empty;
            string buildVersion = String.Empty;

            foreach (EvvovikProductDefinition myEvvovikProduct in EvvovikProductDefinitions)
            {
                // Name, base name, install root, application path and dir name start from the
                // definition and go in as current values. Full name and versions start empty, so
                // only values the check actually reports are written back.
                appProductName = myEvvovikProduct.AppProductName;
                appBaseName = myEvvovikProduct.AppBaseName;
                installRoot = myEvvovikProduct.InstallRoot;
                applicationPath = myEvvovikProduct.ApplicationPath;
                appDirName = myEvvovikProduct.AppDirName;
                appFullName = String.Empty;
                BaseFullVersion = String.Empty;
                buildVersion = String.Empty;

                // Only definitions with this product code, ignoring case, are checked.
                if (myEvvovikProduct.ProductCode.ToUpper() == productcode.ToUpper())
                {
                    WriteToLog("Checking product: " + myEvvovikProduct.AppProductName + " with ProductCode: " + myEvvovikProduct.ProductCode);

                    if (IsProductInstalled(myEvvovikProduct.ProductCode, ref appProductName, ref appBaseName, ref installRoot, ref applicationPath, ref appDirName, ref appFullName, ref BaseFullVersion, ref buildVersion))
                    {
                        WriteToLog("IsProductInstalled found code=" + myEvvovikProduct.ProductCode + " fullname=" + appFullName + " dirname=" + appDirName + " applicationpath=" + applicationPath);
                        ret++;
                        myEvvovikProduct.IsInstalled = true;

                        // A product name from the registry only fills a definition that has none;
                        // the fields below are overwritten whenever a non-empty value was
                        // reported.
                        if (!String.IsNullOrEmpty(appProductName) && String.IsNullOrEmpty(myEvvovikProduct.AppProductName))
                            myEvvovikProduct.AppProductName = appProductName;

                        if (!String.IsNullOrEmpty(appBaseName))
                            myEvvovikProduct.AppBaseName = appBaseName;

                        // InstallRoot is updated first, so the rule below can copy a freshly
                        // reported root into an empty ApplicationPath of a non-App definition;
                        // otherwise a reported applicationPath is taken.
                        if (!String.IsNullOrEmpty(installRoot))
                            myEvvovikProduct.InstallRoot = installRoot;

                        // if application new always keep installroot from official definition
                        if (myEvvovikProduct.AppType != "App" && !String.IsNullOrEmpty(myEvvovikProduct.InstallRoot) && String.IsNullOrEmpty(myEvvovikProduct.ApplicationPath))
                            myEvvovikProduct.ApplicationPath = myEvvovikProduct.InstallRoot;

                        else if (!String.IsNullOrEmpty(applicationPath))
                            myEvvovikProduct.ApplicationPath = applicationPath;
                        
                        
                        
                        if (!String.IsNullOrEmpty(appDirName))
                            myEvvovikProduct.AppDirName = appDirName;

                        if (!String.IsNullOrEmpty(appFullName))
                            myEvvovikProduct.AppFullName = appFullName;

                        if (!String.IsNullOrEmpty(BaseFullVersion))
                            myEvvovikProduct.BaseFullVersion = BaseFullVersion;

                        if (!String.IsNullOrEmpty(buildVersion))
                            myEvvovikProduct.BuildVersion = buildVersion;

                        // Stops at the first installed match; a matching definition that is not
                        // installed lets the loop go on to any later one with the same code.
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Checks every definition that passes the filters, marks installed ones and writes
        /// reported values back, then returns how many were found installed. An empty apptype or
        /// productgroup turns that filter off.
        /// </summary>
        public int FindInstalledProducts(string productgroup, string apptype)
        {
            int ret = 0;

            bool skip = false;

            string appProductName;
            string appBaseName;
            string installRoot;
            string applicationPath;
            string appDirName;
            string appFullName;
            string BaseFullVersion;
            string buildVersion;

            foreach (EvvovikProductDefinition myEvvovikProduct in EvvovikProductDefinitions)
            {
                appProductName = string.Empty;
                appBaseName = string.Empty;
                installRoot = string.Empty;
                applicationPath = string.Empty;
                appDirName = string.Empty;
                appFullName = string.Empty;
                BaseFullVersion = string.Empty;
                buildVersion = string.Empty;


                // Reset per definition. The group test below skips any definition whose
                // AppProductName does not contain productgroup ignoring case. A non-App is skipped
                // directly; for an App the exact-name test is true too, since a name equal to the
                // group would contain it.
                skip = false;
                // handle apptype
                if (!String.IsNullOrEmpty(apptype) && apptype != myEvvovikProduct.AppType)
                {
                    // apptype is compared exactly, case included.
                    skip = true;
                }

                // handle productgroup
                else if (!String.IsNullOrEmpty(productgroup) && myEvvovikProduct.AppProductName.ToUpper().Contains(productgroup.ToUpper()) == false)
                {
                    // could be an App then skip
                    if (myEvvovikProduct.AppType != "App")
                        skip = true;

                    // check app exactly
                    if (myEvvovikProduct.AppType == "App" && myEvvovikProduct.AppProductName.ToUpper() != productgroup.ToUpper())
                        skip = true;
                }

                // handle if appfilter specified (avoid to check all apps)
                if (skip == false)
                {
                    // A non-empty _selectedProductCodes narrows the check to definitions whose
                    // product code is listed, ignoring case; an empty list adds no restriction.
                    if (_selectedProductCodes.Count > 0)
                    {
                        skip = true;
                        // check against selected products to always set installroot and applicationpath
                        foreach (string SelectedProductCode in _selectedProductCodes)
                        {
                            if (myEvvovikProduct.ProductCode.ToUpper() == SelectedProductCode.ToUpper())
                            {
                                skip = false;
                                break;
                            }
                        }
                    }
                    if (skip == false)
                    {
                        WriteToLog("Checking product: " + myEvvovikProduct.AppProductName + " with ProductCode: " + myEvvovikProduct.ProductCode);

                        // The ref locals were emptied at the top of the loop, so only values this
                        // check reports are copied into the definition.
                        if (IsProductInstalled(myEvvovikProduct.ProductCode, ref appProductName, ref appBaseName, ref installRoot, ref applicationPath, ref appDirName, ref appFullName, ref BaseFullVersion, ref buildVersion))
                        {
                            WriteToLogAlways("IsProductInstalled found code=" + myEvvovikProduct.ProductCode + " fullname=" + appFullName + " dirname=" + appDirName + " applicationpath=" + applicationPath);
                            ret++;
                            myEvvovikProduct.IsInstalled = true;

                            if (!String.IsNullOrEmpty(appProductName) && String.IsNullOrEmpty(myEvvovikProduct.AppProductName))
                                myEvvovikProduct.AppProductName = appProductName;

                            if (!String.IsNullOrEmpty(appBaseName))
                                myEvvovikProduct.AppBaseName = appBaseName;

                            // Same write-back order as in FindInstalledProduct: InstallRoot before
                            // the ApplicationPath rule.
                            if (!String.IsNullOrEmpty(installRoot))
                                myEvvovikProduct.InstallRoot = installRoot;

                            // if application new always keep installroot from official definition
                            if (myEvvovikProduct.AppType != "App" && !String.IsNullOrEmpty(myEvvovikProduct.InstallRoot) && String.IsNullOrEmpty(myEvvovikProduct.ApplicationPath))
                                myEvvovikProduct.ApplicationPath = myEvvovikProduct.InstallRoot;

                            else if (!String.IsNullOrEmpty(applicationPath))
                                myEvvovikProduct.ApplicationPath = applicationPath;


                            if (!String.IsNullOrEmpty(appDirName))
                                myEvvovikProduct.AppDirName = appDirName;

                            if (!String.IsNullOrEmpty(appFullName))
                                myEvvovikProduct.AppFullName = appFullName;

                            if (!String.IsNullOrEmpty(BaseFullVersion))
                                myEvvovikProduct.BaseFullVersion = BaseFullVersion;

                            if (!String.IsNullOrEmpty(buildVersion))
                                myEvvovikProduct.BuildVersion = buildVersion;
                        }
                    }
                    else
                    {
                        // Only definitions rejected by the selection list reach this log line;
                        // those rejected by type or group are passed over silently.
                        WriteToLog("Skipping product: " + myEvvovikProduct.AppProductName + " with ProductCode: " + myEvvovikProduct.ProductCode);
                    }
                }
            }

            // Counts only this call's finds; IsInstalled flags set earlier are not cleared on
            // definitions found not installed now.
            return ret;
        }

        // collects installed previous productcodes and returns the first defined policy
        public string FindInstalledPreviousProducts(string productcode, ref ArrayList previousProductsList)
        {
            string myAppProductName = string.Empty;
            string myAppBaseName = string.Empty;
            string myInstallRoot = string.Empty;
            string myApplicationPath = string.Empty;
            string myAppDirName = string.Empty;
            string myAppFullName = string.Empty;
            string myBaseFullVersion = string.Empty;
            string myBuildVersion = string.Empty;
            string prevPolicy = string.Empty;

            // Every definition with a matching code is walked. previousProductsList is appended to
            // without being cleared, so codes already in it stay and the same code can be added
            // again.
            foreach (EvvovikProductDefinition myEvvovikProduct in EvvovikProductDefinitions)
            {
                if (myEvvovikProduct.ProductCode.ToUpper() == productcode.ToUpper())
                {
                    foreach (EvvovikProductUpdateDefinition myEvvovikProductUpdate in myEvvovikProduct.EvvovikProductUpdateDefinitions)
                    {
                        // Cleared before every check, so nothing reported for the previous update
                        // definition leaks into this one.
                        myAppProductName = string.Empty;
                        myAppBaseName = string.Empty;
                        myInstallRoot = string.Empty;
                        myApplicationPath = string.Empty;
                        myAppDirName = string.Empty;
                        myAppFullName = string.Empty;
                        myBaseFullVersion = string.Empty;
                        myBuildVersion = string.Empty;

                        if (IsProductInstalled(myEvvovikProductUpdate.ProductCode, ref myAppProductName, ref myAppBaseName, ref myInstallRoot, ref myApplicationPath, ref myAppDirName, ref myAppFullName, ref myBaseFullVersion, ref myBuildVersion) == true)
                        {
                            WriteToLog("IsProductInstalled found code=" + myEvvovikProductUpdate.ProductCode + " fullname=" + myAppFullName + " dirname=" + myAppDirName + " applicationpath=" + myApplicationPath);
                            // prevPolicy takes the Policy of the first installed update whose
                            // Policy is non-empty; an empty one leaves the test true for the next.
                            if (String.IsNullOrEmpty(prevPolicy) == true)
                                prevPolicy = myEvvovikProductUpdate.Policy;

                            previousProductsList.Add(myEvvovikProductUpdate.ProductCode);
                        }
                    }
                }
            }

            // Empty when no previous product is installed or none of the installed ones defines a
            // policy.
            return prevPolicy;
        }

        /// <summary>
        /// Reads the installed product's details straight into the caller's ref parameters, so they
        /// are filled even when false is returned because no definition has this code. When a
        /// definition matches, its InstallRoot and ApplicationPath are overwritten even with empty
        /// values. Full name and versions change only when non-empty.
        /// </summary>
        public bool FindInstallRoot(string myproductcode, ref string prevAppFullName, ref string prevBaseFullVersion, ref string prevBuildVersion, ref string prevInstallRoot, ref string prevApplicationPath, ref string prevAppBaseName)
        {
            string myQueryProductCode = string.Empty;
            string myAppDirName = string.Empty;

            // The second slot receives the app product name into a local that is then dropped, as
            // is the dir name.
            if (IsProductInstalled(myproductcode, ref myQueryProductCode, ref prevAppBaseName, ref prevInstallRoot, ref prevApplicationPath, ref myAppDirName, ref prevAppFullName, ref prevBaseFullVersion, ref prevBuildVersion) == true)
            {
                foreach (EvvovikProductDefinition myEvvovikProduct in EvvovikProductDefinitions)
                {
                    if (myEvvovikProduct.ProductCode.ToUpper() == myproductcode.ToUpper())
                    {
                        myEvvovikProduct.InstallRoot = prevInstallRoot;
                        myEvvovikProduct.ApplicationPath = prevApplicationPath;

                        // set installed version regardsless of installing version
                        if (!String.IsNullOrEmpty(prevAppFullName))
                            myEvvovikProduct.AppFullName = prevAppFullName;

                        if (!String.IsNullOrEmpty(prevBaseFullVersion))
                            myEvvovikProduct.BaseFullVersion = prevBaseFullVersion;

                        if (!String.IsNullOrEmpty(prevBuildVersion))
                            myEvvovikProduct.BuildVersion = prevBuildVersion;

                        return true;
                    }
                }
            }

            return false;
        }

        public bool IsHigherOrEqualProductVersionInstalled(string productcode, string productversiontoinstall)
        {
            bool ret = false;

            string myApplicationPath = string.Empty;
            string myProductMajorMinorBuildversionVersion = string.Empty;
            string myProductRevisionVersion = string.Empty;

            // bail out if no version to install given
            if (String.IsNullOrEmpty(productversiontoinstall))
                return false;

            try
            {
                if (IsProductInstalled(productcode, ref myProductMajorMinorBuildversionVersion, ref myProductRevisionVersion, ref myApplicationPath) == true)
                {
                    System.Version version1 = new System.Version(myProductMajorMinorBuildversionVersion + "." + myProductRevisionVersion);
                    System.Version version2 = new System.Version(productversiontoinstall);

                    // CompareTo = Less than zero
                    // This instance precedes version. 
                    // Zero: This instance has the same position in the sort order as version.
                    // Greater than zero: This instance follows version, or version is null.
                    int compareValue = version1.CompareTo(version2);
                    if (compareValue >= 0)
                        ret = true;
                }
            }
            catch (Exception exp)
            {
                WriteToLog("Exception in IsHigherOrEqualProductVersionInstalled");
                WriteToLog("Exception: " + exp.Message);
            }

            return ret;
        }

        /// <summary>
        /// True when productversiontoinstall is equal to or newer than prevVersion; either string
        /// empty or unparsable gives false.
        /// </summary>
        public bool VersionIsHigherOrEqual(string prevVersion, string productversiontoinstall)
        {
            bool ret = false;

            try
            {

                if (!String.IsNullOrEmpty(prevVersion) && !String.IsNullOrEmpty(productversiontoinstall))
                {
                    System.Version version1 = new System.Version(prevVersion);
                    System.Version version2 = new System.Version(productversiontoinstall);

                    // CompareTo = Less than zero
                    // This instance precedes version. 
                    // Zero: This instance has the same position in the sort order as version.
                    // Greater than zero: This instance follows version, or version is null.
                    int compareValue = version2.CompareTo(version1);
                    // System.Version ranks a missing component lower: to-install 1.2 against
                    // prevVersion 1.2.0 compares less, so the result is false. To-install 1.10
                    // against 1.2 is true, since components compare as numbers.
                    if (compareValue >= 0)
                        ret = true;
                }
            }
            catch (Exception exp)
            {
                WriteToLog("Exception in VersionIsHigherOrEqual");
                WriteToLog("Exception: " + exp.Message);
            }

            return ret;
        }

        /// <summary>
        /// Fills the name, release type, versions and the expected path of the product's SW
        /// executable, and returns true only if that file exists. The path is the ApplicationPath
        /// passed through TrailingBackslash, then the product name, then SW.exe.
        /// </summary>
        public bool GetInstalledProductProperties(string myproductcode, 
                                    ref string prevAppProductName,
                                    ref string prevBaseFullVersion,
                                    ref string prevBuildVersion,
                                    ref string prevApplicationExeSWPath,
                                    ref string prevReleaseType)
        {
            string prevAppDirName = string.Empty;
            string prevInstallRoot = string.Empty;
            string prevApplicationPath = string.Empty;
            string prevAppFullName = string.Empty;
            string prevMyAppBaseName = string.Empty;

            EvvovikProductDefinition myEvvovikProduct;

            // check if we have defintion file - get installroot
            myEvvovikProduct = GetProductDefinition(myproductcode);
            // When a definition exists its data is used even if the file is missing; false is then
            // returned without trying the registry, and the ref outputs keep the definition's
            // values.
            if (myEvvovikProduct != null)
            {
                prevAppProductName = myEvvovikProduct.AppProductName;
                prevReleaseType = myEvvovikProduct.ReleaseType;
                prevBaseFullVersion = myEvvovikProduct.BaseFullVersion;
                prevBuildVersion = myEvvovikProduct.BuildVersion;

                prevMyAppBaseName = myEvvovikProduct.AppBaseName;
                prevApplicationExeSWPath = TrailingBackslash(myEvvovikProduct.ApplicationPath) + prevAppProductName + "SW.exe";

                // get install path from applicationpath cause installpath could include app
                if (MyFileExists(prevApplicationExeSWPath))
                    return true;
            }
            // backup to get installed product data
            else if (IsProductInstalled(myproductcode, ref prevAppProductName, ref prevMyAppBaseName, ref prevInstallRoot, ref prevApplicationPath, ref prevAppDirName, ref prevAppFullName, ref prevBaseFullVersion, ref prevBuildVersion, ref prevReleaseType))
            {
                // get ApplicationExeSW from applicationpath
                prevApplicationExeSWPath = TrailingBackslash(prevApplicationPath) + prevAppProductName + "SW.exe";
                // The registry route builds the same path from the reported application path and
                // product name.
                if (MyFileExists(prevApplicationExeSWPath))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Yes/no form; every reported detail is discarded.
        /// </summary>
        public bool IsProductInstalled(string myproductcode)
        {
            string prevAppProductName = string.Empty;
            string prevAppBaseName = string.Empty;
            string prevInstallRoot = string.Empty;
            string prevApplicationPath = string.Empty;
            string prevAppDirName = string.Empty;
            string prevAppFullName = string.Empty;
            string prevBaseFullVersion = string.Empty;
            string prevBuildVersion = string.Empty;

            return IsProductInstalled(myproductcode, ref prevAppProductName,
                                       ref prevAppBaseName, ref prevInstallRoot,
                                       ref prevApplicationPath, ref prevAppDirName,
                                       ref prevAppFullName, ref prevBaseFullVersion, ref prevBuildVersion);
        }

        /// <summary>
        /// Exposes only base version, build version and application path, which
        /// IsHigherOrEqualProductVersionInstalled uses.
        /// </summary>
        public bool IsProductInstalled(string myproductcode,
            ref string prevBaseFullVersion,
            ref string prevBuildVersion,
            ref string prevApplicationPath)
        {
            string prevAppProductName = string.Empty;
            string prevAppBaseName = string.Empty;
            string prevInstallRoot = string.Empty;
            string prevAppDirName = string.Empty;
            string prevAppFullName = string.Empty;

            return IsProductInstalled(myproductcode, ref prevAppProductName,
                                       ref prevAppBaseName, ref prevInstallRoot,
                                       ref prevApplicationPath, ref prevAppDirName,
                                       ref prevAppFullName, ref prevBaseFullVersion,
                                       ref prevBuildVersion);
        }

        /// <summary>
        /// Nine-output form; the release type reported by the fuller overload is dropped.
        /// </summary>
        public bool IsProductInstalled(string myproductcode,
                                        ref string prevAppProductName,
                                        ref string prevAppBaseName,
        ref string prevInstallRoot,
        ref string prevApplicationPath,
                                        ref string prevAppDirName,
                                        ref string prevAppFullName,
                                        ref string prevBaseFullVersion,
                                        ref string prevBuildVersion)
        {
            string prevReleaseType = string.Empty;

            return IsProductInstalled(myproductcode, ref prevAppProductName, 
                ref prevAppBaseName, ref prevInstallRoot, 
                ref prevApplicationPath, ref prevAppDirName, 
                ref prevAppFullName, ref prevBaseFullVersion, 
                ref prevBuildVersion, ref prevReleaseType);
        }
    }
}
