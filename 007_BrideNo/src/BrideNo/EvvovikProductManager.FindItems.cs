/*
 * Collects the leftovers of one installed product into a caller-supplied list of EvvovikItem
 * records: folders, files, shortcuts, registry keys and services. Each Find helper returns how
 * many entries it appended, and the callers add these counts into a running total. FindUEye is a
 * fixed search plan built from calls to these helpers. It probes the COM class, interface and type
 * library registrations only after something has already been found. Each helper that records an
 * entry does so through AddEvvovikItem, which refuses protected folders, applies the shared-root
 * exclusion rules and queues matching services for executables. FindOtherAppsInFolder separately
 * reports whether sibling product folders exist under a root.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Principal;
using System.IO;

namespace BrideNo
{
	/// <summary>
    /// Sicheres Entfernen von Evvovik Produkten
	/// </summary>
    public partial class EvvovikProductManager
    {
        /// <summary>
        /// Appends to the given list without clearing it, so entries already present are kept.
        /// Returns the number of entries this call added. The probes run in a set order: file
        /// system, application and uninstall keys, service, the HKU path, shortcuts, system files
        /// and drivers, and last the COM registrations.
        /// </summary>
        private int FindUEye(string productcode, ref System.Collections.Generic.List<EvvovikItem> myEvvovikItemList)
        {
            int iFoundCounter = 0;
            string convertcode = ConvertProductGUIDToCode(productcode);

            // A failed conversion only writes a log line. The search still continues and passes
            // the unconverted productcode to every helper.
            if (string.IsNullOrEmpty(convertcode))
            {
                WriteToLog("FindUEye convertcode could not be created from: " + productcode);
            }

            // Look for folders and content
            DoProgress(0, "Find UEye folders and files");
            // _programFiles is joined without a separator, so it must already end in a backslash
            // for the subfolder path to form. The whole folder becomes one Folder entry; its
            // contents are not listed one by one.
            iFoundCounter += FindEvvovikFolder(productcode, _programFiles + "IDS\\", ref myEvvovikItemList);

            // Look in registry
            DoProgress(0, "Find software entries");
            // Each FindEvvovikRegkey call adds at most one entry, so it contributes 0 or 1 to the
            // total. A missing key or an unknown hive name adds nothing.
            iFoundCounter += FindEvvovikRegkey(productcode, "HKCU", "Software\\IDS", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\IDS", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\uEyeInfo.exe", ref myEvvovikItemList);
            // The Wow6432Node paths cover the 32-bit registry view that 32-bit installers write to
            // on 64-bit Windows.
            iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\IDS", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\App Paths\\uEyeInfo.exe", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{0DEAF472-5D5C-4489-B7C4-F01E139A67B9}", ref myEvvovikItemList);

            // Look for UEyeService
            DoProgress(0, "Find Service");
            // Lists both the service key and the service. The ControlSet001/002 lookups below go
            // through FindEvvovikRegkey and list keys only.
            iFoundCounter += FindEvvovikService(productcode, "HKLM", "SYSTEM\\CurrentControlSet\\services\\", "DSCameraControlWinService", ref myEvvovikItemList);

            // Look in services
            iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SYSTEM\\CurrentControlSet\\services\\DSCameraControlWinService", ref myEvvovikItemList);
            // The numbered control sets can hold their own copies of the service key. These copies
            // are listed only as Regkey entries, with no Service entry.
            iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SYSTEM\\ControlSet001\\services\\DSCameraControlWinService", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SYSTEM\\ControlSet002\\services\\DSCameraControlWinService", ref myEvvovikItemList);

            // Look in HKU

            iFoundCounter += FindEvvovikRegkey(productcode, "HKU", _sidString + "Software\\IDS\\", ref myEvvovikItemList);

            // Each name is checked in five shortcut folders, so one call can add up to five
            // entries. A name with a Startup prefix is looked up in a Startup subfolder of each of
            // those folders.
            iFoundCounter += FindEvvovikShortCutFile(productcode, @"Startup\ActiveX VB Demo.lnk", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikShortCutFile(productcode, @"ActiveX VB Demo.lnk", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikShortCutFile(productcode, @"Startup\IDS Kameramanager.lnk", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikShortCutFile(productcode, @"IDS Kameramanager.lnk", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikShortCutFile(productcode, @"Startup\IDS Camera Manager.lnk", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikShortCutFile(productcode, @"IDS Camera Manager.lnk", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikShortCutFile(productcode, @"Startup\uEye Cockpit.lnk", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikShortCutFile(productcode, @"uEye Cockpit.lnk", ref myEvvovikItemList);

            // These folders are joined with the path fields as they stand, so each field must end
            // in a backslash. Only folders that exist are listed.
            iFoundCounter += FindEvvovikFolder(productcode, _commonDesktopShortcutPath + "IDS\\", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikFolder(productcode, _commonStartMenuShortcutPath + "IDS\\", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikFolder(productcode, _commonProgramsShortcutPath + "IDS\\", ref myEvvovikItemList);

            iFoundCounter += FindEvvovikFolder(productcode, _userDesktopShortcutPath + "IDS\\", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikFolder(productcode, _userProgramsShortcutPath + "IDS\\", ref myEvvovikItemList);

            // _windir is concatenated without a separator, so it needs its trailing backslash.
            // None of these names ends in .EXE, so AddEvvovikItem does not start a service lookup
            // for them.
            iFoundCounter += FindEvvovikFile(productcode, _windir + "System32\\uEye_api_64.dll", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikFile(productcode, _windir + "System32\\uEye_tools_64.dll", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikFile(productcode, _windir + "System32\\uEyeCam.ocx", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikFile(productcode, _windir + "System32\\uEyecapture.ax", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikFile(productcode, _windir + "System32\\uEye1d83.rra", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikFile(productcode, _windir + "System32\\uEye9705.rra", ref myEvvovikItemList);

            iFoundCounter += FindEvvovikFile(productcode, _windir + "SysWOW64\\uEye_api.dll", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikFile(productcode, _windir + "SysWOW64\\uEye_tools.dll", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikFile(productcode, _windir + "SysWOW64\\uEyeCam.ocx", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikFile(productcode, _windir + "SysWOW64\\uEyecapture.ax", ref myEvvovikItemList);

            iFoundCounter += FindEvvovikFile(productcode, _windir + "System32\\drivers\\ueye_boot_64.sys", ref myEvvovikItemList);
            iFoundCounter += FindEvvovikFile(productcode, _windir + "System32\\drivers\\uEye_usb_64.sys", ref myEvvovikItemList);

            iFoundCounter += FindEvvovikFolder(productcode, _commonStartMenuShortcutPath + "DriverStore\\FileRepository\\ueye_64.inf_amd64_neutral_260a819ee3dd7144\\", ref myEvvovikItemList);

            // The registration probes run only when at least one earlier probe found something.
            // For example, if every probe above returns 0, the method returns 0 without opening
            // any HKCR or Classes key.
            if (iFoundCounter > 0)
            {
                DoProgress(0, "Find HKCR typelibs and classes");
                iFoundCounter += FindEvvovikRegkey(productcode, "HKCR", "CLSID\\{02B4D715-CCDE-423D-A365-A332FC76FD47}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKCR", "CLSID\\{06ADBAB4-0047-4F9E-A42D-EBDAAFB000BE}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKCR", "CLSID\\{860BB310-5D01-11d0-BD3B-00A0C911CE86}\\Instance\\{92ac0998-2f09-4676-853177ad878a62}", ref myEvvovikItemList);
                // The final argument is true only on the first text of each recursive CLSID root
                // and false everywhere else. Keep that pattern when adding new searches.
                iFoundCounter += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKCR", "CLSID\\{083863F1-70DE-11D0-BD40-00A0C911CE86}\\Instance\\", "uEyeCapture", ref myEvvovikItemList, false);

                DoProgress(1, "Find HKCR CLSID recursively");
                // The same CLSID root is searched three times, once for each text. One subkey can
                // match more than one text, and then it is listed more than once.
                iFoundCounter += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKCR", "CLSID\\", "uEyeCapture", ref myEvvovikItemList, true);
                iFoundCounter += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKCR", "CLSID\\", "uEyeCam", ref myEvvovikItemList, false);
                iFoundCounter += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKCR", "CLSID\\", "uEye Property", ref myEvvovikItemList, false);

                iFoundCounter += FindEvvovikRegkey(productcode, "HKCR", "Interface\\{1E2CF239-B2BB-4F45-8527-3BAF61AF6509}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKCR", "Interface\\{F41BAB2D-7F06-4865-8CFD-DF8DD0467115}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKCR", "TypeLib\\{6DF32DBD-B2DD-4895-A028-AE7FCD043771}", ref myEvvovikItemList);

                iFoundCounter += FindEvvovikRegkey(productcode, "HKCR", "UEYECAM.uEyeCamCtrl", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKCR", "UEYECAM.uEyeCamCtrl.1", ref myEvvovikItemList);
                
                // Repeats the HKCR set under its Wow6432Node branch, for registrations made in the
                // 32-bit view.
                iFoundCounter += FindEvvovikRegkey(productcode, "HKCR", "Wow6432Node\\CLSID\\{02B4D715-CCDE-423D-A365-A332FC76FD47}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKCR", "Wow6432Node\\CLSID\\{06ADBAB4-0047-4F9E-A42D-EBDAAFB000BE}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKCR", "Wow6432Node\\CLSID\\{860BB310-5D01-11d0-BD3B-00A0C911CE86}\\Instance\\{92ac0998-2f09-4676-853177ad878a62}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKCR", "Wow6432Node\\CLSID\\{083863F1-70DE-11D0-BD40-00A0C911CE86}\\Instance\\", "uEyeCapture", ref myEvvovikItemList, false);

                DoProgress(0, "Find HKCR Wow6432Node CLSID recursively");
                iFoundCounter += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKCR", "Wow6432Node\\CLSID\\", "uEyeCapture", ref myEvvovikItemList, true);
                iFoundCounter += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKCR", "Wow6432Node\\CLSID\\", "uEyeCam", ref myEvvovikItemList, false);
                iFoundCounter += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKCR", "Wow6432Node\\CLSID\\", "uEye Property", ref myEvvovikItemList, false);

                iFoundCounter += FindEvvovikRegkey(productcode, "HKCR", "Wow6432Node\\Interface\\{1E2CF239-B2BB-4F45-8527-3BAF61AF6509}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKCR", "Wow6432Node\\Interface\\{F41BAB2D-7F06-4865-8CFD-DF8DD0467115}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKCR", "Wow6432Node\\TypeLib\\{6DF32DBD-B2DD-4895-A028-AE7FCD043771}", ref myEvvovikItemList);

                iFoundCounter += FindEvvovikRegkey(productcode, "HKCR", "Wow6432Node\\UEYECAM.uEyeCamCtrl", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKCR", "Wow6432Node\\UEYECAM.uEyeCamCtrl.1", ref myEvvovikItemList);

                DoProgress(0, "Find HKLM typelibs and classes");
                // Repeats the same keys under HKLM SOFTWARE\Classes, the machine-wide store that
                // HKCR presents merged with per-user classes.
                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\CLSID\\{02B4D715-CCDE-423D-A365-A332FC76FD47}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\CLSID\\{06ADBAB4-0047-4F9E-A42D-EBDAAFB000BE}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\CLSID\\{860BB310-5D01-11d0-BD3B-00A0C911CE86}\\Instance\\{92ac0998-2f09-4676-853177ad878a62}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKLM", "SOFTWARE\\Classes\\CLSID\\{083863F1-70DE-11D0-BD40-00A0C911CE86}\\Instance\\", "uEyeCapture", ref myEvvovikItemList, false);

                DoProgress(1, "Find HKLM CLSID recursively");
                iFoundCounter += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKLM", "SOFTWARE\\Classes\\CLSID\\", "uEyeCapture", ref myEvvovikItemList, true);
                iFoundCounter += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKLM", "SOFTWARE\\Classes\\CLSID\\", "uEyeCam", ref myEvvovikItemList, false);
                iFoundCounter += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKLM", "SOFTWARE\\Classes\\CLSID\\", "uEye Property", ref myEvvovikItemList, false);

                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\Interface\\{1E2CF239-B2BB-4F45-8527-3BAF61AF6509}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\Interface\\{F41BAB2D-7F06-4865-8CFD-DF8DD0467115}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\TypeLib\\{6DF32DBD-B2DD-4895-A028-AE7FCD043771}", ref myEvvovikItemList);

                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\UEYECAM.uEyeCamCtrl", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\UEYECAM.uEyeCamCtrl.1", ref myEvvovikItemList);
                
                // Same set again under the Wow6432Node branch inside SOFTWARE\Classes.
                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\Wow6432Node\\CLSID\\{02B4D715-CCDE-423D-A365-A332FC76FD47}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\Wow6432Node\\CLSID\\{06ADBAB4-0047-4F9E-A42D-EBDAAFB000BE}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\Wow6432Node\\CLSID\\{860BB310-5D01-11d0-BD3B-00A0C911CE86}\\Instance\\{92ac0998-2f09-4676-853177ad878a62}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKLM", "SOFTWARE\\Classes\\Wow6432Node\\CLSID\\{083863F1-70DE-11D0-BD40-00A0C911CE86}\\Instance\\", "uEyeCapture", ref myEvvovikItemList, false);

                DoProgress(0, "Find HKLM Wow6432Node CLSID recursively");
                iFoundCounter += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKLM", "SOFTWARE\\Classes\\Wow6432Node\\CLSID\\", "uEyeCapture", ref myEvvovikItemList, true);
                iFoundCounter += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKLM", "SOFTWARE\\Classes\\Wow6432Node\\CLSID\\", "uEyeCam", ref myEvvovikItemList, false);
                iFoundCounter += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKLM", "SOFTWARE\\Classes\\Wow6432Node\\CLSID\\", "uEye Property", ref myEvvovikItemList, false);

                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\Wow6432Node\\Interface\\{1E2CF239-B2BB-4F45-8527-3BAF61AF6509}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\Wow6432Node\\Interface\\{F41BAB2D-7F06-4865-8CFD-DF8DD0467115}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\Wow6432Node\\TypeLib\\{6DF32DBD-B2DD-4895-A028-AE7FCD043771}", ref myEvvovikItemList);

                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\Wow6432Node\\UEYECAM.uEyeCamCtrl", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Classes\\Wow6432Node\\UEYECAM.uEyeCamCtrl.1", ref myEvvovikItemList);
                
                // Same set under SOFTWARE\Wow6432Node\Classes, the path seen when the 32-bit view
                // is addressed from HKLM directly.
                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Classes\\CLSID\\{02B4D715-CCDE-423D-A365-A332FC76FD47}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Classes\\CLSID\\{06ADBAB4-0047-4F9E-A42D-EBDAAFB000BE}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Classes\\Wow6432Node\\CLSID\\{860BB310-5D01-11d0-BD3B-00A0C911CE86}\\Instance\\{92ac0998-2f09-4676-853177ad878a62}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Classes\\CLSID\\{083863F1-70DE-11D0-BD40-00A0C911CE86}\\Instance\\", "uEyeCapture", ref myEvvovikItemList, false);

                DoProgress(0, "Find HKLM more Wow6432Node CLSID recursively");
                iFoundCounter += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Classes\\CLSID\\", "uEyeCapture", ref myEvvovikItemList, true);
                iFoundCounter += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Classes\\CLSID\\", "uEyeCam", ref myEvvovikItemList, false);
                iFoundCounter += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Classes\\CLSID\\", "uEye Property", ref myEvvovikItemList, false);

                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Classes\\Interface\\{1E2CF239-B2BB-4F45-8527-3BAF61AF6509}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Classes\\Interface\\{F41BAB2D-7F06-4865-8CFD-DF8DD0467115}", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Classes\\TypeLib\\{6DF32DBD-B2DD-4895-A028-AE7FCD043771}", ref myEvvovikItemList);

                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Classes\\UEYECAM.uEyeCamCtrl", ref myEvvovikItemList);
                iFoundCounter += FindEvvovikRegkey(productcode, "HKLM", "SOFTWARE\\Wow6432Node\\Classes\\UEYECAM.uEyeCamCtrl.1", ref myEvvovikItemList);
            }

            // Includes the gated registration entries when the gate was passed.
            return iFoundCounter;
        }

        #region Add and Find
        /// <summary>
        /// Records one item and returns the number of entries added. The count includes any service
        /// entries found for an executable, so it can be more than 1. It returns 0 for an empty
        /// itemname, a refused folder, or an item skipped by the exclusion rules.
        /// </summary>
        private int AddEvvovikItem(string productcode, string itemtype, string itemname, string itembase, string itemvaluename, string itemvaluecontent, ref System.Collections.Generic.List<EvvovikItem> myEvvovikItemList)
        {
            int iFoundCounter = 0;

            if (string.IsNullOrEmpty(itemname))
            {
                return iFoundCounter;
            }

            if (itemtype == "Folder")
            {
                // Refuses any folder name shorter than four characters, such as "C:\" with three.
                // Also refuses the Windows directory and both Program Files roots, compared
                // without regard to case after TrailingBackslash is applied.
                if (itemname.Length < 4 || string.Equals(TrailingBackslash(itemname), _windir, StringComparison.CurrentCultureIgnoreCase) || TrailingBackslash(itemname.ToUpper()) == _programFiles.ToUpper() || TrailingBackslash(itemname.ToUpper()) == _programFilesX86.ToUpper()) // make sure we don't delete \\Windows!
                {
                    // Nothing is appended here, and 0 tells the caller that this folder was not
                    // counted.
                    WriteToLog("Fatal error, attempted to AddEvvovikItem folder: " + itemname);
                    return 0;
                }
            }
            // clear up services left behind
            if (itemtype == "File" && itemname.ToUpper().EndsWith(".EXE"))
            {
                // For an executable, looks for services named after the file both with and without
                // its extension. For "C:\App\svc.EXE", sExeName is "svc.EXE" and
                // LastIndexOf(".EXE") gives 3. Remove(3) then leaves "svc", so both "svc.EXE" and
                // "svc" are looked up.
                string sExeName = new FileInfo(itemname).Name;
                int sExeLength = sExeName.ToUpper().LastIndexOf(".EXE");
                string sExeNameNoExt = sExeName.Remove(sExeLength);

                // These service entries are appended before the executable itself, so they come
                // earlier in the list. Their counts are added to this call's return value.
                iFoundCounter += FindEvvovikService(productcode, "HKLM", "SYSTEM\\CurrentControlSet\\services\\", sExeName, ref myEvvovikItemList);
                iFoundCounter += FindEvvovikService(productcode, "HKLM", "SYSTEM\\CurrentControlSet\\services\\", sExeNameNoExt, ref myEvvovikItemList);
            }
            bool sSkip = false;
            if (itemtype == "Folder" || itemtype == "File")
            {
                // If the foldername is what we are deleting to do NOT exclude it   
                if (!NoOtherEvvovikApps && (!string.IsNullOrEmpty(InstallDir)))
                {
                    // Only paths outside InstallDir are considered for skipping; anything inside
                    // InstallDir is always kept. All the tests are substring checks on upper-cased
                    // text. So an InstallDir of "C:\ROOT\APP" also covers "C:\ROOT\APP2\X".
                    if (!itemname.ToUpper().Contains(InstallDir.ToUpper()) || (string.IsNullOrEmpty(InstallDir)))
                    {
                        // Files and folders under InstallRoot or InstallRootCADCAM are held back,
                        // because those roots may still be used by other applications. Regkey and
                        // Service items never reach this block.
                        if (!string.IsNullOrEmpty(InstallRoot) && itemname.ToUpper().Contains(InstallRoot.ToUpper()))
                        {
                            sSkip = true;
                        }

                        if (!string.IsNullOrEmpty(InstallRootCADCAM) && itemname.ToUpper().Contains(InstallRootCADCAM.ToUpper()))
                        {
                            sSkip = true;
                        }

                        // Should we also skip IRoot Data, CAD/CAM directories
                        if (itemname.ToUpper().Contains(@"CADCAM\TLIB\") || itemname.ToUpper().Contains(@"CADCAM\TLIBBIO\") || itemname.ToUpper().Contains(@"CADCAM\DATA\")
                            || itemname.ToUpper().Contains(@"CADCAM\CAMDATA\") || itemname.ToUpper().Contains(@"CADCAM\STACKDATA\") || itemname.ToUpper().Contains(@"CADCAM\COMMONDATA\")
                            || itemname.ToUpper().Contains(@"CADCAM\LOGS\") || itemname.ToUpper().Contains(@"CADCAM\INFINIDENTDATA\"))
                        {
                            // For the listed data subfolders, AddAppDataFolders set to true clears
                            // the skip so the data is listed anyway. For example, sSkip true and
                            // AddAppDataFolders true gives false. A data path outside both roots
                            // was never marked, so it stays listed either way.
                            sSkip = sSkip && !AddAppDataFolders;
                        }
                        if ( sSkip)
                        {
                            // The skipped item is neither appended nor logged.
                            return 0;
                        }
                    }
                }
            }
            // No duplicate check is made. An entry reached by two searches is listed and counted
            // twice, for example the service key found by FindEvvovikService and then by
            // FindEvvovikRegkey.
            EvvovikItem myEvvovikItem = new EvvovikItem()
            {
                ProductCode = productcode,
                ItemType = itemtype,
                ItemBase = itembase,
                ItemName = itemname,
                ItemValueName = itemvaluename,
                ItemValueContent = itemvaluecontent
            };

            // For Regkey items, ItemName holds the path relative to the hive and ItemBase holds
            // the hive name. Files, folders and services pass _emptyParameter for the base and
            // value fields.
            myEvvovikItemList.Add(myEvvovikItem);

            iFoundCounter++;
            WriteToLog("AddEvvovikItem type=" + itemtype + " code=" + productcode + " type=" + itemtype +
                " name=" + itemname + " base=" + itembase + " valuename=" + itemvaluename + " content=" + itemvaluecontent);

            return iFoundCounter;
        }

        /// <summary>
        /// Reports whether installrootcadcam has an immediate subfolder that equals, or starts
        /// with, any product name other than the one being removed. Returns false when the root is
        /// missing, or when no base name can be found from the arguments.
        /// </summary>
        private bool FindOtherAppsInFolder(string installrootcadcam, string appDirName, string appBaseName)
        {
            bool foundApp = false;
            string itemName = string.Empty;

            // if no App Folder is given use the install dir
            if (string.IsNullOrEmpty(installrootcadcam) || !MyDirExists(installrootcadcam))
            {
                return false;
            }

            // An existing path is reduced to one folder name: GetDirectoryName drops the last
            // segment and GetFileName takes what remains at the end. For "C:\Root\AppX\" this
            // yields "AppX". For "C:\Root\AppX" it yields "Root".
            if (!string.IsNullOrEmpty(appDirName) && appDirName.Contains("\\") && MyDirExists(appDirName))
            {
                appDirName = Path.GetFileName(Path.GetDirectoryName(appDirName));
            }

            // get App Name
            if (string.IsNullOrEmpty(appBaseName))
            {
                // The first entry in ProductNames whose name appears inside appDirName, ignoring
                // case, becomes the base name. The order of ProductNames therefore decides which
                // name wins when several match.
                foreach (string currName in ProductNames)
                {
                    if (appDirName.ToUpper().Contains(currName.ToUpper()))
                    {
                        appBaseName = currName;
                        break;
                    }
                }
            }

            // still no name - exit
            if (string.IsNullOrEmpty(appBaseName))
            {
                return false;
            }

            // Only the direct subfolders are examined; the search does not go deeper.
            string[] appDirs = Directory.GetDirectories(installrootcadcam);

            foreach (string zDir in appDirs)
            {
                itemName = new DirectoryInfo(zDir).Name;

                // A folder counts as another app when its name equals or starts with a different
                // product name. Folders with the Connect Center text are left out while
                // IgnoreConnectCenter is set. The break only leaves this inner loop, but foundApp
                // stays true for the rest of the scan.
                foreach (string testName in ProductNames)
                {
                    if (testName.ToUpper() != appBaseName.ToUpper()) // Same as the object to be deleted? - OK, no relevant find
                    {
                        if (itemName.ToUpper() == testName.ToUpper() || itemName.ToUpper().StartsWith(testName.ToUpper()))
                        {
                            if (!(itemName.ToUpper().Contains("CONNECT CENTER") && IgnoreConnectCenter))
                            {
                                foundApp = true;
                                break;
                            }
                        }
                    }
                }

                // Runs the same test against AppProductNames, so a match in either list makes the
                // result true.
                foreach (string testName in AppProductNames)
                {
                    if (testName.ToUpper() != appBaseName.ToUpper()) // Same as the object to be deleted? - OK, no relevant find
                    {
                        if (itemName.ToUpper() == testName.ToUpper() || itemName.ToUpper().StartsWith(testName.ToUpper()))
                        {
                            if (!(itemName.ToUpper().Contains("CONNECT CENTER") && IgnoreConnectCenter))
                            {
                                foundApp = true;
                                break;
                            }
                        }
                    }
                }
            }
            return foundApp;
        }

        /// <summary>
        /// Adds one Regkey entry when subkeyname opens under the hive named by regbase, so it
        /// returns 0 or 1. An empty subkeyname or an unknown hive returns 0 without logging.
        /// </summary>
        public int FindEvvovikRegkey(string productcode, string regbase, string subkeyname, ref System.Collections.Generic.List<EvvovikItem> myEvvovikItemList)
        {
            int iFoundCounter = 0;
            Microsoft.Win32.RegistryKey regbasekey = null;
            Microsoft.Win32.RegistryKey regbasesubkey = null;

            if (string.IsNullOrEmpty(subkeyname))
            {
                return 0;
            }

            try
            {
                // Get base key
                regbasekey = GetBaseKey(regbase);
                if (regbasekey == null)
                {
                    return iFoundCounter;
                }
                // Opens the key for reading only. A missing key gives null and adds nothing. A
                // refused open throws, and the catch below logs it and returns 0.
                regbasesubkey = regbasekey.OpenSubKey(subkeyname, Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);

                if (regbasesubkey != null)
                {
                    iFoundCounter += AddEvvovikItem(productcode, "Regkey", subkeyname, regbase, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                }
            }
            catch (Exception ex)
            {
                WriteToLog("Exception raised in FindEvvovikRegkey while attempting to open regkey: " + regbase + @"\" + subkeyname);
                WriteToLog("Exception: " + ex.Message);
            }
            return iFoundCounter;
        }

        /// <summary>
        /// Lists every immediate subfolder whose full path, upper-cased, contains searchidentifier.
        /// The identifier itself is not upper-cased, so it must be passed in capitals. For example,
        /// "APP" matches "C:\X\MyApp" but "App" does not. With no try block here, a missing
        /// pathname makes Directory.GetDirectories throw to the caller.
        /// </summary>
        public int FindEvvovikIdentifierInPath(string productcode, string pathname, string searchidentifier, ref System.Collections.Generic.List<EvvovikItem> myEvvovikItemList)
        {
            int iFoundCounter = 0;

            if (string.IsNullOrEmpty(pathname) || string.IsNullOrEmpty(searchidentifier))
            {
                return 0;
            }

            string[] foundDirectories = System.IO.Directory.GetDirectories(pathname);
            foreach (String strFound in foundDirectories)
            {
                if (strFound.ToUpper().Contains(searchidentifier))
                {
                    iFoundCounter += AddEvvovikItem(productcode, "Folder", strFound, _emptyParameter, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                }
            }
            return iFoundCounter;
        }

        /// <summary>
        /// Adds the folder as one Folder entry when MyDirExists accepts it, so it returns 0 or 1.
        /// Exceptions are logged, and the method then returns 0.
        /// </summary>
        public int FindEvvovikFolder(string productcode, string foldername, ref System.Collections.Generic.List<EvvovikItem> myEvvovikItemList)
        {
            int iFoundCounter = 0;

            try
            {
                if (MyDirExists(foldername))
                {
                    iFoundCounter += AddEvvovikItem(productcode, "Folder", foldername, _emptyParameter, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                }
            }
            catch (Exception ex)
            {
                WriteToLog("Exception raised while attempting to FindEvvovikFolder: " + foldername);
                WriteToLog("Exception: " + ex.Message);
            }
            return iFoundCounter;
        }

        /// <summary>
        /// Adds one File entry when MyFileExists accepts the path. Names ending in .EXE also pull
        /// in matching services through AddEvvovikItem.
        /// </summary>
        public int FindEvvovikFile(string productcode, string filename, ref System.Collections.Generic.List<EvvovikItem> myEvvovikItemList)
        {
            int iFoundCounter = 0;
            try
            {
                if (MyFileExists(filename))
                {
                    iFoundCounter += AddEvvovikItem(productcode, "File", filename, _emptyParameter, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                }
            }
            catch (Exception ex)
            {
                WriteToLog("Exception raised while attempting to FindEvvovikFile: " + filename);
                WriteToLog("Exception: " + ex.Message);
            }
            return iFoundCounter;
        }

        /// <summary>
        /// Decodes a stored path string and lists it as a File or Folder entry when it exists. The
        /// string is decoded by turning '|' into '\' and '?' into ':', and is then trimmed so that
        /// only one colon remains.
        /// </summary>
        public int FindEvvovikFileOrFolder(string productcode, string filename, ref System.Collections.Generic.List<EvvovikItem> myEvvovikItemList)
        {
            int iFoundCounter = 0;
            string sFileName = filename;

            // Fatal if the string is empty
            if (string.IsNullOrEmpty(sFileName))
            {
                return 0;
            }

            try
            {
                sFileName = sFileName.Replace("|", "\\");
                sFileName = sFileName.Replace("?", ":");

                // Files often contain numbers that can trigger a colon - cut file at second colon
                while (countOccurrences(":", sFileName) > 1)
                {
                    // Each pass cuts at one place before the last colon, so the character before
                    // that colon is dropped too. For example, "C:\a\b1:2" has its last colon at
                    // index 7. Substring(0, 6) then leaves "C:\a\b".
                    sFileName = sFileName.Substring(0, (sFileName.LastIndexOf(":") - 1));
                }

                // Check whether this is a real entry - must have a backslash, must have a colon at position 2, must not contains quotes
                if (sFileName.Contains("\\") && !sFileName.Contains("\"") && sFileName[1] == ':')
                {
                    // if it not an existing directory or file do not list it
                    if (MyDirExists(sFileName) || MyFileExists(sFileName))
                    {
                        if (MyDirExists(sFileName))
                        {
                            // A directory is listed only when it is empty or when
                            // IsNoSystemDirectory accepts it, and AddEvvovikItem's folder guard
                            // still applies. Existing files are always passed on.
                            if (IsDirectoryEmpty(sFileName) || IsNoSystemDirectory(sFileName))
                            {
                                iFoundCounter += AddEvvovikItem(productcode, "Folder", sFileName, _emptyParameter, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                            }
                        }
                        else
                        {
                            iFoundCounter += AddEvvovikItem(productcode, "File", sFileName, _emptyParameter, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteToLog("Exception raised in FindEvvovikFileOrFolder with: " + filename);
                WriteToLog("Exception: " + ex.Message);
            }
            return iFoundCounter;

        }


        /// <summary>
        /// Checks the relative filename in five shortcut folders and adds one File entry for each
        /// hit, returning 0 to 5. An exception in one check skips the remaining checks, but the
        /// hits already added are kept.
        /// </summary>
        public int FindEvvovikShortCutFile(string productcode, string filename, ref System.Collections.Generic.List<EvvovikItem> myEvvovikItemList)
        {
            int iFoundCounter = 0;

            try
            {
                if (MyFileExists(SCUtils.TrailingBackslash(_commonDesktopShortcutPath) + filename))
                {
                    iFoundCounter += AddEvvovikItem(productcode, "File", TrailingBackslash(_commonDesktopShortcutPath) + filename, _emptyParameter, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                }
                if (MyFileExists(SCUtils.TrailingBackslash(_commonStartMenuShortcutPath) + filename))
                {
                    iFoundCounter += AddEvvovikItem(productcode, "File", TrailingBackslash(_commonStartMenuShortcutPath) + filename, _emptyParameter, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                }
                if (MyFileExists(SCUtils.TrailingBackslash(_commonProgramsShortcutPath) + filename))
                {
                    iFoundCounter += AddEvvovikItem(productcode, "File", TrailingBackslash(_commonProgramsShortcutPath) + filename, _emptyParameter, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                }
                if (MyFileExists(SCUtils.TrailingBackslash(_userDesktopShortcutPath) + filename))
                {
                    iFoundCounter += AddEvvovikItem(productcode, "File", TrailingBackslash(_userDesktopShortcutPath) + filename, _emptyParameter, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                }
                if (MyFileExists(SCUtils.TrailingBackslash(_userProgramsShortcutPath) + filename))
                {
                    iFoundCounter += AddEvvovikItem(productcode, "File", TrailingBackslash(_userProgramsShortcutPath) + filename, _emptyParameter, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                }
            }
            catch (Exception ex)
            {
                WriteToLog("Exception raised while attempting to find file: " + filename);
                WriteToLog("Exception: " + ex.Message);
            }

            return iFoundCounter;
        }

        /// <summary>
        /// Adds the service's registry key as a Regkey entry. When subkeyname lies under a control
        /// set's services branch, it also adds a Service entry named servicename. It therefore
        /// returns 0, 1 or 2; for "SYSTEM\CurrentControlSet\services\" with an existing key, it
        /// returns 2.
        /// </summary>
        public int FindEvvovikService(string productcode, string regbase, string subkeyname, string servicename, ref System.Collections.Generic.List<EvvovikItem> myEvvovikItemList)
        {
            int iFoundCounter = 0;
            Microsoft.Win32.RegistryKey regbasekey = null;
            Microsoft.Win32.RegistryKey regbasesubkey = null;

            try
            {
                // Get base key
                regbasekey = GetBaseKey(regbase);
                if (regbasekey == null)
                {
                    return iFoundCounter;
                }
                // TrailingBackslash is applied to subkeyname before servicename is joined, so
                // callers may pass the branch with or without its final backslash.
                regbasesubkey = regbasekey.OpenSubKey(TrailingBackslash(subkeyname) + servicename, Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);

                if (regbasesubkey != null)
                {
                    iFoundCounter += AddEvvovikItem(productcode, "Regkey", TrailingBackslash(subkeyname) + servicename, regbase, _emptyParameter, _emptyParameter, ref myEvvovikItemList);

                    // if we are looking under controllset and that this is for a service then also try to delete the service itself
                    if (subkeyname.ToUpper().Contains("CONTROLSET") && subkeyname.ToUpper().Contains(@"\SERVICES"))
                    {
                        // Service entries carry only the service name, with an empty base and
                        // empty value fields.
                        iFoundCounter += AddEvvovikItem(productcode, "Service", servicename, _emptyParameter, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteToLog("Exception raised while attempting to open regkey: " + regbase + @"\" + subkeyname);
                WriteToLog("Exception message: " + ex.Message);
            }
            return iFoundCounter;
        }
        #endregion
    }
}
