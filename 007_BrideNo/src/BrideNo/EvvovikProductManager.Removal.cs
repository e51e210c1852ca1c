/*
 * Removes installed products and what they leave behind by working through the product definition
 * list. Each Remove method picks definitions by name, code or type and passes their product codes
 * to RemoveProductEx. RemoveProductEx gathers registry, folder and component items into an item
 * list, deletes them through RemoveItems and can export the list to a log file. The Find methods
 * scan the same definitions beforehand, store each found list in ItemList and set
 * IsScannedAlready, so a later RemoveProductEx reuses that list instead of searching again.
 * Several entry points reset the shared progress fields and raise the maximum as definitions are
 * processed. Helpers export and import registry keys through regedit, collect backup files and
 * read a backup definition XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Configuration.Install;
using System.Diagnostics;
using Microsoft.Win32;
using System.Xml;
using System.Linq;

using SharpCompress;
using SharpCompress.Archives;
using SharpCompress.Archives.Zip;
using SharpCompress.Common;
using SharpCompress.IO;
using SharpCompress.Compressors;
using SharpCompress.Compressors.Deflate;
using System.Security.Cryptography;


namespace BrideNo
{
	public partial class EvvovikProductManager
	{
		/// <summary>
		/// Removes every definition whose AppProductName contains CODEMETER in any case. When
		/// searchgeneric is true, it also removes products found by their display text in both the
		/// 64-bit and the WoW6432Node uninstall keys. Scheduler tasks are deleted in every case,
		/// and the sum of the RemoveProduct counts is returned.
		/// </summary>
		public int RemoveCodeMeter(bool searchgeneric)
		{
			int removedcnt = 0;
			// Only the maximum is set here; _currentProgress and _progressStep keep whatever an
			// earlier call left in them.
			_currentMaxProgress = 10;

			bool dothis = true;
            bool findgeneric;

			// Shared by the specific round and the generic round, so the export below holds items
			// from both.
			List<EvvovikItem> itemlist = new List<EvvovikItem>();
			int founditemcount = 0;

			findgeneric = searchgeneric;

			//
			// Remove the official codemeter entries
			//
			if (dothis == true)
			{
                // Every definition is tested and the loop does not break, so all CodeMeter
                // definitions are removed, not just the first.
                foreach (var productdefinition in EvvovikProductDefinitions)
                {
                    if (productdefinition.AppProductName.ToUpper().Contains("CODEMETER"))
                    {
                        DoProgress(0, "RemoveProduct: " + productdefinition.ProductCode);
                        removedcnt += RemoveProduct(productdefinition.ProductCode);

                        // Adds the Installer Folders values tied to this product code to the
                        // shared itemlist, which the generic branch later exports and walks.
                        founditemcount += FindEvvovikSubkeyValues(productdefinition.ProductCode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders\", productdefinition.ProductCode, ref itemlist);

                        //
                        //	Bump MaxProgress for second round
                        //
                        if (_currentMaxProgress < (80 + 11))
                        {
                            // Starting from 10, the bumps give 20, 30, ... 100 and then stop,
                            // because 100 is not below 91.
                            _currentMaxProgress += 10;
                        }


                        DoProgress(0, "");
                    }
                }
			}



			//
			//	Find additional CodeMeter Product codes by searching registry
			//	keys with the product name in it's value
			//

			if (findgeneric == true)
			{
				//
				//	Collect all codemeter generic Win64 uninstall registry entries
				//
				DoProgress(0, "Find generic CodeMeter registry entries in Win64 Uninstall");
				// Adds each Uninstall subkey whose values contain the runtime kit name. The
				// product code is passed as Unknown because the real code is only known
				// afterwards, from the subkey name.
				founditemcount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey("Unknown", "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\", @"CodeMeter Runtime Kit", ref itemlist, false);

				//
				//	Collect all codemeter generic Win32 uninstall registry entries
				//
				DoProgress(0, "Find generic CodeMeter registry entries in WoW6432Node Uninstall");
				// Same search under the WoW6432Node view, which holds the uninstall entries of
				// 32-bit installers on a 64-bit system.
				founditemcount += FindEvvovikValuecontentInSubkeyValuesAndAddSubkey("Unknown", "HKLM", @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\", @"CodeMeter Runtime Kit", ref itemlist, false);

                //
                //	Save to file
                //
                if (string.IsNullOrEmpty(this.ProductOutputFile) == false)
                {
                    // Writes the collected list before anything is removed by the loop below, so
                    // the file shows what the search matched. Skipped when ProductOutputFile is
                    // null or empty.
                    ExportEvvovikItemList("CodeMeter", "Generic", itemlist, string.Empty, string.Empty, string.Empty, this.ProductOutputFile);
                }

                foreach (var item in itemlist)
                {
                    // Only registry key items name an uninstall subkey whose last segment can
                    // serve as a product code.
                    if (item.ItemType == "Regkey")
                    {
                        // Takes the last segment of the key name, so SOFTWARE\...\Uninstall\{X}
                        // yields {X}. RemoveEmptyEntries keeps a trailing separator from producing
                        // an empty last segment.
                        var foundproductcode = item.ItemName.Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries).Last();
                        if (string.IsNullOrEmpty(foundproductcode) == false)
                        {
                            DoProgress(0, "Removing generically found product: " + foundproductcode + " with itemvaluecontent: " + item.ItemValueContent);
                            removedcnt += RemoveProduct(foundproductcode);
                            DoProgress(0, "");
                        }
                    }
                }

			}



			//
			//	Before we're done, remove any installed checkruntime tasks
			//
			DoProgress(0, "Deleting CodeMeter CheckRuntime tasks");
			// Runs whether or not anything was removed above.
			SCUtils.DeleteSchedulerTasks();



			DoProgress(0, "RemoveCodeMeter removed " + removedcnt.ToString() + " items");
			DoProgress(0, "");

			return removedcnt;
		}


		/// <summary>
		/// Removes the definitions whose AppProductName contains UEYE in any case. A non-empty
		/// productcode narrows this to the definition with that code, compared case-insensitively;
		/// an empty one removes them all. Before each removal, OEM driver registry entries of the
		/// named vendor are deleted if any are found.
		/// </summary>
		public int RemoveUEye(string productcode)
		{
			int removedcnt = 0;
			_currentProgress = 0;
			_currentMaxProgress = 100;
			_progressStep = 6;

			bool dothis = true;
			// Stays false when productcode is empty, so every uEye definition qualifies.
			bool skip = false;

			if (dothis == true)
			{
                foreach (var productdefinition in EvvovikProductDefinitions)
                {
                    if (productdefinition.AppProductName.ToUpper().Contains("UEYE"))
                    {
                        if(!string.IsNullOrEmpty(productcode))
                        {
                            // Reset for each definition, so a mismatch on an earlier entry does
                            // not carry over to the next.
                            skip = false;
                            if (productdefinition.ProductCode.ToUpper() != productcode.ToUpper())
                            {
                                skip = true;
                            }
                        }
                        if (skip == false)
                        {
                            //
                            //	If any other uEye entries are found, delete these as well
                            //
                            if (SCUtils.FindOEMDriverRegentries("IDS Imaging Development") > 0)
                            {
                                DoProgress(0, "DeleteDriver: IDS Imaging Development");
                                SCUtils.DeleteOEMDriverRegentries("IDS Imaging Development");
                            }

                            DoProgress(0, "RemoveProduct: " + productdefinition.ProductCode);
                            removedcnt += RemoveProduct(productdefinition.ProductCode);

                            //
                            //	Bump MaxProgress for second round
                            //
                            if (_currentMaxProgress < (80 + 11))
                            {
                                // The maximum starts at 100 in this method, so this bump never
                                // applies here.
                                _currentMaxProgress += 10;
                            }
                        }
                    }
                }
			}

            DoProgress(0, "RemoveUEye removed " + removedcnt.ToString() + " items");
			DoProgress(0, "");

			return removedcnt;
		}


		/// <summary>
		/// Deletes the OEM driver registry entries of two vendors, removes four fixed product codes
		/// and then every definition that RemoveProductByName selects for CADCAM, returning the
		/// summed count. Each vendor is searched again after deletion so the log shows whether
		/// entries remain.
		/// </summary>
		public int RemoveCADCAM(string providerkey)
		{
			int removedcnt = 0;
			int founddrv = 0;
			_currentProgress = 0;
			_currentMaxProgress = 100;
			_progressStep = 6;

			// Kept true while the product removals below run, and set back to false before
			// returning.
			AddDriverItems = true;

			//
			// Delete all driver entries of: FTDI
			//
			founddrv = SCUtils.FindOEMDriverRegentries("FTDI");
			// founddrv holds the count from before deletion. The success message reports that
			// count, while removedcnt adds the value returned by DeleteOEMDriverRegentries.
			if (founddrv > 0)
			{
                DoProgress(1, "DeleteDrivers: FTDI");
				removedcnt += SCUtils.DeleteOEMDriverRegentries("FTDI");

				// Searches again to confirm the deletion; any entry still found is reported as a
				// failure instead of a count.
				if (SCUtils.FindOEMDriverRegentries("FTDI") > 0)
				{
					DoProgress(0, "Failed to delete all driver entries for: FTDI");
				}
                else
                {
                    DoProgress(0, founddrv.ToString() + " FTDI drivers deleted");
                }
			}



			//
			// Delete all driver entries of: MATRIX VISION GmbH
			//
			founddrv = SCUtils.FindOEMDriverRegentries("MATRIX VISION GmbH");
			if (founddrv > 0)
			{
                DoProgress(1, "DeleteDrivers: MATRIX VISION GmbH");
				removedcnt += SCUtils.DeleteOEMDriverRegentries("MATRIX VISION GmbH");

				if (SCUtils.FindOEMDriverRegentries("MATRIX VISION GmbH") > 0)
				{
					DoProgress(0, "Failed to delete all driver entries for: MATRIX VISION GmbH");
				}
                else
                {
                    DoProgress(0, founddrv.ToString() + " MATRIX VISION GmbH drivers deleted");
                }
			}

			
			//
			// Use the gui productdefinitions to delete all the products
			//
			removedcnt += RemoveProduct("2DC0AA065FA83047D7ECD51C7000C1620D79A4C5");
			removedcnt += RemoveProduct("51A4D522DD31538335EF5736F0E7F588C70BCB12");
			removedcnt += RemoveProduct("61C6C6985F30BD4CF50D87B15330D90B26FA2916");
			removedcnt += RemoveProduct("61E04468C79D0577240D2708A28132CDA163096B");

			// Adds every definition whose name starts with CADCAM, by the rules of
			// RemoveProductByName; that call also resets the progress fields to its own values.
			removedcnt += RemoveProductByName("CADCAM");

            AddDriverItems = false;


			DoProgress(0, "RemoveCADCAM removed " + removedcnt.ToString() + " items");
			DoProgress(0, "");

			return removedcnt;
		}

		//
		//	Remove all licensemanager items from both provider and gui
		//
		public int RemoveLicenseManager(string providerkey)
		{
			// Removal goes through the product definitions first and the provider cache second,
			// and both counts are summed. providerkey is defaulted when empty, so the provider
			// round always runs.
			int removedcnt = 0;
			_currentProgress = 0;
			_currentMaxProgress = 100;
			_progressStep = 6;

			bool dothis = true;

			//
			//	If no productCode given, assume standard LicenceManager productcode
			//
			if (string.IsNullOrEmpty(providerkey))
			{
				providerkey = "{C8ECE93B-7E41-4086-B97C-D4881AC85F9E}";
			}

            //
            // Use the gui productdefinitions to delete all the products
            // with LicenseManager in the Appname
            //
            removedcnt += RemoveProductByName("LicenseManager");


			//
			//	Remove item from provider, also if gui removal is succesful
			//
			if (dothis == true && string.IsNullOrEmpty(providerkey) == false)
			{
				// A fresh list, so RemoveItems receives only the provider cache entries found
				// here.
				List<EvvovikItem> itemlist = new List<EvvovikItem>();
				int founditemcount = 0;

				//
				//	Find all items in provider CACHE list
				//
				founditemcount += FindEvvovikBAUninstallEntries(providerkey, string.Empty, ref itemlist);
				
				//
				//	Then delete them
				//
				removedcnt += RemoveItems(providerkey, string.Empty, string.Empty, ref itemlist);                
			}

			DoProgress(0, "RemoveLicenseManager removed " + removedcnt.ToString() + " items");
			DoProgress(0, "");

			return removedcnt;
		}

		//
		//	Remove LicenseManager shortcut to show version, return -1 if same/newer version found
		//
		private int RemoveLMShortCut(string shortcutfolder, string productversiontoinstall)
		{
			// Returns 1 when a shortcut was found and deleted, and 0 when no shortcut resolved to
			// an executable. Returns -1 when the target executable's version is the same as or
			// newer than productversiontoinstall; in that case the shortcut stays.
			int removedcnt = 0;
			string existingversion = string.Empty;
			string shortcutfilename = string.Empty;

			//
			//	Get executable version
			//
			string exefilename = GetLMFileFromShortCut(shortcutfolder, ref shortcutfilename);
			if (string.IsNullOrEmpty(exefilename) == false)
			{
				existingversion = GetExecutableProductVersion(exefilename);
				DoProgress(0, "RemoveLMShortCut found shortcut to executable version: " + existingversion);

                // If either version is empty, no comparison is made and the shortcut is deleted
                // anyway.
                if (string.IsNullOrEmpty(existingversion) == false && string.IsNullOrEmpty(productversiontoinstall) == false)
				{
					// new Version throws on text it cannot parse, and nothing in this method
					// catches it.
					Version versioncurrent = new Version(existingversion);
					Version versiongoal = new Version(productversiontoinstall);

					// A CompareTo result below 1 means the goal is not newer. For example, goal
					// 2.4 against an existing 2.5.0 gives -1, and equal versions give 0; both keep
					// the shortcut.
					if (versiongoal.CompareTo(versioncurrent) < 1)
					{
						return -1;
					}
				}

				DeleteEvvovikFile(shortcutfilename);
				removedcnt++;
			}

			return removedcnt;
		}
		

		//
		//	Remove obsolete LicenseManagers
		//
		public int RemoveObsoleteLicenseManager(string productversiontoinstall)
		{
			// Runs three checks in order: a standalone 64-bit install found through the uninstall
			// entries, a fixed Program Files folder, and five shortcut locations. Each part
			// compares the version it finds against productversiontoinstall and removes only what
			// is older. Results go to WriteToLog rather than DoProgress, and the progress fields
			// are not touched.
			int removedcnt = 0;
			int founditemcount = 0;
			// Always empty at this point, so the default provider code further down is the one
			// used.
			string providerkey = string.Empty;

			bool dothis = true;
			bool dodelete = true;

			string productCode = string.Empty;
			string buildversion = string.Empty;
			string installroot = string.Empty;

			//
			//	Quick return if no product to install
			//
			if(string.IsNullOrEmpty(productversiontoinstall) == true)
			{
				// With no target version, nothing can be judged obsolete.
				return 0;
			}


			
			#region Check64bit
			//
			//	First we check if the non-standard 64bit (Standalone) is installed
			//
			try
			{				
				// Looks up the product code by its uninstall display name. IsProductInstalled then
				// fills buildversion, productCode and installroot through its ref parameters.
				string productguid64bit = FindUninstallProductCode("LicenseManager 64bit");
				if (string.IsNullOrEmpty(productguid64bit) == false &&
                    IsProductInstalled(productguid64bit, ref buildversion, ref productCode, ref installroot))
				{
					string rootdir64bit = TrailingBackslash(installroot);
                    if (string.IsNullOrEmpty(rootdir64bit) == false && MyDirExists(rootdir64bit))
					{
						string rootexe64bit = rootdir64bit + "LicenseManager.exe";
						if (MyFileExists(rootexe64bit))
						{
							string productversion64bit = GetExecutableProductVersion(rootexe64bit);
							if (string.IsNullOrEmpty(productversion64bit) == false)
							{
								//
								//	Compare if version is older, otherwise we're done
								//
								WriteToLog("LicenseManager Standalone 64bit is installed with version: " + productversion64bit);
								Version currentversion = new Version(productversion64bit);
								Version newversion = new Version(productversiontoinstall);
								int compareto = newversion.CompareTo(currentversion);
								if (compareto <= 0)
								{
									//
									//	If the version is not obsolete, skip old 64bit part
									//
									WriteToLog("Version is not obsolete: " + productversion64bit);
									dodelete = false;
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				// An exception anywhere in this block leaves dodelete true, so the 64-bit removal
				// below still runs.
				WriteToLog("Exception while RemoveObsoleteLicenseManager checking LM64 version");
				WriteToLog("Exception: " + e.Message);
			}

			// Also true when no 64-bit product, folder, executable or version was found at all.
			if (dodelete == true)
			{
				//
				//	Continue with removal of old 64bit item if found
				//
				WriteToLog("No non-obsolete LicenseManager Standalone 64bit found");

                //
                //  Enable LicenseManager search
                //
                this.AddLicenseManager = true;

                // AddLicenseManager, set just above, is not reset by this method. providerkey is
                // always empty here, so the standard provider code is filled in and the cache
                // round always runs.
                if (string.IsNullOrEmpty(providerkey))
                {
                    providerkey = "{C8ECE93B-7E41-4086-B97C-D4881AC85F9E}";
                }
				if (dothis == true && string.IsNullOrEmpty(providerkey) == false)
				{
					// A fresh list, so RemoveItems receives only the provider cache entries found
					// here.
					List<EvvovikItem> itemlist = new List<EvvovikItem>();
					int founditemcount2 = 0;

					//
					//	Find all items in provider CACHE list
					//
					founditemcount2 += FindEvvovikBAUninstallEntries(providerkey, string.Empty, ref itemlist);
					
					//
					//	Then delete them
					//
					removedcnt += RemoveItems(providerkey, string.Empty, string.Empty, ref itemlist);
				}

				//
				//	Remove generic shortcut links
				//
				removedcnt += RemoveProductByName("LicenseManager");
			}

			#endregion
			


			#region CheckVersion
			//
			//	Now check the old LicenseManager if it exists
			//
			string newfolder = "c:\\Program Files\\LicenseManager\\";
			// Fixed location, checked whatever the 64-bit result above was; both the folder and
			// the executable must exist.
			string newexe = newfolder + "LicenseManager.exe";
			try
			{
				if (MyDirExists(newfolder) == true &&
					MyFileExists(newexe) == true)
				{
					// productCode is reused here to hold the executable's product version, not a
					// product code.
					productCode = GetExecutableProductVersion(newexe);
					WriteToLog("LicenseManager.exe found at '" + newexe + "' with version: " + productCode);

                    if(productCode != null && productversiontoinstall != null)
					{
						Version currentversion = new Version(productCode);
						Version newversion = new Version(productversiontoinstall);
						int compareto = newversion.CompareTo(currentversion);
						// Here a version is obsolete only when the target is strictly newer.
						// Installing 3.1 over 3.0 gives 1 and removes it; equal versions give 0
						// and keep it.
						if (compareto > 0)
						{
							//
							//	Version is obsolete, remove the product and its files
							//
							
							WriteToLog("Version is obsolete: " + productCode);

							//
							//	Remove product from gui
							//
							removedcnt += RemoveProductEx("LicenseManager", newfolder);
							// Deletes the folder recursively after RemoveProductEx has removed the
							// items found under it.
							DeleteDirectory(newfolder, true);
						}
						else
						{
							WriteToLog("Version at " + newfolder + " is not obsolete: " + productCode);
						}
					}
				}
			}
			catch (Exception e) 
			{
				// A parse or file error here only skips this folder; the shortcut checks below
				// still run.
				WriteToLog("Exception while RemoveObsoleteLicenseManager checking " + newexe);
				WriteToLog("Exception: " + e.Message);
			}
			#endregion



			#region Shortcuts
			//
			//	Delete old portable XP shortcuts
			//
			removedcnt += RemoveLMShortCut(_commonDesktopShortcutPath, productversiontoinstall);
			// Each location is checked on its own. A -1 from a location whose executable is not
			// older is added to removedcnt as well.
			removedcnt += RemoveLMShortCut(_commonStartMenuShortcutPath, productversiontoinstall);
			removedcnt += RemoveLMShortCut(_commonProgramsShortcutPath, productversiontoinstall);

			removedcnt += RemoveLMShortCut(_userDesktopShortcutPath, productversiontoinstall);
			removedcnt += RemoveLMShortCut(_userProgramsShortcutPath, productversiontoinstall);
			#endregion


			WriteToLog("RemoveObsoleteLicenseManager removed " + removedcnt.ToString() + " items");

			return removedcnt;
		}
	

	
		//
		//	Remove all products thru our productdefinitions
		//
		public int RemoveProductByName(string productname)
		{
			// Selects definitions whose AppProductName starts with productname, ignoring case.
			// Definitions of type App must match the name exactly, so an App whose name only
			// begins with productname is skipped, while other types match by prefix. An empty
			// productname therefore picks every definition except Apps with a non-empty name.
			// Definitions without a ProductCode are skipped.
			int removedcnt = 0;
			_currentProgress = 0;
			// Resets progress for this run. When RemoveCADCAM or RemoveLicenseManager call this
			// method, it overrides the values they set.
			_currentMaxProgress = 50;
			_progressStep = 6;

			// Left true after returning; this method does not put the previous value back.
			SearchGenericShortcuts = true;

			foreach (var productdefinition in EvvovikProductDefinitions)
			{
				if (productdefinition.AppProductName.ToUpper().StartsWith(productname.ToUpper()))
				{
                    if (productdefinition.AppType != "App" || productdefinition.AppProductName.ToUpper() == productname.ToUpper())
                    {
                        if (string.IsNullOrEmpty(productdefinition.ProductCode) == false)
                        {
                            DoProgress(0, "RemoveProduct: " + productdefinition.ProductCode);
                            removedcnt += RemoveProduct(productdefinition.ProductCode);

                            //
                            //	Bump MaxProgress for second round
                            //
                            if (_currentMaxProgress < (80 + 11))
                            {
                                // Starting from 50, the bumps give 60, 70, 80, 90, 100 and then
                                // stop, since 100 is not below 91.
                                _currentMaxProgress += 10;
                            }

                            DoProgress(0, "");
                        }
                    }
				}
			}

			DoProgress(0, "RemoveProductByName removed " + removedcnt.ToString() + " items");
			DoProgress(0, "");

			return removedcnt;
		}

		//
		//	Find installed products thru our productdefinitions
		//
		public int FindProductByCode(string productcode)
		{
			// Scans the registry for each definition whose ProductCode equals productcode,
			// ignoring case, and stores the found items on that definition with IsInstalled set to
			// match. Returns the total number of items found.
			int founditemcount = 0;			
			_currentProgress = 0;
			_currentMaxProgress = 50;
			_progressStep = 1;

			// Both flags are switched for the scan and restored at the end, so callers keep their
			// own settings.
			bool prevshortcutval = this.SearchGenericShortcuts;
			this.SearchGenericShortcuts = false;

			bool prevcompsalways = this.FindComponentsAlways;
			this.FindComponentsAlways = true;

			foreach (var productdefinition in EvvovikProductDefinitions)
			{
				// Definitions with an empty ProductCode are skipped before the comparison, so
				// their code is never upper-cased.
				if (string.IsNullOrEmpty(productdefinition.ProductCode) == false && productcode.ToUpper() == productdefinition.ProductCode.ToUpper())
				{
					DoProgress(0, "Scanning for: " + productdefinition.AppProductName + " Version: " + productdefinition.BaseFullVersion + " ProductCode: " + productdefinition.ProductCode);

					// Only reported; the item count below comes from FindProductRegistry alone.
					if (FindInstalledProduct(productdefinition.ProductCode) > 0)
					{
						DoProgress(0, "Product was detected as installed");
					}

					int founditemcount2 = 0;
					List<EvvovikItem> itemlist = new List<EvvovikItem>();

					founditemcount2 += FindProductRegistry(productdefinition.ProductCode, ref itemlist);

					// Marked even when nothing is found. RemoveProductEx then uses the stored
					// ItemList for this definition, and FindProductByName skips it.
					productdefinition.IsScannedAlready = true;
					if (founditemcount2 > 0)
					{
						DoProgress(0, "Found " + founditemcount2.ToString() + " items");
						productdefinition.IsInstalled = true;
						productdefinition.ItemList = itemlist;
					}
					else
					{
						DoProgress(0, "No items found");
						productdefinition.IsInstalled = false;
					}

					founditemcount += founditemcount2;

					//
					//	Bump MaxProgress for second round
					//
					if (_currentMaxProgress < (80 + 14))
					{
						// Integer step: with 16 definitions it is 100 / 20 = 5, so the maximum
						// goes 50, 55, ... 95 and then stops, because 95 is not below 94.
						_currentMaxProgress += (100 / (EvvovikProductDefinitions.Count + 4));
					}

					DoProgress(0, "");
				}
			}

			this.SearchGenericShortcuts = prevshortcutval;
			this.FindComponentsAlways = prevcompsalways;

			return founditemcount;
		}
	

		//
		//	Find registry installed products by name thru our productdefinitions
		//
		public int FindProductByName(string productname, string apptype)
		{
			// A definition is scanned when its name equals productname. With a non-empty
			// productname, it is also scanned when it is not an App, its name does not contain
			// CONNECT and its name contains productname. With an empty productname, a type equal
			// to apptype selects it, and an empty apptype as well selects all. Found items are
			// stored on each definition as in FindProductByCode.
			int founditemcount = 0;
			bool dothis = false;
			
			bool dofind = true;
			// Set and left true; unlike FindProductByCode, the previous value is not restored.
			SearchGenericShortcuts = true;

			_currentProgress = 0;
			_currentMaxProgress = 50;
			_progressStep = 1;


			if (dofind == true)
			{
				//
				//	Here we find the items of the specified software/hardware
				//	first by the app-product-name, which equals the title in 
				//	the installer and/or the registry entries, then if not
				//	already detected, search by matching the app-type (App/Component/etc)
				//	then if this fails, search by containing the app-type in the product name
				//
				foreach (var productdefinition in EvvovikProductDefinitions)
				{
					dothis = false;
					dothis = dothis || (productdefinition.AppProductName.ToUpper() == productname.ToUpper());
                    // For example, productname CAD selects a Component named CADCAM Suite, but not
                    // an App of that name, since an App needs the exact name.
                    dothis = dothis || ((string.IsNullOrEmpty(productname) == false) &&
                                        (productdefinition.AppType != "App") &&
                                        (productdefinition.AppProductName.ToUpper().Contains("CONNECT") == false) &&
                                        (productdefinition.AppProductName.ToUpper().Contains(productname.ToUpper())));
					dothis = dothis || (string.IsNullOrEmpty(productname) == true && productdefinition.AppType == apptype);
					dothis = dothis || (string.IsNullOrEmpty(productname) == true && string.IsNullOrEmpty(apptype) == true);
					// Definitions already scanned are excluded, so repeated calls, or a call after
					// FindProductByCode, do not scan the same definition twice.
					dothis = dothis && (productdefinition.IsScannedAlready == false);

					if (dothis == true && string.IsNullOrEmpty(productdefinition.ProductCode) == false)
					{
                        DoProgress(0, "Scanning for: " + productdefinition.AppProductName + " Version: " + productdefinition.BaseFullVersion + " ProductCode: " + productdefinition.ProductCode);

						int founditemcount2 = 0;
						List<EvvovikItem> itemlist = new List<EvvovikItem>();

						founditemcount2 += FindProductRegistry(productdefinition.ProductCode, ref itemlist);

						productdefinition.IsScannedAlready = true;
						if (founditemcount2 > 0)
						{
                            DoProgress(0, "Found items : " + founditemcount2.ToString());
							productdefinition.IsInstalled = true;
							productdefinition.ItemList = itemlist;
						}
						else
						{
                            DoProgress(0, "No items found");
							productdefinition.IsInstalled = false;
						}

						founditemcount += founditemcount2;

						//
						//	Bump MaxProgress for second round
						//
						if (_currentMaxProgress < (80 + 14))
						{
							// Same integer step as in FindProductByCode, for example 5 with 16
							// definitions, capped once the maximum reaches 94 or more.
							_currentMaxProgress += (100 / (EvvovikProductDefinitions.Count + 4));
						}

						DoProgress(0, "");
					}
				}
			}

			return founditemcount;
		}
	

		//
		//	Remove any found item thru our productdefinitions
		//
		public int RemoveProduct(string productcode)
		{
			// An empty application path makes RemoveProductEx search by product code alone.
			return RemoveProductEx(productcode, string.Empty);
		}

		//
		//	Remove any found item thru our productdefinitions, second parameter
		//	is to remove in a specific application path, productcode is still 
		//	required for other product data removal
		//
		public int RemoveProductEx(string productcode, string applicationpath)
		{
			// An application path that does not exist is dropped, so the removal falls back to the
			// product code alone.
			if (string.IsNullOrEmpty(applicationpath) == false && MyDirExists(applicationpath) == false)
			{
				applicationpath = string.Empty;
				DoProgress(0, "RemoveProduct productcode=" + productcode + "");
			}
			else
			{
				DoProgress(0, "RemoveProduct productcode=" + productcode + " in ApplicationPath=" + applicationpath + "");
			}

			bool usestoreddefinition = false;
			int removedcnt = 0;
			int founditemcount = 0;
			
			string appfullname = string.Empty;
			string logname = string.Empty;
			string baseFullVersion = string.Empty;
			string buildVersion = string.Empty;
			string installRoot = string.Empty;

			// The stored definition supplies names and versions for the log and, for Apps only,
			// the install root passed to RemoveItems. Without a definition, these stay empty.
			EvvovikProductDefinition currentdefinition = GetProductDefinition(productcode);
			if (currentdefinition != null)
			{
                DoProgress(0, "Productdefinition exists with AppFullName: " + currentdefinition.AppFullName + " BaseFullVersion: " + currentdefinition.BaseFullVersion + " BuildVersion: " + currentdefinition.BuildVersion);
				// A definition already scanned by FindProductByCode or FindProductByName reuses
				// its ItemList below instead of searching again.
				usestoreddefinition = currentdefinition.IsScannedAlready;
				appfullname = currentdefinition.AppFullName;
				logname = currentdefinition.AppFullName;
				baseFullVersion = currentdefinition.BaseFullVersion;
				buildVersion = currentdefinition.BuildVersion;
				if (currentdefinition.AppType == "App")
                {
                    //
                    //	Specify original installation folder to prevent removing CM-folder
                    //	when application path lies outside the original installationfolder
                    //
                    installRoot = currentdefinition.InstallRoot;
                }
			}

			// Only reported in progress; the result does not change what is removed.
			if (FindInstalledProduct(productcode) > 0)
			{
        		DoProgress(0, "Product was detected as installed");
			}
			
			// A fresh search runs when there was no earlier scan, or when an application path
			// narrows the removal. Otherwise the stored list is used.
			if(usestoreddefinition == false || string.IsNullOrEmpty(applicationpath) == false)
			{
				List<EvvovikItem> itemlist = new List<EvvovikItem>();
				//
				//	Find all related registry items in one track
				//
				founditemcount += FindProductRegistry(productcode, applicationpath, ref itemlist);

				//
				//	Find all items allocated by items with product code and application components
				//
                if (string.IsNullOrEmpty(applicationpath) == false)
				{
					// With a path, the installer folder values and the folder itself are added on
					// top of the registry items.
					founditemcount += FindEvvovikSubkeyValues(productcode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\Folders", applicationpath, ref itemlist);
					founditemcount += FindEvvovikFolder(productcode, applicationpath, ref itemlist);
				}

				DoProgress(0, "RemoveProduct FindProductRegistry found " + founditemcount.ToString() + " items");

				//
				//	Then delete all items in one track
				//
				removedcnt = RemoveItems(productcode, installRoot, applicationpath, ref itemlist);

				//
				//	Save a item definition file with the just found items before deleting them
				//	File can be used to restore some products
				//
				if (SaveDeletedItemsLog == true)
				{
					// Runs after RemoveItems with the same itemlist. The file prefix differs from
					// the one used in the stored-list branch below.
					ExportEvvovikItemList(appfullname, productcode, itemlist, logname, baseFullVersion, buildVersion, "BrideNo_");
				}
			}
			else if(currentdefinition != null)
			{
				//
				//	Delete all items in one track
				//
				removedcnt = RemoveItems(productcode, installRoot, applicationpath, ref currentdefinition.ItemList);
				
				//
				//	Save a item definition file with the just found items before deleting them
				//	File can be used to restore some products
				//
				if (SaveDeletedItemsLog == true)
				{
                    // Exports the stored list using the definition's own name and version fields.
                    ExportEvvovikItemList(appfullname, productcode, currentdefinition.ItemList, currentdefinition.AppFullName, currentdefinition.BaseFullVersion, currentdefinition.BuildVersion, "BrideNo_DeletedItems_");
				}
			}


			if (currentdefinition != null)
			{
                //
                //  Check if we're removing an application or part of an application here.
                //  Suite does not have an own installation folder of their own, and we should
                //  not remove temporary application data folders from a common folder as well.
                //
                if (currentdefinition.AppType == "App" || (string.IsNullOrEmpty(currentdefinition.ApplicationPath) == false && currentdefinition.ApplicationPath.ToUpper().Contains("\\CADCAM\\")))
                {
                    WriteToLog("Deleting shortcut folder");
                    DeleteEmptyEvvovikShortcutFolder();

                    if (string.IsNullOrEmpty(currentdefinition.ApplicationPath) == false)
                    {
                        WriteToLog("Deleting ApplicationPath: " + currentdefinition.ApplicationPath);
                        // Deletes the definition's ApplicationPath, not the applicationpath
                        // parameter of this call.
                        DeleteDirectory(currentdefinition.ApplicationPath, true);

                        // For example, D:\Apps\CADCAM\Tool\ gives D:\Apps\CADCAM\ as its parent,
                        // which passes the check below and starts the shared-folder cleanup.
                        string currentapppath = TrailingBackslash(EvvovikProductManager.GetParentFolderPath(currentdefinition.ApplicationPath));
                        if (TrailingBackslash(currentapppath).ToUpper().EndsWith("\\CADCAM\\") == true)
                        {
                            //
                            // Only delete the shared resource folders and all the data in them
                            // when no other applications remain in this folder
                            //
                            if (FindOtherAppsInFolder(currentapppath, currentdefinition.AppDirName, currentdefinition.AppBaseName) == false && this.DeleteAppDataFolders == true)
                            {
                                // Both conditions must hold: no other app remains in the parent
                                // folder and DeleteAppDataFolders is true. Otherwise these shared
                                // data folders are kept.
                                WriteToLog("No other apps, deleting data folders in: " + currentapppath);
                                DeleteDirectory(currentapppath + @"TLib\", true);
                                DeleteDirectory(currentapppath + @"Data\", true);
                                DeleteDirectory(currentapppath + @"TLibBio\", true);
                                DeleteDirectory(currentapppath + @"CAMdata\", true);
                                DeleteDirectory(currentapppath + @"Stackdata\", true);
                                DeleteDirectory(currentapppath + @"CommonData\", true);
                                DeleteDirectory(currentapppath + @"2Dto3D\", true);
                                DeleteDirectory(currentapppath + @"Logs\", true);
                                DeleteDirectory(currentapppath + @"Infinidentdata\", true);
                            }

                            WriteToLog("Deleting empty folders in: " + currentapppath);
                            // Runs whether or not the data folders were deleted, and prunes only
                            // folders that are left empty.
                            DeleteEmptySubDirectories(currentapppath);

                            WriteToLog("Deleting empty folders in: " + installRoot);
                            // installRoot is only filled for App definitions, so for other types
                            // this receives an empty string.
                            DeleteEmptySubDirectories(installRoot);
                        }
                    }
                }
			}

			DoProgress(0, "RemoveProduct removed " + removedcnt.ToString() + " items");

			return removedcnt;
		}



		public static string GetParentFolderPath(string dirname)
		{
			// Null or empty input returns an empty string instead of reaching Directory.GetParent.
			if (string.IsNullOrEmpty(dirname))
			{
				return string.Empty;
			}

			// Directory.GetParent treats a trailing separator as an empty last segment:
			// D:\Apps\CADCAM\Tool\ gives D:\Apps\CADCAM\Tool, while D:\Apps\CADCAM\Tool gives
			// D:\Apps\CADCAM.
			var directory = Directory.GetParent(dirname).FullName;

			//  With a trailing backslash the parent is still the directory itself, go up one more
			if (dirname[dirname.Length - 1] == '\\')
			{
				// Only this branch passes the result through TrailingBackslash; the other case
				// returns GetParent's FullName as it is.
				directory = TrailingBackslash(Directory.GetParent(directory).FullName);
			}

			return directory;
		}



		/// <summary>
		/// Exports one registry key to a .reg file by running regedit /e and waiting for it to
		/// finish. regbase takes the short names HKLM, HKCR, HKCU or HKU; any other value leaves
		/// the hive empty, so the key argument starts with a backslash. Always returns true.
		/// </summary>
		public bool ExportKey(string regbase, string regKey, string savePath)
		{
			string regbasekey = string.Empty;
			if (regbase == "HKLM")
			{
				regbasekey = "HKEY_LOCAL_MACHINE";
			}
			else if (regbase == "HKCR")
			{
				regbasekey = "HKEY_CLASSES_ROOT";
			}
			else if (regbase == "HKCU")
			{
				regbasekey = "HKEY_CURRENT_USER";
			}
			else if (regbase == "HKU")
			{
				regbasekey = "HKEY_USERS";
			}

			// Quotes inside the values are stripped and each argument is wrapped in quotes, so
			// paths with spaces stay one argument. A null value becomes an empty quoted string.
			string param1 = "\"" + (savePath ?? string.Empty).Replace("\"", string.Empty) + "\"";
			string param2 = "\"" + regbasekey + "\\" + (regKey ?? string.Empty).Replace("\"", string.Empty) + "\"";

			Process proc = new Process();
			try
			{
				proc.StartInfo.FileName = "regedit.exe";
				proc.StartInfo.UseShellExecute = false;
				proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
				proc.StartInfo.CreateNoWindow = true;

				proc = Process.Start("regedit.exe", "/e " + param1 + " " + param2);
				if (proc != null)
				{
					// Blocks until regedit exits, so the export file is complete when the method
					// returns.
					proc.WaitForExit();
				}
			}
			finally
			{
				if (proc != null)
				{
					proc.Dispose();
				}
			}
			return true;
		}

		/// <summary>
		/// Imports a .reg file without prompts using regedit /s, and waits for it to exit. Always
		/// returns true.
		/// </summary>
		public bool ImportRegfile(string regfilename)
		{
			Process proc = new Process();
			try
			{
				proc.StartInfo.FileName = "regedit.exe";
				proc.StartInfo.UseShellExecute = false;
				proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
				proc.StartInfo.CreateNoWindow = true;

				// Quotes are stripped from the file name before it is wrapped in quotes, and a
				// null name becomes an empty one.
				proc = Process.Start("regedit.exe", "/s \"" + (regfilename ?? string.Empty).Replace("\"", string.Empty) + "\"");
				if (proc != null)
				{
					proc.WaitForExit();
				}
			}
			finally
			{
				if (proc != null)
				{
					proc.Dispose();
				}
			}
			return true;
		}

              
        /// <summary>
        /// Builds two zip archives with SharpCompress from fixed paths, one from a whole directory
        /// tree and one holding a single file, both at the fastest Deflate level. Returns true
        /// unless an exception escapes.
        /// </summary>
        public bool TestCompress()
        {
			//
			//	Create zip backup file of folder, using SharpCompress
			//
            string zipfilename = "E:\\BackupTest\\1.zip";
            using (var archive = ZipArchive.Create())
            {
                archive.DeflateCompressionLevel = CompressionLevel.BestSpeed;
                // SearchOption.AllDirectories adds the files of every subfolder as well.
                archive.AddAllFromDirectory(@"d:\ZLibTest", "*.*", SearchOption.AllDirectories);
                archive.SaveTo(zipfilename, CompressionType.Deflate);
            }

			

			//
			//	Create data zip backup file of 1 file, using SharpCompress
			//
            zipfilename = "E:\\BackupTest\\2.zip";
            using (var archive = ZipArchive.Create())
            {
                archive.DeflateCompressionLevel = CompressionLevel.BestSpeed;
                var fi = new FileInfo(@"d:\SVN\Nova2_VS2010_InstallerUI_A0\SvnComp.exe");
                // The entry is named by the file name only, so no folder structure is stored for
                // it.
                archive.AddEntry(fi.Name, fi.FullName);
                archive.SaveTo(zipfilename, CompressionType.Deflate);
            }

			return true;
        }



		/// <summary>
		/// Walks the tree depth first, handling subfolders before the folder's own files, and
		/// appends at most one .SBD file per folder: the first one the listing returns. A false
		/// from any subfolder stops the walk and is passed up, while files already added stay in
		/// the list.
		/// </summary>
		public static bool CollectBackups(string path, ref ArrayList backupslist)
		{
			// Rejects drive roots: C:\ contains :\ and has length 3, so it is refused, while C:\B
			// with length 4 is allowed.
			if (path.ToUpper().Contains(":\\") == true && path.Length < 4)
			{
				WriteToLog("CollectBackups error, path too short: '" + path + "'");
				return false;
			}

			if (MyDirExists(path) == false)
			{
				WriteToLog("CollectBackups error, path does not exist: '" + path + "'");
				return false;
			}

			if (string.IsNullOrEmpty(path) == true)
			{
				WriteToLog("CollectBackups error, path is empty");
				return false;
			}

			try
			{
				// Process the path; 
				string[] dirs = Directory.GetDirectories(path);
				foreach (string dir in dirs) 
				{
					if (CollectBackups(dir, ref backupslist) == false)
					{
						WriteToLog("CollectBackups error in path: '" + dir + "'");
						return false;
					}
				}
			}
			catch (Exception e) 
			{
				// A failure to list subfolders is only logged; the files of this folder are still
				// checked and the call can still return true.
				WriteToLog("CollectBackups exception: " + e.Message);
			}

			try
			{
				// Process the file; 
				string[] files = System.IO.Directory.GetFiles(path);
				foreach (string file in files) 
				{                    
					if (file.ToUpper().EndsWith(".SBD") == true)
					{
						backupslist.Add(file);
						// Stops after the first match, so further .SBD files in the same folder
						// are not added.
						break;
					}
				}
			}
			catch (Exception e) 
			{
				WriteToLog("Exception while CollectBackups in path: '" + path + "'");
				WriteToLog("Exception message: " + e.Message);
				// A failure to list files does return false, which also ends the walk in every
				// parent call.
				return false;
			}

			return true;
		}


		/// <summary>
		/// Reads the first EvvovikProduct node under the EvvovikProductManager root; other product
		/// nodes are ignored. On any false return the ref values are left unchanged.
		/// </summary>
		public static bool GetBackupInfo(string backupdefinitionfile, 
							ref string productCode,
							ref string appProductName,
							ref string appName,
							ref string appBaseName,
							ref string appDirName,
							ref string appFullName,
							ref string baseVersion,
							ref string baseFullVersion,
							ref string buildVersion,
							ref string upgradeCode,
							ref string creationDate,
							ref string installRoot,
							ref string applicationPath,
							ref string description)
		{
			// Never changes, so the method returns true whenever the product node was found.
			bool returnval = true;

			if (string.IsNullOrEmpty(backupdefinitionfile) == true)
			{
				return false;
			}

			//
			// Read the file as one string.
			//
            if (MyFileExists(backupdefinitionfile) == false)
			{
				WriteToLog("GetBackupInfo error: file does not exist: " + backupdefinitionfile);
				return false;
			}

			XmlDocument doc = new XmlDocument();
			try
			{
				// Malformed XML or an unreadable file ends the method here with false.
				doc.Load(backupdefinitionfile);
			}
			catch (Exception e)
			{
				WriteToLog("GetBackupInfo exception while trying to open: " + backupdefinitionfile);
				WriteToLog("Exception: " + e.Message);
				return false;
			}			

			// The path is relative to the document, so it matches only when EvvovikProductManager
			// is the root element.
			XmlNode productdef = doc.SelectSingleNode("EvvovikProductManager/EvvovikProduct");
			if (productdef != null)
			{
				// Twelve of the fourteen outputs are cleared first, so a missing attribute yields
				// an empty string. installRoot and applicationPath are not cleared and keep the
				// caller's values when their attributes are absent.
				appProductName = string.Empty;
				productCode = string.Empty;
				description = string.Empty;
				appName = string.Empty;
				appBaseName = string.Empty;
				appDirName = string.Empty;
				appFullName = string.Empty;
				baseVersion = string.Empty;
				baseFullVersion = string.Empty;
				buildVersion = string.Empty;
				upgradeCode = string.Empty;
				creationDate = string.Empty;

                // Each attribute is read only if present, because Attributes[name] returns null
                // for a missing one.
                if (productdef.Attributes["AppProductName"] != null) appProductName = productdef.Attributes["AppProductName"].Value;
                if (productdef.Attributes["ProductCode"] != null) productCode = productdef.Attributes["ProductCode"].Value;
                if (productdef.Attributes["Description"] != null) description = productdef.Attributes["Description"].Value;

                if (productdef.Attributes["AppName"] != null) appName = productdef.Attributes["AppName"].Value;
                if (productdef.Attributes["AppBaseName"] != null) appBaseName = productdef.Attributes["AppBaseName"].Value;
                if (productdef.Attributes["AppDirName"] != null) appDirName = productdef.Attributes["AppDirName"].Value;
                if (productdef.Attributes["AppFullName"] != null) appFullName = productdef.Attributes["AppFullName"].Value;
                if (productdef.Attributes["BaseVersion"] != null) baseVersion = productdef.Attributes["BaseVersion"].Value;
                if (productdef.Attributes["BaseFullVersion"] != null) baseFullVersion = productdef.Attributes["BaseFullVersion"].Value;
                if (productdef.Attributes["BuildVersion"] != null) buildVersion = productdef.Attributes["BuildVersion"].Value;
                if (productdef.Attributes["UpgradeCode"] != null) upgradeCode = productdef.Attributes["UpgradeCode"].Value;
                if (productdef.Attributes["CreationDate"] != null) creationDate = productdef.Attributes["CreationDate"].Value;
                if (productdef.Attributes["InstallRoot"] != null) installRoot = productdef.Attributes["InstallRoot"].Value;
                if (productdef.Attributes["ApplicationPath"] != null) applicationPath = productdef.Attributes["ApplicationPath"].Value;
			}
			else
			{
				WriteToLog("GetBackupInfo error, EvvovikProduct node not found in: " + backupdefinitionfile);
				return false;
			}

			return returnval;
		}



	}
}
