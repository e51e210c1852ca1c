/*
 * Collects the registry keys, registry values, files and folders that one product leaves behind,
 * for a product code the caller passes in. Each item is appended to a caller-owned list of
 * EvvovikItem entries for later removal. Installer data from IsProductInstalled is merged with a
 * product definition from GetProductDefinition, and a long chain of Find* helpers then runs, each
 * returning how many items it added. The running total gates most later searches, so an early miss
 * skips much of what follows. Instance flags carry over between calls so that related products do
 * not search the same shared items twice. The result is the item count reported by
 * CleanupItemList.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Linq;
using System.ServiceProcess;
using System.ComponentModel;

namespace BrideNo
{
	public partial class EvvovikProductManager

	{
		#region Clean/Remove

		/// <summary>
		/// Searches for leftovers of one product and appends them to myEvvovikItemList, which can
		/// already hold items from earlier calls. The parameters installroot, applicationpath and
		/// providerkey are local working values: they are filled in from the installer and the
		/// definition, then normalised. As side effects the method updates InstallDir, InstallRoot,
		/// InstallRootCADCAM, NoOtherEvvovikApps and several per-product "done" flags. An invalid
		/// product code only adds a log line and does not stop the search.
		/// </summary>
		public int FindProductRegistryEx(string productcode, string productname, string providerkey, string installroot, string applicationpath, ref List<EvvovikItem> myEvvovikItemList) {
			WriteToLog("FindProductRegistryEx for: "+ productcode);
			
			// Stays false unless the check inside the try block proves that the CADCAM folder
			// holds no other app. Only then is the install root itself listed as a folder item.
			bool bNoOtherEvvovikApps = false;
			// Starts true and is cleared only in the zero-count branch, for a product whose "done"
			// flag an earlier call already set. It gates the leftover-folder search and the
			// display-name-specific searches near the end.
			bool bAddCADCAMFolder = true;
			// Running sum of the helper return values. It is also the gate for most searches that
			// depend on an earlier hit, so the order of the calls below matters. It can count one
			// entry more than once, because different searches may reach the same key.
			int iEvvovikItemCount = 0;
			// Converted form of the product code from ConvertProductGUIDToCode. It is set only
			// when productcode is non-empty, and every search keyed by it is skipped while it
			// stays empty.
			string myConvertCode = string.Empty;
			// Like myBundleUpgradeCode below, this starts empty and can only be filled from the
			// product definition. Without a definition, every search keyed by an upgrade code is
			// skipped.
			string myUpgradeCode = string.Empty;
			string myBundleUpgradeCode = string.Empty;
			// Derived from myUpgradeCode, not from myBundleUpgradeCode, and used only in the
			// UpgradeCodes searches.
			string myBundleUpgradeCodeConverted = string.Empty;
			string appDisplayName = string.Empty;
			// Not one of IsProductInstalled's ref outputs, so its value comes only from the
			// product definition. It decides which shortcut and AppID path is taken, through
			// appDirName.Contains(appBaseVersion).
			string appBaseVersion = string.Empty;
			string appBaseFullVersion = string.Empty;
			string appBuildVersion = string.Empty;
			string appDirName = string.Empty;
			string appFullName = string.Empty;
			string appShortName = string.Empty;
			// Reused several times. It is first the CADCAM data root used for the SharedDLLs
			// searches, and later it is overwritten by each DetermineDataFolderLocation call.
			string myDataPath = string.Empty;


			// Cleared first so that a value left by a previous call does not survive. It is set
			// again only inside the definition branch, and only when an application path is known.
			InstallDir = string.Empty;

			// Only logged: IsProductInstalled and every later search still receive the code
			// unchanged.
			if (!IsProductCode(productcode)) {
				WriteToLog("IsProductInstalled productcode is not a valid GUID");
			}
			//IsProductInstalled will check in Windows Installer for a ProductCode
			//if found it returns all necessary InstallDir location info
			//used to fill in information not available in the userdef productdefintion
			if (IsProductInstalled(productcode, ref appDisplayName, ref appShortName, ref installroot, ref applicationpath, ref appDirName, ref appFullName, ref appBaseFullVersion, ref appBuildVersion)) {
				// On success, the ref arguments now hold the installer's values, including
				// installroot and applicationpath. These take precedence over the definition
				// values below, except for the display name.
				WriteToLog("IsProductInstalled found product="+productcode+" at installroot="+installroot+" in applicationpath="+applicationpath+" with appdirname="+appDirName);
			} else { WriteToLog("IsProductInstalled could not find product"); }
			
			//GetProductDefinition will get a ProductDefinition from a ProductCode in the Definitions folder
			//will fall back to default searching, bypassing the need for definitions
			EvvovikProductDefinition productDefinition = GetProductDefinition(productcode);
			// Without a definition, installroot and applicationpath keep the caller's or
			// installer's values without backslash normalisation. All blocks that test
			// productDefinition.AppType are skipped as well.
			if (productDefinition == null) {
				WriteToLog("GetProductDefinition failed for ProductCode: "+ productcode);
			}
			else{
				WriteToLog("Found a ProductDefinition for ProductCode: "+ productcode);
				//fill in any missing information from the ProductDefinition
				appDisplayName = productDefinition.AppProductName;
				WriteToLog("AppProductName: "+ appDisplayName);
				// The installer value wins; the definition only fills fields that
				// IsProductInstalled left empty.
				if (string.IsNullOrEmpty(appShortName)) { appShortName = productDefinition.AppBaseName; }
				if (string.IsNullOrEmpty(appDirName)) { appDirName = productDefinition.AppDirName; }
				if (string.IsNullOrEmpty(appFullName)) { appFullName = productDefinition.AppFullName; }
				
				// appBaseVersion is always empty at this point, so this always copies the
				// definition's BaseVersion.
				if (string.IsNullOrEmpty(appBaseVersion)) { appBaseVersion = productDefinition.BaseVersion; }
				if (string.IsNullOrEmpty(appBaseFullVersion)) { appBaseFullVersion = productDefinition.BaseFullVersion; }
				if (string.IsNullOrEmpty(appBuildVersion)) { appBuildVersion = productDefinition.BuildVersion; }
				
				// Both upgrade-code locals are still empty here, so both always take the
				// definition's values. Null values from the definition are also possible and are
				// tested with IsNullOrEmpty before use.
				if (string.IsNullOrEmpty(myUpgradeCode)) { myUpgradeCode = productDefinition.UpgradeCode; }
				if (string.IsNullOrEmpty(myBundleUpgradeCode)) { myBundleUpgradeCode = productDefinition.BundleUpgradeCode; }
				
				//convert the UpgradeCode into the BundleUpgradeCode for all Bundles
				if (!string.IsNullOrEmpty(myUpgradeCode)) { myBundleUpgradeCodeConverted = ConvertProductGUIDToCode(myUpgradeCode); }
				// A provider key passed by the caller is kept; the definition only supplies one
				// when none was given.
				if (string.IsNullOrEmpty(providerkey)) { providerkey = productDefinition.ProviderKey; }
				
				// Both branches pass installroot through TrailingBackslash. Later code appends
				// "CADCAM\" to it directly, for example when building InstallRootCADCAM and the
				// data path.
				if (string.IsNullOrEmpty(installroot)) {
					installroot = TrailingBackslash(productDefinition.InstallRoot);
				}else{
					installroot = TrailingBackslash(installroot);
				}
				// myDataPath is always empty here. For an "App" definition with a known root it
				// becomes that root plus "CADCAM\". For example, a root of C:\Root\ gives
				// C:\Root\CADCAM\, which the SharedDLLs searches extend with TLib, Data and the
				// other folder names.
				if (string.IsNullOrEmpty(myDataPath)) {
					if (!string.IsNullOrEmpty(installroot)) {
						if (productDefinition.AppType == "App") {
							myDataPath = TrailingBackslash(installroot) + "CADCAM\\";
						}
					}
				}

				// A caller or installer path is written back into the definition object, so the
				// definition agrees with the path used for the rest of this call.
				if (!string.IsNullOrEmpty(applicationpath)) {
					productDefinition.ApplicationPath = TrailingBackslash(applicationpath);
				}

				// An empty path falls back to the definition's ApplicationPath; a non-empty one is
				// only normalised. The path can still be empty after this if the definition has
				// none.
				if (string.IsNullOrEmpty(applicationpath)) {
					applicationpath = TrailingBackslash(productDefinition.ApplicationPath);
				}else{
					applicationpath = TrailingBackslash(applicationpath);
				}
				
				// For definitions that are not "App" (bundle-like entries), an empty application
				// path falls back to the install root. This lets the applicationpath searches
				// below still run against that root.
				if (productDefinition.AppType != "App") {
                    if (!string.IsNullOrEmpty(installroot)) {
                        if (string.IsNullOrEmpty(applicationpath)) {
							applicationpath = installroot;
							productDefinition.ApplicationPath = installroot;
						}
					}
				}
				
				// Each property is updated only when its value is non-empty. InstallRoot and
				// InstallRootCADCAM therefore keep values from an earlier call when no root is
				// known, while InstallDir stays cleared.
				if (!string.IsNullOrEmpty(applicationpath)) {
					InstallDir = applicationpath;
				}
				if (!string.IsNullOrEmpty(installroot)) {
					InstallRoot = installroot;
				}
				if (!string.IsNullOrEmpty(installroot)) {
					// With installroot C:\Root\ this gives C:\Root\CADCAM\. The concatenation
					// relies on the trailing backslash added above.
					InstallRootCADCAM = installroot + @"CADCAM\";
				}
                                     
			}
			
			int iFolderItemCount;
			
			//do initial check only for Apps BUT not CERECConnectCenter
			try {
				// The root folder may only be removed when both the install root and its CADCAM
				// folder exist and no other app lives there. In any other case bNoOtherEvvovikApps
				// stays false, and NoOtherEvvovikApps keeps the value from an earlier call.
				if (productDefinition != null && productDefinition.AppType == "App" && !string.IsNullOrEmpty(installroot) && MyDirExists(installroot) && MyDirExists(installroot+@"CADCAM\")) {
					//is AppDir empty? if so set the bNoOtherEvvovikApps to True
					//since we're removing this version and there are no other versions
					//and we can clean more agressively, since there is nothing there
					//only if there is nothing else in the root dir either,
					//other than Apps, because maybe OrthoAnalyzer is there
					//and CEREC3D.exe for example
					bNoOtherEvvovikApps = !FindOtherAppsInFolder(TrailingBackslash(installroot)+@"CADCAM\", appDirName, appShortName);
					NoOtherEvvovikApps = bNoOtherEvvovikApps;
				} 
				
				// Every search below requires a product code. With an empty code,
				// iEvvovikItemCount stays 0, no "done" flags change, and only the cleanup and
				// progress steps at the end run.
				if (!string.IsNullOrEmpty(productcode)) {
					myConvertCode = ConvertProductGUIDToCode(productcode);
					// An empty result skips every search keyed by the converted code, but the
					// searches keyed by the plain product code still run.
					if (string.IsNullOrEmpty(myConvertCode)) { WriteToLog("FindProductRegistryEx Convertcode is empty for productcode: "+productcode); }
				
					//Always find these product specific items
					DoProgress(0, "Find product specific items");
					// This test is case-sensitive, whereas the next one upper-cases the name first
					// and so matches any casing.
					if (appDisplayName.Contains("SiConfig")){
						iEvvovikItemCount += FindSiConfig(productcode,ref myEvvovikItemList);
					}
					if (appDisplayName.ToUpper().Contains("UEYE")){
						iEvvovikItemCount += FindUEye(productcode,ref myEvvovikItemList);
					}
					// Compares against one fixed product code after upper-casing, so a lower-case
					// code in the input still matches.
					if (productcode.ToUpper() == "{5D605844-297F-4847-BB1E-5D69ACAFEDF1}"){
						iEvvovikItemCount += FindConverter(productcode,ref myEvvovikItemList);
					}

					// Each installer area is searched twice: under HKCR and under
					// HKLM\SOFTWARE\Classes. The HKLM Products key is searched later only behind
					// the count gate.
					DoProgress(0, "Find Features, Products, Dependencies, Uninstall entries");
					iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKCR","Installer\\Dependencies\\"+productcode,ref myEvvovikItemList);
					iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKCR","Installer\\Features\\"+productcode,ref myEvvovikItemList);
					iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKCR","Installer\\Products\\"+productcode,ref myEvvovikItemList); // for Converter
					
					iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM","SOFTWARE\\Classes\\Installer\\Dependencies\\"+productcode,ref myEvvovikItemList);
					iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM","SOFTWARE\\Classes\\Installer\\Features\\"+productcode,ref myEvvovikItemList);
					// The Products key and the system-account UserData entry are searched only if
					// something was already found. For example, if the Dependencies and Features
					// searches and the product-specific finds all return 0, these two are skipped,
					// but the Uninstall keys below are still searched.
					if (iEvvovikItemCount > 0) {
						iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM","SOFTWARE\\Classes\\Installer\\Products\\"+productcode,ref myEvvovikItemList);
						iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM","SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Installer\\UserData\\S-1-5-18\\Products\\"+productcode,ref myEvvovikItemList);
					}

					// Searched without a gate, in both the native and the Wow6432Node registry
					// view.
					iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\"+productcode,ref myEvvovikItemList);
					iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM",@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\"+productcode,ref myEvvovikItemList);
					
					// Bundle items need a prior hit, a provider key and a bundle upgrade code from
					// the definition. Without a definition, this search is never reached.
					if (iEvvovikItemCount > 0 && !string.IsNullOrEmpty(providerkey) && !string.IsNullOrEmpty(myBundleUpgradeCode)) {
						//find the bundle item for this product too
						//allows removal of (failed) bundle items for this product
						//find all bundle items for this provider key and upgradecode
						//removes the bundle uninstall entries with the specified provider key
						//which were created by a different upgrade process
						iEvvovikItemCount += FindEvvovikBundleItems(productcode,providerkey,myBundleUpgradeCode,ref myEvvovikItemList);
					}
						
					// Repeats the Dependencies, Features and Products searches using the converted
					// code instead of the product code.
					if (!string.IsNullOrEmpty(myConvertCode)) {
						iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKCR","Installer\\Dependencies\\"+myConvertCode,ref myEvvovikItemList);
						iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKCR","Installer\\Features\\"+myConvertCode,ref myEvvovikItemList);

						iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\Installer\Dependencies\"+myConvertCode,ref myEvvovikItemList);
						iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\Installer\Features\"+myConvertCode,ref myEvvovikItemList);
						
						// This tests the running total, so a hit from the product-code searches
						// above is enough to open these searches even if none of the
						// converted-code searches found anything.
						if (iEvvovikItemCount > 0) {
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM","SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Installer\\UserData\\S-1-5-18\\Products\\"+myConvertCode,ref myEvvovikItemList);							
							
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKCR",@"Installer\Products\"+myConvertCode,ref myEvvovikItemList); // for Converter
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\Installer\Products\"+myConvertCode,ref myEvvovikItemList);
							
						}
					}
					
					// Component searches need the converted code and either a prior hit or the
					// FindComponentsAlways option.
					if (!string.IsNullOrEmpty(myConvertCode)) {
						DoProgress(1, "Find components");
						//find components for this ConvertCode
						//allow finding components for all items with the Components entry if they have a productcode or convertcode
						//which is why it can't be limited further to always to products
						if (iEvvovikItemCount > 0 || FindComponentsAlways) {
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey (productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\", myConvertCode, ref myEvvovikItemList, false);
							//these Folders entries are only placeholders, they cannot be deleted except through the msi when uninstall runs, so save them for now
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders\", myConvertCode, ref myEvvovikItemList);
						}
					}
					
					// Looks in the installer package cache folder for entries that carry the
					// product code as their identifier.
					DoProgress(0, "Find installer packages");
					//Find the cached installer package for this ProductCode
					iEvvovikItemCount += FindEvvovikIdentifierInPath(productcode, _packageCache, productcode, ref myEvvovikItemList);

					if (iEvvovikItemCount > 0) {
						//if there are no other apps add the root folder
						if (bNoOtherEvvovikApps && !string.IsNullOrEmpty(installroot) && MyDirExists(installroot)) {
							iEvvovikItemCount += AddEvvovikItem(productcode, "Folder", installroot, _emptyParameter, _emptyParameter, _emptyParameter, ref myEvvovikItemList);
						}
					}
					if (!string.IsNullOrEmpty(applicationpath)) {
						// Everything in this block keys on the application path, so it runs only
						// when a path came from the caller, the installer or the definition.
						DoProgress(0, "Find entries containing the applicationpath: " + applicationpath);
						//only add folders NEVER files, since the folder will have to be removed and it'll delete all the files anyhow
						if (!string.IsNullOrEmpty(applicationpath) && MyDirExists(applicationpath)) { iEvvovikItemCount += AddEvvovikItem(productcode,"Folder", applicationpath, _emptyParameter, _emptyParameter, _emptyParameter, ref myEvvovikItemList); }

						//keys containing the installdir string
						//these are mostly for Converter
						//and any records which weren't handled by the installer
						iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValues (productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\", applicationpath, ref myEvvovikItemList, false);

						// SharedDLLs is searched in both the native and the Wow6432Node view.
						iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\SharedDLLs\", applicationpath, ref myEvvovikItemList);
						iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\SharedDLLs\", applicationpath, ref myEvvovikItemList);
						// NGEN roots are searched once with the path as written and once, below,
						// with forward slashes. For example, C:\App\ becomes C:/App/ for the
						// second search.
						iEvvovikItemCount += FindEvvovikRegkeyNames(productcode,@"HKLM",@"SOFTWARE\Microsoft\.NETFramework\v2.0.50727\NGENService\Roots\", applicationpath, ref myEvvovikItemList);
						
						if (applicationpath.Contains(@"\")) {
							var myApPath = applicationpath.Replace(@"\", @"/");
							
							iEvvovikItemCount += FindEvvovikRegkeyNames(productcode,@"HKLM",@"SOFTWARE\Microsoft\.NETFramework\v2.0.50727\NGENService\Roots\", myApPath, ref myEvvovikItemList);
						}
						
						// Firewall rules are searched under CurrentControlSet and under the
						// numbered ControlSet001 and ControlSet002 keys.
						iEvvovikItemCount += FindEvvovikValuecontentInValues (productcode,@"HKLM",@"SYSTEM\CurrentControlSet\services\SharedAccess\Parameters\FirewallPolicy\FirewallRules\", applicationpath, ref myEvvovikItemList);
						iEvvovikItemCount += FindEvvovikValuecontentInValues (productcode,@"HKLM",@"SYSTEM\ControlSet001\services\SharedAccess\Parameters\FirewallPolicy\FirewallRules\", applicationpath, ref myEvvovikItemList);
						iEvvovikItemCount += FindEvvovikValuecontentInValues (productcode,@"HKLM",@"SYSTEM\ControlSet002\services\SharedAccess\Parameters\FirewallPolicy\FirewallRules\", applicationpath, ref myEvvovikItemList);
						
						DoProgress(0, "Find installer folders entries");
						//these Folders entries are only placeholders, they cannot be deleted except through the msi when uninstall runs, so save them for now
						iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders\", applicationpath, ref myEvvovikItemList);
						
						// Set only at the top of the method, for "App" definitions that have an
						// install root. For example, C:\Root\CADCAM\ produces the search terms
						// C:\Root\CADCAM\TLib, C:\Root\CADCAM\TLibBio and so on.
						if (!string.IsNullOrEmpty(myDataPath)) {
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\SharedDLLs\", myDataPath+"TLib", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\SharedDLLs\", myDataPath+"TLibBio", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\SharedDLLs\", myDataPath+"CAMdata", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\SharedDLLs\", myDataPath+"Data", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\SharedDLLs\", myDataPath+"CommonData", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\SharedDLLs\", myDataPath+"Stackdata", ref myEvvovikItemList);
						}
					}
					
					// Data folders are searched only for "App" definitions with a root and a prior
					// hit. Each DetermineDataFolderLocation result replaces myDataPath before it
					// is used.
					if (productDefinition != null && productDefinition.AppType == "App") {
						if (!string.IsNullOrEmpty(installroot)) {
							if (iEvvovikItemCount > 0) {
								//looking for the Evvovik Data folders
								myDataPath = DetermineDataFolderLocation(productcode, installroot, applicationpath, "Data");
								if (!string.IsNullOrEmpty(applicationpath) && !string.IsNullOrEmpty(myDataPath)) {
									iEvvovikItemCount += FindEvvovikFolder(productcode, myDataPath, ref myEvvovikItemList);
									iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders\", myDataPath, ref myEvvovikItemList);
								}
								myDataPath = DetermineDataFolderLocation(productcode, installroot, applicationpath, "CommonData");
								if (!string.IsNullOrEmpty(applicationpath) && !string.IsNullOrEmpty(myDataPath)) {
									iEvvovikItemCount += FindEvvovikFolder(productcode, myDataPath, ref myEvvovikItemList);
									iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders\", myDataPath, ref myEvvovikItemList);
								}
								myDataPath = DetermineDataFolderLocation(productcode, installroot, applicationpath, "TLib");
								if (!string.IsNullOrEmpty(applicationpath) && !string.IsNullOrEmpty(myDataPath)) {
									iEvvovikItemCount += FindEvvovikFolder(productcode, myDataPath, ref myEvvovikItemList);
									iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders\", myDataPath, ref myEvvovikItemList);
								}
								myDataPath = DetermineDataFolderLocation(productcode, installroot, applicationpath, "TLibBio");
								if (!string.IsNullOrEmpty(applicationpath) && !string.IsNullOrEmpty(myDataPath)) {
									iEvvovikItemCount += FindEvvovikFolder(productcode, myDataPath, ref myEvvovikItemList);
									iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders\", myDataPath, ref myEvvovikItemList);
								}
						
								// CAMData and StackData are searched only for display names that
								// contain INLABCAM, PREMIUM or INLABSTACK, or that equal INLAB
								// (after upper-casing) with a base full version starting with '1'.
								// For example, INLAB with 16.1 qualifies, but with 4.2 it does
								// not. The IsNullOrEmpty test keeps the [0] index from failing on
								// an empty version.
								if (appDisplayName.ToUpper().Contains("INLABCAM") || appDisplayName.ToUpper().Contains("PREMIUM") || appDisplayName.ToUpper().Contains("INLABSTACK") || (appDisplayName.ToUpper() == "INLAB" && !string.IsNullOrEmpty(appBaseFullVersion) && appBaseFullVersion[0] == '1')) {
									myDataPath = DetermineDataFolderLocation(productcode, installroot, applicationpath, "CAMData");
									if (!string.IsNullOrEmpty(applicationpath) && !string.IsNullOrEmpty(myDataPath)) {
										iEvvovikItemCount += FindEvvovikFolder(productcode, myDataPath, ref myEvvovikItemList);
										iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders\", myDataPath, ref myEvvovikItemList);
									}
									myDataPath = DetermineDataFolderLocation(productcode, installroot, applicationpath, "StackData");
									if (!string.IsNullOrEmpty(applicationpath) && !string.IsNullOrEmpty(myDataPath)) {
										iEvvovikItemCount += FindEvvovikFolder(productcode, myDataPath, ref myEvvovikItemList);
										iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders\", myDataPath, ref myEvvovikItemList);
									}
								}
						
								//these can be anywhere
								//would only be looking in default if applicationpath is empty
								myDataPath = string.Empty;
								myDataPath = DetermineDataFolderLocation(productcode, installroot, applicationpath, "Logs");
								if (!string.IsNullOrEmpty(applicationpath) && !string.IsNullOrEmpty(myDataPath)) {
									iEvvovikItemCount += FindEvvovikFolder(productcode, myDataPath, ref myEvvovikItemList);
									iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders\", myDataPath, ref myEvvovikItemList);
								}

								myDataPath = string.Empty;
								myDataPath = DetermineDataFolderLocation(productcode, installroot, applicationpath, "InfinidentData");
								if (!string.IsNullOrEmpty(applicationpath) && !string.IsNullOrEmpty(myDataPath)) {
									iEvvovikItemCount += FindEvvovikFolder(productcode, myDataPath, ref myEvvovikItemList);
									iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders\", myDataPath, ref myEvvovikItemList);
								}
							}

							iFolderItemCount = FindEvvovikAppsInFolder(TrailingBackslash(installroot)+@"CADCAM", appDirName);
						}
						
						//LicenseManager removal
						//to enable deleting LM when CERECConnect, but not CERECConnectCenter is uninstalled
						//which won't work with the usual conditiosn
						//searching for Shortcuts to remove any which this product created
						//only adding needed searhclocations here
						//other locations added for each type App or Bundle, seee below
						//searching shortcuts for the app now in all folders	
						if (iEvvovikItemCount > 0 && !_bFindAppLMDoneAlready && AddLicenseManager) {
							DoProgress(0, "Find LicenseManager items generically");
							iEvvovikItemCount += FindEvvovikLMShortCuts(productcode,appDisplayName,string.Empty,appDirName,appFullName,appBaseVersion, appBuildVersion,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikLMShortCuts(productcode,appDisplayName,_programFiles+@"LicenseManager\",appDirName,appFullName,appBaseVersion, appBuildVersion,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikLMShortCuts(productcode,appDisplayName,_programFilesX86+@"LicenseManager\",appDirName,appFullName,appBaseVersion, appBuildVersion,ref myEvvovikItemList);
						}
						
						// Unlike the block above, this block runs for every "App" call that has a
						// hit, and it searches the app's own path as well as both Program Files
						// locations.
						if (iEvvovikItemCount > 0 && AddLicenseManager) {
							DoProgress(0, "Find LicenseManager items");
							//for all apps, including connect4
							//case 1031830
							//search for LM items in Global Shortcuts folder
							//to delete these application shortcuts for all Apps
							//these aren't product specific, but for specific app packages
							//product specific folders are searched in wizardform2
							if (!string.IsNullOrEmpty(applicationpath)) {
								iEvvovikItemCount += FindEvvovikLMShortCuts(productcode,appDisplayName,applicationpath,appDirName,appFullName,appBaseVersion, appBuildVersion,ref myEvvovikItemList);
							}
							
							// Both the uninstall key and the current user's License Manager values
							// are searched, as well as the folders and Installer\Folders entries
							// in both Program Files locations.
							iEvvovikItemCount += FindEvvovikRegkey(productcode,"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\LicenseManager", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,"HKCU",@"Software\Evvovik Dental Systems GmbH","License Manager", ref myEvvovikItemList);
							//do not always delete these with Bundles, but also doing find generically beforehand
							iEvvovikItemCount += FindEvvovikFolder(productcode,_programFiles+@"LicenseManager\", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders\",_programFiles+@"LicenseManager\", ref myEvvovikItemList);
							
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders\",_programFilesX86+@"LicenseManager\", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikFolder(productcode,_programFilesX86+@"LicenseManager\", ref myEvvovikItemList);
							
							_bFindAppLMDoneAlready = true;
						}
					}
					
					// Provider-key, dependent-bundle, shortcut, AppID and upgrade-code searches
					// all require at least one item found so far.
					if (iEvvovikItemCount > 0) {
						if (!string.IsNullOrEmpty(providerkey)) {
							DoProgress(0, "Find items for ProviderKey: " + providerkey);
							//find all parent registry keys containing this string
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKCR",@"Installer\Dependencies\"+providerkey,ref myEvvovikItemList);
							// The bundle uninstall entries are searched with an empty second
							// argument, so the provider key alone is the search term here.
							iEvvovikItemCount += FindEvvovikBAUninstallEntries(providerkey,string.Empty,ref myEvvovikItemList);//for bundle
							// The Dependents key under the provider key is searched twice, once by
							// FindEvvovikBundleItems and once by FindEvvovikBundles.
							iEvvovikItemCount += FindEvvovikBundleItems(productcode,@"HKCR",@"Installer\Dependencies\"+providerkey+@"\Dependents\",ref myEvvovikItemList);//for bundle
							iEvvovikItemCount += FindEvvovikBundles(productcode,@"HKCR",@"Installer\Dependencies\"+providerkey+@"\Dependents\",ref myEvvovikItemList);//for bundle
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKCR",@"Installer\Features\"+providerkey,ref myEvvovikItemList);//for bundle
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKCR",@"Installer\Products\"+providerkey,ref myEvvovikItemList); // for apps
							
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\Installer\Dependencies\"+providerkey,ref myEvvovikItemList);//for bundle
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\Installer\Features\"+providerkey,ref myEvvovikItemList);//for bundle
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\Installer\Products\"+providerkey,ref myEvvovikItemList); // for apps
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\",providerkey,ref myEvvovikItemList);
						}
						
						//always delete dependent bundles
						//even for App uninstalls
						//unless we're using system provider key when this option should be disabled
						//to force deleting dependent bundles, but not connect center
						if (FindDependentBundles && productDefinition != null && productDefinition.AppType == "App" && !appDisplayName.ToUpper().Contains("SIRONACONNECTCENTER") && !appDisplayName.ToUpper().Contains("SIRONACERT")) {
							DoProgress(0, "Find dependent bundles");
							//no exclusions needed here
							//if the param for productkey='system'
							//excludedproducts will be ''
							//and the app ProviderKey will be used
							//so no bundle items will get deleted
							//only the app items
							iEvvovikItemCount += FindEvvovikBundles(productcode,@"HKCR",@"Installer\Dependencies\"+productcode+@"\Dependents\",ref myEvvovikItemList);//for evvovik connect app uninstalls
						}
						
						// For definitions that are not "App", shortcuts are searched only when a
						// directory name is known. The search uses the same name and version data
						// as the "App" search below.
						if (productDefinition != null && productDefinition.AppType != "App" && !string.IsNullOrEmpty(appDirName)) {
							DoProgress(0, "Find Shortcuts");
							//bundle items now, ConnectCenter is a Bundle w/ ProductCode
							//except the ConnectCenter app
							//but that's no longer listed in ProductDefinitions
							//remove Shortcuts created by Connect4CDs & CEREC3D
							//search all shortcut folders
							//path: C:\Program Files\Evvovik Dental Systems\CADCAM\Evvovik Connect Center
							//shortcut: C:\ProgramData\Microsoft\Windows\Start Menu\Programs\Evvovik\Evvovik Connect Center
							//        : %DOCUMENTS%\AppData\Roaming\Microsoft\Windows\Start Menu\Programs\Evvovik\Evvovik Connect Center.lnk
							iEvvovikItemCount += FindEvvovikShortCuts(productcode, appDisplayName, applicationpath, appDirName, appFullName, appBaseVersion, appBuildVersion, ref myEvvovikItemList);
						}

						// This applies to "App" definitions whose directory name contains the base
						// version, for example a directory name ending in 5.1 with a base version
						// of 5.1. Those versioned installs are matched by directory name and full
						// name. The check near the end of the method handles the opposite case,
						// matching by display name.
						if (productDefinition != null && productDefinition.AppType == "App" && !string.IsNullOrEmpty(appDirName) && appDirName.Contains(appBaseVersion)) {
							//products which have version numbers need to search for shortcuts
							DoProgress(0, "Find Shortcuts");
							iEvvovikItemCount += FindEvvovikShortCuts(productcode,appDisplayName,applicationpath,appDirName,appFullName,appBaseVersion, appBuildVersion,ref myEvvovikItemList);
							// Searches the user hive selected by _sidString and the current user's
							// hive for values named after the versioned directory.
							iEvvovikItemCount += FindEvvovikRegvalue(productcode,@"HKU",_sidString+ @"Software\Evvovik Dental Systems\", appDirName, ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegvalue(productcode,@"HKCU",@"Software\Evvovik Dental Systems\", appDirName, ref myEvvovikItemList);
							
							DoProgress(0, "Find APPID items");
							//remove APPIDs
							//for remove will never have a Bundle item unless it's an orphan
							//match patterns to version numbers
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKCR",@"AppID\", appDirName, ref myEvvovikItemList, false);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKCR",@"Wow6432Node\AppID\", appDirName, ref myEvvovikItemList, false);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKLM",@"SOFTWARE\Classes\Installer\AppID\", appDirName, ref myEvvovikItemList, false);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKLM",@"SOFTWARE\Wow6432Node\Classes\AppID\", appDirName, ref myEvvovikItemList, false);
							
							if (!string.IsNullOrEmpty(appFullName)) {
								iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKCR",@"AppID\", appFullName, ref myEvvovikItemList, false);
								iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKCR",@"Wow6432Node\AppID\", appFullName, ref myEvvovikItemList, false);
								iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKLM",@"SOFTWARE\Classes\Installer\AppID\", appFullName, ref myEvvovikItemList, false);
								iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKLM",@"SOFTWARE\Wow6432Node\Classes\AppID\", appFullName, ref myEvvovikItemList, false);
							}
						}
						
						DoProgress(0, "Find UpgradeCodes");
						//always make sure these are removed too
						//and check installed features for this product
						//these are used for both full installs and upgrades
						//always find Product Code as UpgradeCode			
						iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKCR",@"Installer\UpgradeCodes\", productcode, ref myEvvovikItemList);
						iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Classes\Installer\UpgradeCodes\", productcode, ref myEvvovikItemList);
						iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UpgradeCodes\", productcode, ref myEvvovikItemList);
						
						iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKCR",@"Installer\UpgradeCodes\"+productcode, ref myEvvovikItemList);
						iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\Installer\UpgradeCodes\"+productcode, ref myEvvovikItemList);
						iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UpgradeCodes\"+productcode, ref myEvvovikItemList);

						// The converted code also goes through the ...AndAddSubkey search, which
						// the plain product code and the upgrade codes below do not.
						if (!string.IsNullOrEmpty(myConvertCode)) {
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKCR",@"Installer\UpgradeCodes\", myConvertCode, ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKCR",@"Installer\UpgradeCodes\", myConvertCode, ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Classes\Installer\UpgradeCodes\", myConvertCode, ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKLM",@"SOFTWARE\Classes\Installer\UpgradeCodes\", myConvertCode, ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UpgradeCodes\", myConvertCode, ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UpgradeCodes\", myConvertCode, ref myEvvovikItemList);

							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKCR",@"Installer\UpgradeCodes\"+myConvertCode, ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\Installer\UpgradeCodes\"+myConvertCode, ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UpgradeCodes\"+myConvertCode, ref myEvvovikItemList);
						}
						if (!string.IsNullOrEmpty(myUpgradeCode)) {
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKCR",@"Installer\UpgradeCodes\", myUpgradeCode, ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Classes\Installer\UpgradeCodes\", myUpgradeCode, ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UpgradeCodes\", myUpgradeCode, ref myEvvovikItemList);
							
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKCR",@"Installer\UpgradeCodes\"+myUpgradeCode, ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\Installer\UpgradeCodes\"+myUpgradeCode, ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UpgradeCodes\"+myUpgradeCode, ref myEvvovikItemList);
						}
						// This is the converted form of the definition's UpgradeCode, not of
						// BundleUpgradeCode, so it is empty whenever the definition has no
						// UpgradeCode.
						if (!string.IsNullOrEmpty(myBundleUpgradeCodeConverted)) {
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKCR",@"Installer\UpgradeCodes\", myBundleUpgradeCodeConverted, ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Classes\Installer\UpgradeCodes\", myBundleUpgradeCodeConverted, ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UpgradeCodes\", myBundleUpgradeCodeConverted, ref myEvvovikItemList);
							
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKCR",@"Installer\UpgradeCodes\"+myBundleUpgradeCodeConverted, ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\Installer\UpgradeCodes\"+myBundleUpgradeCodeConverted, ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UpgradeCodes\"+myBundleUpgradeCodeConverted, ref myEvvovikItemList);
						}
						
					}
					
					//LicenseManager removal
					//to enable deleting LM when CERECConnect, but not CERECConnectCenter is uninstalled
					//which won't work with the usual conditiosn
					//stop searching these Shortcut locations for the Connect App, after the specific LM and related ones have been removed
					//after successfully deleted LM, if they were bundled with the app
					//but always do LMShortcuts 'generic' searches before that
					
					//always search shortcutfiles in generic files
					//but only create the Bundle items after the app is removed
					//using the known data
					if (appDisplayName.ToUpper().Contains("LICENSEMANAGER")) {
						// Runs when this call found something, or the first time a matching name
						// is seen. After it runs, a later call with no hits skips it because
						// _bFindLMDoneAlready is set.
						if (iEvvovikItemCount > 0 || !_bFindLMDoneAlready) {
							DoProgress(0, "Find LicenseManager");
							iEvvovikItemCount += FindEvvovikLMShortCuts(productcode,appDisplayName,applicationpath,appDirName,appFullName,appBaseVersion, appBuildVersion,ref myEvvovikItemList);
							
							iEvvovikItemCount += FindEvvovikRegkey(productcode,"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\LicenseManager", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,"HKCU",@"Software\Evvovik Dental Systems GmbH","License Manager", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,"HKCU",@"Software\Evvovik Dental Systems GmbH","License Manager", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikLMShortCuts(productcode,appDisplayName,_programFiles+@"LicenseManager\",appDirName,appFullName,appBaseVersion, appBuildVersion,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikFolder(productcode,_programFiles+@"LicenseManager\", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders\",_programFiles+@"LicenseManager\", ref myEvvovikItemList);
							
							iEvvovikItemCount += FindEvvovikLMShortCuts(productcode,appDisplayName,_programFilesX86+@"LicenseManager\",appDirName,appFullName,appBaseVersion, appBuildVersion,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders\",_programFilesX86+@"LicenseManager\", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikFolder(productcode,_programFilesX86+@"LicenseManager\", ref myEvvovikItemList);
							
							// SharedDLLs and the system-account component data are searched for
							// the Program Files path only, not for the x86 one.
							iEvvovikItemCount += FindEvvovikSubkeyValues(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\SharedDLLs",_programFiles+@"LicenseManager\", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Components\",_programFiles+@"LicenseManager\", ref myEvvovikItemList, false);

							_bFindLMDoneAlready = true;
						}
					}
					
					//for converter and apps
					if (iEvvovikItemCount == 0) {
						// This branch is reached only when nothing was found. Clearing
						// bAddCADCAMFolder blocks the leftover-folder search below for products an
						// earlier call already handled. It also blocks the name-specific searches,
						// which could otherwise run if the search at 526 adds items.
						if (appDisplayName == "CEREC" && _bFindCERECDoneAlready) bAddCADCAMFolder = false;
						if (appDisplayName == "CERECGuide" && _bFindCERECGuideDoneAlready) bAddCADCAMFolder = false;
						if (appDisplayName == "CERECOrtho" && _bFindCERECOrthoDoneAlready) bAddCADCAMFolder = false;
						if (appDisplayName == "CERECPremium" && _bFindCERECPremiumDoneAlready) bAddCADCAMFolder = false;
						if (appDisplayName == "CERECPremiumCAM" && _bFindCERECPremiumCAMDoneAlready) bAddCADCAMFolder = false;
						// The pattern "Connect" is broad and case-sensitive, so any name
						// containing it, including the connect-center names tested at 513, is
						// affected by _bFindEvvovikConnectDoneAlready.
						if (appDisplayName.Contains("Connect") && _bFindEvvovikConnectDoneAlready) bAddCADCAMFolder = false;
						if (appDisplayName == "inLab" || appDisplayName == "inLab4") {
							if (_bFindInLabDoneAlready) bAddCADCAMFolder = false;
						}
						if (appDisplayName == "inLabCAM" || appDisplayName == "inLabStack") {
							if (_bFindInLabCAMDoneAlready) bAddCADCAMFolder = false;
						}
						if (appDisplayName.ToUpper().Contains("CONNECT") && appDisplayName.ToUpper().Contains("CENTER") && _bFindConnectCenterDoneAlready) bAddCADCAMFolder = false;
						
						if (appDisplayName.ToUpper().Contains("CODEMETER") && _bFindCodeMeterDoneAlready) bAddCADCAMFolder = false;

					}
					
					// For connect-center names with a definition, the install folder, the common
					// startup shortcut and the auto-update data folder are searched. This runs
					// even when nothing else was found, as long as bAddCADCAMFolder is still set.
					if (bAddCADCAMFolder && productDefinition != null && appDisplayName.ToUpper().Contains("CONNECT") && appDisplayName.ToUpper().Contains("CENTER")) {
						
						//make sure the Evvovik Connect Center leftovers are gone too
						iEvvovikItemCount += FindEvvovikFolder(productcode, _programFiles+@"Evvovik Dental Systems\CADCAM\Evvovik Connect Center\",ref myEvvovikItemList);
						iEvvovikItemCount += FindEvvovikFile(productcode, _commonStartMenuShortcutPath+@"Startup\Evvovik Connect Center.lnk", ref myEvvovikItemList);
						iEvvovikItemCount += FindEvvovikFolder(productcode, _appDataDir+@"EVVOVIK Dental Systems\CadCamAutoUpdate\",ref myEvvovikItemList);
					}
					// The search for this one fixed product code runs only while no earlier call
					// has recorded entries for this product family in _iFoundCodeMeterEntries. It
					// does not depend on the running count.
					if (appDisplayName.ToUpper().Contains("CODEMETER") && productcode.ToUpper() == "{CFCB32DE-C915-43AD-80F9-5449BC5F2D19}" && _iFoundCodeMeterEntries == 0) {
						//these entries are not necessarily specific the CodeMeter found in the ProductDefinitions
						//don't remove the CodeMeter Runtime,
						DoProgress(0, "Find CodeMeter 4.20d items");
						iEvvovikItemCount += FindCodeMeter(productcode,ref myEvvovikItemList);
					}
					// Name-specific searches need both a hit and bAddCADCAMFolder. Within this
					// block, other product codes of the same family use the generic search instead
					// of the fixed-code one above.
					if (bAddCADCAMFolder && iEvvovikItemCount > 0){
						if (appDisplayName.ToUpper().Contains("CODEMETER") && productcode.ToUpper() != "{CFCB32DE-C915-43AD-80F9-5449BC5F2D19}") {
							//these entries are not necessarily specific the CodeMeter found in the ProductDefinitions
							//don't remove the CodeMeter Runtime,
							DoProgress(0, "Find CodeMeter generic items");
							iEvvovikItemCount += FindCodeMeter(productcode,ref myEvvovikItemList);
						}
						// Each display-name block below follows the same pattern. It looks for the
						// file-extension key under HKCR, class keys whose values mention the
						// application path, the current user's FileExts entry for that extension,
						// and Run values named after the product.
						if (appDisplayName == "CEREC" || appDisplayName == "CERECGuide") {
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKCR",@".rst",ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",@"CERECSW4App",applicationpath,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",@"CERECSWApp",applicationpath,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",@"CERECSW",applicationpath,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",@"CADCAMSW4App",applicationpath,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",@"CADCAM4App",applicationpath,ref myEvvovikItemList);
							
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\CEREC SW4 App",applicationpath,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\CERECSW",applicationpath,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\CADCAM4App",applicationpath,ref myEvvovikItemList);
							
							iEvvovikItemCount += FindEvvovikRegkey(productcode,"HKCU",@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.rst", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegvalue(productcode,"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "CERECRun", ref myEvvovikItemList);
						}
						
						if (appDisplayName == "CERECPremium") {
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",@"CERECPremiumSW",applicationpath,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegvalue(productcode,"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "CERECPremiumRun", ref myEvvovikItemList);
						}
						
						if (appDisplayName == "CERECPremiumCAM" || appDisplayName == "CERECPremiumStack") {
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",@"CERECPremiumStackSW",applicationpath,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegvalue(productcode,"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "CERECPremiumCAMRun", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegvalue(productcode,"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "CERECPremiumStackRun", ref myEvvovikItemList);
						}
						
						if (appDisplayName == "CERECConnect" || appDisplayName == "EvvovikConnect") {
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKCR",@".con",ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",@"EvvovikConnectSW",applicationpath,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",@"Connect4App",applicationpath,ref myEvvovikItemList);
							
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\Connect4App",applicationpath,ref myEvvovikItemList);
							
							iEvvovikItemCount += FindEvvovikRegkey(productcode,"HKCU",@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.con", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegvalue(productcode,"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "CERECConnectRun", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegvalue(productcode,"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "EvvovikConnectRun", ref myEvvovikItemList);
						}
						
						if (appDisplayName == "CERECOrtho") {
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKCR",@".ortho",ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",@"CERECOrthoSW",applicationpath,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",@"CADCAM4App",applicationpath,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",@"CERECOrtho1App",applicationpath,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",@"CERECOrtho4App",applicationpath,ref myEvvovikItemList);
							
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\CERECOrtho1App",applicationpath,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\CERECOrtho4App",applicationpath,ref myEvvovikItemList);
							
							iEvvovikItemCount += FindEvvovikRegkey(productcode,"HKCU",@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.ortho", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegvalue(productcode,"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "CERECOrthoRun", ref myEvvovikItemList);
						}
					
						if (appDisplayName == "inLab4" || appDisplayName == "inLab") {
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKCR",@".lab",ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",@"inlabSW",applicationpath,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",@"inLab4App",applicationpath,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",@"inLab4SWApp",applicationpath,ref myEvvovikItemList);
							
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\inLab4App",applicationpath,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\inLabSW4App",applicationpath,ref myEvvovikItemList);
							
							iEvvovikItemCount += FindEvvovikRegkey(productcode,"HKCU",@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.blc", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegkey(productcode,"HKCU",@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.lab", ref myEvvovikItemList);
							
							iEvvovikItemCount += FindEvvovikRegvalue(productcode,"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "inLab-Run", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegvalue(productcode,"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "inLabRun", ref myEvvovikItemList);
						}
						
						// Four display names share one block, which covers both the .blc and .lab
						// FileExts entries.
						if (appDisplayName == "inLabStack4" || appDisplayName == "inLabStack" || appDisplayName == "inLabCAM4" || appDisplayName == "inLabCAM") {
							iEvvovikItemCount += FindEvvovikRegkey(productcode,@"HKCR",@".blc",ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",@"inlabCAMSW",applicationpath,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",@"inLabCAMApp",applicationpath,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",@"inLabStack4App",applicationpath,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\inLabCAMApp",applicationpath,ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\inLabStack4App",applicationpath,ref myEvvovikItemList);
							
							iEvvovikItemCount += FindEvvovikRegkey(productcode,"HKCU",@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.blc", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegkey(productcode,"HKCU",@"Software\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.lab", ref myEvvovikItemList);
							
							iEvvovikItemCount += FindEvvovikRegvalue(productcode,"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "inLab-StackRun", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegvalue(productcode,"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "inLab-CAMRun", ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegvalue(productcode,"HKLM",@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", "inLabCAMRun", ref myEvvovikItemList);
						}
						// include for upgrade from both v3 & v4 & controled through myAppProductShortName
						//case 951903
						DoProgress(0, "Find HKCR CLSID entries recursively");
						// The generic searches apply only to "App" definitions. Keys are built
						// from the display name plus "SW" or "SW4". For example, a display name
						// Foo gives FooSW and FooSW4.
						if (productDefinition != null && productDefinition.AppType == "App") {

							iEvvovikItemCount += FindEvvovikRegkey(productcode,"HKLM",appDisplayName+ "SW",ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegkey(productcode,"HKLM",appDisplayName+ "SW4",ref myEvvovikItemList);
							
							iEvvovikItemCount += FindEvvovikRegkey(productcode,"HKLM",@"SOFTWARE\Classes\"+appDisplayName+ "SW",ref myEvvovikItemList);
							iEvvovikItemCount += FindEvvovikRegkey(productcode,"HKLM",@"SOFTWARE\Classes\"+appDisplayName+ "SW4",ref myEvvovikItemList);
							
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKCR",@"CLSID\", appDisplayName+ "SW", ref myEvvovikItemList, true);
							iEvvovikItemCount += FindEvvovikShortCuts(productcode, appDisplayName, applicationpath, appDirName, appFullName, appBaseVersion, appBuildVersion, ref myEvvovikItemList);
							
							// Class keys named after the display name are searched only when
							// something has been found, because they are matched loosely by the
							// application path.
							if (iEvvovikItemCount > 0) {
								DoProgress(0, "Find generic app items");
								iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",appDisplayName,applicationpath,ref myEvvovikItemList);
								iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\"+appDisplayName,applicationpath,ref myEvvovikItemList);
								iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKCR",appDisplayName+"SW",applicationpath,ref myEvvovikItemList);
								iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddRegkey(productcode,@"HKLM",@"SOFTWARE\Classes\"+appDisplayName+ "SW",applicationpath,ref myEvvovikItemList);
							}
							
							// This is the opposite of the versioned-directory case above. AppID
							// entries are matched by display name plus "SW" and by short name plus
							// " SW". For example, short name Foo gives "Foo SW" with a space,
							// while display name Foo gives "FooSW" without one.
							if (string.IsNullOrEmpty(appDirName) || !appDirName.Contains(appBaseVersion)) {
								DoProgress(0, "Find generic APPID entries");
								iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKCR",@"AppID\", appDisplayName+ "SW", ref myEvvovikItemList, true);
								iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKCR",@"Wow6432Node\AppID\", appDisplayName+ "SW", ref myEvvovikItemList, false);
								iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKLM",@"SOFTWARE\Classes\Installer\AppID\", appDisplayName+ "SW", ref myEvvovikItemList, false);
								iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKLM",@"SOFTWARE\Wow6432Node\Classes\AppID\", appDisplayName+ "SW", ref myEvvovikItemList, false);
								
								iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKCR",@"AppID\", appShortName + " SW", ref myEvvovikItemList, true);
								iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKCR",@"Wow6432Node\AppID\", appShortName + " SW", ref myEvvovikItemList, false);
								iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKLM",@"SOFTWARE\Classes\Installer\AppID\", appShortName + " SW", ref myEvvovikItemList, false);
								iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKLM",@"SOFTWARE\Wow6432Node\Classes\AppID\", appShortName + " SW", ref myEvvovikItemList, false);
							}
							
							DoProgress(0, "Find HKLM CLSID entries recursively");
							iEvvovikItemCount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(productcode,@"HKLM",@"SOFTWARE\Classes\CLSID\", appDisplayName+ "SW", ref myEvvovikItemList, true);
							
							//find Converter CLSIDs after the App CLSIDs have been destroyed
							//otherwise Converter will be found by App CLSIDs
							if (iEvvovikItemCount > 0) {
								iEvvovikItemCount += FindConverter(productcode,ref myEvvovikItemList);
							}
							
							//for all including Converter
							//already done: case 1431933
							//done here because ProductName wasn't available in ConvertorMSI
							//So Converter install writes this info
							if (!string.IsNullOrEmpty(appDisplayName)) {
								// Looks for the product's key under the vendor CADCAM key in both
								// the user hive and the machine hive, named by the display name
								// and then, after a hit, by the short name.
								DoProgress(0, "Find Evvovik product Registry items");
								iEvvovikItemCount += FindEvvovikRegkey(productcode,"HKCU",@"Software\Evvovik Dental Systems\CADCAM\"+appDisplayName, ref myEvvovikItemList);
								iEvvovikItemCount += FindEvvovikRegkey(productcode,"HKLM",@"Software\Evvovik Dental Systems\CADCAM\"+appDisplayName, ref myEvvovikItemList);
							}
							
							//also the registry keys stored under the short product name
							if (iEvvovikItemCount > 0 && !string.IsNullOrEmpty(appShortName)) {
								iEvvovikItemCount += FindEvvovikRegkey(productcode,"HKCU",@"Software\Evvovik Dental Systems\CADCAM\"+appShortName, ref myEvvovikItemList);
								iEvvovikItemCount += FindEvvovikRegkey(productcode,"HKLM",@"Software\Evvovik Dental Systems\CADCAM\"+appShortName, ref myEvvovikItemList);
							}
							
							// The Device key is not named by product. It is only listed when
							// AddEvvovikRegistry is set.
							if (AddEvvovikRegistry) {
								DoProgress(0, "Find Evvovik Device Registry items");
								iEvvovikItemCount += FindEvvovikRegkey(productcode, "HKCU", @"Software\Evvovik Dental Systems\CADCAM\Device", ref myEvvovikItemList);
								iEvvovikItemCount += FindEvvovikRegkey(productcode, "HKLM", @"Software\Evvovik Dental Systems\CADCAM\Device", ref myEvvovikItemList);
							} else {
								DoProgress(0, "Skipped finding Evvovik Device Registry");
							}
						}
					}
				}
			} catch (Exception ex) {
				// An exception stops the remaining searches. Items already added stay in the list,
				// and the flag updates below still use the partial count.
				WriteToLog("FindProductRegistryEx Exception: " + ex.Message);
			}
			
			// The "done" flags are set only after a hit, so a product that found nothing can still
			// be searched in full by a later call. The first pair of display names set each
			// other's flag, so either one marks both as handled.
			if (iEvvovikItemCount > 0) {
				// avoid duplicate finds for same apps
				if (appDisplayName == "CEREC" || appDisplayName == "CERECGuide") {
					_bFindCERECDoneAlready = true;
					_bFindCERECGuideDoneAlready = true;
				}
				if (appDisplayName == "CERECOrtho") _bFindCERECOrthoDoneAlready = true;
				if (appDisplayName == "CERECPremium") _bFindCERECPremiumDoneAlready = true;
				if (appDisplayName == "CERECPremiumCAM") _bFindCERECPremiumCAMDoneAlready = true;
				if (appDisplayName == "EvvovikConnect" || appDisplayName == "CERECConnect") _bFindEvvovikConnectDoneAlready = true;
				if (appDisplayName == "inLab" || appDisplayName == "inLab4") _bFindInLabDoneAlready = true;
				if (appDisplayName == "inLabCAM" || appDisplayName == "inLabStack") _bFindInLabCAMDoneAlready = true;
				if (appDisplayName.ToUpper().Contains("CONNECT") && appDisplayName.ToUpper().Contains("CENTER")) _bFindConnectCenterDoneAlready = true;
				if (appDisplayName.ToUpper().Contains("CODEMETER")){
					_bFindCodeMeterDoneAlready = true;
					// Adds this call's total for the family, which keeps the fixed-code search
					// above from running on later calls.
					_iFoundCodeMeterEntries += iEvvovikItemCount;
				}
			}

			//set this overall property for EvvovikHardened in EvvovikPRI
			bool bFilterSystem = FilterSystemItems;
			//force including system items for Bundles, CERECConnectCenter
			//and CodeMeter since the specific entries are being taken directly from the PRI table
			if (productDefinition != null && productDefinition.AppType != "App") bFilterSystem = false;

			// The return value is the count after CleanupItemList, not iEvvovikItemCount. The
			// running total can count the same entry more than once, so 12 detected items may come
			// back as 9, as the progress text shows.
			int iCleanedCount = CleanupItemList(ref myEvvovikItemList, bFilterSystem);
			DoProgress(0, "Unique items: " + iCleanedCount.ToString() +" Detected items: " + iEvvovikItemCount.ToString());
			return iCleanedCount;
		}
		#endregion
	}
}
