/*
 * Backs up and restores the files, folders and registry entries that make up an installed product.
 * A backup creates a timestamped subfolder holding three things: an .sbd item-list definition, a
 * .reg export, and one zip per file or folder item, numbered by that item's position in the list.
 * RestoreBackup reads the .sbd XML and unzips each folder or file item from the zip whose number
 * matches its position. It then imports the .reg file whose name is the .sbd name with the
 * extension swapped. CreateBackups merges products that share an application path into one item
 * list before backing up. The backup methods force the shared AddLicenseManager and
 * IgnoreConnectCenter flags to false for a while and then put back the caller's values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;
using Ionic.Zip;
using SharpCompress.Common;
using SharpCompress.Archives;
using SharpCompress.Archives.Zip;
using SharpCompress.Compressors.Deflate;
using System.Management;

namespace BrideNo
{
    public partial class EvvovikProductManager
    {
        /// <summary>
        /// Backs up several products, giving one backup to each group of products that share an
        /// ApplicationPath. An empty list returns false. A single code goes straight to the
        /// two-argument CreateBackup. Otherwise every product is rescanned first, then grouped and
        /// backed up. The result is true only if every CreateBackup call succeeded.
        /// </summary>
        public bool CreateBackups(ArrayList productCodesList, string backupFolder)
        {
            if (productCodesList.Count == 0) return false;
            if (productCodesList.Count == 1) return CreateBackup((string)productCodesList[0], backupFolder);

            // Sorting makes the product that comes first in the default string order the lead of
            // its group, so its name and version label the joined backup.
            productCodesList.Sort();

            // Tracks which codes are already covered, by their own backup or by being merged into
            // another's. Duplicate codes in the list make Add throw before the try block, so the
            // exception reaches the caller.
            SortedDictionary<string, bool> savedProductCodesList = new SortedDictionary<string, bool>();
            foreach (var item in productCodesList)
            {
                savedProductCodesList.Add(((string)item), false);
            }

            // The flags are forced to false for the scans and restored in the finally block, so
            // even the early returns inside the try leave them as the caller had them.
            bool origaddLicenseManager = AddLicenseManager;
            bool origIgnoreConnectCenter = IgnoreConnectCenter;
            AddLicenseManager = false;
            IgnoreConnectCenter = false;
            bool allCreated = true;

            try
            {
                foreach (string productCode in productCodesList)
                {
                    // First pass: rescan every product so the grouping below compares fresh item
                    // lists. A list from an earlier scan is cleared before FindProductByCode runs
                    // again.
                    EvvovikProductDefinition myProductDefinition = GetProductDefinition(productCode);
                    if (myProductDefinition == null)
                    {
                        WriteToLog("CreateBackups error: no product definition found for: " + productCode);
                        return false;
                    }
                    if (myProductDefinition.IsScannedAlready)
                    {
                        myProductDefinition.ItemList.Clear();
                    }
                    FindProductByCode(productCode);
                }

                // check if ItemLists have same ApplicationPath to join them
                foreach (string productCode in productCodesList)
                {
                    // Second pass: each product not yet covered becomes the lead. Every other
                    // uncovered product with the same ApplicationPath (compared
                    // case-insensitively) and a non-empty item list is merged into the lead's
                    // list. Example: with A, B and C, where A and C share a path, A's backup holds
                    // A's and C's items, C is marked covered and skipped, and B is backed up
                    // alone.
                    if (!savedProductCodesList[productCode])
                    {
                        EvvovikProductDefinition myProductDefinition1 = GetProductDefinition(productCode);
                        ArrayList joinProductCodesList = new ArrayList();
                        // JoinItemLists replaces this local reference with a new list, so the lead
                        // definition's own ItemList object is not swapped out by the merge.
                        List<EvvovikItem> myEvvovikItemList1 = myProductDefinition1.ItemList;
                        foreach (var item in savedProductCodesList)
                        {
                            if (productCode != item.Key && !item.Value)
                            {
                                EvvovikProductDefinition myProductDefinition2 = GetProductDefinition(item.Key);
                                if (myProductDefinition2 == null)
                                {
                                    WriteToLog("CreateBackups error: no product definition found for: " + item.Key);
                                    return false;
                                }
                                // A null ApplicationPath here throws, and the catch below turns
                                // that into a false result.
                                if (myProductDefinition2.ApplicationPath.ToUpper() == myProductDefinition1.ApplicationPath.ToUpper())
                                {
                                    // A product with an empty item list is neither merged nor
                                    // marked, so it still gets a backup of its own when the outer
                                    // loop reaches it.
                                    if (myProductDefinition2.ItemList.Count > 0)
                                    {
                                        JoinItemLists(ref myEvvovikItemList1, myProductDefinition2.ItemList, true);
                                        joinProductCodesList.Add(item.Key);
                                    }
                                }
                            }
                        }

                        foreach (string joinProductCode in joinProductCodesList)
                        {
                            if (savedProductCodesList.ContainsKey(joinProductCode))
                            {
                                savedProductCodesList[joinProductCode] = true;
                            }
                        }

                        // A failed backup for one group is logged and recorded, but the loop
                        // carries on with the remaining groups.
                        if (!CreateBackup(productCode, myProductDefinition1.AppProductName,
                            myProductDefinition1.AppFullName, myProductDefinition1.BaseFullVersion, myProductDefinition1.BuildVersion, backupFolder, myEvvovikItemList1))
                        {
                            WriteToLog("CreateBackups error: failed to CreateBackup for:" + productCode);
                            allCreated = false;
                        }
                        // The lead is marked only after its backup attempt, so it is never picked
                        // again as a merge partner for a later product.
                        savedProductCodesList[productCode] = true;

                     }

                }

            }
            catch (Exception e2)
            {
                WriteToLog("CreateBackups exception while trying to check products list");
                WriteToLog("Exception: " + e2.Message);
                return false;
            }
            finally
            {
                AddLicenseManager = origaddLicenseManager;
                IgnoreConnectCenter = origIgnoreConnectCenter;
            }
            
            
            return allCreated;
        }

        /// <summary>
        /// Backs up one product. It rescans the product with the flags forced to false, restores
        /// them, and then calls the full CreateBackup with the definition's own item list. An
        /// unknown code returns false before any flag is touched.
        /// </summary>
        public bool CreateBackup(string productCode, string backupFolder)
         {
             EvvovikProductManager.EvvovikProductDefinition myProductDefinition = GetProductDefinition(productCode);
             if (myProductDefinition == null)
             {
                 WriteToLogAlways("CreateBackup Error: no definition found for ProductCode: " + productCode);
                 return false;
             }

             bool origaddLicenseManager = AddLicenseManager;
             bool origIgnoreConnectCenter = IgnoreConnectCenter;
             AddLicenseManager = false;
             IgnoreConnectCenter = false;

             // If this check fails, both flags are restored before returning.
             if (!CheckProductDefinitions(productCode))
             {
                 WriteToLog("CreateBackup error: no product definition found for: " + productCode);
                 AddLicenseManager = origaddLicenseManager;
                 IgnoreConnectCenter = origIgnoreConnectCenter;
                 return false;
             }

             // A list from an earlier scan is cleared so that FindProductByCode repopulates it
             // from scratch.
             if (myProductDefinition.IsScannedAlready)
             {
                 myProductDefinition.ItemList.Clear();
             }
             FindProductByCode(productCode);

             // The flags go back to the caller's values before the export, and the full
             // CreateBackup then sets AddLicenseManager to false itself around the registry
             // export.
             AddLicenseManager = origaddLicenseManager;
             IgnoreConnectCenter = origIgnoreConnectCenter;

             return CreateBackup(productCode, myProductDefinition.AppProductName,
                 myProductDefinition.AppFullName, myProductDefinition.BaseFullVersion, myProductDefinition.BuildVersion, backupFolder, myProductDefinition.ItemList);
         }


        // create backup of all non-system items for this product
        public bool CreateBackup(string productCode, string appProductName, string appFullName, 
            string baseFullVersion, string buildVersion, string backupFolder, List<EvvovikItem> myEvvovikItemList)
        {
	        // Writes the three backup parts in order: definition file, registry file, then zips.
	        // It stops with false at the first step that fails. A single timestamp taken here
	        // names the folder, the .sbd and the .reg, so the .sbd and .reg share the prefix
	        // "productCode_yyyyMMddHHmmss". RestoreBackup relies on that shared prefix to find the
	        // .reg.
	        DoProgress(0, "");
	        DoProgress(0, "CreateBackup for ProductCode: " + productCode + " AppFullName: " + appFullName + " BackupFolder: " + backupFolder);

	        DateTime now = DateTime.Now;	

	        if (String.IsNullOrEmpty(backupFolder))
	        {
		        WriteToLogAlways("CreateBackup error, BackupFolder does not exist: " + backupFolder);
		        return false;
	        }

            // Example: the folder "D:\Backups" with the app name "My App" gives
            // "D:\Backups\My_App_<yyyyMMddHHmmss>\". The trailing backslash matters because the
            // later names are joined to it by plain concatenation.
            backupFolder = TrailingBackslash(backupFolder) + appFullName.Replace(" ", "_") + "_" + now.ToString("yyyyMMddHHmmss") + "\\";
            string backupdefinitionfile = backupFolder + productCode + "_" + now.ToString("yyyyMMddHHmmss") + ".sbd";
            string regbackupfilename = productCode + "_" + now.ToString("yyyyMMddHHmmss") + ".reg";

            if (!MyDirExists(backupFolder))
            {
                try
                {
                    Directory.CreateDirectory(backupFolder);
                }
                catch (Exception e)
                {
			        WriteToLogAlways("Exception in CreateBackup CreateDirectory: " + e.Message);
                    return false;
                }
            }
            // just in case - delete existing definition file
            if (MyFileExists(backupdefinitionfile))
            {
                // A definition file that cannot be deleted is only logged, and
                // ExportEvvovikItemList is then left to overwrite or fail on it.
                try
                {
                    WriteToLog("Deleting backupdefinitionfile: " + backupdefinitionfile);
                    System.IO.File.Delete(backupdefinitionfile);
                }
                catch (Exception e)
                {
                    WriteToLog("Exception in CreateBackup File.Delete: " + e.Message);

                }
            }


            // create the item list file
	        DoProgress(5, "Creating backup item list definition file: " + backupdefinitionfile);
            if (!ExportEvvovikItemList(appProductName, productCode, myEvvovikItemList, appFullName, 
                baseFullVersion, buildVersion, backupdefinitionfile))
            {
                WriteToLogAlways("Error: ExportEvvovikItemList failed");
                return false;
            }
	        

            // create reg backup file
	        DoProgress(5, "Creating registry file: " + backupFolder + regbackupfilename);
            // With AddLicenseManager false, ExportToRegfile skips every key and value that
            // IsLicenseManagerItem matches. The old value is put back on both the failure and the
            // success path.
            bool oldVal = AddLicenseManager;
            AddLicenseManager = false; // always
            if (!ExportToRegfile(backupFolder, regbackupfilename, myEvvovikItemList))
            {
		        WriteToLog("Error: ExportToRegfile failed");
                AddLicenseManager = oldVal;
                return false;
            }
            AddLicenseManager = oldVal;

	        // zip backup file
	        DoProgress(20, "Zipping product files to: " + backupFolder);
            // ZipFilesAndFolders fails only when the folder is missing and cannot be created.
            // Errors on single items are just logged, so a backup can report success with some
            // zips absent.
            if (!ZipFilesAndFolders(backupFolder, myEvvovikItemList))
            {
		        WriteToLog("Error: ZipFilesAndFolders failed");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Restores a backup from its .sbd definition file. The backup folder is the directory that
        /// contains the .sbd. The product code is optional and used only for messages, and a code
        /// without a definition only causes a warning. Files and folders are unzipped first and the
        /// registry file is imported last. The result is true only when that import succeeds.
        /// </summary>
        public bool RestoreBackup(string productCode, string backupdefinitionfile)
        {
            bool success = false;
            if (String.IsNullOrEmpty(backupdefinitionfile)) return false;
            
            if (!MyFileExists(backupdefinitionfile))
            {
		        WriteToLogAlways("RestoreBackup error, backupdefinitionfile does not exist: " + backupdefinitionfile);
		        return false;
            }

            System.IO.FileInfo backupdefinitionfileInfo = new FileInfo(backupdefinitionfile);
            string backupFolder = SCUtils.TrailingBackslash(backupdefinitionfileInfo.Directory.FullName);

            if (String.IsNullOrEmpty(backupFolder) || !MyDirExists(backupFolder))
            {
		        WriteToLogAlways("RestoreBackup error, backupfolder does not exist: " + backupFolder);
                return false;
            }
	        DoProgress(0, "");
            if (!String.IsNullOrEmpty(productCode))
            {
                if (!CheckProductDefinitions(productCode))
                {
                    WriteToLogAlways("RestoreBackup warning: no product definition found for: " + productCode);
                }
		        DoProgress(0, "RestoreBackup for ProductCode: " + productCode + " DefinitionFile: " + backupdefinitionfile);
            }
            else
            {
                DoProgress(0, "RestoreBackup for DefinitionFile: " + backupdefinitionfile);
            }

            XmlDocument doc = new XmlDocument();
            // With no resolver, loading the definition does not fetch any external DTD or entity
            // the XML refers to.
            doc.XmlResolver = null;

            try
            {
                doc.Load(backupdefinitionfile);
            }
            catch (Exception e)
            {
                WriteToLog("GetBackupInfo exception while trying to open: " + backupdefinitionfile);
                WriteToLog("Exception: " + e.Message);
                return false;
            }


            // Position of the current child node. It selects the zip name and must advance for
            // every node, registry and service items included, to match the numbering
            // ZipFilesAndFolders uses. Example: if the third child (index 2) is a Folder,
            // Folder_000002.zip is unzipped.
            int itemcount = 0;

            XmlNode mainelement = doc.SelectSingleNode("EvvovikProductManager/EvvovikProduct");
            if (mainelement != null)
            {
                foreach (XmlNode node in mainelement.ChildNodes)
                {
                    // ignore Service items
                    if (node.Attributes["ItemType"] != null && node.Attributes["ItemType"].Value == "Service")
                    {
                        // Service items are only logged, not restored. The Regkey and Regvalue
                        // branches below are empty because the registry comes back as a whole from
                        // the .reg import at the end.
                        WriteToLogAlways("Service attribute found with value: " + node.Attributes["ItemName"].Value);
                    }
                    else if (node.Attributes["ItemType"] != null && node.Attributes["ItemType"].Value == "Regkey")
                    {
                    }
                    else if (node.Attributes["ItemType"] != null && node.Attributes["ItemType"].Value == "Regvalue")
                    {
                    }
                    else if (node.Attributes["ItemType"] != null && node.Attributes["ItemType"].Value == "Folder")
                    {
                        // For a Folder item, the item name is the target folder, and the zip holds
                        // the folder's contents with paths relative to it.
                        string ziparchive = backupFolder + "Folder_" + itemcount.ToString("000000") + ".zip";
                        string restoreFolder = node.Attributes["ItemName"].Value;

                        // The LicenseManager folder under _programFiles is skipped when
                        // SkipExtractLicenseManager is set. The name is joined straight onto
                        // _programFiles, so the match works only if _programFiles ends with a
                        // backslash.
                        if (restoreFolder.ToUpper().Contains(_programFiles.ToUpper() + "LICENSEMANAGER") && SkipExtractLicenseManager)
                        {
                            WriteToLogAlways("Skipping extraction of LicenseManager standalone folder: " + restoreFolder);
                        }
                        else
                        {

	                        DoProgress(5, "Unzipping " + ziparchive + " to: " + restoreFolder);

                            // A missing zip is logged and the restore moves on to the next item
                            // without failing.
                            if (!MyFileExists(ziparchive))
                            {
                                WriteToLogAlways("RestoreBackup error, zip file does not exist: " + ziparchive);
                            }
                            else
                            {
                                if (!MyDirExists(restoreFolder))
                                {
                                    try
                                    {
                                        // Failing to create a target folder aborts the whole
                                        // restore with false. Items restored before this point
                                        // stay in place.
                                        Directory.CreateDirectory(restoreFolder);
                                    }
                                    catch (Exception e)
                                    {
                                        WriteToLogAlways("Exception in RestoreBackup CreateDirectory: " + e.Message);
                                        return false;
                                    }
                                }

                                // The outer using owns the file stream, which is why the archive
                                // is told to leave it open. Directory entries are skipped because
                                // extracting with full paths creates the needed subfolders.
                                // Existing files are overwritten.
                                using (var stream = File.OpenRead(ziparchive))
                                using (var archive = ArchiveFactory.Open(stream, new SharpCompress.Readers.ReaderOptions { LeaveStreamOpen = true }))
                                {
                                    foreach (var entry in archive.Entries.Where(entry => !entry.IsDirectory))
                                    {
                                        try
                                        {
                                            entry.WriteToDirectory(restoreFolder, new ExtractionOptions { Overwrite = true, ExtractFullPath = true });
                                        }
                                        catch (Exception e)
                                        {
                                            // In the folder branch a failed entry is logged and
                                            // the other entries are still extracted.
                                            WriteToLogAlways("Exception in RestoreBackup WriteToDirectory: " + entry);
                                            WriteToLogAlways("Exception message: " + e.Message);
                                        }
                                    }
                                }

                            }
                            
                        }                        
                    }
                    else if (node.Attributes["ItemType"] != null && node.Attributes["ItemType"].Value == "File")
                    {
                        // For a File item, the zip holds a single entry named by the file name
                        // alone, so extracting it into the file's parent folder puts it back at
                        // its original path.
                        string ziparchive = backupFolder + "File_" + itemcount.ToString("000000") + ".zip";
                        string restoreFile = node.Attributes["ItemName"].Value;

                        if (restoreFile != null)
                        {
                            System.IO.FileInfo restoreFileInfo = new FileInfo(restoreFile);
                            string restoreFolder = SCUtils.TrailingBackslash(restoreFileInfo.Directory.FullName);

                            // IsLicenseManagerShortCut decides on this file path whether the
                            // shortcut is left out when SkipExtractLicenseManager is set.
                            if (IsLicenseManagerShortCut(restoreFile) && SkipExtractLicenseManager)
                            {
                                WriteToLogAlways("Skipping extraction of LicenseManager shortcut: " + restoreFile);
                            }
                            else
                            {

                                DoProgress(1, "Unzipping " + ziparchive + " to: " + restoreFolder);

                                if (!MyFileExists(ziparchive))
                                {
                                    WriteToLogAlways("RestoreBackup error, zip file does not exist: " + ziparchive);
                                }
                                else
                                {
                                    // The parent folder is created if needed, and failing to
                                    // create it aborts the restore with false, just as in the
                                    // folder branch.
                                    if (!String.IsNullOrEmpty(restoreFolder) && !MyDirExists(restoreFolder))
                                    {
                                        try
                                        {
                                            Directory.CreateDirectory(restoreFolder);
                                        }
                                        catch (Exception e)
                                        {
                                            WriteToLogAlways("Exception in RestoreBackup CreateDirectory: " + e.Message);
                                            return false;
                                        }
                                    }

                                    using (var stream = File.OpenRead(ziparchive))
                                    using (var archive = ArchiveFactory.Open(stream, new SharpCompress.Readers.ReaderOptions { LeaveStreamOpen = true }))
                                    {
                                        foreach (var entry in archive.Entries.Where(entry => !entry.IsDirectory))
                                        {
                                            // Unlike the folder branch, an extraction error here
                                            // is not caught in this method and propagates to the
                                            // caller.
                                            entry.WriteToDirectory(restoreFolder, new ExtractionOptions { Overwrite = true, ExtractFullPath = true });
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Advances for every child node, whatever its type or outcome, so that the zip
                    // numbers stay aligned.
                    itemcount++;
                }
            }
            else
            {
		        // A definition without an EvvovikProductManager/EvvovikProduct node restores
		        // nothing.
		        WriteToLogAlways("GetBackupInfo error, EvvovikProduct node not found in: " + backupdefinitionfile);
                return false;
            }

            // import any Regfile
            if (backupdefinitionfile.ToUpper().Contains(".SBD"))
            {
                // The .reg path is the .sbd path cut at the last ".sbd" (matched
                // case-insensitively) with ".reg" appended. Example: "...\P1_<ts>.SBD" becomes
                // "...\P1_<ts>.reg". The original casing of the rest of the path is kept.
                int lastIndex = backupdefinitionfile.ToUpper().LastIndexOf(".SBD");
                string regFile = backupdefinitionfile.Substring(0, lastIndex) + ".reg";
                if (MyFileExists(regFile))
                {
			        DoProgress(10, "Importing " + regFile + " to registry");

		            // IMPORT to registry
                    if (!ImportRegfile(regFile))
                    {
				        WriteToLogAlways("ImportRegfile error, could not import: " + regFile);
				        return false;
                    }
                    // The only place success becomes true. A missing .reg or a failed import
                    // returns false even though the files above were already restored.
                    success = true;
                }
                else
                {
			        WriteToLogAlways("Regfile not found: " + regFile);
			        return false;
                }
        
            }
            else
            {
		        WriteToLogAlways("Backupdefinitionfilename does not contain .sbd: " + backupdefinitionfile);
		        return false;
            }

            return success;
        }

        /// <summary>
        /// Writes one uncompressed zip per existing Folder or File item into exportfolder, naming
        /// each by the item's index. The index also counts registry and other items, so the numbers
        /// have gaps. Example: the list [Regkey, Folder, File] produces Folder_000001.zip and
        /// File_000002.zip. The name is joined to exportfolder directly, so exportfolder needs a
        /// trailing backslash. This method returns false only when the folder is empty or cannot be
        /// created.
        /// </summary>
        public bool ZipFilesAndFolders(string exportfolder, List<EvvovikItem> myEvvovikItemList)
        {
            if (String.IsNullOrEmpty(exportfolder)) return false;
            // make sure folder exists
            if (!MyDirExists(exportfolder))
            {
                try
                {
                    Directory.CreateDirectory(exportfolder);
                }
                catch (Exception e)
                {
                    WriteToLog("Exception in ZipFilesFolders CreateDirectory: " + e.Message);
                    return false;
                }
            }
            if (myEvvovikItemList.Count > 0)
            {
                // Items are stored without compression, both through the deflate level and through
                // CompressionType.None on save.
                CompressionLevel compression = CompressionLevel.None;
                int itemcount = 0;

                foreach (EvvovikItem item in myEvvovikItemList)
                {
                    if (item.ItemType == "Folder")
                    {
                        // zip entire folder (binary operation required)
                        try
                        {
                            if (MyDirExists(item.ItemName))
                            {
                                string foldername = exportfolder + "Folder_" + itemcount.ToString("000000") + ".zip";
                                // Any archive left from an earlier run with the same name is
                                // removed before the new one is saved.
                                ClearFile(foldername);

                                using (var zip = ZipArchive.Create())
                                {
						            DoProgress(1, "Zipping folder: " + item.ItemName);
						            WriteToLog("Zipping folder: " + item.ItemName + " to: " + foldername);

                                    
                                    zip.DeflateCompressionLevel = compression;
                                    // Adds every file under the folder with paths relative to it,
                                    // which is what RestoreBackup's full-path extraction expects.
                                    zip.AddAllFromDirectory(item.ItemName);
                                    zip.SaveTo(foldername, CompressionType.None);

                                }
                                
                            }
                            else
                            {
                                WriteToLog("Folder to zip does not exist: " + item.ItemName);
                            }
                        }
                        
                        catch (Exception e)
                        {
                            // A failure on one item is logged, and the loop goes on with the next
                            // item.
                            WriteToLog("ZipFilesAndFolders AddAllFromDirectory Exception: " + e);
                        }

                    }
                    else if (item.ItemType == "File")
                    {
                        try
                        {

                            if (!String.IsNullOrEmpty(item.ItemName) && MyFileExists(item.ItemName))
                            {

                                string filename = exportfolder + "File_" + itemcount.ToString("000000") + ".zip";
                                ClearFile(filename);

                                using (var zip = ZipArchive.Create())
                                {
                                    FileInfo file = new FileInfo(item.ItemName);

						            DoProgress(1, "Zipping file: " + file.FullName);
						            WriteToLog("Zipping file: " + file.FullName + " to: " + filename);

                                    zip.DeflateCompressionLevel = compression;
                                    // The entry is named by the bare file name, with no folder
                                    // part. RestoreBackup relies on this when it extracts into the
                                    // original parent folder.
                                    zip.AddEntry(file.Name, file.FullName);
                                    zip.SaveTo(filename, CompressionType.None);
                                }
                            }
                            else
                            {
                                WriteToLog("File to zip does not exist: " + item.ItemName);
                            }
                        }
                        
                        catch (Exception e)
                        {
                            WriteToLog("ZipFilesAndFolders zip.AddFile Exception: " + e);
                        }


                    }

                    // Counts every item, including the ones skipped or failed above, so the
                    // numbering matches RestoreBackup's node count.
                    itemcount++;
                }
                
            }
            
            return true;
        }

        /// <summary>
        /// Packs a list of files into one deflate-compressed zip, each file stored under its bare
        /// file name. Any existing zip at that path is deleted first, even when the list is empty,
        /// in which case no new zip is written. Missing files and errors, including a failed save,
        /// are only logged, and the method returns true whenever the name is non-empty.
        /// </summary>
        public bool ZipFilesList(string zipfilename, ArrayList logfileslist)
        {
            if (String.IsNullOrEmpty(zipfilename)) return false;
            // The output folder is taken from the zip path. A relative name is resolved against
            // the current directory.
            FileInfo outputfileInfo = new FileInfo(zipfilename);
            string outputfolder = outputfileInfo.Directory.FullName;

            // first delete file if it exists
            ClearFile(zipfilename);

            // make sure folder exists
            if (!MyDirExists(outputfolder))
            {
                try
                {
                    Directory.CreateDirectory(outputfolder);
                }
                catch (Exception e)
                {
                    WriteToLog("Exception in ZipFilesList CreateDirectory: " + e.Message);
                    return false;
                }
            }

            if (logfileslist.Count > 0)
            {
                // ZIP LOG FILES
                CompressionLevel compression = CompressionLevel.Default;

                using (var zip = ZipArchive.Create())
                {
                    foreach (string file in logfileslist)
                    {
                        try
                        {
                            if (!String.IsNullOrEmpty(file) && MyFileExists(file))
                            {
					            DoProgress(1, "Adding file to Zip: " + file);

                                zip.DeflateCompressionLevel = compression;
                                FileInfo fileInfo = new FileInfo(file);

                                zip.AddEntry(fileInfo.Name, fileInfo.FullName);
                                
                            } 
                            else
                            {
                                WriteToLog("File to zip does not exist: " + file);
                            }
                        }
                        
                        catch (Exception e)
                        {
                            WriteToLog("ZipFilesList AddAllFromDirectory Exception: " + e);
                        }
                    }

                    try
                    {
        			    DoProgress(20, "Saving Zip file: " + zipfilename);
                        // The archive is written only once, after all entries have been added.
                        zip.SaveTo(zipfilename, CompressionType.Deflate);
                    }
                    catch (Exception e)
                    {
                        WriteToLog("ZipFilesList archive.SaveTo Exception: " + e);
                    }
                    
                    
                }


            }
            
            return true;
        }
        /// <summary>
        /// Deletes a file if it exists. A null or empty name does nothing, and a failed delete is
        /// logged rather than thrown, so the caller carries on either way.
        /// </summary>
        public void ClearFile(string deletefile)
        {
            if (!string.IsNullOrEmpty(deletefile))
            {
                if (MyFileExists(deletefile))
                {
                    try
                    {
                        System.IO.File.Delete(deletefile);
                    }
                    catch (Exception e)
                    {
                        WriteToLog("Exception File.Delete: " + deletefile);
                        WriteToLog("Exception message: " + e.Message);

                    }
                }
            }

                

        }


        // check whether the item belongs to LicenseManager
        private bool IsLicenseManagerItem(string thisitem, string itemvaluename, string itemvaluecontent)
        {
            // All three strings are normalized the same way: "?" becomes ":", doubled backslashes
            // become single, and the text is uppercased. An item matches when any of the three
            // refers to the LicenseManager uninstall key or to a LicenseManager folder directly
            // under _programFiles. All three arguments must be non-null.
            thisitem = thisitem.Replace("?", ":").Replace(@"\\", @"\").ToUpper();
            itemvaluename = itemvaluename.Replace("?", ":").Replace(@"\\", @"\").ToUpper();
            itemvaluecontent = itemvaluecontent.Replace("?", ":").Replace(@"\\", @"\").ToUpper();


            if (thisitem.ToUpper().Contains(@"UNINSTALL\LICENSEMANAGER") ||
                itemvaluename.Contains(@"UNINSTALL\LICENSEMANAGER") ||
                itemvaluecontent.Contains(@"UNINSTALL\LICENSEMANAGER") ||
                thisitem.Contains(_programFiles.ToUpper() + @"LICENSEMANAGER") ||
                itemvaluename.Contains(_programFiles.ToUpper() + @"LICENSEMANAGER") ||
                itemvaluecontent.Contains(_programFiles.ToUpper() + @"LICENSEMANAGER"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the Regkey and Regvalue items into one .reg file through RegistryExporter. It
        /// skips items under the most recently exported key and, while AddLicenseManager is false,
        /// items that IsLicenseManagerItem matches. A file already at the target path must be
        /// deletable, or the method returns false. An empty list writes no file and still returns
        /// true.
        /// </summary>
        public bool ExportToRegfile(string exportfolder, string filename, List<EvvovikItem> myEvvovikItemList)
        {
            exportfolder = TrailingBackslash(exportfolder);
            bool success = true;
            // Holds the path of the last key exported whole. Later items whose path starts with it
            // (compared case-insensitively) count as covered by that export. Only the latest key
            // is remembered, so this skip works for items listed after their parent key.
            string regExportedFolder = string.Empty;
            if (String.IsNullOrEmpty(exportfolder)) return false;

            // make sure folder exists
            if (!MyDirExists(exportfolder))
            {
                try
                {
                    Directory.CreateDirectory(exportfolder);
                }
                catch (Exception e)
                {
                    WriteToLog("Exception in ExportToRegfile CreateDirectory: " + e.Message);
                    return false;
                }
            }

            string exportfile = exportfolder + filename;
            if (MyFileExists(exportfile))
            {
                try
                {
                    System.IO.File.Delete(exportfile);
                }
                catch (Exception e)
                {
                    WriteToLog("Exception in ExportToRegfile File.Delete: " + e.Message);
                    return false;

                }
            }

            if (myEvvovikItemList.Count > 0)
            {
                RegistryExporter myReg = new RegistryExporter(exportfile);

                foreach (EvvovikItem item in myEvvovikItemList)
                {
                    if (item.ItemType == "Regkey")
                    {
                        // The path is ItemBase and ItemName joined by a backslash. Because &&
                        // binds tighter than ||, an item is skipped when it is under the last
                        // exported key, or when it is a LicenseManager item while
                        // AddLicenseManager is false.
                        string exportkeyname = item.ItemBase + "\\" + item.ItemName;

                        // if regvalues defined, then don't add them separately
                        if (!String.IsNullOrEmpty(regExportedFolder) && exportkeyname.ToUpper().StartsWith(regExportedFolder.ToUpper()) ||
                            !AddLicenseManager && IsLicenseManagerItem(exportkeyname, item.ItemValueName, item.ItemValueContent))
                        {
                            WriteToLog("Skip export for: " + exportkeyname);
                        }
                        else
                        {
                            WriteToLog("Exporting Regkey: " + exportkeyname);
                            myReg.ExportKey(exportkeyname);
                        
                            regExportedFolder = exportkeyname;
                        }
                    }
                    else if (item.ItemType == "Regvalue")
                    {
                        string valuefolder = item.ItemBase + "\\" + item.ItemName;
                        if (!String.IsNullOrEmpty(regExportedFolder) && valuefolder.ToUpper().StartsWith(regExportedFolder.ToUpper()) ||
                            !AddLicenseManager && IsLicenseManagerItem(valuefolder, item.ItemValueName, item.ItemValueContent))
                        {
                            WriteToLog("Skip export for: " + valuefolder + " value: " + item.ItemValueName + " content: " + item.ItemValueContent);
                        }
                        else
                        {
                            WriteToLog("Exporting Regvalue in key: " + valuefolder + " value: " + item.ItemValueName + " content: " + item.ItemValueContent);
                            // A single value is exported from its key by its value name, using the
                            // same skip rules as for keys.
                            myReg.ExportValue(valuefolder, item.ItemValueName);
		                }
                    }
                }
            
                // Called once, after all items have been handed to the exporter.
                myReg.EndExport();
                
            }

            return success;
        }

        /// <summary>
        /// Rewrites outputfile as its old lines followed by every line of appendfile except those
        /// starting with "Windows", which drops the .reg header line of the appended file. Both
        /// files are read before the try block, so a missing file throws to the caller. Lines end
        /// with Environment.NewLine.
        /// </summary>
        private void AppendToRegfile(string outputfile, string appendfile)
        {
            if (String.IsNullOrEmpty(outputfile) || String.IsNullOrEmpty(appendfile)) return;

            string[] outputfileContents = System.IO.File.ReadAllLines(outputfile);
            string[] appendfileContents = System.IO.File.ReadAllLines(appendfile);

            try
            {
                // The old contents are already in memory, so the file is deleted and written again
                // from scratch.
                System.IO.File.Delete(outputfile);

                using (System.IO.StreamWriter outputfileStream = new System.IO.StreamWriter(outputfile))
                {
                    foreach (string outputfileContent in outputfileContents)
                    {
                        outputfileStream.Write(outputfileContent + Environment.NewLine);
                    }

                    // add only keys to end of exported regfile
                    foreach (string appendfileContent in appendfileContents)
                    {
                        if (!appendfileContent.StartsWith("Windows"))
                        {
                            outputfileStream.Write(appendfileContent + Environment.NewLine);
                        }
                    }

                }

            }
            catch (Exception e)
            {
                WriteToLog("Exception in AppendToFile: " + e.Message);
            }

        }

        // delete unnecessary value names from backup reg key file
        private bool RemoveExtraneousValuesFromReg(string inputfilename, string valuename)
        {
            // Reduces a .reg file to its header, the first key section and the named value,
            // including that value's continuation lines. It writes the result to "<name>.clean"
            // and then moves it over the original. It returns false for empty arguments, an empty
            // file or any exception, which is logged.
            bool success = false;
            bool keyfound = false;
            string[] inputfileContents;
            List<string> newfileContents = new List<string>();

            if (string.IsNullOrEmpty(inputfilename) || string.IsNullOrEmpty(valuename)) return false;

            try
            {
                inputfileContents = System.IO.File.ReadAllLines(inputfilename);

                bool lookforvalue = false;
                if (inputfileContents.Length > 0)
                {
                    foreach (string inputfileContent in inputfileContents)
                    {
                        // Blank lines, header lines and lines for the named value are kept. The
                        // value name is tried as given and with backslashes doubled, because .reg
                        // files escape backslashes inside quoted names. The line ending in a
                        // backslash marks a multi-line value whose continuation lines should also
                        // be kept.
                        if (inputfileContent == string.Empty || inputfileContent == Environment.NewLine || inputfileContent.StartsWith("Windows") ||
                           inputfileContent.StartsWith("\"" + valuename + "\"") ||
                           inputfileContent.StartsWith("\"" + valuename.Replace(@"\", @"\\") + "\""))
                        {
                            // Add to list
                            newfileContents.Add(inputfileContent);

                            // peek ahead to check for multi-line value
                            lookforvalue = inputfileContent.EndsWith(@"\");

                        }
                        else if (inputfileContent.StartsWith("["))
                        {
                            // only end up here if no "valuename" value data found
                            if (keyfound) break; // end of valid section

                            // The first key header is kept, and the next one ends the scan.
                            // Example: for the value "Keep", the lines [K] then "Keep"="1" then
                            // "Other"=hex:01,\ then "  02" then [K\Sub] reduce to the header, [K]
                            // and "Keep"="1". Other's continuation line is dropped because
                            // lookforvalue is false.
                            newfileContents.Add(inputfileContent);

                            keyfound = true;
                        }
                        else if (inputfileContent.StartsWith("  "))
                        {
                            // multiline values - lookfor backslash continuation
                            if (lookforvalue)
                            {
                                // Continuation lines, indented by two spaces in .reg exports, are
                                // kept only while the kept value is still continuing.
                                newfileContents.Add(inputfileContent);

                                // peek ahead to check for multi-line value
                                lookforvalue = inputfileContent.EndsWith(@"\");
                            }

                        }

                    }

                    string outputfileName = inputfilename + ".clean";

                    using (System.IO.StreamWriter outputfileStream = new System.IO.StreamWriter(outputfileName))
                    {
                        foreach (string newfileContent in newfileContents)
                        {
                            outputfileStream.Write(newfileContent + Environment.NewLine);
                        }
                    }

                    // The original file is replaced only once the cleaned copy exists on disk.
                    if (MyFileExists(outputfileName))
                    {
                        System.IO.File.Delete(inputfilename);
                        System.IO.File.Move(outputfileName, inputfilename);
                        success = true;
                    }

                }
            }
            catch (Exception e)
            {
                WriteToLog("Exception in RemoveExtraneousValuesFromReg: " + e.Message);
            }

            return success;

        }


        /// <summary>
        /// Builds a new list with list1's items followed by list2's and runs CleanupItemList on it
        /// with the given filter flag. It then points the caller's reference at the new list. The
        /// returned value is CleanupItemList's result, and the two input list objects are not
        /// edited by this method.
        /// </summary>
        private int JoinItemLists(ref List<EvvovikItem> myEvvovikItemList1, List<EvvovikItem> myEvvovikItemList2, bool filtersystemitems)
        {
            List<EvvovikItem> myEvvovikItemList = new List<EvvovikItem>();
            foreach (EvvovikItem item in myEvvovikItemList1)
            {
                myEvvovikItemList.Add(item);
            }

            foreach (EvvovikItem item in myEvvovikItemList2)
            {
                myEvvovikItemList.Add(item);
            }

            int retval = CleanupItemList(ref myEvvovikItemList, filtersystemitems);
            myEvvovikItemList1 = myEvvovikItemList;
            
            return retval;
        }
    }
}
