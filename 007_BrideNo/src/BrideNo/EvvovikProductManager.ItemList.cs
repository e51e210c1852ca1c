/*
 * Turns a raw list of uninstall items into an ordered, de-duplicated deletion plan, and carries
 * that plan out. CleanupItemList splits items into services, registry entries and files/folders,
 * and drops filtered names. It then sorts and de-duplicates each group with the Sort helpers and
 * joins the groups back in that order. RemoveItems walks the result in three passes: services,
 * then running executables, then registry, folder and file deletion. FindSiConfig is separate: it
 * sums the counts returned by registry search helpers that append matches to a shared list, and it
 * runs its second set of searches only if the first set found something.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Configuration.Install;
using System.ServiceProcess;
using Microsoft.Win32;
using System.Linq;

namespace BrideNo
{
    public partial class EvvovikProductManager
    {
        #region CleanupItemList
                
        /// <summary>
        /// Rebuilds myEvvovikItemList in place and returns the number of items kept. With a null or
        /// empty input, the caller gets a new empty list back and the result is 0.
        /// </summary>
        private int CleanupItemList(ref List<EvvovikItem> myEvvovikItemList, Boolean filtersystemitems)
        {
            int myInt = 0;
            var myEvvovikItemListServices = new List<EvvovikItem>();
            // Regkey and Regvalue items share one list so that SortItemListByValuename can drop
            // values that lie under a kept key.
            var myEvvovikItemListRegkey = new List<EvvovikItem>();
            // Files and folders share one list so that SortFileFolderItemListByName can drop
            // entries that lie under a kept folder.
            var myEvvovikItemListFiles = new List<EvvovikItem>();
            var myEvvovikItemListResults = new List<EvvovikItem>();

            //Separate list items first by Type then by Name
            if (myEvvovikItemList != null && myEvvovikItemList.Count > 0)
            {
                DoProgress(0, "Number of items to sort: " + myEvvovikItemList.Count );
                DoProgress(0, "Filter system items: " + filtersystemitems);
                foreach (EvvovikItem item in myEvvovikItemList)
                {
                    // Null items and items with a null or empty name are dropped without a log
                    // line, which later sorting relies on because it calls ToUpper on ItemName.
                    // The first group of name tests applies only when filtersystemitems is true.
                    // The LicenseManager test sits outside that group, so it drops matching items
                    // whenever AddLicenseManager is false, whatever filtersystemitems is.
                    if (item != null && !string.IsNullOrEmpty(item.ItemName))
                    {
                        // filter common EVVOVIK system item names
                            if ((filtersystemitems == true && (item.ItemName.ToUpper().Contains("\\FTDI DRIVER")
                            || item.ItemName.ToUpper().Contains("\\CODEMETER\\") 
                                || item.ItemName.ToUpper().Contains("\\CODEMETERRUNTIMECHECK")
                                || item.ItemName.ToUpper().Contains("\\KERNELDRIVERS")
                                || item.ItemName.ToUpper().Contains("\\MATRIX VISION")
                                || item.ItemName.ToUpper() == "SICONFIG"
                                || item.ItemName.ToUpper().Contains("\\SICONFIG") 
                                || item.ItemName.ToUpper().Contains("\\SYSTEM32") 
                                || item.ItemName.ToUpper().Contains("\\SYSWOW64")
                                || item.ItemName.ToUpper().Contains("\\BIN\\MVIMPACTACQUIRE")
                                || item.ItemName.ToUpper().Contains("\\BIN\\MVTLICLIENTGIGE")
                                || item.ItemName.ToUpper().Contains("\\BIN\\X64\\MVIMPACTACQUIRE")
                                || item.ItemName.ToUpper().Contains("\\BIN\\X64\\MVTLICLIENTGIGE")
                                || item.ItemName.ToUpper().Contains("\\DOC\\APACHE.TXT")))
                                || (item.ItemName.ToUpper().Contains(_programFiles.ToUpper() + "LICENSEMANAGER\\") && (AddLicenseManager == false))) 
                                                
                                                {
                                // For example, with filtersystemitems true,
                                // "C:\Windows\System32\x.dll" upper-cases to a string containing
                                // "\SYSTEM32", so it lands here and reaches none of the lists. One
                                // name is tested for equality rather than containment, so only
                                // that bare name matches that test.
                                WriteToLog("Skipping system item: " + item.ItemName);
                            }
                        else if (item.ItemType == "Service")
                        {
                            myEvvovikItemListServices.Add(item);
                        }
                        else if (item.ItemType == "Regkey")
                        {
                            myEvvovikItemListRegkey.Add(item);
                        }
                        else if (item.ItemType == "Regvalue")
                        {
                            myEvvovikItemListRegkey.Add(item);
                        }
                        else if (item.ItemType == "File")
                        {
                            myEvvovikItemListFiles.Add(item);
                        }
                        else if (item.ItemType == "Folder")
                        {
                            myEvvovikItemListFiles.Add(item);
                        }
                        else
                        {
                            // An unknown ItemType is reported and the item is left out of the
                            // result.
                            DoProgress(0, "Error: invalid itemtype: " + item.ItemType);
                        }
                    }
                }

                

                //Sort each list by Name
                myInt += SortItemListByName(ref myEvvovikItemListServices);
                // Registry items are ordered by ItemBase first, so the same key path under two
                // different hives is never treated as a duplicate.
                myInt += SortItemListByValuename(ref myEvvovikItemListRegkey);
                // Folder pruning depends on this sort placing a parent folder before everything
                // whose path starts with it.
                myInt += SortFileFolderItemListByName(ref myEvvovikItemListFiles);

            }

            //Finally, combine into one Results list in order of Type desired for Deletion,  (Services, Regkeys, Files & Folders), each sorted by Name
            foreach (EvvovikItem tempitem in myEvvovikItemListServices)
            {
                // The order of these three loops is the order in which RemoveItems meets items in
                // its last pass, so registry entries are deleted before folders and files.
                myEvvovikItemListResults.Add(tempitem);
            }
            foreach (EvvovikItem tempitem in myEvvovikItemListRegkey)
            {
                myEvvovikItemListResults.Add(tempitem);
            }
            foreach (EvvovikItem tempitem in myEvvovikItemListFiles)
            {
                myEvvovikItemListResults.Add(tempitem);
            }
            // The ref parameter now points at the new combined list; the caller's original list
            // object is not changed.
            myEvvovikItemList = myEvvovikItemListResults;

            return myEvvovikItemListResults.Count;
        }
        #endregion CleanupItemList
        
        #region Sort
        /// <summary>
        /// Sorts by ItemName and keeps only the first of each run of adjacent names that are equal
        /// ignoring case. It returns the kept count. A null list returns 0 and leaves the reference
        /// untouched.
        /// </summary>
        private int SortItemListByName(ref List<EvvovikItem> myEvvovikItemList)
        {
            if (myEvvovikItemList != null)
            {
                List<EvvovikItem> tempEvvovikItemList = new List<EvvovikItem>();
                List<EvvovikItem> evvovikItemList = new List<EvvovikItem>();
                tempEvvovikItemList = myEvvovikItemList.OrderBy(o => o.ItemName).ToList();
                string lastitem = string.Empty;
                foreach (EvvovikItem evvovikItem in tempEvvovikItemList)
                {
                    // Because lastitem starts empty, the first item is always kept. For example,
                    // the names "Alpha", "Alpha", "Beta" keep two items and log one duplicate.
                    // Only neighbours in sorted order are compared.
                    if (!string.IsNullOrEmpty(lastitem) && evvovikItem.ItemName.ToUpper() == lastitem.ToUpper())
                    {
                        WriteToLog("Duplicate item: " + evvovikItem.ItemName);
                    }
                    else 
                    {
                        WriteToLog("Adding item: " + evvovikItem.ItemName);
                        evvovikItemList.Add(evvovikItem);
                        lastitem = evvovikItem.ItemName;
                    }
                }
                myEvvovikItemList = evvovikItemList;
                return evvovikItemList.Count;
            }
            return 0;
        }

        /// <summary>
        /// Sorts files and folders together by ItemName and drops entries covered by an earlier
        /// kept folder, as well as repeated file names. It returns the kept count; a null list
        /// returns 0 unchanged.
        /// </summary>
        private int SortFileFolderItemListByName(ref List<EvvovikItem> myEvvovikItemList)
        {
            if (myEvvovikItemList != null)
            {
                List<EvvovikItem> tempEvvovikItemList = new List<EvvovikItem>();
                List<EvvovikItem> evvovikItemList = new List<EvvovikItem>();
                tempEvvovikItemList = myEvvovikItemList.OrderBy(o => o.ItemName).ToList();
                string lastfolderitem = string.Empty;
                string lastfileitem = string.Empty;
                foreach (EvvovikItem evvovikItem in tempEvvovikItemList)
                {
                    //Duplicate parent folder names
                    if (!string.IsNullOrEmpty(lastfolderitem) && evvovikItem.ItemName.ToUpper().StartsWith(lastfolderitem.ToUpper()))
                    {
                        WriteToLog("Duplicate item: " + evvovikItem.ItemName);
                    }
                    //Duplicate  filenames
                    else if (evvovikItem.ItemType == "File" && !string.IsNullOrEmpty(lastfileitem) && evvovikItem.ItemName.ToUpper() == lastfileitem.ToUpper() && !evvovikItem.ItemName.ToUpper().EndsWith(".EXE"))
                    {
                        WriteToLog("Duplicate file: " + evvovikItem.ItemName);
                    }
                    else
                    {
                        evvovikItemList.Add(evvovikItem);
                        // Only Folder and File items update the trackers; items of any other type
                        // are added without affecting later matches.
                        if (evvovikItem.ItemType == "Folder")
                        {
                            WriteToLog("Adding folder item: " + evvovikItem.ItemName);
                            lastfolderitem = evvovikItem.ItemName;
                        }
                        else if (evvovikItem.ItemType == "File")
                        {
                            WriteToLog("Adding file item: " + evvovikItem.ItemName);
                            lastfileitem = evvovikItem.ItemName;
                        }
                    }
                }
                myEvvovikItemList = evvovikItemList;
                return evvovikItemList.Count;
            }
            return 0;
        }

        /// <summary>
        /// Same de-duplication as SortItemListByName, but on a descending sort, so the kept item of
        /// each duplicate run is the first one in reverse order.
        /// </summary>
        private int SortItemListByNameDescending(ref List<EvvovikItem> myEvvovikItemList)
        {
            if (myEvvovikItemList != null)
            {
                List<EvvovikItem> tempEvvovikItemList = new List<EvvovikItem>();
                List<EvvovikItem> evvovikItemList = new List<EvvovikItem>();
                tempEvvovikItemList = myEvvovikItemList.OrderByDescending(o => o.ItemName).ToList();
                string lastitem = string.Empty;
                foreach (EvvovikItem evvovikItem in tempEvvovikItemList)
                {
                    if (!string.IsNullOrEmpty(lastitem) && evvovikItem.ItemName.ToUpper() == lastitem.ToUpper())
                    {
                        WriteToLog("Duplicate item: " + evvovikItem.ItemName);
                    }
                    else
                    {
                        WriteToLog("Adding item: " + evvovikItem.ItemName);
                        evvovikItemList.Add(evvovikItem);
                        lastitem = evvovikItem.ItemName;
                    }
                }
                myEvvovikItemList = evvovikItemList;
                return evvovikItemList.Count;
            }
            return 0;
        }

        /// <summary>
        /// Keeps a Regkey and drops every later Regkey or Regvalue whose name equals it or lies
        /// beneath it, since deleting the key covers them. Regvalues not beneath a kept key are
        /// always added, and only Regkey entries update the trackers. The test only matches items
        /// with the same ItemBase as the last kept key.
        /// </summary>
        private int SortItemListByValuename(ref List<EvvovikItem> myEvvovikItemList)
        {
            if (myEvvovikItemList != null)
            {
                List<EvvovikItem> tempEvvovikItemList = new List<EvvovikItem>();
                List<EvvovikItem> evvovikItemList = new List<EvvovikItem>();
                // The ThenBy on ItemType places a Regkey before a Regvalue with the same base and
                // name, because "Regkey" sorts before "Regvalue". That lets the key become the
                // tracker before its values are tested.
                tempEvvovikItemList = myEvvovikItemList.OrderBy(o => o.ItemBase).ThenBy(o => o.ItemName).ThenBy(o => o.ItemType).ToList();

                string lasttype = string.Empty;
                string lastsubkey = string.Empty;
                string lastbase = string.Empty;
                string lastvaluename = string.Empty;
                string lastvaluecontent = string.Empty;
                foreach (EvvovikItem evvovikItem in tempEvvovikItemList)
                {
                    // For example, after HKLM "SOFTWARE\X" is kept, HKLM "SOFTWARE\X\Y" is dropped
                    // here, while HKCU "SOFTWARE\X\Y" fails the base test and is kept.
                    if (evvovikItem.ItemType == "Regkey" && IsUnderRegkey(evvovikItem.ItemBase, evvovikItem.ItemName, lastbase, lastsubkey))
                    {
                        WriteToLog("Duplicate item: " + evvovikItem.ItemName);
                    }
                    else if (evvovikItem.ItemType == "Regvalue" && IsUnderRegkey(evvovikItem.ItemBase, evvovikItem.ItemName, lastbase, lastsubkey))
                    {
                        // Whichever way this test goes, a Regvalue under the kept key is not
                        // added; the test only decides whether a duplicate line is logged.
                        if (!string.IsNullOrEmpty(lastvaluename) && evvovikItem.ItemName.ToUpper() == lastvaluename.ToUpper() && !string.IsNullOrEmpty(lastvaluecontent) && evvovikItem.ItemValueContent.ToUpper() == lastvaluecontent.ToUpper())
                        {
                            WriteToLog("Duplicate item: " + evvovikItem.ItemName);
                        }
                    }
                    else
                    {
                        // Anything not under the last kept key is added. This covers a first key,
                        // a key in a new branch, or a value outside every kept key.
                        evvovikItemList.Add(evvovikItem);
                        if (evvovikItem.ItemType == "Regkey")
                        {
                            WriteToLog("Adding Regkey item: " + evvovikItem.ItemName);
                            lasttype = evvovikItem.ItemType;
                            lastsubkey = evvovikItem.ItemName;
                            lastbase = evvovikItem.ItemBase;
                            // The key's own value fields are stored as well, for the
                            // duplicate-logging test on values beneath it.
                            lastvaluename = evvovikItem.ItemValueName;
                            lastvaluecontent = evvovikItem.ItemValueContent;
                        }
                        else
                        {
                            WriteToLog("Adding Regvalue item: " + evvovikItem.ItemName + " Value: " + evvovikItem.ItemValueName + " Content: " + evvovikItem.ItemValueContent);   
                        }
                        
                    }
                }
                myEvvovikItemList = evvovikItemList;
                return evvovikItemList.Count;
            }
            return 0;
        }

        /// <summary>
        /// Returns false when no key is tracked yet or when the bases differ ignoring case.
        /// Otherwise it compares the paths case-insensitively after trimming trailing backslashes.
        /// </summary>
        private static bool IsUnderRegkey(string itemBase, string itemName, string keyBase, string keyName)
        {
            if (string.IsNullOrEmpty(keyName) || !string.Equals(itemBase, keyBase, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            string key = keyName.TrimEnd('\\').ToUpper();
            string name = itemName.TrimEnd('\\').ToUpper();
            // Appending a backslash keeps siblings apart. For example, with key "SOFTWARE\X", the
            // name "SOFTWARE\X\Y" matches but "SOFTWARE\XY" does not, and "SOFTWARE\X\" equals the
            // key after trimming.
            return name == key || name.StartsWith(key + "\\");
        }

        #endregion Sort
        #region RemoveItems

        /// <summary>
        /// Runs three passes in a fixed order: services, then running executables, then registry
        /// entries, folders and files. This way nothing being deleted is still held by a service or
        /// process. myEvvovikItemList must be non-null. The result is a tally: deleted services,
        /// registry counts, one per folder handled (even when only its empty subfolders go), one
        /// per deleted file and one per emptied parent folder. If a service survives deletion, the
        /// method returns at once and no process, registry or file item is touched.
        /// </summary>
        public int RemoveItems(string productcode, string installroot, string applicationpath, ref List<EvvovikItem> myEvvovikItemList)
        {
            // A running tally that is returned as is, including from the early exits in the
            // service pass.
            int myInt = 0;

            if (myEvvovikItemList.Count > 0)
            {
                DoProgress(0, "Number of items to delete for this product: " + myEvvovikItemList.Count);
           
                //stop services and  kill processes
                DoProgress(0, "Delete services and terminate running processes");
                foreach (EvvovikItem tempitem in myEvvovikItemList)
                {
                    if (tempitem.ItemType == "Service")
                    {
                        //try twice since SCM may hide service rather than delete
                        if (SCUtils.CheckServiceInSCM(tempitem.ItemName))
                        {
                            DoProgress(0, "Service exists in SCM: " + tempitem.ItemName);
                        }
                        try
                        {
                            // A reported success is checked again. A service that is still listed
                            // stops the whole method before the process and file passes run.
                            if (SCUtils.DeleteService(tempitem.ItemName))
                            {
                                if (SCUtils.CheckServiceInSCM(tempitem.ItemName))
                                {
                                    DoProgress(0, "Delete failed, Service still exists in SCM: " + tempitem.ItemName);
                                    //Return myInt so service chain stops
                                    return myInt;
                                }
                                else
                                {
                                    DoProgress(1, "Deleted service: " + tempitem.ItemName);
                                    // Only a service confirmed gone after a successful delete call
                                    // is counted.
                                    myInt += 1;
                                }
                            }
                            else
                            {
                                // A failed delete call is not final, because the service may be
                                // gone anyway. If the check finds it absent, the loop goes on
                                // without counting it.
                                DoProgress(0, "Delete Service failed: " + tempitem.ItemName);
                                //May delete nevertheless, retry with check
                                if (SCUtils.CheckServiceInSCM(tempitem.ItemName))
                                {
                                    DoProgress(0, "Delete failed, Service still exists in SCM: " + tempitem.ItemName);
                                    //Return myInt so service chain stops
                                    return myInt;
                                }
                            }
                        }
                        catch (Exception z)
                        {
                            // An exception is logged and the loop moves on to the next service, so
                            // an exception does not stop the method the way a surviving service
                            // does.
                            WriteToLog("SPM: RemoveItems Exception while trying to DeleteService: " + tempitem.ItemName);
                            WriteToLog("Exception: " + z.Message);
                        }
                    }
                }
                
                DoProgress(0, "Terminate open executable processes");
                foreach (EvvovikItem tempitem in myEvvovikItemList)
                {
                    if (tempitem.ItemType == "File")
                    {
                        if (tempitem.ItemName.ToUpper().EndsWith(".EXE"))
                        {
                            // The process is looked up by file name alone. For example,
                            // "C:\P\App\tool.exe" gives "tool.exe".
                            string processname = Path.GetFileName(tempitem.ItemName);
                            if (SCUtils.IsProcessOpen(processname))
                            {
                                string processpath = SCUtils.GetOpenProcessPath(processname);
                                // A process is killed only when its full path equals the item path
                                // ignoring case, so a same-named executable from another folder
                                // keeps running. A failed kill produces no message.
                                if (processpath.ToUpper() == tempitem.ItemName.ToUpper())
                                {
                                    if (SCUtils.KillProcess(processname) == true)
                                    {
                                        DoProgress(0, "Killed process: " + processpath);
                                    }
                                }
                            }
                        }
                    }
                }
                

                // Items are handled in list order, and each of the following if blocks matches
                // exactly one ItemType.
                DoProgress(1, "Delete registry entries, folders and files");
                foreach (EvvovikItem sironaitem in myEvvovikItemList)
                {
                    // For keys, IgnoreUninstallCode is searched for in the key path. An empty
                    // IgnoreUninstallCode lets every key through.
                    if (sironaitem.ItemType == "Regkey")
                    {
                        //ignore delete of Uninstall Entry ( if SiConfig will delete it )
                        if (string.IsNullOrEmpty(this.IgnoreUninstallCode)
                            || !sironaitem.ItemName.ToUpper().Contains(this.IgnoreUninstallCode.ToUpper()))
                        {
                            myInt += DeleteEvvovikRegkey(sironaitem.ItemBase, sironaitem.ItemName);
                        }
                        else
                        {
                            WriteToLog("DeleteEvvovikRegkey: Skipping Regkey delete because it matches IgnoreUninstallCode=" + this.IgnoreUninstallCode);
                        }

                    }
                    // For values, IgnoreUninstallCode is searched for in the value content rather
                    // than the key path.
                    if (sironaitem.ItemType == "Regvalue")
                    {
                        //ignore delete of Uninstall Entry ( if SiConfig will delete it )
                        if (string.IsNullOrEmpty(this.IgnoreUninstallCode)
                            || !sironaitem.ItemValueContent.ToUpper().Contains(this.IgnoreUninstallCode.ToUpper()))
                        {
                            // The number returned by the registry helper is added to the tally as
                            // is.
                            myInt += DeleteEvvovikRegvalue(sironaitem.ItemBase, sironaitem.ItemName, sironaitem.ItemValueName, sironaitem.ItemValueContent);
                        }
                        else
                        {
                            WriteToLog("DeleteEvvovikRegkey: Skipping Regvalue delete because it matches IgnoreUninstallCode=" + this.IgnoreUninstallCode);
                        }
                    }
                    if (sironaitem.ItemType == "Folder")
                    {
                        //ignore delete of Uninstall Folder ( if SiConfig will delete it )
                        if (string.IsNullOrEmpty(this.IgnoreUninstallCode) || !sironaitem.ItemName.ToUpper().Contains(this.IgnoreUninstallCode.ToUpper()))
                        {   
                            //confirm we are not deleting the entire installroot folder
                            bool myRemove = true;
                            // This is a substring test, so installroot itself and any folder whose
                            // path contains it only lose empty subfolders. For example, with
                            // installroot "C:\R\", the folder "C:\R\App" is kept.
                            if (!string.IsNullOrEmpty(installroot) && sironaitem.ItemName.ToUpper().Contains(installroot.ToUpper()))
                            {
                                myRemove = false;
                            }

                            string temppath = string.Empty;
                            if (!string.IsNullOrEmpty(installroot))
                            {
                                //if installroot exists, is not empty and the target folder, skip deletion
                                if (MyDirExists(installroot) && TrailingBackslash(sironaitem.ItemName.ToUpper()) == installroot.ToUpper() && IsDirectoryEmpty(installroot) == false)
                                {
                                    // installroot is compared without being passed through
                                    // TrailingBackslash, so this equality holds only when
                                    // installroot already ends in a backslash.
                                    myRemove = false;
                                }

                                //keep the folder InstallRoot\CADCAM\ if it exists and is not empty
                                temppath = TrailingBackslash(installroot) + "CADCAM\\";
                                if (!MyDirExists(temppath))
                                {
                                    // Clearing temppath when the folder is missing turns the next
                                    // test off.
                                    temppath = string.Empty;
                                }
                                if (!string.IsNullOrEmpty(temppath) && TrailingBackslash(sironaitem.ItemName.ToUpper()) == temppath.ToUpper() && IsDirectoryEmpty(temppath) == false)
                                {
                                    myRemove = false;
                                }

                            }

                            //Validate safe folders
                            if (sironaitem.ItemName.Length < 4
                                || string.Equals(TrailingBackslash(sironaitem.ItemName), _windir, System.StringComparison.CurrentCultureIgnoreCase)
                                || TrailingBackslash(sironaitem.ItemName.ToUpper()) == _programFiles.ToUpper()
                                || TrailingBackslash(sironaitem.ItemName.ToUpper()) == TrailingBackslash(_programFilesX86.ToUpper()))
                            {
                                // A path shorter than four characters, such as "C:\" with three,
                                // or the Windows or Program Files folders themselves, is never
                                // fully deleted, whatever was decided above.
                                WriteToLog("Fatal error, attempted to RemoveItem folder: " + sironaitem.ItemName);
                                myRemove = false;
                            }

                            if (myRemove == true)
                            {
                                // Both branches add one, so a kept folder counts the same as a
                                // deleted one.
                                myInt++;
                                DeleteDirectory(sironaitem.ItemName, true);
                            }
                            else  //delete only empty subfolders
                            {
                                myInt++;
                                DeleteEmptySubDirectories(sironaitem.ItemName);
                            }
                        }
                        else
                        {
                            WriteToLog("DeleteEvvovikRegkey: Skipping Folder delete because it matches IgnoreUninstallCode=" + this.IgnoreUninstallCode);
                        }

                    }
                    if (sironaitem.ItemType == "File")
                    {
     
                        //ignore delete of Uninstall File ( if SiConfig will delete it )
                        if (string.IsNullOrEmpty(this.IgnoreUninstallCode) || !sironaitem.ItemName.ToUpper().Contains(this.IgnoreUninstallCode.ToUpper()))
                        {
                            // Only a file that DeleteEvvovikFile reports as deleted is counted and
                            // can lead to its folder being removed.
                            if (DeleteEvvovikFile(sironaitem.ItemName) == true)
                            {
                                myInt++;

                                //Delete any now empty directory
                                FileInfo myFileInfo = new FileInfo(sironaitem.ItemName);
                                // The parent path comes from parsing the path string; the file no
                                // longer needs to exist.
                                string tmppath = myFileInfo.Directory.FullName;
                                // For example, deleting the last file in "C:\P\App\Data" removes
                                // that folder as well and adds a second count. Only the immediate
                                // parent is checked, not folders further up.
                                if (IsDirectoryEmpty(tmppath))
                                {
                                    myInt++;

                                    DeleteDirectory(tmppath, false);
                                }
                            }
        
                        }
                        else
                        {
                            WriteToLog("DeleteEvvovikRegkey: Skipping file delete because it matches IgnoreUninstallCode=" + this.IgnoreUninstallCode);
                        }

                    }
                }
                
                
            }
            else
            {
                // An empty list does nothing but report; the method returns 0.
                DoProgress(0, "No items found for this product, no deletion necessary");
                DoProgress(0, "");
            }
            return myInt;
        }
        #endregion RemoveItems
        #region FindSiConfig
        /// <summary>
        /// Find SiConfig Installer data for a specified product in the computer's registry and in some file folders.
        /// </summary>
        /// <param name="productcode">product code to search for (i.e. {A6CF11E9-17E7-4D2D-B870-5D0CA059103E})</param>
        public int FindSiConfig(string productcode)
        {
            // The list is thrown away, so callers of this overload get only the count.
            List<EvvovikItem> myEvvovikItemList = new List<EvvovikItem>();
            return FindSiConfig(productcode, ref myEvvovikItemList);
        }

        /// <summary>
        /// Find SiConfig Installer data for a specified product in the computer's registry and in some file folders.
        /// </summary>
        /// <param name="productcode">product code to search for (i.e. {A6CF11E9-17E7-4D2D-B870-5D0CA059103E})</param>
        private int FindSiConfig(string productcode, ref List<EvvovikItem> myEvvovikItemList)
        {
            // Sum of the numbers returned by each search helper. Every match is appended to the
            // caller's list through the ref parameter.
            int myInt = 0;
            //Remove assembly registration for SiConfig.exe (NOT: Do not remove the duplicate Microsoft Visual C runtime assemblies)
            myInt += FindEvvovikRegkeyNames(productcode, "HKCR", @"Installer\Assemblies\", "|SiConfig.exe", ref myEvvovikItemList);
            myInt += FindEvvovikRegkeyNames(productcode, "HKCR", @"SOFTWARE\Classes\Installer\Assemblies\", "|SiConfig.exe", ref myEvvovikItemList);

            // The service is looked up under CurrentControlSet; the next two lines add the same
            // service key under the two numbered control sets by explicit path.
            myInt += FindEvvovikService(productcode, "HKLM", @"SYSTEM\CurrentControlSet\services\", "SiConfig", ref myEvvovikItemList);
            myInt += FindEvvovikRegkey(productcode, "HKLM", @"SYSTEM\ControlSet001\services\SiConfig", ref myEvvovikItemList);
            myInt += FindEvvovikRegkey(productcode, "HKLM", @"SYSTEM\ControlSet002\services\SiConfig", ref myEvvovikItemList);
            //Removed some odd OEM injected key
            myInt += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Wow6432Node\Evvovik Dental Systems\SiConfig", ref myEvvovikItemList);

            // The shared-DLL, component and folder registrations are searched only when at least
            // one of the searches above returned a nonzero count.
            if (myInt > 0)
            {
                myInt += FindEvvovikSubkeyValues(productcode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\SharedDLLs", "\\SiConfig.exe", ref myEvvovikItemList);
                myInt += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\", "\\SiConfig.exe", ref myEvvovikItemList, false);
                myInt += FindEvvovikSubkeyValues(productcode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders\", "\\SiConfig", ref myEvvovikItemList);
            }

            // The total can be 0 while the list is still empty, which RemoveItems treats as
            // nothing to delete.
            return myInt;
        }
        #endregion
    }
}
