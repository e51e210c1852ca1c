/*
 * Collects the files, folders, shortcuts and installer folder entries that belong to one product,
 * and exports product data to XML. It also holds path, quote, GUID and delete helpers.
 * FindEvvovikShortCutsEx looks for the product's program folder under a given folder by trying
 * name patterns in a fixed order. It then adds that folder, its files, its Tools subfolder and
 * matching shortcut files to the caller's list through AddEvvovikItem and FindEvvovikRegvalue.
 * ExportProductItemLists filters EvvovikProductDefinitions, scans any definition not yet scanned,
 * and sets the shared ProductOutputFile before it calls ExportEvvovikItemList, which writes one
 * XML file per product. ExportProductDefinitions writes all filtered definitions into a single XML
 * file instead.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;

namespace BrideNo
{
    public partial class EvvovikProductManager
    {
        /// <summary>
        /// 1.01
        /// </summary>
        private int FindEvvovikShortCutsEx(string productCode, string folderName, string appProductName, string applicationPath, 
            string appDirName, string appFullName, string appBaseVersion, string appBuildVersion, ref List<EvvovikItem> myEvvovikItemList)
        {
            int ret = 0;
            bool IsBeta = false;
            bool IsRC = false;
            string currfilename = String.Empty;
            string tmpfolder = String.Empty;
            string toolsfolder = String.Empty;
            string tmpfilename = String.Empty;
            // myappProduct starts as the given name. The checks below replace it only for a fixed
            // set of compact names; any other name passes through unchanged and is used as-is in
            // every folder and shortcut pattern.
            string myappProduct = appProductName;
            // The release flags come from case-insensitive substring checks on appFullName. "BETA"
            // or "IDS" sets IsBeta. " RC", with its leading space, sets both IsBeta and IsRC, so a
            // release-candidate name is also tried against every beta shortcut pattern.
            if (appFullName.ToUpper().Contains("BETA")) IsBeta = true;
            if (appFullName.ToUpper().Contains("IDS")) IsBeta = true;
            if (appFullName.ToUpper().Contains(" RC"))
            {
                IsBeta = true;
                IsRC = true;
            }
            // Only one trailing ".0" is cut. For example "4.4.0" becomes "4.4", "5.0" becomes "5",
            // and "4.0.0" becomes "4.0". The trimmed value is what every folder and shortcut
            // pattern below uses.
            if (appBaseVersion.EndsWith(".0")) appBaseVersion = appBaseVersion.Remove(appBaseVersion.LastIndexOf("."));
            // now need to ensure no wrong naming ;
            if (appProductName == "CEREC") myappProduct = "CEREC";
            // Each compact name with no spaces is mapped to its spaced display form, which is how
            // the folders and shortcuts are matched. These comparisons are case-sensitive, so a
            // name that differs only in case keeps its compact form.
            if (appProductName == "CERECGuide") myappProduct = "CEREC Guide";
            if (appProductName == "CERECOrtho") myappProduct = "CEREC Ortho";
            if (appProductName == "CERECPremium") myappProduct = "CEREC Premium";
            if (appProductName == "CERECPremiumCAM") myappProduct = "CEREC Premium CAM";
            if (appProductName == "CERECPremiumStack") myappProduct = "CEREC Premium Stack";
            if (appProductName == "inLab") myappProduct = "inLab";
            if (appProductName == "inLabCAM") myappProduct = "inLab CAM";
            if (appProductName == "inLabStack") myappProduct = "inLab Stack";
            if (appProductName == "EvvovikConnect") myappProduct = "Evvovik Connect";
            if (appProductName == "CERECConnect") myappProduct = "CEREC Connect";
            // The first candidate is folderName, then the fixed vendor subfolder, then appDirName.
            // It is built only when appDirName has text, so with an empty appDirName the first
            // existence check below tests an empty path.
            if (!String.IsNullOrEmpty(appDirName))
            {
                tmpfolder = TrailingBackslash(folderName) + @"Evvovik Dental Systems\" + appDirName;
            }
            if (!MyDirExists(tmpfolder))
            {
                if (!String.IsNullOrEmpty(appBaseVersion))
                {
                    tmpfolder = TrailingBackslash(folderName) + @"Evvovik Dental Systems\" + myappProduct + " SW " + appBaseVersion;
                }
            }
            if (!MyDirExists(tmpfolder))
            {
                if (!String.IsNullOrEmpty(appBaseVersion) && !String.IsNullOrEmpty(appBuildVersion))
                {
                    tmpfolder = TrailingBackslash(folderName) + @"Evvovik Dental Systems\" + myappProduct + " SW " + appBaseVersion + "." + appBuildVersion;
                }
            }
            if (!MyDirExists(tmpfolder))
            {
                if (!String.IsNullOrEmpty(appBaseVersion) && !String.IsNullOrEmpty(appBuildVersion))
                {
                    tmpfolder = TrailingBackslash(folderName) + @"Evvovik Dental Systems\" + myappProduct + " SW " + appBaseVersion + ".0." + appBuildVersion;
                }
            }
            // The version-less folder name is tried only when appDirName has no dot. appDirName is
            // read with instance calls here and in the shortcut loop, so it must not be null.
            if (!MyDirExists(tmpfolder))
            {
                if (!appDirName.Contains("."))
                {
                    tmpfolder = TrailingBackslash(folderName) + @"Evvovik Dental Systems\" + myappProduct;
                }
            }
            if (!MyDirExists(tmpfolder))
            {
                // For beta and RC names, a single fixed beta folder name is tried last.
                if (IsBeta)
                {
                    tmpfolder = TrailingBackslash(folderName) + @"Evvovik Dental Systems\" + myappProduct + " SW 4.4 Beta 2";
                }
            }
            // When no candidate exists, tmpfolder is cleared so the whole folder section is
            // skipped and only the shortcut scan below contributes items.
            if (!MyDirExists(tmpfolder))
            {
                tmpfolder = String.Empty;
            }
            if (!String.IsNullOrEmpty(tmpfolder))
            {
                // The Tools subfolder is added before the product folder's own files. Its path,
                // with a trailing backslash, is then searched for under the installer Folders key
                // in HKLM.
                toolsfolder = TrailingBackslash(tmpfolder) + "Tools";
                if (MyDirExists(toolsfolder))
                {
                    ret += AddEvvovikItem(productCode, "Folder", toolsfolder, _emptyParameter, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                    ret += FindEvvovikRegvalue(productCode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders\", TrailingBackslash(toolsfolder),
                        ref myEvvovikItemList);
                }
                // Directory.GetFiles here is not recursive, so only the top-level files of the
                // product folder are added. Subfolders other than Tools are not walked.
                string[] fileEntries = Directory.GetFiles(tmpfolder);
                foreach (string fileitem in fileEntries)
                {
                    ret += AddEvvovikItem(productCode, "File", fileitem, _emptyParameter, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                }
                // The product folder itself is added after its files, followed by its own lookup
                // under the installer Folders key.
                ret += AddEvvovikItem(productCode, "Folder", tmpfolder, _emptyParameter, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                ret += FindEvvovikRegvalue(productCode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders\", TrailingBackslash(tmpfolder),
                    ref myEvvovikItemList);
            }
            // now use data from *.lnk shortcuts. but only those which have the same target as the ApplicationPath from * matches ;
            string[] fileEntriesLnk = Directory.GetFiles(folderName);
            {
                // folderName is listed without a filter, so every file in it is checked. Only
                // names that fit one of the ".LNK" patterns, or whose shortcut target fits the
                // application path, are kept.
                bool isMatch = false;
                foreach (string fileitem in fileEntriesLnk)
                {
                    // isMatch is reset for each file. The name patterns below can only set it to
                    // true, so their order does not matter until the target check overrides them.
                    isMatch = false;
                    currfilename = Path.GetFileName(fileitem);
                    // Both sides are uppercased, so matching ignores case. With product "X", base
                    // "4.4" and build "123", the exact names tried are "X.LNK" from appDirName, "X
                    // SW 4.4.LNK", "X SW 4.4.0.LNK" and "X SW 4.4.123.LNK", plus the same three
                    // with appFullName in place of the product name.
                    tmpfilename = appDirName + ".LNK";
                    if (currfilename.ToUpper() == tmpfilename.ToUpper()) isMatch = true;
                    tmpfilename = myappProduct + " SW " + appBaseVersion + ".LNK";
                    if (currfilename.ToUpper() == tmpfilename.ToUpper()) isMatch = true;
                    tmpfilename = appFullName + " SW " + appBaseVersion + ".LNK";
                    if (currfilename.ToUpper() == tmpfilename.ToUpper()) isMatch = true;
                    tmpfilename = myappProduct + " SW " + appBaseVersion + ".0.LNK";
                    if (currfilename.ToUpper() == tmpfilename.ToUpper()) isMatch = true;
                    tmpfilename = appFullName + " SW " + appBaseVersion + ".0.LNK";
                    if (currfilename.ToUpper() == tmpfilename.ToUpper()) isMatch = true;
                    tmpfilename = myappProduct + " SW " + appBaseVersion + "." + appBuildVersion + ".LNK";
                    if (currfilename.ToUpper() == tmpfilename.ToUpper()) isMatch = true;
                    tmpfilename = appFullName + " SW " + appBaseVersion + "." + appBuildVersion + ".LNK";
                    if (currfilename.ToUpper() == tmpfilename.ToUpper()) isMatch = true;
                    // SearchGenericShortcuts is a member field, rewritten for every file. It is
                    // true only when appDirName does not contain the base version: appDirName "X"
                    // with base "4.4" turns on the version-less names such as "X.LNK" and "X
                    // SW.LNK", while "X SW 4.4" turns them off. An empty appBaseVersion is always
                    // contained, so the generic names are then never tried.
                    SearchGenericShortcuts = !appDirName.ToUpper().Contains(appBaseVersion.ToUpper());
                    if (SearchGenericShortcuts)
                    {
                        tmpfilename = myappProduct + ".LNK";
                        if (currfilename.ToUpper() == tmpfilename.ToUpper()) isMatch = true;
                        tmpfilename = appFullName + ".LNK";
                        if (currfilename.ToUpper() == tmpfilename.ToUpper()) isMatch = true;
                        tmpfilename = myappProduct + " SW.LNK";
                        if (currfilename.ToUpper() == tmpfilename.ToUpper()) isMatch = true;
                        tmpfilename = appFullName + " SW.LNK";
                        if (currfilename.ToUpper() == tmpfilename.ToUpper()) isMatch = true;
                        tmpfilename = myappProduct + " SW 4.LNK";
                        if (currfilename.ToUpper() == tmpfilename.ToUpper()) isMatch = true;
                        tmpfilename = appFullName + " SW 4.LNK";
                        if (currfilename.ToUpper() == tmpfilename.ToUpper()) isMatch = true;
                        tmpfilename = myappProduct + " SW4.LNK";
                        if (currfilename.ToUpper() == tmpfilename.ToUpper()) isMatch = true;
                        tmpfilename = appFullName + " SW4.LNK";
                        if (currfilename.ToUpper() == tmpfilename.ToUpper()) isMatch = true;
                    }
                    // The beta patterns match as substrings of the file name, so a name with extra
                    // text in front, such as "Copy of X SW 4 BETA.LNK", still matches.
                    if (IsBeta)
                    {
                        tmpfilename = myappProduct + " SW 4 BETA.LNK";
                        if (currfilename.ToUpper().Contains(tmpfilename.ToUpper())) isMatch = true;
                        tmpfilename = myappProduct + " SW44 BETA.LNK";
                        if (currfilename.ToUpper().Contains(tmpfilename.ToUpper())) isMatch = true;
                        tmpfilename = appFullName + " SW 4 BETA.LNK";
                        if (currfilename.ToUpper().Contains(tmpfilename.ToUpper())) isMatch = true;
                        tmpfilename = appFullName + " SW4 BETA.LNK";
                        if (currfilename.ToUpper().Contains(tmpfilename.ToUpper())) isMatch = true;
                        tmpfilename = myappProduct + " SW 4.4 BETA 2.LNK";
                        if (currfilename.ToUpper().Contains(tmpfilename.ToUpper())) isMatch = true;
                        tmpfilename = myappProduct + " SW44 BETA 2.LNK";
                        if (currfilename.ToUpper().Contains(tmpfilename.ToUpper())) isMatch = true;
                        tmpfilename = appFullName + " SW 4.4 BETA 2.LNK";
                        if (currfilename.ToUpper().Contains(tmpfilename.ToUpper())) isMatch = true;
                        tmpfilename = appFullName + " SW4 BETA 2.LNK";
                        if (currfilename.ToUpper().Contains(tmpfilename.ToUpper())) isMatch = true;
                    }
                    // The first three RC patterns match as substrings. The last one matches only
                    // the whole file name.
                    if (IsRC)
                    {
                        tmpfilename = myappProduct + " SW 4 RC.LNK";
                        if (currfilename.ToUpper().Contains(tmpfilename.ToUpper())) isMatch = true;
                        tmpfilename = myappProduct + " SW4 RC.LNK";
                        if (currfilename.ToUpper().Contains(tmpfilename.ToUpper())) isMatch = true;
                        tmpfilename = appFullName + " SW 4 RC.LNK";
                        if (currfilename.ToUpper().Contains(tmpfilename.ToUpper())) isMatch = true;
                        tmpfilename = appFullName + " SW4 RC.LNK";
                        if (currfilename.ToUpper() == tmpfilename.ToUpper()) isMatch = true;
                    }
                    // When applicationPath is set, the target check replaces every name result. A
                    // file is kept only if its shortcut target contains the uppercased
                    // applicationPath with a trailing backslash. For example, "C:\App" becomes
                    // "C:\APP\" and matches a target "c:\app\bin\run.exe". This keeps such a file
                    // even when no name pattern matched, and drops a name match whose target
                    // points elsewhere. With an empty applicationPath, the name patterns alone
                    // decide.
                    string myTarget = GetShortcutTargetFile(fileitem);
                    if (!String.IsNullOrEmpty(applicationPath))
                    {
                        if (!String.IsNullOrEmpty(myTarget) && myTarget.ToUpper().Contains(TrailingBackslash(applicationPath.ToUpper())))
                        {
                            isMatch = true;
                        }
                        else
                        {
                            isMatch = false;
                        }
                    }
                    if (isMatch)
                    {
                        // Each kept shortcut is added as a "File" item, the same type as the files
                        // taken from the product folder.
                        ret += AddEvvovikItem(productCode, "File", fileitem, _emptyParameter, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                    }
                }
                // Returns the sum of what AddEvvovikItem and FindEvvovikRegvalue returned for this
                // product.
                return ret;
            }
        }

        /// <summary>
        /// 1.02
        /// </summary>
        public string ExportProductItemLists(string productcode, string productgroup, string myoutputfolder, string myoutputfilename, bool installedonly)
        {
            // The time is read once, so every default file name built in this call carries the
            // same 14-digit local timestamp in yyyyMMddHHmmss form.
            DateTime n = DateTime.Now;
            string retv = string.Empty;
            string outputfilename = string.Empty;
            // A missing or empty output folder falls back to _systemTempDir before any name is
            // built.
            if (String.IsNullOrEmpty(myoutputfolder) || !MyDirExists(myoutputfolder))
            {
                myoutputfolder = _systemTempDir;
            }
            foreach (EvvovikProductDefinition productDefinitionItem in EvvovikProductDefinitions)
            {
                // The group filter compares case-insensitively with AppProductName. The code
                // filter uppercases only the argument and compares it with ProductCode as stored.
                // An empty group or code lets every definition through that filter.
                if (String.IsNullOrEmpty(productgroup) || productgroup.ToUpper() == productDefinitionItem.AppProductName.ToUpper())
                {
                    if (String.IsNullOrEmpty(productcode) || productcode.ToUpper() == productDefinitionItem.ProductCode)
                    {
                        // With installedonly set, only definitions whose IsInstalled is true are
                        // exported. Otherwise every definition that passes the filters is
                        // exported.
                        if (!installedonly || productDefinitionItem.IsInstalled)
                        {
                            // FindProductByCode is called for a definition whose IsScannedAlready
                            // flag is false, before its ItemList is read below.
                            if (!productDefinitionItem.IsScannedAlready)
                            {
                                FindProductByCode(productDefinitionItem.ProductCode);
                            }
                            // A matching definition with an empty ItemList is reported and
                            // skipped; the export goes on with the next definition.
                            if (!productDefinitionItem.ItemList.Any())
                            {
                                retv += "Nothing to export for: " + productDefinitionItem.AppFullName + Environment.NewLine;
                                continue;
                            }
                            // The default name is "BrideNo_Itemlist_" followed by AppProductName,
                            // BaseFullVersion, BuildVersion, the timestamp and ProductCode, joined
                            // by underscores and ending in ".xml". Each later step runs only while
                            // the whole path, folder included, is over 255 characters, and drops
                            // more parts. The last step leaves just AppProductName plus ".xml" in
                            // the output folder.
                            if (String.IsNullOrEmpty(myoutputfilename))
                            {
                                outputfilename = TrailingBackslash(myoutputfolder) + "BrideNo_Itemlist_"
                                                 + productDefinitionItem.AppProductName + "_"
                                                 + productDefinitionItem.BaseFullVersion + "_"
                                                 + productDefinitionItem.BuildVersion + "_"
                                                 + n.ToString("yyyyMMddHHmmss") + "_"
                                                 + productDefinitionItem.ProductCode + ".xml";
                                if (outputfilename.Length > 255)
                                {
                                    outputfilename = TrailingBackslash(myoutputfolder) + "_"
                                                     + productDefinitionItem.AppProductName + "_"
                                                     + productDefinitionItem.BaseFullVersion + "_"
                                                     + productDefinitionItem.ProductCode + ".xml";
                                }
                                if (outputfilename.Length > 255)
                                {
                                    outputfilename = TrailingBackslash(myoutputfolder) + "BrideNo_Itemlist"
                                                     + productDefinitionItem.ProductCode + "_"
                                                     + productDefinitionItem.AppProductName + "_"
                                                     + productDefinitionItem.BaseFullVersion + "_"
                                                     + productDefinitionItem.ProductCode + ".xml";
                                }
                                if (outputfilename.Length > 255)
                                {
                                    outputfilename = TrailingBackslash(myoutputfolder) + "BrideNo_Itemlist"
                                                     + productDefinitionItem.AppProductName + "_"
                                                     + productDefinitionItem.ProductCode + ".xml";
                                }
                                if (outputfilename.Length > 255)
                                {
                                    outputfilename = TrailingBackslash(myoutputfolder) + "BrideNo_Itemlist"
                                                     + productDefinitionItem.AppProductName + ".xml";
                                }
                                if (outputfilename.Length > 255)
                                {
                                    outputfilename = TrailingBackslash(myoutputfolder) + productDefinitionItem.AppProductName + ".xml";
                                }
                            }
                            else
                            {
                                // A caller-given file name is used unchanged for every definition
                                // that passes the filters.
                                outputfilename = myoutputfilename;
                            }
                            // ExportEvvovikItemList reads ProductOutputFile to choose its folder,
                            // so this must be set before the call.
                            ProductOutputFile = outputfilename;
                            // Only a true result adds a "Created file" line and a log entry. A
                            // false result, from an empty list or a caught exception, adds nothing
                            // to the returned text.
                            if (ExportEvvovikItemList(productDefinitionItem.AppProductName, productDefinitionItem.ProductCode, productDefinitionItem.ItemList,
                            productDefinitionItem.AppFullName, productDefinitionItem.BaseFullVersion, productDefinitionItem.BuildVersion, outputfilename))
                            {
                                retv += "Created file: " + outputfilename + Environment.NewLine;
                                WriteToLogAlways("Created file: " + outputfilename);
                            }
                        }
                    }
                }
            }
            return retv;
        }

        /// <summary>
        /// 1.00
        /// </summary>
        private bool ExportEvvovikItemList(string productname, string productcode, List<EvvovikItem> myEvvovikItemList,
            string appfullname, string basefullversion, string buildversion, string exportfilename)
        {
            try
            {
                string myxmlname = string.Empty;
                string myxmlfolder = string.Empty;
                // An empty list returns false. After an exception the method also returns false.
                if (myEvvovikItemList.Count == 0) return false;
                string myoutputfolder = string.Empty;
                // The output folder is the parent of ProductOutputFile when that folder exists,
                // with a trailing backslash. Otherwise it is _systemTempDir.
                if (!String.IsNullOrEmpty(ProductOutputFile) && MyDirExists(GetParentFolderPath(ProductOutputFile)))
                {
                    myoutputfolder = TrailingBackslash(GetParentDir(ProductOutputFile));
                }
                if (!MyDirExists(myoutputfolder))
                {
                    myoutputfolder = _systemTempDir;
                }
                DateTime n = DateTime.Now;
                // A name already ending in ".XML" or ".SBD", in any case, is written exactly as
                // given, so the folder found above is not applied to it. Any other name is treated
                // as a prefix: with folder "C:\Out\" and name "Export", the result is
                // "C:\Out\Export", then appfullname, "_", the timestamp, "_", productcode and
                // ".xml".
                if (!exportfilename.ToUpper().EndsWith(".XML") && !exportfilename.ToUpper().EndsWith(".SBD"))
                {
                    exportfilename = myoutputfolder + exportfilename + appfullname + "_"
                        + n.ToString("yyyyMMddHHmmss") + "_" + productcode + ".xml";
                    // Each shortening step runs only while the path is still over 255 characters.
                    // The final step writes productname plus ".xml" with no folder, which is
                    // resolved against the current directory.
                    if (exportfilename.Length > 255)
                    {
                        exportfilename = myoutputfolder + exportfilename + productname + "_" + basefullversion + "_" + productcode + ".xml";
                    }
                    if (exportfilename.Length > 255)
                    {
                        exportfilename = myoutputfolder + exportfilename + "_" + productname + "_" + basefullversion + "_" + productcode + ".xml";
                    }
                    if (exportfilename.Length > 255)
                    {
                        exportfilename = myoutputfolder + exportfilename + productname + "_" + productcode + ".xml";
                    }
                    if (exportfilename.Length > 255)
                    {
                        exportfilename = myoutputfolder + exportfilename + productname + ".xml";
                    }
                    if (exportfilename.Length > 255)
                    {
                        exportfilename = myoutputfolder + productname + ".xml";
                    }
                    if (exportfilename.Length > 255)
                    {
                        exportfilename = productname + ".xml";
                    }
                }
                myxmlname = exportfilename;
                XmlWriterSettings myxmlsettings = new XmlWriterSettings();
                myxmlsettings.Indent = true;
                myxmlsettings.NewLineOnAttributes = false;
                // XmlWriter.Create opens the target file for writing. The document has a root
                // element with Executable and Version attributes, one EvvovikProduct child, and
                // one EvvovikItem element per list entry inside it.
                XmlWriter myxmlwriter = XmlWriter.Create(myxmlname, myxmlsettings);
                myxmlwriter.WriteStartDocument();
                myxmlwriter.WriteStartElement("EvvovikProductManager");
                string myExecutable = Process.GetCurrentProcess().MainModule.ModuleName;
                if (!String.IsNullOrEmpty(myExecutable))
                {
                    myxmlwriter.WriteAttributeString("Executable", myExecutable);
                }
                string myVersion = string.Empty;
                // The version is the AssemblyFileVersionAttribute of the executing assembly, and
                // only the first returned attribute is read. When it yields no text, the Version
                // attribute is left out.
                object[] objArray = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
                if ((objArray != null) && (objArray[0] != null))
                {
                    AssemblyFileVersionAttribute assemblyFileVersionAttribute = objArray[0] as AssemblyFileVersionAttribute;
                    myVersion = assemblyFileVersionAttribute.Version;
                }
                if (!String.IsNullOrEmpty(myVersion))
                {
                    myxmlwriter.WriteAttributeString("Version", myVersion);
                }
                myxmlwriter.WriteStartElement("EvvovikProduct");
                bool itexisted = false;
                // Only an installed definition whose ProductCode equals productcode, ignoring
                // case, supplies the full attribute set. A second matching definition would write
                // the same attribute names again on one element, which XmlWriter rejects with an
                // exception, so the method then returns false.
                foreach (EvvovikProductDefinition productDefinitionItem in EvvovikProductDefinitions)
                {
                    if (!String.IsNullOrEmpty(productcode) && productcode.ToUpper() == productDefinitionItem.ProductCode.ToUpper()
                        && productDefinitionItem.IsInstalled)
                    {
                        itexisted = true;
                        myxmlwriter.WriteAttributeString("AppProductName", productDefinitionItem.AppProductName);
                        myxmlwriter.WriteAttributeString("ProductCode", productDefinitionItem.ProductCode);
                        myxmlwriter.WriteAttributeString("ProductGroup", productDefinitionItem.ProductGroup);
                        myxmlwriter.WriteAttributeString("Description", productDefinitionItem.Description);
                        myxmlwriter.WriteAttributeString("ReleaseType", productDefinitionItem.ReleaseType);
                        myxmlwriter.WriteAttributeString("InstallType", productDefinitionItem.InstallType);
                        myxmlwriter.WriteAttributeString("AppType", productDefinitionItem.AppType);
                        myxmlwriter.WriteAttributeString("AppName", productDefinitionItem.AppName);
                        myxmlwriter.WriteAttributeString("AppBaseName", productDefinitionItem.AppBaseName);
                        myxmlwriter.WriteAttributeString("AppDirName", productDefinitionItem.AppDirName);
                        myxmlwriter.WriteAttributeString("AppFullName", productDefinitionItem.AppFullName);
                        myxmlwriter.WriteAttributeString("BaseVersion", productDefinitionItem.BaseVersion);
                        myxmlwriter.WriteAttributeString("BaseFullVersion", productDefinitionItem.BaseFullVersion);
                        myxmlwriter.WriteAttributeString("BuildVersion", productDefinitionItem.BuildVersion);
                        myxmlwriter.WriteAttributeString("UpgradeCode", productDefinitionItem.UpgradeCode);
                        myxmlwriter.WriteAttributeString("CreationDate", productDefinitionItem.CreationDate);
                        myxmlwriter.WriteAttributeString("InstallRoot", productDefinitionItem.InstallRoot);
                        myxmlwriter.WriteAttributeString("ApplicationPath", productDefinitionItem.ApplicationPath);
                        myxmlwriter.WriteAttributeString("ProviderKey", productDefinitionItem.ProviderKey);
                        myxmlwriter.WriteAttributeString("BundleUpgradeCode", productDefinitionItem.BundleUpgradeCode);
                    }
                }
                // When no installed definition matched, only five attributes are written, taken
                // from the arguments. The name attribute here is "ProductName", not
                // "AppProductName".
                if (!itexisted)
                {
                    myxmlwriter.WriteAttributeString("ProductName", productname);
                    myxmlwriter.WriteAttributeString("ProductCode", productcode);
                    myxmlwriter.WriteAttributeString("AppFullName", appfullname);
                    myxmlwriter.WriteAttributeString("BaseFullVersion", basefullversion);
                    myxmlwriter.WriteAttributeString("BuildVersion", buildversion);
                }
                // Each item becomes one empty EvvovikItem element carrying its five fields as
                // attributes, in list order.
                foreach (EvvovikItem myitem in myEvvovikItemList)
                {
                    myxmlwriter.WriteStartElement("EvvovikItem");
                    myxmlwriter.WriteAttributeString("ItemType", myitem.ItemType);
                    myxmlwriter.WriteAttributeString("ItemBase", myitem.ItemBase);
                    myxmlwriter.WriteAttributeString("ItemName", myitem.ItemName);
                    myxmlwriter.WriteAttributeString("ItemValueName", myitem.ItemValueName);
                    myxmlwriter.WriteAttributeString("ItemValueContent", myitem.ItemValueContent);
                    myxmlwriter.WriteEndElement();
                }
                // The first end call closes EvvovikProduct and the second closes the root. Close
                // then flushes the file before the success log entry.
                myxmlwriter.WriteEndElement();
                myxmlwriter.WriteEndElement();
                myxmlwriter.WriteEndDocument();
                myxmlwriter.Close();
                WriteToLog("ItemList exported to: " + myxmlname);
            }
            catch (Exception exe)
            {
                WriteToLog("Exception in ExportEvvovikItemList for: " + productcode);
                WriteToLog("Exception message: " + exe.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 1.01
        /// </summary>
        public string ExportProductDefinitions(string productgroup, string myoutputfilename)
        {
            // This overload exports every definition in the group, whatever its install state or
            // item count.
            return ExportProductDefinitions(productgroup, myoutputfilename, false);
        }

        /// <summary>
        /// 1.01
        /// </summary>
        public string ExportProductDefinitions(string productgroup, string myoutputfilename, bool installedonly)
        {
            WriteToLog("ExportProductDefinitions call");
            string myxmlname = string.Empty;
            string retv = string.Empty;
            // With no definitions loaded, the message is returned and no file is created.
            if (EvvovikProductDefinitions.Count == 0)
            {
                retv = "No products found to be exported.";
                return retv;
            }
            if (!String.IsNullOrEmpty(myoutputfilename))
            {
                myxmlname = myoutputfilename;
            }
            else
            {
                // With no file name and no group, the default name is used, and the group stays
                // empty so the filter below keeps every definition.
                if (String.IsNullOrEmpty(productgroup))
                {
                    myxmlname = "BrideNo_Productitemlist";
                }
                else
                {
                    myxmlname = productgroup;
                }
                DateTime n = DateTime.Now;
                // The default file goes to the current working directory, not to an output folder.
                // Its name is the group, or "BrideNo_Productitemlist", followed by the timestamp,
                // the user name and the machine name, joined by underscores and ending in ".xml".
                myxmlname = TrailingBackslash(Directory.GetCurrentDirectory()) + myxmlname + "_" + n.ToString("yyyyMMddHHmmss") + "_" + Environment.UserName + "_" + Environment.MachineName + ".xml";
            }
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.NewLineOnAttributes = false;
            // There is no try block in this method, so an exception from creating or writing the
            // file reaches the caller.
            XmlWriter myxmlwriter = XmlWriter.Create(myxmlname, settings);
            myxmlwriter.WriteStartDocument();
            myxmlwriter.WriteStartElement("EvvovikProductConfiguration");
            foreach (EvvovikProductDefinition productDefinitionItem in EvvovikProductDefinitions)
            {

                if (String.IsNullOrEmpty(productgroup) || productgroup.ToUpper() == productDefinitionItem.AppProductName.ToUpper())
                {
                    // With installedonly set, a definition is written when it has items or
                    // IsInstalled is true. Without it, every definition in the group is written.
                    if (!installedonly || productDefinitionItem.ItemList.Count != 0 || productDefinitionItem.IsInstalled)
                    {
                        myxmlwriter.WriteStartElement("EvvovikProduct");
                        myxmlwriter.WriteAttributeString("AppProductName", productDefinitionItem.AppProductName);
                        myxmlwriter.WriteAttributeString("ProductCode", productDefinitionItem.ProductCode);
                        myxmlwriter.WriteAttributeString("AppName", productDefinitionItem.AppName);
                        myxmlwriter.WriteAttributeString("AppBaseName", productDefinitionItem.AppBaseName);
                        myxmlwriter.WriteAttributeString("AppDirName", productDefinitionItem.AppDirName);
                        myxmlwriter.WriteAttributeString("AppFullName", productDefinitionItem.AppFullName);
                        myxmlwriter.WriteAttributeString("BaseVersion", productDefinitionItem.BaseVersion);
                        myxmlwriter.WriteAttributeString("BaseFullVersion", productDefinitionItem.BaseFullVersion);
                        myxmlwriter.WriteAttributeString("BuildVersion", productDefinitionItem.BuildVersion);
                        myxmlwriter.WriteAttributeString("UpgradeCode", productDefinitionItem.UpgradeCode);
                        myxmlwriter.WriteAttributeString("CreationDate", productDefinitionItem.CreationDate);
                        // Without installedonly, each product carries only the eleven attributes
                        // above. With it, ApplicationPath and one nested EvvovikItem element per
                        // item are added.
                        if (installedonly)
                        {
                            myxmlwriter.WriteAttributeString("ApplicationPath", productDefinitionItem.ApplicationPath);
                            if (productDefinitionItem.ItemList.Count > 0)
                            {
                                foreach (EvvovikItem myitem in productDefinitionItem.ItemList)
                                {
                                    myxmlwriter.WriteStartElement("EvvovikItem");
                                    myxmlwriter.WriteAttributeString("ItemType", myitem.ItemType);
                                    myxmlwriter.WriteAttributeString("ItemBase", myitem.ItemBase);
                                    myxmlwriter.WriteAttributeString("ItemName", myitem.ItemName);
                                    myxmlwriter.WriteAttributeString("ItemValueName", myitem.ItemValueName);
                                    myxmlwriter.WriteAttributeString("ItemValueContent", myitem.ItemValueContent);
                                    myxmlwriter.WriteEndElement();
                                }
                            }
                        }
                        myxmlwriter.WriteEndElement();
                    }
                }
            }
            myxmlwriter.WriteEndElement();
            myxmlwriter.WriteEndDocument();
            myxmlwriter.Close();
            // The message separates its text and path with "\n", and the same text is logged and
            // returned.
            retv = "ItemList exported to: \n" + myxmlname;
            WriteToLog(retv);
            return retv;
        }

        /// <summary>
        /// 1.00
        /// </summary>
        public string ConvertProductGUIDToCode(string inguid)
        {
            string retv = String.Empty;
            // IsProductCode must accept the input first; otherwise an empty string is returned.
            // The input is read in the braced 8-4-4-4-12 form, where index 0 is the opening brace
            // and indexes 9, 14, 19 and 24 are hyphens, so those positions are never copied.
            if (!IsProductCode(inguid))
            {
                return retv;
            }
            // The first three groups are copied in reverse order, and the last sixteen hex digits
            // are copied in swapped pairs. For example, "{12345678-ABCD-EF01-2345-6789ABCDEF01}"
            // becomes "87654321DCBA10FE32547698BADCFE10", always 32 characters with no braces or
            // hyphens.
            retv = retv + inguid[8];
            retv = retv + inguid[7];
            retv = retv + inguid[6];
            retv = retv + inguid[5];
            retv = retv + inguid[4];
            retv = retv + inguid[3];
            retv = retv + inguid[2];
            retv = retv + inguid[1];

            retv = retv + inguid[13];
            retv = retv + inguid[12];
            retv = retv + inguid[11];
            retv = retv + inguid[10];

            retv = retv + inguid[18];
            retv = retv + inguid[17];
            retv = retv + inguid[16];
            retv = retv + inguid[15];

            // From the fourth group on, each pair of characters is written second-first, so "23"
            // at indexes 20 and 21 comes out as "32".
            retv = retv + inguid[21];
            retv = retv + inguid[20];

            retv = retv + inguid[23];
            retv = retv + inguid[22];

            retv = retv + inguid[26];
            retv = retv + inguid[25];

            retv = retv + inguid[28];
            retv = retv + inguid[27];

            retv = retv + inguid[30];
            retv = retv + inguid[29];

            retv = retv + inguid[32];
            retv = retv + inguid[31];

            retv = retv + inguid[34];
            retv = retv + inguid[33];

            retv = retv + inguid[36];
            retv = retv + inguid[35];

            return retv;
        }

        /// <summary>
        /// 1.00
        /// </summary>
        public string ConvertProductCodeToGUID(string inguid)
        {
            // Only the length is checked, so any 32 characters are accepted and their case is
            // kept. Other lengths return an empty string.
            string retv = String.Empty;
            if (inguid.Length != 32)
            {
                return retv;
            }
            // This rebuilds the braced form by reversing the packing.
            // "87654321DCBA10FE32547698BADCFE10" gives "{12345678-ABCD-EF01-2345-6789ABCDEF01}":
            // the first 16 characters are reversed in blocks of 8, 4 and 4, and the remaining
            // characters are swapped in pairs.
            retv += "{";
            retv = retv + inguid[7];
            retv = retv + inguid[6];
            retv = retv + inguid[5];
            retv = retv + inguid[4];
            retv = retv + inguid[3];
            retv = retv + inguid[2];
            retv = retv + inguid[1];
            retv = retv + inguid[0];
            retv += "-";
            retv = retv + inguid[11];
            retv = retv + inguid[10];
            retv = retv + inguid[9];
            retv = retv + inguid[8];
            retv += "-";
            retv = retv + inguid[15];
            retv = retv + inguid[14];
            retv = retv + inguid[13];
            retv = retv + inguid[12];
            retv += "-";
            // The fourth group is built from two swapped pairs, unlike the first three groups,
            // which are reversed as a whole.
            retv = retv + inguid[17];
            retv = retv + inguid[16];
            retv = retv + inguid[19];
            retv = retv + inguid[18];
            retv += "-";
            retv = retv + inguid[21];
            retv = retv + inguid[20];
            retv = retv + inguid[23];
            retv = retv + inguid[22];
            retv = retv + inguid[25];
            retv = retv + inguid[24];
            retv = retv + inguid[27];
            retv = retv + inguid[26];
            retv = retv + inguid[29];
            retv = retv + inguid[28];
            retv = retv + inguid[31];
            retv = retv + inguid[30];
            retv += "}";
            return retv;
        }

        private int countOccurrences(string needle, string haystack)
        {
            // Counts non-overlapping occurrences by measuring how much shorter the haystack gets
            // when every needle is removed. For "ab" in "xabyab" the result is (6 - 2) / 2 = 2,
            // and for "aa" in "aaa" it is (3 - 1) / 2 = 1. An empty needle or haystack returns 0.
            if (String.IsNullOrEmpty(needle) || String.IsNullOrEmpty(haystack)) return 0;
            return (haystack.Length - haystack.Replace(needle, "").Length) / needle.Length;
        }

        /// <summary>
        /// 1.00
        /// </summary>
        public static Boolean DeleteEvvovikFile(string filename)
        {
            Boolean retv = false;
            if (String.IsNullOrEmpty(filename) || !MyFileExists(filename))
            {
                return false;
            }
            try
            {
                // For an ".EXE" file, a running process with the same file name is killed only
                // when its path equals the full filename, ignoring case. A process of the same
                // name started from another folder is left running.
                if (filename.ToUpper().EndsWith(".EXE"))
                {
                    FileInfo exeInfo = new FileInfo(filename);
                    string tmpfilename = exeInfo.Name;
                    if (SCUtils.IsProcessOpen(tmpfilename))
                    {
                            string tmpprocpath = SCUtils.GetOpenProcessPath(tmpfilename);
                            if (tmpprocpath.ToUpper() == filename.ToUpper() && SCUtils.KillProcess(tmpfilename))
                            {
                                WriteToLogAlways("Killed process: " + filename);
                            }
                    }
                }
                // The folder and file are checked again after the kill step, and either one
                // missing returns false without logging.
                if (!MyDirExists(Path.GetDirectoryName(filename)))
                {
                    return false;
                }
                if (!MyFileExists(filename))
                {
                    return false;
                }
                // Setting the attributes to Normal afterwards also clears Hidden and System, so
                // File.Delete is not blocked by them. Any exception is logged and leaves the
                // result false.
                FileAttributes attributes = File.GetAttributes(filename);
                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    File.SetAttributes(filename, attributes ^ FileAttributes.ReadOnly);
                }
                File.SetAttributes(filename, FileAttributes.Normal);
                WriteToLog("DeleteFile: " + filename);
                File.Delete(filename);
                retv = true;
            }
            catch (Exception exy)
            {
                WriteToLog("Exception while trying to DeleteFile: " + filename + " Ex: " + exy.Message);
            }
            return retv;
        }

        /// <summary>
        /// 1.01
        /// </summary>
        public static void DeleteDirectory(string path, bool recursive)
        {
            // Empty paths and paths under five characters are refused with a log entry. This
            // covers drive roots such as "C:\" and very short paths such as "C:\a".
            if (String.IsNullOrEmpty(path) || path.Length < 5)
            {
                WriteToLog("DeleteDirectory error, path is invalid: " + path);
                return;
            }
            // A trailing backslash is added so the path compares equally with each protected
            // folder, which is also built with one.
            path = TrailingBackslash(path);
            string tmpwin = TrailingBackslash(Environment.GetEnvironmentVariable("windir"));
            string tmpprogfiles = TrailingBackslash(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles).ToUpper());
            string tmpprogfiles86 = TrailingBackslash((Environment.GetEnvironmentVariable("ProgramFiles(x86)") ?? String.Empty).ToUpper());
            string tmpprogdatafiles = TrailingBackslash(TrailingBackslash((Environment.GetEnvironmentVariable("ProgramData") ?? String.Empty).ToUpper()) + "PACKAGE CACHE");
            string tmpapp = TrailingBackslash(Path.GetTempPath());

            // Deletion is refused when the path equals the Windows folder, Program Files, Program
            // Files (x86), ProgramData\Package Cache or the temp folder, compared
            // case-insensitively. Only exact equality is checked, so subfolders of these folders
            // can still be deleted.
            if ((path.ToUpper().Contains(":\\") && path.Length < 4) ||
                path.ToUpper() == tmpwin.ToUpper() || path.ToUpper() == tmpprogfiles.ToUpper() ||
                path.ToUpper() == tmpprogfiles86.ToUpper() || path.ToUpper() == tmpprogdatafiles.ToUpper() || path.ToUpper() == tmpapp.ToUpper())
            {
                WriteToLog("Fatal Error, was attempting to delete: '" + path + "'");
                return;
            }
            if (!MyDirExists(path))
            {
                return;
            }
            try
            {
                // The attribute changes apply to the directory itself. Its files get their
                // attributes cleared one by one in DeleteEvvovikFile.
                FileAttributes attributes = default(FileAttributes);
                attributes = File.GetAttributes(path);
                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    File.SetAttributes(path, attributes ^ FileAttributes.ReadOnly);
                }
                if ((attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
                {
                    File.SetAttributes(path, attributes ^ FileAttributes.Hidden);
                }
                if ((attributes & FileAttributes.System) == FileAttributes.System)
                {
                    File.SetAttributes(path, attributes ^ FileAttributes.System);
                }
                // Subfolders are deleted depth-first, before this folder's files, so
                // Directory.Delete below only finds an empty folder when every nested delete
                // succeeded. An exception here stops the remaining subfolders, but the second
                // block still runs.
                if (recursive)
                {
                    string[] dirEntries = Directory.GetDirectories(path);
                    foreach (string dirItem in dirEntries)
                    {
                        WriteToLog("DeleteDirectory recurse into: '" + dirItem + "'");
                        Thread.Sleep(1);
                        DeleteDirectory(dirItem, recursive);
                    }

                }
            }
            catch (Exception e)
            {
                WriteToLog("Exception while trying to DeleteDirectory SetAttributes in: '" + path + "'");
                WriteToLog("Exception message: " + e.Message);
            }
            try
            {

                // Files are removed through DeleteEvvovikFile, which swallows its own failures. A
                // file left behind makes the non-recursive Directory.Delete throw, and that
                // exception is logged here.
                string[] fileEntries = Directory.GetFiles(path);
                foreach (string fileItem in fileEntries)
                {
                    DeleteEvvovikFile(fileItem);
                }
                WriteToLog("DeleteDirectory: '" + path + "'");
                Thread.Sleep(1);
                Directory.Delete(path);
            }
            catch (Exception e)
            {
                WriteToLog("Exception while trying to DeleteDirectory deleting files in: '" + path + "'");
                WriteToLog("Exception message: " + e.Message);
            }
        }

        /// <summary>
        /// 1.00
        /// </summary>
        public static string TrailingBackslash(string inputstring)
        {
            // A null or empty input is returned unchanged. Otherwise one backslash is added only
            // when missing, so "C:\Temp" becomes "C:\Temp\" and "C:\Temp\" stays as it is.
            if (String.IsNullOrEmpty(inputstring)) return inputstring;
            if (inputstring[inputstring.Length - 1] != '\\')
            {
                return inputstring + "\\";
            }
            return inputstring;
        }

        /// <summary>
        /// 1.01
        /// </summary>
        public static string RemoveQuotes(string inputstring)
        {
            // The input must not be null. A fully quoted string longer than two characters loses
            // both quotes, so "\"abc\"" becomes "abc".
            if (inputstring.Length > 2 && inputstring[0] == '\"' && inputstring[inputstring.Length - 1] == '\"')
            {
                inputstring = inputstring.Substring(1);
                inputstring = inputstring.Substring(0, inputstring.Length - 1);
            }
            // A lone leading quote is dropped next. The last step then cuts from the last
            // remaining quote to the end, so "\"C:\a b\run.exe\" -x" becomes "C:\a b\run.exe" and
            // the trailing arguments are removed.
            if (inputstring.Length > 2 && inputstring[0] == '\"')
            {
                inputstring = inputstring.Substring(1);
            }
            if (inputstring.Contains("\""))
            {
                int strlen = inputstring.LastIndexOf("\"");
                inputstring = inputstring.Remove(strlen);
            }
            return inputstring;
        }
    }
}
