/*
 * Searches the Windows registry and several shortcut folders for entries that match the names in
 * ProductNames and AppProductNames, and deletes registry keys and values on request. The registry
 * searches all follow one path. GetBaseKey maps a hive abbreviation to a 64-bit root, a key is
 * opened read-only, and its children or values are matched by case-insensitive substring. Each hit
 * goes to AddEvvovikItem, usually followed by FindEvvovikFileOrFolder on the matched name or
 * content. The searches append to the caller's myEvvovikItemList and return a count built from
 * those calls, so several searches can fill one list in turn. Registry exceptions inside the
 * searches and deletes are caught and sent to WriteToLog, and both delete methods first skip any
 * target that mentions IgnoreUninstallCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Configuration.Install;
using System.ServiceProcess;
using SharpCompress.Archives;
using SharpCompress.Common;

namespace BrideNo
{
    public partial class EvvovikProductManager
    {
        #region Regkey Functions

        /// <summary>
        /// Method to find Evvovik regkeys using searchname
        /// </summary>
        public int FindEvvovikRegkeyNames(string productcode, string regbase, string subkeyname, string searchname, ref List<EvvovikItem> myEvvovikItemList)
        {
            // The count adds up the AddEvvovikItem and file-search results for direct children of
            // subkeyname only.
            int ret = 0;
            // keys starts as a one-element placeholder and is only read after GetSubKeyNames
            // replaces it, so a missing parent key never reaches the loop.
            string[] keys = new string[] { "" };
            // An empty or null subkeyname returns 0 at once, so the hive root itself is never
            // enumerated.
            if (string.IsNullOrEmpty(subkeyname))
            {
                return 0;
            }
            try
            {
                // Child paths below are built by plain concatenation, so this relies on the value
                // returned by TrailingBackslash separating parent and child. The new value also
                // appears in the log message if anything throws.
                subkeyname = TrailingBackslash(subkeyname);
                // An unrecognised hive name gives null here, and the method reports 0 matches
                // instead of throwing.
                Microsoft.Win32.RegistryKey basekey = GetBaseKey(regbase);
                if (basekey == null)
                {
                    return 0;
                }
                // Opened read-only with ExecuteKey rights. A missing key yields null and the
                // method returns 0 without writing to the log.
                Microsoft.Win32.RegistryKey mykey = basekey.OpenSubKey(subkeyname,
                    Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);
                Microsoft.Win32.RegistryKey subkey = null; ;
                if (mykey != null)
                {
                    keys = mykey.GetSubKeyNames();
                    foreach (string sub in keys)
                    {
                        // Each child is opened again by its full path, and a child that cannot be
                        // opened is skipped. Only children whose name contains searchname,
                        // ignoring case, are recorded. Example: searchname "foo" matches children
                        // "FooTools" and "MyFOO" but not "Fo".
                        subkey = basekey.OpenSubKey(subkeyname + sub, Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);
                        // A null searchname throws on the first child. The catch logs it and
                        // whatever ret held at that point, here 0, is returned.
                        if ((subkey != null) && ((sub.ToUpper().Contains(searchname.ToUpper()))))
                        {
                            // The key is recorded with empty value name and content. Then only the
                            // bare child name, not the full path, is passed to
                            // FindEvvovikFileOrFolder.
                            ret += AddEvvovikItem(productcode, "Regkey", subkeyname + sub, regbase, string.Empty, string.Empty, ref myEvvovikItemList);
                            ret += FindEvvovikFileOrFolder(productcode, sub, ref myEvvovikItemList);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure, such as access being denied on one child, ends the loop. ret still
                // holds the counts from the children handled before it.
                WriteToLog("Exception raised while attempting to open regkey: " + regbase + "\\" + subkeyname);
                WriteToLog("Exception message: " + ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Method to Find Evvovik RegValue
        /// </summary>
        // Return 1 if ValueName is found, 0 if not
        public int FindEvvovikRegvalue(string productcode, string regbase, string subkeyname, string valuename, ref List<EvvovikItem> myEvvovikItemList)
        {
            // Looks up one named value in the key itself without enumerating children. ret is
            // exactly what the single AddEvvovikItem call returns, or 0.
            int ret = 0;
            Microsoft.Win32.RegistryKey basekey = null;
            Microsoft.Win32.RegistryKey subkey = null;
            string valuecontent = string.Empty;
            if (string.IsNullOrEmpty(subkeyname))
            {
                return 0;
            }
            try
            {
                basekey = GetBaseKey(regbase);
                if (basekey == null)
                {
                    return ret;
                }
                // subkeyname is used as given, with no TrailingBackslash step, because no child
                // path is built from it.
                subkey = basekey.OpenSubKey(subkeyname, Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);
                // RegistryKey.GetValue reads the key's unnamed default value when the name is null
                // or empty, so such a call can still record an item.
                if ((subkey != null) && (subkey.GetValue(valuename) != null))
                {
                    // The content is stored as the ToString of whatever object the registry
                    // returned, so a DWORD of 256 is recorded as "256".
                    valuecontent = subkey.GetValue(valuename).ToString();
                    ret += AddEvvovikItem(productcode, "Regvalue", subkeyname, regbase, valuename, valuecontent, ref myEvvovikItemList);
                }
            }
            catch (Exception ex)
            {
                WriteToLog("Exception raised while attempting to open regkey: " + regbase + "\\" + subkeyname);
                WriteToLog("Exception message: " + ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Method to find and add Evvovik Subkey Values and add subkey
        /// </summary>
        private int FindEvvovikSubkeyValuesAndAddSubkey(string productcode, string regbase, string subkeyname, string valuename, ref List<EvvovikItem> myEvvovikItemList)
        {
            // Unlike FindEvvovikSubkeyValues, this also records the containing key as a Regkey.
            return FindEvvovikSubkeyValuesEx(productcode, regbase, subkeyname, valuename, ref myEvvovikItemList, true);
        }

        /// <summary>
        /// Method to find Evvovik Subkey Values
        /// </summary>
        private int FindEvvovikSubkeyValues(string productcode, string regbase, string subkeyname, string valuename, ref List<EvvovikItem> myEvvovikItemList)
        {
            // Same scan without the per-match Regkey record, so the count includes only value
            // items and file-search results.
            return FindEvvovikSubkeyValuesEx(productcode, regbase, subkeyname, valuename, ref myEvvovikItemList, false);
        }

        /// <summary>
        /// Method to find and add Evvovik SubkeyValues
        /// </summary>
        private int FindEvvovikSubkeyValuesEx(string productcode, string regbase, string subkeyname, string valuename, ref List<EvvovikItem> myEvvovikItemList, bool addregkey)
        {
            // Scans the value names of subkeyname itself, not of its children. Any value whose
            // name contains valuename, ignoring case, is a hit.
            int ret = 0;
            string[] regvalues = new string[] { "" };
            string valuecontent = string.Empty;
            if (string.IsNullOrEmpty(subkeyname))
            {
                return 0;
            }

            try
            {
                subkeyname = TrailingBackslash(subkeyname);
                Microsoft.Win32.RegistryKey basekey = GetBaseKey(regbase);
                if (basekey == null)
                {
                    return ret;
                }
                // The variable named keys holds the single opened key. If that key is missing, ret
                // stays 0.
                Microsoft.Win32.RegistryKey keys = basekey.OpenSubKey(subkeyname,
                    Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);
                if (keys != null)
                {
                    regvalues = keys.GetValueNames();
                    foreach (string regvaluename in regvalues)
                    {
                        // The unnamed default value is never matched because its name is empty. An
                        // empty valuename matches every named value, since any string contains the
                        // empty string. Example: valuename "path" matches "InstallPath" and
                        // "PATHEXT" but not "Dir".
                        if (!string.IsNullOrEmpty(regvaluename) && (regvaluename.ToUpper().Contains(valuename.ToUpper())))
                        {
                            valuecontent = string.Empty;
                            // A name taken from GetValueNames can still read back as null, for
                            // example if the value vanished in between. Empty content is then
                            // recorded.
                            if (keys.GetValue(regvaluename) != null)
                            {
                                valuecontent = keys.GetValue(regvaluename).ToString();
                            }
                            // One hit can add up to four results: the value, the key when
                            // addregkey is set, and two file searches. Example: value "InstallDir"
                            // holding "C:\X" leads to FindEvvovikFileOrFolder calls with
                            // "InstallDir" and with "C:\X".
                            ret += AddEvvovikItem(productcode, "Regvalue", subkeyname, regbase, regvaluename, valuecontent, ref myEvvovikItemList);
                            // With addregkey set, the containing key is passed to AddEvvovikItem
                            // again for every matching value.
                            if (addregkey)
                            {
                                ret += AddEvvovikItem(productcode, "Regkey", subkeyname, regbase, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                            }
                            ret += FindEvvovikFileOrFolder(productcode, regvaluename, ref myEvvovikItemList);
                            ret += FindEvvovikFileOrFolder(productcode, valuecontent, ref myEvvovikItemList);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                WriteToLog("Exception raised while attempting to open regkey: " + regbase + "\\" + subkeyname);
                WriteToLog("Exception message: " + ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Method to find Evvovik Valuecontent in Subkey Values and add regkey
        /// </summary>
        private int FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(string productcode, string regbase, string subkeyname, string valuecontent, ref List<EvvovikItem> myEvvovikItemList)
        {
            // All three switches are on. Grandchildren are searched, each child key holding a
            // match is recorded, and subkeyname itself is recorded when anything was counted.
            return FindEvvovikValuecontentInSubkeyValuesEx(productcode, regbase, subkeyname, valuecontent, ref myEvvovikItemList, true, true, true);
        }

        /// <summary>
        /// Method to find Evvovik Valuecontent in Subkey Values and add subkey
        /// </summary>
        private int FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(string productcode, string regbase, string subkeyname, string valuecontent, ref List<EvvovikItem> myEvvovikItemList)
        {
            // Child keys holding a match are recorded. Grandchildren are not searched, and
            // subkeyname itself is not recorded.
            return FindEvvovikValuecontentInSubkeyValuesEx(productcode, regbase, subkeyname, valuecontent, ref myEvvovikItemList, false, true, false);
        }

        /// <summary>
        /// Method to find Evvovik Valuecontent in Subkey Values and add subkey, with recursive setting
        /// </summary>
        private int FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(string productcode, string regbase, string subkeyname, string valuecontent, ref List<EvvovikItem> myEvvovikItemList, bool recursive)
        {
            // Behaves like the five-argument overload, but the caller decides whether
            // grandchildren are searched.
            return FindEvvovikValuecontentInSubkeyValuesEx(productcode, regbase, subkeyname, valuecontent, ref myEvvovikItemList, recursive, true, false);
        }

        /// <summary>
        /// Method to find Evvovik Valuecontent in Subkey Values
        /// </summary>
        private int FindEvvovikValuecontentInSubkeyValues(string productcode, string regbase, string subkeyname, string valuecontent, ref List<EvvovikItem> myEvvovikItemList)
        {
            // Only matching values are recorded, no Regkey items are added, and only the direct
            // children of subkeyname are scanned.
            return FindEvvovikValuecontentInSubkeyValuesEx(productcode, regbase, subkeyname, valuecontent, ref myEvvovikItemList, false, false, false);
        }

        /// <summary>
        /// Method to find Evvovik Valuecontent in Subkey Values, with recursive setting
        /// </summary>
        private int FindEvvovikValuecontentInSubkeyValues(string productcode, string regbase, string subkeyname, string valuecontent, ref List<EvvovikItem> myEvvovikItemList, bool recursive)
        {
            // Values only, with the caller choosing recursion. With recursion on, items found one
            // level down are added to the list, but because addsubkey is off they are not counted
            // in the returned number.
            return FindEvvovikValuecontentInSubkeyValuesEx(productcode, regbase, subkeyname, valuecontent, ref myEvvovikItemList, recursive, false, false);
        }

        /// <summary>
        /// Method to find Evvovik Valuecontent in Subkey Values, with recursive and additional parameters
        /// </summary>
        private int FindEvvovikValuecontentInSubkeyValuesEx(string productcode, string regbase, string subkeyname, string searchcontent, ref List<EvvovikItem> myEvvovikItemList, bool recursive, bool addsubkey, bool addregkey)
        {
            // Scans the values of every direct child of subkeyname, not of subkeyname itself. Each
            // value is tested twice with a case-insensitive substring match: once on its name,
            // then separately on its string content.
            bool ismultistring = false;
            int ret = 0;
            string[] getsubkeynames = new string[] { "" };
            string[] regsubkeys = new string[] { "" };
            string[] regvalues = new string[] { "" };
            string valuecontent = string.Empty;
            // orgsubkeyname keeps the caller's spelling, so the final parent Regkey record uses
            // the path exactly as passed in, before TrailingBackslash.
            string orgsubkeyname = subkeyname;
            // Unlike the simpler scans, an empty searchcontent also returns 0, so this method
            // cannot match every value.
            if (string.IsNullOrEmpty(subkeyname) || string.IsNullOrEmpty(searchcontent))
            {
                return 0;
            }
            try
            {
                subkeyname = TrailingBackslash(subkeyname);
                Microsoft.Win32.RegistryKey basekey = GetBaseKey(regbase);
                if (basekey == null)
                {
                    return ret;
                }
                Microsoft.Win32.RegistryKey getsubkey = basekey.OpenSubKey(subkeyname,
                    Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);
                Microsoft.Win32.RegistryKey mykey = null;
                Microsoft.Win32.RegistryKey tempkey = null;
                if (getsubkey != null)
                {
                    getsubkeynames = getsubkey.GetSubKeyNames();
                    foreach (string subkeyname2 in getsubkeynames)
                    {

                        // open first level of subkeys
                        mykey = basekey.OpenSubKey(subkeyname + subkeyname2,
                            Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);
                        if (mykey != null)
                        {
                            regvalues = mykey.GetValueNames();
                            foreach (string regvaluename in regvalues)
                            {
                                // Name check before Value check
                                if (!string.IsNullOrEmpty(regvaluename) && (regvaluename.ToUpper().Contains(searchcontent.ToUpper())))
                                {
                                    // A name hit records the value and, with addsubkey, its child
                                    // key. The file search then runs on the content only, not on
                                    // the name.
                                    valuecontent = string.Empty;
                                    if (mykey.GetValue(regvaluename) != null)
                                    {
                                        valuecontent = mykey.GetValue(regvaluename).ToString();
                                    }
                                    ret += AddEvvovikItem(productcode, "Regvalue", subkeyname + subkeyname2, regbase, regvaluename, valuecontent, ref myEvvovikItemList);
                                    if (addsubkey)
                                    {
                                        ret += AddEvvovikItem(productcode, "Regkey", subkeyname + subkeyname2, regbase, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                                    }
                                    ret += FindEvvovikFileOrFolder(productcode, valuecontent, ref myEvvovikItemList);
                                }
                                // Value check after Name check
                                valuecontent = string.Empty;
                                // The content test below runs even after a name hit. A value whose
                                // name and content both contain searchcontent is therefore passed
                                // to AddEvvovikItem twice.
                                ismultistring = false;

                                // Only String and MultiString values take part in the content
                                // test. ExpandString, DWORD, binary and other kinds get empty
                                // content and are skipped.
                                Microsoft.Win32.RegistryValueKind mykind = mykey.GetValueKind(regvaluename);
                                switch (mykind)
                                {
                                    case Microsoft.Win32.RegistryValueKind.String:
                                        if (mykey.GetValue(regvaluename) != null)
                                        {
                                            valuecontent = mykey.GetValue(regvaluename).ToString();
                                        }
                                        break;
                                    case Microsoft.Win32.RegistryValueKind.MultiString:
                                        // Only the first line of a multi-string is tested and
                                        // recorded, and later lines are not examined. An empty
                                        // array leaves the content empty, so no hit.
                                        string[] multiStringValue = (string[])mykey.GetValue(regvaluename);
                                        if (multiStringValue.Length > 0)
                                        {
                                            valuecontent = multiStringValue[0];
                                            ismultistring = true;
                                        }
                                        break;
                                    default:
                                        valuecontent = string.Empty;
                                        break;
                                }
                                if (!string.IsNullOrEmpty(valuecontent))
                                {
                                    // The second test uses a copy with every question mark turned
                                    // into a colon. Example: stored "C?\PROGRAMS\X" and
                                    // searchcontent "c:\programs" match only through this second
                                    // test.
                                    if ((valuecontent.ToUpper().Contains(searchcontent.ToUpper())) || (valuecontent.ToUpper().Replace("?", ":").Contains(searchcontent.ToUpper())))
                                    {
                                        if (ismultistring)
                                        {
                                            // Only multi-string content hits are logged here,
                                            // showing the first-line content that was recorded.
                                            WriteToLog("Adding multistring value: " + regvaluename + " content: " + valuecontent);
                                        }
                                        ret += AddEvvovikItem(productcode, "Regvalue", subkeyname + subkeyname2, regbase, regvaluename, valuecontent, ref myEvvovikItemList);
                                        if (addsubkey)
                                        {
                                            ret += AddEvvovikItem(productcode, "Regkey", subkeyname + subkeyname2, regbase, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                                        }
                                        ret += FindEvvovikFileOrFolder(productcode, valuecontent, ref myEvvovikItemList);
                                    }
                                }
                            } // end foreach

                            // open second level of subkeys
                            tempkey = basekey.OpenSubKey(TrailingBackslash(subkeyname + subkeyname2),
                                Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);
                            // The same child is opened again with a trailing separator so its own
                            // subkey names can be read. Those names decide whether the nested
                            // search runs.
                            if (tempkey != null)
                            {
                                regsubkeys = tempkey.GetSubKeyNames();
                                // Recursion goes one level only. The nested call uses the overload
                                // with recursive false, so it scans the values of grandchildren
                                // and stops. Example: searching Software\A scans values in
                                // Software\A\B and Software\A\B\C, but not Software\A\B\C\D.
                                if (recursive && (regsubkeys.Count() > 0))
                                {
                                    int retsub = 0;
                                    retsub += FindEvvovikValuecontentInSubkeyValues(productcode, regbase, TrailingBackslash(subkeyname + subkeyname2), searchcontent, ref myEvvovikItemList);
                                    // The nested count enters ret only when addsubkey is on, and
                                    // the child key is then recorded too. Without addsubkey, the
                                    // nested items stay in the list uncounted and cannot trigger
                                    // the parent record below.
                                    if (addsubkey && (retsub > 0))
                                    {
                                        ret += retsub;
                                        ret += AddEvvovikItem(productcode, "Regkey", subkeyname + subkeyname2, regbase, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                                    }
                                }
                            }
                        }

                    } // end foreach
                }
                // The parent key is recorded once, at the end, and only when ret is above zero. An
                // exception that aborts the loop also skips this record.
                if (addregkey && (ret > 0))
                {
                    ret += AddEvvovikItem(productcode, "Regkey", orgsubkeyname, regbase, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                }
            }
            catch (Exception ex)
            {
                WriteToLog("Exception raised while attempting to open regkey: " + regbase + "\\" + subkeyname);
                WriteToLog("Exception message: " + ex.Message);
            }
            return ret;
        }

        // Return count of values containing valuecontent
        private int FindEvvovikValuecontentInValues(string productcode, string regbase, string subkeyname, string valuename, ref List<EvvovikItem> myEvvovikItemList)
        {
            // Looks at the values of subkeyname itself and matches valuename against their
            // content, not their names. For each hit, ret adds the AddEvvovikItem result and the
            // file-search result.
            int ret = 0;
            string[] regvalues = new string[] { "" };
            string valuecontent = string.Empty;
            if (string.IsNullOrEmpty(subkeyname))
            {
                return 0;
            }
            try
            {
                subkeyname = TrailingBackslash(subkeyname);
                Microsoft.Win32.RegistryKey basekey = GetBaseKey(regbase);
                if (basekey == null)
                {
                    return 0;
                }
                Microsoft.Win32.RegistryKey mykey = basekey.OpenSubKey(subkeyname, Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);
                if (mykey != null)
                {
                    regvalues = mykey.GetValueNames();
                    foreach (string regvaluename in regvalues)
                    {
                        valuecontent = string.Empty;
                        // Every value kind is converted with ToString here, unlike the
                        // String/MultiString filter in the child scan. The default value is
                        // included as well. Example: a DWORD of 1234 matches a valuename of "23".
                        if (mykey.GetValue(regvaluename) != null)
                        {
                            valuecontent = mykey.GetValue(regvaluename).ToString();
                        }
                        // A null valuename throws on the first non-empty content. The exception is
                        // caught below, which ends the scan with the count so far.
                        if (!string.IsNullOrEmpty(valuecontent) && valuecontent.ToUpper().Contains(valuename.ToUpper()))
                        {
                            ret += AddEvvovikItem(productcode, "Regvalue", subkeyname, regbase, regvaluename, valuecontent, ref myEvvovikItemList);
                            ret += FindEvvovikFileOrFolder(productcode, valuecontent, ref myEvvovikItemList);
                        }
                    } // end foreach
                }

            }
            catch (Exception ex)
            {
                WriteToLog("FindEvvovikValuecontentInValue Exception raised while attempting to open regkey: " + regbase + "\\" + subkeyname);
                WriteToLog("Exception message: " + ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Method to Get Base Key
        /// </summary>
        public Microsoft.Win32.RegistryKey GetBaseKey(string regbase)
        {
            // Returns null for anything other than the four exact, case-sensitive abbreviations.
            // "hklm" or "HKEY_LOCAL_MACHINE" is treated as unknown, and every caller then reports
            // 0.
            Microsoft.Win32.RegistryKey mybasekey = null;
            if (regbase == "HKLM")
            {
                // Every hive is opened in the 64-bit registry view, so on 64-bit Windows the given
                // paths are read without 32-bit redirection.
                mybasekey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
            }
            else if (regbase == "HKCR")
            {
                mybasekey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.ClassesRoot, Microsoft.Win32.RegistryView.Registry64);
            }
            else if (regbase == "HKCU")
            {
                mybasekey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, Microsoft.Win32.RegistryView.Registry64);
            }
            else if (regbase == "HKU")
            {
                mybasekey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.Users, Microsoft.Win32.RegistryView.Registry64);
            }
            return mybasekey;
        }

        /// <summary>
        /// Deletes a key together with its whole subtree. Returns 1 on success, and 0 when the key
        /// is missing, matches IgnoreUninstallCode, or the delete fails.
        /// </summary>
        public int DeleteEvvovikRegkey(string regbase, string delsubKey)
        {
            int ret = 0;
            Microsoft.Win32.RegistryKey basekey = null;
            Microsoft.Win32.RegistryKey mykey = null;
            if (string.IsNullOrEmpty(delsubKey))
            {
                return 0;
            }
            // The protection test is a case-insensitive substring match on the full key path.
            // Example: with IgnoreUninstallCode "{ABC}", the path "Uninstall\{abc}" is left alone
            // and 0 is returned.
            if (!string.IsNullOrEmpty(IgnoreUninstallCode))
            {
                if (delsubKey.ToUpper().Contains(IgnoreUninstallCode.ToUpper()))
                {
                    WriteToLog("DeleteEvvovikRegkey: Skipping delete of IgnoreUninstallCode: " + IgnoreUninstallCode);
                    return ret;
                }
            }
            try
            {
                basekey = GetBaseKey(regbase);
                if (basekey == null)
                {
                    return 0;
                }
                // Opening with full control first means a missing key returns 0 quietly.
                // DeleteSubKeyTree, which is told to throw on a missing key, is reached only for a
                // key that was just opened.
                mykey = basekey.OpenSubKey(delsubKey, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, System.Security.AccessControl.RegistryRights.FullControl);
                if (mykey != null)
                {
                    basekey.DeleteSubKeyTree(delsubKey, true);
                    mykey.Close();
                    basekey.Close();
                    // ret becomes 1 only after DeleteSubKeyTree and both Close calls return
                    // without an exception.
                    ret++;
                    WriteToLog("Deleted regkey: " + regbase + "\\" + delsubKey);
                }
            }
            catch (Exception ex)
            {
                WriteToLog("Exception raised while attempting to delete regkey: " + regbase + "\\" + delsubKey);
                WriteToLog("Exception message: " + ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Removes one named value from a key. Returns 1 when the key could be opened for writing,
        /// and 0 when arguments are empty, the target is protected, the key is missing, or an
        /// exception occurs.
        /// </summary>
        public int DeleteEvvovikRegvalue(string regbase, string delsubKey, string valuename, string valuecontent)
        {
            int ret = 0;
            Microsoft.Win32.RegistryKey basekey = null;
            Microsoft.Win32.RegistryKey mykey = null;
            if (string.IsNullOrEmpty(delsubKey) || string.IsNullOrEmpty(valuename))
            {
                return 0;
            }
            // This protection check runs before the try block and covers the value content, value
            // name and key path. valuecontent must not be null whenever IgnoreUninstallCode is
            // set, because it is upper-cased here.
            if (!string.IsNullOrEmpty(IgnoreUninstallCode))
            {
                if ((valuecontent.ToUpper().Contains(IgnoreUninstallCode.ToUpper())) || (valuename.ToUpper().Contains(IgnoreUninstallCode.ToUpper())) || (delsubKey.ToUpper().Contains(IgnoreUninstallCode.ToUpper())))
                {
                    WriteToLog("DeleteEvvovikRegvalue: Skipping delete of IgnoreUninstallCode: " + IgnoreUninstallCode);
                    return ret;
                }
            }
            try
            {
                basekey = GetBaseKey(regbase);
                if (basekey == null)
                {
                    return 0;
                }
                mykey = basekey.OpenSubKey(delsubKey, Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree, System.Security.AccessControl.RegistryRights.FullControl);
                if (mykey != null)
                {
                    // Passing false means an already absent value does not throw. ret is therefore
                    // 1 whenever the key opened, whether or not the value existed.
                    mykey.DeleteValue(valuename, false);
                    ret++;
                    WriteToLog("Deleted regvalue: " + valuename + " in key: " + regbase + "\\" + delsubKey + " content: " + valuecontent);
                }
            }
            catch (Exception ex)
            {
                WriteToLog("Exception raised while attempting to delete regvalue: " + valuename + " in key: " + regbase + "\\" + delsubKey);
                WriteToLog("Exception message: " + ex.Message);
            }
            return ret;

        }

        /// <summary>
        /// Decides whether a display name belongs to a known product by case-insensitive substring
        /// match against both name lists. Any name containing CONNECT CENTER or CONNECTCENTER,
        /// ignoring case, is rejected before the lists are checked. appname must not be null.
        /// </summary>
        public static bool IsEvvovikAppName(string appname)
        {
            bool found = false;
            if ((appname.ToUpper().Contains("CONNECT CENTER")) || (appname.ToUpper().Contains("CONNECTCENTER")))
            {
                return false;
            }
            // A hit in the first list breaks only that loop. The second list is still scanned, but
            // found can only stay true. Example: "Foo CAM Suite" with "CAM" in ProductNames gives
            // true, and an empty entry in either list would match every name.
            foreach (string productname in ProductNames)
            {
                if (appname.ToUpper().Contains(productname.ToUpper()))
                {
                    found = true;
                    break;
                }
            }
            foreach (string appproductname in AppProductNames)
            {
                if (appname.ToUpper().Contains(appproductname.ToUpper()))
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// Counts the immediate subfolders of installrootcadcam whose name equals appdirname,
        /// ignoring case, and also contains an entry of ProductNames or AppProductNames. A null,
        /// empty or missing root gives 0.
        /// </summary>
        public static int FindEvvovikAppsInFolder(string installrootcadcam, string appdirname)
        {
            bool found = false;
            int dircount = 0;
            string tempdirname = string.Empty;

            if (string.IsNullOrEmpty(installrootcadcam) || !MyDirExists(installrootcadcam))
            {
                return 0;
            }

            // Only one level is listed, and nested folders are not visited.
            // Directory.GetDirectories can still throw, for example when access is denied, and the
            // exception leaves this method.
            string[] mydirs = Directory.GetDirectories(installrootcadcam);
            foreach (string mydir in mydirs)
            {
                tempdirname = new DirectoryInfo(mydir).Name;
                // These shared folder names are skipped before any product test, matched exactly
                // and ignoring case. Example: an appdirname of "Data" always gives 0, even though
                // a Data folder exists.
                if (tempdirname.ToUpper() == "CONNECT CENTER")
                {
                    continue;
                }
                if (tempdirname.ToUpper() == "DATA")
                {
                    continue;
                }
                if (tempdirname.ToUpper() == "CAMDATA")
                {
                    continue;
                }
                if (tempdirname.ToUpper() == "TLIB")
                {
                    continue;
                }
                if (tempdirname.ToUpper() == "TLIBBIO")
                {
                    continue;
                }
                if (tempdirname.ToUpper() == "COMMONDATA")
                {
                    continue;
                }
                found = false;
                foreach (string productname in ProductNames)
                {
                    // appdirname must be non-null, because it is upper-cased whenever a folder
                    // name contains a product name. Example: with "CAM" in ProductNames, folder
                    // "FooCAM" counts for appdirname "foocam", but "FooCAM2" does not.
                    if ((tempdirname.ToUpper().Contains(productname.ToUpper())) && (tempdirname.ToUpper() == appdirname.ToUpper()))
                    {
                        found = true;
                        break;
                    }
                }
                foreach (string appproductname in AppProductNames)
                {
                    if ((tempdirname.ToUpper().Contains(appproductname.ToUpper())) && (tempdirname.ToUpper() == appdirname.ToUpper()))
                    {
                        found = true;
                        break;
                    }
                }
                // found is reset for each folder, so each qualifying folder adds exactly one, even
                // when it matches entries in both lists.
                if (found)
                {
                    dircount++;
                }
            }

            return dircount;
        }

        /// <summary>
        /// Adds up the license manager shortcut hits from the five common and per-user shortcut
        /// folders, each handled on its own by FindEvvovikLMShortCutsEx.
        /// </summary>
        private int FindEvvovikLMShortCuts(string productCode, string appProductName, string applicationPath, string appDirName, string appFullName, string appBaseVersion, string appBuildVersion, ref List<EvvovikItem> myEvvovikItemList)
        {
            int ret = 0;
            // A null or empty folder path is skipped by the Ex method. A path to a folder that
            // does not exist reaches Directory.GetFiles, which throws, and the exception leaves
            // this method.
            ret += FindEvvovikLMShortCutsEx(productCode, _commonDesktopShortcutPath, appProductName, applicationPath, appDirName, appFullName, appBaseVersion, appBuildVersion, ref myEvvovikItemList);
            ret += FindEvvovikLMShortCutsEx(productCode, _commonStartMenuShortcutPath, appProductName, applicationPath, appDirName, appFullName, appBaseVersion, appBuildVersion, ref myEvvovikItemList);
            ret += FindEvvovikLMShortCutsEx(productCode, _commonProgramsShortcutPath, appProductName, applicationPath, appDirName, appFullName, appBaseVersion, appBuildVersion, ref myEvvovikItemList);
            ret += FindEvvovikLMShortCutsEx(productCode, _userDesktopShortcutPath, appProductName, applicationPath, appDirName, appFullName, appBaseVersion, appBuildVersion, ref myEvvovikItemList);
            ret += FindEvvovikLMShortCutsEx(productCode, _userProgramsShortcutPath, appProductName, applicationPath, appDirName, appFullName, appBaseVersion, appBuildVersion, ref myEvvovikItemList);
            return ret;
        }

        /// <summary>
        /// Records each shortcut in folderName that passes three tests. Its file name must be a
        /// known license manager name and its target path must contain \LicenseManager\. When
        /// applicationPath is given, the target must also contain applicationPath.
        /// </summary>
        private int FindEvvovikLMShortCutsEx(string productCode, string folderName, string appProductName, string applicationPath, string appDirName, string appFullName, string appBaseVersion, string appBuildVersion, ref List<EvvovikItem> myEvvovikItemList)
        {
            int ret = 0;
            string myfilename = string.Empty;
            if (string.IsNullOrEmpty(folderName))
            {
                return 0;
            }
            // Only the top level of folderName is listed, so shortcuts in subfolders are not
            // checked.
            string[] myfiles = Directory.GetFiles(folderName);
            bool isMatch = false;
            foreach (string myfile in myfiles)
            {
                isMatch = false;
                myfilename = Path.GetFileName(myfile);
                isMatch = IsLicenseManagerShortCut(myfilename);

                // check if has target containing "\licensemanager\"
                string myshortcutfile = GetShortcutTargetFile(myfile);
                // A name match alone is not enough. An empty target, or one without
                // \LICENSEMANAGER\, sets isMatch back to false.
                if ((isMatch) && (!string.IsNullOrEmpty(myshortcutfile)) && (myshortcutfile.ToUpper().Contains("\\LICENSEMANAGER\\")))
                {
                    isMatch = true;
                }
                else
                {
                    isMatch = false;
                }

                // check path if appropriate
                if ((isMatch) && (!string.IsNullOrEmpty(applicationPath)))
                {
                    // myshortcutfile is non-empty here, because isMatch can only survive the
                    // previous test with a non-empty target. Example: target
                    // "C:\Apps\X\LicenseManager\lm.exe" passes for applicationPath "c:\apps\x" but
                    // not for "C:\Apps\Y".
                    if (!myshortcutfile.ToUpper().Contains(applicationPath.ToUpper()))
                    {
                        isMatch = false;
                    }
                }
                if (isMatch)
                {
                    // The shortcut file itself is recorded as a File item, not the program it
                    // points to.
                    ret += AddEvvovikItem(productCode, "File", myfile, _emptyParameter, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                }
            }

            return ret;
        }

        /// <summary>
        /// Accepts only whole file names, compared ignoring case, from a fixed set of license
        /// manager shortcut names in several languages, all ending in .lnk. Example: "License
        /// Manager (2).lnk" or a name without the extension returns false. A null name throws.
        /// </summary>
        private bool IsLicenseManagerShortCut(string myfilename)
        {
            bool isMatch = false;
            if (myfilename.ToUpper() == "LICENSEMANAGER.LNK")
            {
                isMatch = true;
            }
            else if (myfilename.ToUpper() == "LICENSE MANAGER.LNK")
            {
                isMatch = true;
            }
            else if (myfilename.ToUpper() == "LICENSEMANAGER 64BIT.LNK")
            {
                isMatch = true;
            }
            else if (myfilename.ToUpper() == "LICENSE MANAGER 64BIT.LNK")
            {
                isMatch = true;
            }
            else if (myfilename.ToUpper() == "LICENSEMANAGER 32BIT.LNK")
            {
                isMatch = true;
            }
            else if (myfilename.ToUpper() == "LICENSE MANAGER 32BIT.LNK")
            {
                isMatch = true;
            }
            else if (myfilename.ToUpper() == "LIZENZMANAGER.LNK")
            {
                isMatch = true;
            }
            else if (myfilename.ToUpper() == "LIZENZ MANAGER.LNK")
            {
                isMatch = true;
            }
            else if (myfilename.ToUpper() == "ADMINISTRADOR DE LICENCIAS.LNK")
            {
                isMatch = true;
            }
            else if (myfilename.ToUpper() == "GESTIONAIRE DE LICENSE.LNK")
            {
                isMatch = true;
            }
            else if (myfilename.ToUpper() == "GESTORE LICENZA.LNK")
            {
                isMatch = true;
            }
            return isMatch;
        }

        /// <summary>
        /// Returns the target path of the first shortcut in foldername that passes the name test
        /// and the \LicenseManager\ target test, and puts that shortcut's own path into
        /// shortcutpath. With no match it returns an empty string and leaves shortcutpath
        /// unchanged.
        /// </summary>
        private string GetLMFileFromShortCut(string foldername, ref string shortcutpath)
        {
            string filepath = string.Empty;
            string filename = string.Empty;
            if (string.IsNullOrEmpty(foldername))
            {
                return string.Empty;
            }
            // The first match is taken in the order Directory.GetFiles returns, which this code
            // does not sort. Unlike FindEvvovikLMShortCutsEx, no application path filter is
            // applied. A folder that does not exist makes GetFiles throw out of this method.
            string[] myfiles = Directory.GetFiles(foldername);
            bool isMatch = false;
            foreach (string myfile in myfiles)
            {
                isMatch = false;
                filename = Path.GetFileName(myfile);
                isMatch = IsLicenseManagerShortCut(filename);

                // check if has target containing "\licensemanager\"
                string myshortcutfile = GetShortcutTargetFile(myfile);
                if ((isMatch) && (!string.IsNullOrEmpty(myshortcutfile)) && (myshortcutfile.ToUpper().Contains("\\LICENSEMANAGER\\")))
                {
                    isMatch = true;
                    // shortcutpath is set only in this branch, together with the break below, so
                    // it always belongs to the returned target.
                    shortcutpath = myfile;
                }
                else
                {
                    isMatch = false;
                }

                if (isMatch)
                {
                    filepath = myshortcutfile;
                    break;
                }

            }
            return filepath;
        }

        #endregion

        #region Shortcut functions

        /// <summary>
        /// Searches the same five folders as FindEvvovikLMShortCuts, through
        /// FindEvvovikShortCutsEx.
        /// </summary>
        private int FindEvvovikShortCuts(string productcode, string appproductname, string applicationpath, string appdirname, string appfullname, string appbaseversion, string appbuildversion, ref List<EvvovikItem> myEvvovikItemList)
        {
            // The log line is written before any folder is read, so it appears even when no folder
            // yields anything.
            WriteToLog("SPM: FindEvvovikShortCuts AppProductName=" + appproductname + " AppDirName=" + appdirname);
            // The result is the plain sum of the five folder counts. Every argument except the
            // folder is passed through unchanged to each call.
            int ret = 0;
            ret += FindEvvovikShortCutsEx(productcode, _commonDesktopShortcutPath, appproductname, applicationpath, appdirname, appfullname, appbaseversion, appbuildversion, ref myEvvovikItemList);
            ret += FindEvvovikShortCutsEx(productcode, _commonStartMenuShortcutPath, appproductname, applicationpath, appdirname, appfullname, appbaseversion, appbuildversion, ref myEvvovikItemList);
            ret += FindEvvovikShortCutsEx(productcode, _commonProgramsShortcutPath, appproductname, applicationpath, appdirname, appfullname, appbaseversion, appbuildversion, ref myEvvovikItemList);
            ret += FindEvvovikShortCutsEx(productcode, _userDesktopShortcutPath, appproductname, applicationpath, appdirname, appfullname, appbaseversion, appbuildversion, ref myEvvovikItemList);
            ret += FindEvvovikShortCutsEx(productcode, _userProgramsShortcutPath, appproductname, applicationpath, appdirname, appfullname, appbaseversion, appbuildversion, ref myEvvovikItemList);
            return ret;
        }


        #endregion


    }

}
