/*
 * Gathers the registry keys, registry values, folders and files that a runtime leaves behind. Each
 * fixed helper call receives the product code and the same list by reference, and its returned
 * count is added to a running total. The total is checked once, midway through. The searches of
 * shared installer, SharedDLLs, component and assembly lists run only if an earlier search has
 * already counted a hit. Progress messages separate the groups, and a failed product-code
 * conversion is only logged, so the method continues.
 */
using System;
using System.Collections.Generic;

namespace BrideNo
{
    public partial class EvvovikProductManager
    {
        /// <summary>
        /// Collects the known leftovers of the runtime into myEvvovikItemList and returns the sum
        /// of the counts the helpers report, which is zero when nothing matched. Order matters
        /// because of the check on found further down: only what is counted before it decides
        /// whether the shared-list searches run.
        /// </summary>
        private int FindCodeMeter(string productcode, ref List<EvvovikItem> myEvvovikItemList)
        {
            // Running total of hits. Every helper result below is added to it, and its value at
            // the gate further down decides whether the shared lists are searched at all, so it
            // has to start at zero.
            int found = 0;

            // The converted form is needed by exactly one later search, the component-data search
            // inside the gated block. Every other call receives the unconverted productcode.
            string convertcode = ConvertProductGUIDToCode(productcode);
            // A null or empty conversion does not stop the method. It is only logged, and the one
            // search that needs the converted code is skipped later while all other searches still
            // run.
            if (String.IsNullOrEmpty(convertcode))
            {
                // The unconverted input is written into the message so the failing product code
                // can be identified from the log.
                WriteToLog("FindCodeMeter convertcode could not be created from: " + productcode);
            }

            // CodeMeter service reg keys
            DoProgress(1, "Find CodeMeter service entries");

            // The service is looked up under both spellings of its name, with and without the
            // executable extension. Each call adds its own hits to found, so the two are
            // independent.
            found += FindEvvovikService(productcode, "HKLM", @"SYSTEM\CurrentControlSet\services\", "CodeMeter.exe", ref myEvvovikItemList);
            found += FindEvvovikService(productcode, "HKLM", @"SYSTEM\CurrentControlSet\services\", "CodeMeter", ref myEvvovikItemList);

            // CurrentControlSet is the system's view of one of the numbered control sets, so the
            // same key can be reachable under two of these paths. Each path is a separate call and
            // each hit adds to found, so found counts hits, not distinct keys.
            found += FindEvvovikRegkey(productcode, "HKLM", @"SYSTEM\CurrentControlSet\services\CodeMeter.exe", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SYSTEM\ControlSet001\services\CodeMeter.exe", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SYSTEM\ControlSet002\services\CodeMeter.exe", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SYSTEM\CurrentControlSet\services\eventlog\Application\CodeMeter Runtime Server", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SYSTEM\ControlSet001\services\eventlog\Application\CodeMeter Runtime Server", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SYSTEM\ControlSet002\services\eventlog\Application\CodeMeter Runtime Server", ref myEvvovikItemList);

            // The last argument is the text sought among the entries under each firewall list key.
            // The domain and standard profiles are each searched in the current and both numbered
            // control sets, which gives six calls.
            found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SYSTEM\CurrentControlSet\services\SharedAccess\Parameters\FirewallPolicy\DomainProfile\AuthorizedApplications\List", @"Codemeter", ref myEvvovikItemList);
            found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SYSTEM\ControlSet001\services\SharedAccess\Parameters\FirewallPolicy\DomainProfile\AuthorizedApplications\List", @"Codemeter", ref myEvvovikItemList);
            found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SYSTEM\ControlSet002\services\SharedAccess\Parameters\FirewallPolicy\DomainProfile\AuthorizedApplications\List", @"Codemeter", ref myEvvovikItemList);
            found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SYSTEM\CurrentControlSet\services\SharedAccess\Parameters\FirewallPolicy\StandardProfile\AuthorizedApplications\List", @"Codemeter", ref myEvvovikItemList);
            found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SYSTEM\ControlSet001\services\SharedAccess\Parameters\FirewallPolicy\StandardProfile\AuthorizedApplications\List", @"Codemeter", ref myEvvovikItemList);
            found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SYSTEM\ControlSet002\services\SharedAccess\Parameters\FirewallPolicy\StandardProfile\AuthorizedApplications\List", @"Codemeter", ref myEvvovikItemList);
            // The firewall rules key is searched with a search text that starts with a backslash,
            // unlike the list searches above. These three calls cover the current and both
            // numbered control sets.
            found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SYSTEM\CurrentControlSet\services\SharedAccess\Parameters\FirewallPolicy\FirewallRules", @"\CodeMeter.exe", ref myEvvovikItemList);
            found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SYSTEM\ControlSet001\services\SharedAccess\Parameters\FirewallPolicy\FirewallRules", @"\CodeMeter.exe", ref myEvvovikItemList);
            found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SYSTEM\ControlSet002\services\SharedAccess\Parameters\FirewallPolicy\FirewallRules", @"\CodeMeter.exe", ref myEvvovikItemList);

            // The installer folder entries for the check component are searched before the gate. A
            // hit here alone is therefore enough to open the shared-list searches further down.
            DoProgress(0, "Find CodeMeterRuntimeCheck");
            //find CodeMeterRuntimeCheck
            found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders", @"CodeMeterRuntimeCheck\", ref myEvvovikItemList);

            //scheduled task
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Schedule\TaskCache\Tree\run CodeMeter check", ref myEvvovikItemList);
            // Both scheduled-task tree keys are looked up by exact path. The task cache below is
            // then searched by the shared name prefix, so entries stored under task identifiers
            // rather than names can be matched too.
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Schedule\TaskCache\Tree\run CodeMeter restart", ref myEvvovikItemList);
            found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Schedule\TaskCache\Tasks", @"run CodeMeter", ref myEvvovikItemList);

            DoProgress(0, "Find UpgradeCodes");
            //WixMergeModule
            string wixMergeModCode = "{CA3262B1-A5FA-4AC8-A3F0-72873B23C30C}";
            // The fixed GUID goes through the same conversion as the product code, so its
            // upgrade-code entries are searched in the converted form.
            string wixMergeModConvertCode = ConvertProductGUIDToCode(wixMergeModCode);
            // If conversion yields nothing, all six upgrade-code searches are skipped. Without
            // this check, the key lookups below would append an empty string, so
            // "Installer\UpgradeCodes\" + "" would name the whole UpgradeCodes key instead of one
            // entry under it.
            if (!String.IsNullOrEmpty(wixMergeModConvertCode))
            {
                // The first three calls search entries under each UpgradeCodes root for the
                // converted code. The next three look up the key named by that code directly, in
                // the classes root and in both machine-wide copies.
                found += FindEvvovikSubkeyValues(productcode, "HKCR", @"Installer\UpgradeCodes\", wixMergeModConvertCode, ref myEvvovikItemList);
                found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SOFTWARE\Classes\Installer\UpgradeCodes\", wixMergeModConvertCode, ref myEvvovikItemList);
                found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UpgradeCodes\", wixMergeModConvertCode, ref myEvvovikItemList);
                found += FindEvvovikRegkey(productcode, "HKCR", @"Installer\UpgradeCodes\" + wixMergeModConvertCode, ref myEvvovikItemList);
                found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\Installer\UpgradeCodes\" + wixMergeModConvertCode, ref myEvvovikItemList);
                found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UpgradeCodes\" + wixMergeModConvertCode, ref myEvvovikItemList);
            }

            DoProgress(0, "Find CodeMeter folders and files");
            //supplementary files to add
            found += FindEvvovikFolder(productcode, _programFiles + @"CodeMeter\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _programFilesX86 + @"CodeMeter\", ref myEvvovikItemList);
            // The vendor-named folder is searched under both program roots as well, each as its
            // own call adding to found.
            found += FindEvvovikFolder(productcode, _programFiles + @"WIBU-SYSTEMS\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _programFilesX86 + @"WIBU-SYSTEMS\", ref myEvvovikItemList);

            //files
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\WibuCmNET.resources\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\WibuCmNET\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\policy.5.20.WibuCmNET\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\policy.5.10.WibuCmNET\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\policy.5.0.WibuCmNET\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\policy.4.50.WibuCmNET\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\policy.4.40.WibuCmNET\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\policy.4.30.WibuCmNET\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\policy.4.20.WibuCmNET\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\policy.4.10.WibuCmNET\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\policy.4.1.WibuCmNET\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\policy.4.0.WibuCmNET\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\policy.3.33.WibuCmNET\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\policy.3.32.WibuCmNET\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\policy.3.31.WibuCmNET\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\policy.3.30.WibuCmNET\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\policy.3.20.WibuCmNET\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\policy.3.0.WibuCmNET\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\policy.2.20.WibuCmNET\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\policy.2.10.WibuCmNET\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\policy.2.1.WibuCmNET\", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _windir + @"assembly\GAC\policy.2.0.WibuCmNET\", ref myEvvovikItemList);

            //shortcut folder
            found += FindEvvovikFolder(productcode, _commonDesktopShortcutPath + @"Codemeter\", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _commonDesktopShortcutPath + @"Startup\CodeMeter Control Center.lnk", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _commonStartMenuShortcutPath + @"Codemeter\", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _commonStartMenuShortcutPath + @"Startup\CodeMeter Control Center.lnk", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _commonProgramsShortcutPath + @"Codemeter\", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _commonProgramsShortcutPath + @"Startup\CodeMeter Control Center.lnk", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _userDesktopShortcutPath + @"Codemeter\", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _userDesktopShortcutPath + @"Startup\CodeMeter Control Center.lnk", ref myEvvovikItemList);
            found += FindEvvovikFolder(productcode, _userProgramsShortcutPath + @"Codemeter\", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _userProgramsShortcutPath + @"Startup\CodeMeter Control Center.lnk", ref myEvvovikItemList);

            // Files are named one by one. The 64-bit library and its companion files with the same
            // base name are looked for under System32, and the 32-bit set under syswow64. Under
            // file-system redirection, a 32-bit process reading System32 is shown SysWOW64
            // instead, so these results depend on the bitness the process runs with.
            found += FindEvvovikFile(productcode, _windir + @"System32\WibuCm64.dll", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _windir + @"System32\WibuCm64.lcn", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _windir + @"System32\WibuCm64.lde", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _windir + @"System32\WibuCm64.les", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _windir + @"System32\WibuCm64.lfr", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _windir + @"System32\WibuCm64.lit", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _windir + @"System32\WibuCm64.ljp", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _windir + @"System32\WibuCm64.lru", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _windir + @"System32\wibucmJNI64.dll", ref myEvvovikItemList);

            // The 32-bit set mirrors the 64-bit list above, file for file, but uses the 32-bit
            // base names.
            found += FindEvvovikFile(productcode, _windir + @"syswow64\WibuCm32.dll", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _windir + @"syswow64\WibuCm32.lcn", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _windir + @"syswow64\WibuCm32.lde", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _windir + @"syswow64\WibuCm32.les", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _windir + @"syswow64\WibuCm32.lfr", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _windir + @"syswow64\WibuCm32.lit", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _windir + @"syswow64\WibuCm32.ljp", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _windir + @"syswow64\WibuCm32.lru", ref myEvvovikItemList);
            found += FindEvvovikFile(productcode, _windir + @"syswow64\wibucmJNI.dll", ref myEvvovikItemList);

            DoProgress(0, "Find CodeMeter typelibs and classes");
            // The per-user vendor key is read from HKU under _sidString. For the concatenation to
            // form a valid subkey path, that string must end with a backslash, just like the
            // folder roots above.
            found += FindEvvovikRegkey(productcode, "HKU", _sidString + @"Software\WIBU-SYSTEMS\", ref myEvvovikItemList);
            // The vendor root key and its runtime subkey are both searched, natively and under
            // Wow6432Node, the registry view used for 32-bit programs on 64-bit Windows. Each
            // level is a separate call and adds separately to found.
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\WIBU-SYSTEMS\", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\WIBU-SYSTEMS\CodeMeter\", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Wow6432Node\WIBU-SYSTEMS\", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Wow6432Node\WIBU-SYSTEMS\CodeMeter", ref myEvvovikItemList);

            // The file-extension keys under the machine-wide classes are looked up one call per
            // extension, by exact path.
            found += FindEvvovikRegkey(productcode, "HKLM", @"Software\Classes\.wbb\", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"Software\Classes\.wbc\", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"Software\Classes\.WibuCmRaC\", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"Software\Classes\.WibuCmRaM\", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"Software\Classes\.WibuCmRaU\", ref myEvvovikItemList);

            // AppID, class and type-library keys are looked up by exact path. A parent key and its
            // InprocServer32, win32 or win64 subkeys are separate calls, so each is collected and
            // counted in its own right.
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\AppID\{AB128F1E-3BB2-4DE9-A76C-A90B9588F531}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\AppID\WibuCmId.DLL", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\CLSID\{00020000-0000-1011-8004-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\CLSID\{00020000-0000-1011-8004-0000C06B5161}\InprocServer32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\CLSID\{00020000-0000-1011-8005-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\CLSID\{00020000-0000-1011-8005-0000C06B5161}\InprocServer32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\CLSID\{00040000-0000-1011-8005-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\CLSID\{00040000-0000-1011-8005-0000C06B5161}\InprocServer32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\TypeLib\{00020000-0000-1012-8005-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\TypeLib\{00020000-0000-1012-8005-0000C06B5161}\1.0\0\win32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\TypeLib\{00020000-0000-1012-8005-0000C06B5161}\1.0\0\win64", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\TypeLib\{00040000-0000-1012-8005-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\TypeLib\{00040000-0000-1012-8005-0000C06B5161}\1.0\0\win32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\TypeLib\{00040000-0000-1012-8005-0000C06B5161}\1.0\0\win64", ref myEvvovikItemList);

            // ProgID keys for the runtime's file types and objects are looked up by exact path,
            // each in its own call.
            found += FindEvvovikRegkey(productcode, "HKLM", @"Software\Classes\WibuSystems.BinFile\", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"Software\Classes\WibuSystems.CtrlFile\", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\WibuCmTrigger.Trigger\", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\WibuCmTrigger.Trigger.1\", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\WibuCmId.Client\", ref myEvvovikItemList);

            // The AppID, class and type-library registrations are searched again under the 32-bit
            // view of the machine classes key.
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\Wow6432Node\AppID\{AB128F1E-3BB2-4DE9-A76C-A90B9588F531}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\Wow6432Node\AppID\WibuCmId.DLL", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\Wow6432Node\CLSID\{00020000-0000-1011-8004-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\Wow6432Node\CLSID\{00020000-0000-1011-8004-0000C06B5161}\InprocServer32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\Wow6432Node\CLSID\{00020000-0000-1011-8004-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\Wow6432Node\CLSID\{00020000-0000-1011-8004-0000C06B5161}\InprocServer32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\Wow6432Node\CLSID\{00020000-0000-1011-8005-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\Wow6432Node\CLSID\{00020000-0000-1011-8005-0000C06B5161}\InprocServer32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\Wow6432Node\CLSID\{00020000-0000-1011-8005-0000C06B5161}\ToolboxBitmap32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\Wow6432Node\CLSID\{00040000-0000-1011-8005-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\Wow6432Node\CLSID\{00040000-0000-1011-8005-0000C06B5161}\InprocServer32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\Wow6432Node\TypeLib\{00020000-0000-1011-8005-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\Wow6432Node\TypeLib\{00020000-0000-1011-8005-0000C06B5161}\InprocServer32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\Wow6432Node\TypeLib\{00020000-0000-1011-8005-0000C06B5161}\ToolboxBitmap32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\Wow6432Node\TypeLib\{00040000-0000-1011-8005-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Classes\Wow6432Node\TypeLib\{00040000-0000-1011-8005-0000C06B5161}\InprocServer32", ref myEvvovikItemList);

            // The same registrations are searched under SOFTWARE\Wow6432Node\Classes, a second
            // spelling of a 32-bit classes path. Each spelling is its own call.
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Wow6432Node\Classes\CLSID\{00020000-0000-1011-8005-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Wow6432Node\Classes\CLSID\{00020000-0000-1011-8005-0000C06B5161}\InprocServer32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Wow6432Node\Classes\CLSID\{00020000-0000-1011-8005-0000C06B5161}\ToolboxBitmap32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Wow6432Node\Classes\CLSID\{00040000-0000-1011-8005-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Wow6432Node\Classes\CLSID\{00040000-0000-1011-8005-0000C06B5161}\InprocServer32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Wow6432Node\Classes\TypeLib\{00020000-0000-1011-8005-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Wow6432Node\Classes\TypeLib\{00020000-0000-1011-8005-0000C06B5161}\InprocServer32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Wow6432Node\Classes\TypeLib\{00020000-0000-1011-8005-0000C06B5161}\ToolboxBitmap32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Wow6432Node\Classes\TypeLib\{00040000-0000-1011-8005-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKLM", @"SOFTWARE\Wow6432Node\Classes\TypeLib\{00040000-0000-1011-8005-0000C06B5161}\InprocServer32", ref myEvvovikItemList);

            // The gate. The searches inside look in lists shared with other software, so they run
            // only if a search above counted at least one hit. If nothing above matched, found is
            // still zero and none of these lists are searched. For example, a single hit on the
            // service key makes found equal 1 and opens the block.
            if (found > 0)
            {
                DoProgress(0, "Find CodeMeter SharedDLLs");
                // Installer folder, approved shell-extension and SharedDLLs entries are searched
                // by folder names, a class GUID and library name prefixes. Each is searched in
                // both the native and the 32-bit registry views.
                found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders", @"Codemeter\", ref myEvvovikItemList);
                found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders", @"WIBU-SYSTEMS\", ref myEvvovikItemList);
                found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Shell Extensions\Approved", @"{00020000-0000-1011-8004-0000C06B5161}", ref myEvvovikItemList);
                found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Shell Extensions\Approved", @"{00020000-0000-1011-8004-0000C06B5161}", ref myEvvovikItemList);
                found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\SharedDLLs", @"\WibuCM", ref myEvvovikItemList);
                found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\SharedDLLs", @"\WibuXpm", ref myEvvovikItemList);
                found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\SharedDLLs", @"\WibuCM", ref myEvvovikItemList);
                found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\SharedDLLs", @"\WibuXpm", ref myEvvovikItemList);

                DoProgress(1, "Find CodeMeter components");
                // Component entries under the machine installer key are searched by the runtime
                // name. The progress call above marks the start of this component phase.
                found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Components\", @"CodeMeter", ref myEvvovikItemList);

                // This is the only place the converted product code is used: a search of the
                // local-system user's component data. It is skipped if the conversion at the top
                // of the method failed, which was only logged there.
                if (!String.IsNullOrEmpty(convertcode))
                {
                    found += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\", convertcode, ref myEvvovikItemList, false);
                }
                // The same component data is searched by three fixed name fragments whether or not
                // the conversion succeeded. The helper's name says it matches value content and
                // adds the containing subkey, and each call here passes false for its last flag.
                found += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\", @"CodeMeter", ref myEvvovikItemList, false);
                found += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\", @"WibuCm", ref myEvvovikItemList, false);
                found += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\", @"WibuXpm", ref myEvvovikItemList, false);

                // Publisher-policy keys are matched by key name through FindEvvovikRegkeyNames.
                // The fusion and installer assembly lists after it are searched by entry, using
                // the same fragment.
                found += FindEvvovikRegkeyNames(productcode, "HKLM", @"SOFTWARE\Microsoft\Fusion\PublisherPolicy\Default\", @"WibuCm", ref myEvvovikItemList);
                found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SOFTWARE\Microsoft\Fusion\GACChangeNotification\Default", @"WibuCm", ref myEvvovikItemList);
                found += FindEvvovikSubkeyValues(productcode, "HKLM", @"SOFTWARE\Classes\Installer\Assemblies\Global", @"WibuCm", ref myEvvovikItemList);
            }

            // The searches from here on run whatever value found has, but they come after the
            // gate. Hits here raise the returned total without opening the shared-list searches.
            // For example, if only this AppID key exists, the method returns 1 and the gated block
            // was skipped.
            found += FindEvvovikRegkey(productcode, "HKCR", @"AppID\{AB128F1E-3BB2-4DE9-A76C-A90B9588F531}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKCR", @"AppID\WibuCmId.DLL", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKCR", @"WibuCmTrigger.Trigger\", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKCR", @"WibuCmId.Client\", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKCR", @"WibuCmId.Client.1\", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKCR", @"Wow6432Node\AppID\{AB128F1E-3BB2-4DE9-A76C-A90B9588F531}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKCR", @"Wow6432Node\AppID\WibuCmId.DLL", ref myEvvovikItemList);

            // The fixed component key under the classes root is searched twice, once for the
            // runtime name and once for the vendor name.
            found += FindEvvovikSubkeyValues(productcode, "HKCR", @"Installer\Components\118D42D169BE49C41A9E8E8AF33C9A4A", @"CodeMeter", ref myEvvovikItemList);
            found += FindEvvovikSubkeyValues(productcode, "HKCR", @"Installer\Components\118D42D169BE49C41A9E8E8AF33C9A4A", @"WIBU-SYSTEMS", ref myEvvovikItemList);
            // HKCR is a merged view of machine and per-user classes. A key found here may
            // therefore also have been counted through the SOFTWARE\Classes paths above, and each
            // match adds to found again.
            found += FindEvvovikRegkey(productcode, "HKCR", @"CLSID\{00040000-0000-1011-8005-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKCR", @"CLSID\{00040000-0000-1011-8005-0000C06B5161}\InprocServer32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKCR", @"Wow6432Node\CLSID\{00020000-0000-1011-8004-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKCR", @"Wow6432Node\CLSID\{00020000-0000-1011-8004-0000C06B5161}\InprocServer32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKCR", @"Wow6432Node\CLSID\{00020000-0000-1011-8005-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKCR", @"Wow6432Node\CLSID\{00020000-0000-1011-8005-0000C06B5161}\InprocServer32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKCR", @"Wow6432Node\CLSID\{00020000-0000-1011-8005-0000C06B5161}\ToolboxBitmap32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKCR", @"Wow6432Node\CLSID\{00040000-0000-1011-8005-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKCR", @"Wow6432Node\CLSID\{00040000-0000-1011-8005-0000C06B5161}\InprocServer32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKCR", @"Wow6432Node\TypeLib\{00020000-0000-1012-8005-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKCR", @"Wow6432Node\TypeLib\{00020000-0000-1012-8005-0000C06B5161}\1.0\0\win32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKCR", @"Wow6432Node\TypeLib\{00020000-0000-1012-8005-0000C06B5161}\1.0\0\win64", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKCR", @"Wow6432Node\TypeLib\{00040000-0000-1012-8005-0000C06B5161}", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKCR", @"Wow6432Node\TypeLib\{00040000-0000-1012-8005-0000C06B5161}\1.0\0\win32", ref myEvvovikItemList);
            found += FindEvvovikRegkey(productcode, "HKCR", @"Wow6432Node\TypeLib\{00040000-0000-1012-8005-0000C06B5161}\1.0\0\win64", ref myEvvovikItemList);

            // The global assembly list under the classes root is searched outside the gate, so it
            // runs even when nothing else matched. The machine-wide copy of this list was searched
            // only inside the gate.
            found += FindEvvovikSubkeyValues(productcode, "HKCR", @"Installer\Assemblies\Global", @"WibuCm", ref myEvvovikItemList);

            // found is returned as is, including hits from after the gate. The collected items
            // reach the caller through the ref list parameter, not through this value.
            return found;
        }
    }
}
