/*
 * Keeps a catalog of product definitions read from an XML resource embedded in the assembly, each
 * with its update definitions, and finds installed products by searching the machine's Uninstall
 * registry key for display names. The constructor reads the current user's SID and the
 * shell-folder paths, sets the option defaults, and loads the catalog. Both generic scans empty
 * the catalog and switch loading off while they search, then reload it and leave
 * LoadProductDefinitions true. Each catalog initialization also clears the "done already" find
 * flags through ResetFindStatus. Progress and log text go out through DoProgress and the
 * WriteToLog methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using System.Security.Principal;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Xml;
using System.ServiceProcess;
using Microsoft.Win32;


namespace BrideNo {
  #region ---------- Definitions ---------------

  public partial class EvvovikProductManager {

    /// <summary>
    /// Raised per instance, whereas OnLogUpdate below is a static field, so one handler assigned
    /// there serves every instance.
    /// </summary>
    public event ProgressUpdate OnProgressUpdate;

    public static LogUpdate OnLogUpdate;

    public string IgnoreUninstallCode { get; set; }

    public string InstallDir { get; set; }

    public string InstallRootCADCAM { get; set; }

    public string ProductOutputFile { get; set; }


    public bool AddAppDataFolders { get; set; }

    public bool AddLicenseManager { get; set; }

    public bool AddEvvovikRegistry { get; set; }

    public bool DeleteAppDataFolders { get; set; }

    public bool FilterSystemItems { get; set; }

    public bool FindComponentsAlways { get; set; }

    public bool FindDependentBundles { get; set; }

    public bool IgnoreConnectCenter { get; set; }

    /// <summary>
    /// When false, InitializeProductDefinitions only clears the find flags and returns true without
    /// reading the XML. The generic scans switch it off during a scan and leave it true afterwards,
    /// whatever value it had before.
    /// </summary>
    public bool LoadProductDefinitions { get; set; }

    public bool SaveDeletedItemsLog { get; set; }

    public bool SearchGenericShortcuts { get; set; }

    public bool SkipExtractLicenseManager { get; set; }

    public ArrayList SelectedProductCodes { get => _selectedProductCodes; set => _selectedProductCodes = value; }


    /// <summary>
    /// String form of the current user's SID, set once in the constructor after passing through
    /// TrailingBackslash.
    /// </summary>
    private string _sidString = string.Empty;

    /// <summary>
    /// The shortcut folders stay empty when the Shell Folders key cannot be opened or a value is
    /// missing there.
    /// </summary>
    private string _commonDesktopShortcutPath = string.Empty;

    private string _commonStartMenuShortcutPath = string.Empty;

    private string _commonProgramsShortcutPath = string.Empty;

    private string _userDesktopShortcutPath = string.Empty;

    private string _userProgramsShortcutPath = string.Empty;

    private string _emptyParameter = string.Empty;

    private int _currentProgress = 0;

    private int _currentMaxProgress = 99;

    private int _progressStep = 1;

    /// <summary>
    /// Set back to 0 by ResetFindStatus together with the done-already flags.
    /// </summary>
    private int _iFoundCodeMeterEntries = 0;

    /// <summary>
    /// Catalog of product definitions. AddProductDefinition rejects a ProductCode already present,
    /// ignoring case. The list is public and the generic scans empty it while they run.
    /// </summary>
    public List<EvvovikProductDefinition> EvvovikProductDefinitions = new List<EvvovikProductDefinition>();

    #endregion

    public EvvovikProductManager() {
      // Translate throws if the user name cannot be resolved to a SID, and nothing in the
      // constructor catches that.
      NTAccount account = new NTAccount(System.Environment.UserName);
      SecurityIdentifier sid = (SecurityIdentifier)account.Translate(typeof(SecurityIdentifier));
      _sidString = sid.ToString();
      _sidString = TrailingBackslash(_sidString);
      // The 64-bit view is opened explicitly, so even a 32-bit process reads the 64-bit view of
      // the Shell Folders key.
      RegistryKey hklmx64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
      RegistryKey key = hklmx64.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.ExecuteKey);
      if (key != null) {
        if (key.GetValue("Common Desktop") != null) {
          _commonDesktopShortcutPath = TrailingBackslash(key.GetValue("Common Desktop").ToString());
        }
        if (key.GetValue("Common Start Menu") != null) {
          _commonStartMenuShortcutPath = TrailingBackslash(key.GetValue("Common Start Menu").ToString());
        }
        if (key.GetValue("Common Programs") != null) {
          _commonProgramsShortcutPath = TrailingBackslash(key.GetValue("Common Programs").ToString());
        }
        // The per-user folders come from Environment, yet they are only filled when the machine
        // key opened.
        _userDesktopShortcutPath = TrailingBackslash(System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory));
        _userProgramsShortcutPath = TrailingBackslash(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Programs));
      }
      // Option defaults. LoadProductDefinitions is true here, so the catalog below is loaded;
      // changing the options afterwards does not reload it.
      this.IgnoreUninstallCode = string.Empty;
      this.InstallDir = string.Empty;
      this.InstallRoot = string.Empty;
      this.InstallRootCADCAM = string.Empty;
      this.ProductOutputFile = string.Empty;
      this.AddAppDataFolders = true;
      this.AddDriverItems = false;
      this.AddLicenseManager = true;
      this.AddEvvovikRegistry = false;
      this.DeleteAppDataFolders = true;
      this.FilterSystemItems = true;
      this.FindComponentsAlways = false;
      this.FindDependentBundles = true;
      this.IgnoreConnectCenter = true;
      this.LoadProductDefinitions = true;
      this.NoOtherEvvovikApps = false;
      this.SaveDeletedItemsLog = true;
      this.SearchGenericShortcuts = false;
      this.SkipExtractLicenseManager = true;
      // Each install root is taken only when its fixed default folder exists; otherwise it stays
      // empty.
      if (string.IsNullOrEmpty(this.InstallRoot) && MyDirExists(@"c:\Program Files\Evvovik Dental Systems\")) {
        this.InstallRoot = @"c:\Program Files\Evvovik Dental Systems\";
      }
      if (string.IsNullOrEmpty(this.InstallRootCADCAM) && MyDirExists(@"c:\Program Files\Evvovik Dental Systems\CADCAM\")) {
        this.InstallRootCADCAM = @"c:\Program Files\Evvovik Dental Systems\CADCAM\";
      }
      // An empty group loads every product. A failure is only logged, so the object remains usable
      // with a partial or empty catalog.
      bool bretval = InitializeProductDefinitions(string.Empty);
      if (!bretval) {
        WriteToLog("Fatal error, InitializeProductDefinitions failed, ErrorCode: SPM1003"); // LogCode
      }
    }

    /// <summary>
    /// Case-insensitive lookup through ToUpper on both codes. A miss is logged as fatal but only
    /// returned as false. productcode must not be null.
    /// </summary>
    public bool CheckProductDefinitions(string productcode) {
      bool bretval = false; 
      if (EvvovikProductDefinitions != null) {
        foreach (EvvovikProductDefinition pd in EvvovikProductDefinitions) {
          if (pd.ProductCode.ToUpper() == productcode.ToUpper()) {
            bretval = true;
            break;
          }
        }
      }
      if (!bretval) {
        WriteToLog("Fatal error, productcode " + productcode + " not found in EvvovikProductDefinitions, ErrorCode: SPM1004"); 
      }
      return bretval;
    }

    /// <summary>
    /// Clears the done-already flags so each find step counts as not yet done. It runs at the start
    /// of every InitializeProductDefinitions, even when loading is switched off.
    /// </summary>
    public void ResetFindStatus() {
      _bFindCERECDoneAlready = false;
      _bFindCERECGuideDoneAlready = false;
      _bFindCERECOrthoDoneAlready = false;
      _bFindCERECPremiumDoneAlready = false;
      _bFindCERECPremiumCAMDoneAlready = false;
      _bFindEvvovikConnectDoneAlready = false;
      _bFindInLabDoneAlready = false;
      _bFindInLabCAMDoneAlready = false;
      _bFindCodeMeterDoneAlready = false;
      _bFindLMDoneAlready = false;
      _bFindAppLMDoneAlready = false;
      _bFindConnectCenterDoneAlready = false;
      _iFoundCodeMeterEntries = 0;
    }


    /// <summary>
    /// Appends one EvvovikProductDefinition per matching element to the catalog and returns false
    /// at the first problem. The list is not cleared here, so calling this with loading on while
    /// the catalog already holds those codes makes AddProductDefinition reject the first repeat.
    /// Entries added before a failure stay in the list.
    /// </summary>
    public bool InitializeProductDefinitions(string productgroup) {
      bool bretval = true;
      XmlDocument doc = new XmlDocument();
      string fileName = "sironaproducts.xml";
      ResetFindStatus();
      if (!this.LoadProductDefinitions) {
        return bretval;
      }
      Stream stream = null;
      try {
        Assembly asm = Assembly.GetExecutingAssembly();
        string[] res = asm.GetManifestResourceNames();
        // Manifest resource names carry a prefix, so the match is a case-insensitive Contains on
        // the file name, and the first matching resource wins. A missing resource returns false
        // without a log line; the constructor then logs SPM1003.
        foreach (string s in res) {
          if (!string.IsNullOrEmpty(s)) {
            if (s.ToUpper().Contains(fileName.ToUpper())) {
              stream = asm.GetManifestResourceStream(s);
              break;
            }
          }
        }
        if (stream != null) {
          doc.Load(stream);
        } else {
          return false;
        }
      }
      catch (Exception x) {
        WriteToLog("InitializeProductDefinitions failed to open: " + fileName);
        WriteToLog("Exception: " + x.Message);
        return false;
      }

      // The root element must be named exactly EvvovikProductConfigurations; anything else returns
      // false.
      XmlNode root = doc.SelectSingleNode("EvvovikProductConfigurations");
      if (root == null) {
        WriteToLog("InitializeProductDefinitions did not find rootnode EvvovikProductConfigurations");
        return false;
      }
      foreach (XmlNode pdnode in root.ChildNodes) {
        // Children whose name contains EvvovikProduct are read as products; other children are
        // skipped.
        if (pdnode.Name.Contains("EvvovikProduct")) {
          // The productgroup argument is compared with the AppBaseName attribute, not with
          // ProductGroup. That attribute is read without a null check, so a filtered load needs it
          // on every product element.
          if (string.IsNullOrEmpty(productgroup) || (productgroup.ToUpper() == pdnode.Attributes["AppBaseName"].Value.ToUpper())) {
            EvvovikProductDefinition pd = new EvvovikProductDefinition();
            string appProductName = string.Empty;
            string productCode = string.Empty;
            string description = string.Empty;
            string productGroup = string.Empty;
            string appType = string.Empty;
            string releaseType = string.Empty;
            string installType = string.Empty;
            string appName = string.Empty;
            string appBaseName = string.Empty;
            string appDirName = string.Empty;
            string appFullName = string.Empty;
            string baseVersion = string.Empty;
            string baseFullVersion = string.Empty;
            string buildVersion = string.Empty;
            string upgradeCode = string.Empty;
            string bundleUpgradeCode = string.Empty;
            string creationDate = string.Empty;
            string providerKey = string.Empty;
            // An absent attribute leaves its field as an empty string.
            if (pdnode.Attributes["AppProductName"] != null) {
              appProductName = pdnode.Attributes["AppProductName"].Value;
            }
            if (pdnode.Attributes["ProductCode"] != null) {
              productCode = pdnode.Attributes["ProductCode"].Value;
            }
            if (pdnode.Attributes["Description"] != null) {
              description = pdnode.Attributes["Description"].Value;
            }
            if (pdnode.Attributes["ProductGroup"] != null) {
              productGroup = pdnode.Attributes["ProductGroup"].Value;
            }
            if (pdnode.Attributes["AppType"] != null) {
              appType = pdnode.Attributes["AppType"].Value;
            }
            if (pdnode.Attributes["ReleaseType"] != null) {
              releaseType = pdnode.Attributes["ReleaseType"].Value;
            }
            if (pdnode.Attributes["InstallType"] != null) {
              installType = pdnode.Attributes["InstallType"].Value;
            }
            if (pdnode.Attributes["AppName"] != null) {
              appName = pdnode.Attributes["AppName"].Value;
            }
            if (pdnode.Attributes["AppBaseName"] != null) {
              appBaseName = pdnode.Attributes["AppBaseName"].Value;
            }
            if (pdnode.Attributes["AppDirName"] != null) {
              appDirName = pdnode.Attributes["AppDirName"].Value;
            }
            if (pdnode.Attributes["AppFullName"] != null) {
              appFullName = pdnode.Attributes["AppFullName"].Value;
            }
            if (pdnode.Attributes["BaseVersion"] != null) {
              baseVersion = pdnode.Attributes["BaseVersion"].Value;
            }
            if (pdnode.Attributes["BaseFullVersion"] != null) {
              baseFullVersion = pdnode.Attributes["BaseFullVersion"].Value;
            }
            if (pdnode.Attributes["BuildVersion"] != null) {
              buildVersion = pdnode.Attributes["BuildVersion"].Value;
            }
            if (pdnode.Attributes["UpgradeCode"] != null) {
              upgradeCode = pdnode.Attributes["UpgradeCode"].Value;
            }
            if (pdnode.Attributes["BundleUpgradeCode"] != null) {
              bundleUpgradeCode = pdnode.Attributes["BundleUpgradeCode"].Value;
            }
            if (pdnode.Attributes["CreationDate"] != null) {
              creationDate = pdnode.Attributes["CreationDate"].Value;
            }
            if (pdnode.Attributes["ProviderKey"] != null) {
              providerKey = pdnode.Attributes["ProviderKey"].Value;
            }
            // Each child of a product becomes an update definition, and absent child attributes
            // become "Unknown". For example, two children without ProductCode both get "Unknown",
            // so the second is rejected as a duplicate and the whole load returns false.
            foreach (XmlNode updnode in pdnode.ChildNodes) {
              string productName = "Unknown";
              string code = "Unknown";
              string full = "Unknown";
              string upd = "Unknown";
              string pol = "Unknown";
              if (updnode.Attributes["AppProductName"] != null) {
                productName = updnode.Attributes["AppProductName"].Value;
              }
              if (updnode.Attributes["ProductCode"] != null) {
                code = updnode.Attributes["ProductCode"].Value;
              }
              if (updnode.Attributes["BaseFullVersion"] != null) {
                full = updnode.Attributes["BaseFullVersion"].Value;
              }
              if (updnode.Attributes["BuildVersion"] != null) {
                upd = updnode.Attributes["BuildVersion"].Value;
              }
              if (updnode.Attributes["Policy"] != null) {
                pol = updnode.Attributes["Policy"].Value;
              }
              // Updates are attached to pd before pd itself is checked and added, so a rejected
              // product discards them along with it.
              if (!AddProductUpdateDefinition(pd, productName, code, pol, full, upd)) {
                WriteToLog("InitializeProductDefinitions failed to AddProductUpdateDefinition");
                return false;
              }
            }
            // We add the entire productDefinition to our list
            if (!AddProductDefinition(pd, appProductName, productCode, description, productGroup, appType, releaseType, installType, appName, appBaseName, appDirName, appFullName, baseVersion, baseFullVersion, buildVersion, upgradeCode, creationDate, 
              providerKey, bundleUpgradeCode)) {
                WriteToLog("InitializeProductDefinitions failed to AddProductDefinition");
                return false;
              }
           }
        }
      }
      return bretval;
    }

    /// <summary>
    /// Private method to add productdefinitions to a internal list with all sironaproducts
    /// </summary>
    private bool AddProductDefinition(EvvovikProductDefinition pd, string appProductName, string productCode, string description,
      string productGroup, string appType, string releaseType, string installType,
      string appName, string appBaseName, string appDirName, string appFullName, string baseVersion, string baseFullVersion, string buildVersion, 
      string upgradeCode, string creationDate, string providerKey, string bundleUpgradeCode) {
        bool bretval = true;
        // Codes are compared after ToUpper, so codes that differ only in case collide; the
        // rejected pd is not added.
        foreach (var p in EvvovikProductDefinitions) {
          if (p.ProductCode.ToUpper() == productCode.ToUpper()) {
            WriteToLog("AddProductDefinition already exists for ProductCode: " + productCode); // LogCode
            return false;
          }
        }
        pd.ProductCode = productCode;
        pd.Description = description;
        pd.ProductGroup = productGroup;
        pd.AppType = appType;
        pd.ReleaseType = releaseType;
        pd.InstallType = installType;
        pd.AppName = appName;
        pd.AppBaseName = appBaseName;
        pd.AppProductName = appProductName;
        pd.AppDirName = appDirName;
        pd.AppFullName = appFullName;
        pd.BaseVersion = baseVersion;
        pd.BaseFullVersion = baseFullVersion;
        pd.BuildVersion = buildVersion;
        pd.UpgradeCode = upgradeCode;
        pd.BundleUpgradeCode = bundleUpgradeCode;
        pd.CreationDate = creationDate;
        pd.ProviderKey = providerKey;
        // Every new entry starts as not installed and not yet scanned.
        pd.IsInstalled = false;
        pd.IsScannedAlready = false;
        this.EvvovikProductDefinitions.Add(pd);
        return bretval;
    }


    private bool AddProductUpdateDefinition(EvvovikProductDefinition productdef, string appProductName, string productCode, string policy, string baseFullVersion, string buildVersion) {
        // Rejects a null definition or an empty code. A code already among the definition's
        // updates is also rejected, compared in the current culture ignoring case.
        if ((productdef == null) || (string.IsNullOrEmpty(productCode))) {
          return false;
        }
        foreach (EvvovikProductUpdateDefinition pud in productdef.EvvovikProductUpdateDefinitions) {
          if (string.Equals(pud.ProductCode, productCode, StringComparison.CurrentCultureIgnoreCase)) {
            WriteToLog("AddProductUpdateDefinition already exists for ProductCode: " + productCode);
            return false;
          }
        }
        EvvovikProductUpdateDefinition updatedef = new EvvovikProductUpdateDefinition() {
          ProductCode = productCode,
          AppProductName = appProductName,
          BaseFullVersion = baseFullVersion,
          BuildVersion = buildVersion,
          Policy = policy
        };
        productdef.EvvovikProductUpdateDefinitions.Add(updatedef);
        return true;
    }

    /// <summary>
    /// Answers whether one installed product name contains both the name text and the version text.
    /// Each call runs a full generic scan, which searches the registry again and reloads the
    /// catalog.
    /// </summary>
    public bool IsProductVersionInstalled(string productname, string productversion) {
      bool bretval = false;
      if (string.IsNullOrWhiteSpace(productname) || string.IsNullOrWhiteSpace(productversion)) {
        WriteToLog($"IsProductVersionInstalled called with invalid ProductName='{productname}' ProductVersion='{productversion}'");
        return false;
      }

      // This call also resets the find flags on this instance.
      ArrayList found = FindInstalledProductsGenerically(null);
      // The scan always returns a list, so an empty list is the "nothing installed" case.
      if (found == null || found.Count == 0) {
        return false;
      }

      // Normalize installed list into List<string>
      List<string> installed = found.Cast<string>().ToList();
      if (installed.Count == 0) {
        return false;
      }

      // Blank entries are dropped. In the direct test that follows, both texts must occur in the
      // same entry, ignoring case. For example, name "Lab" and version "5.2" match "Lab SW 5.2"
      // and also "Lab Mill SW 5.2", because only containment is tested.
      installed = installed.Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
      if (!installed.Any()) {
        return false;
      }

      // Try direct match
      bretval = installed.Any(entry =>
          entry.IndexOf(productname, StringComparison.OrdinalIgnoreCase) >= 0 &&
          entry.IndexOf(productversion, StringComparison.OrdinalIgnoreCase) >= 0);

      // Fallback also add the CAM. This supports CEREC Stack, CEREC to CAM products
      // CEREC Stack <-> CEREC CAM
      if (!bretval && productname.Contains("Stack")) {
        // Fallback for names containing "Stack" (a case-sensitive test): "Stack" is replaced by
        // "CAM" and spaces are removed from the version. For example, "Lab Stack" with "5.2 "
        // becomes "Lab CAM" with "5.2", which matches "Lab CAM SW 5.2".
        bretval = installed.Any(entry =>
          entry.IndexOf(productname.Replace("Stack", "CAM"), StringComparison.OrdinalIgnoreCase) >= 0 &&
          entry.IndexOf(productversion.Replace(" ", string.Empty), StringComparison.OrdinalIgnoreCase) >= 0);
      }

      // Fallback also add the CEREC CONNECT. This supports . CEREC CONNECT <-> EVVOVIK CONNECT
      if (!bretval && productname.ToUpper().Contains("CEREC CONNECT")) {
        // The guard tests the upper-cased name, but Replace swaps only the exact mixed-case
        // spelling of the phrase, so other spellings are searched unchanged. The version again
        // loses its spaces.
        bretval = installed.Any(entry =>
          entry.IndexOf(productname.Replace("CEREC Connect", "Evvovik Connect"), StringComparison.OrdinalIgnoreCase) >= 0 &&
          entry.IndexOf(productversion.Replace(" ", string.Empty), StringComparison.OrdinalIgnoreCase) >= 0);
      }
      return bretval;
    }

    /// <summary>
    /// Scans the machine Uninstall key for each search name and returns the names of installed
    /// products, in ascending order. The catalog is emptied for the scan, so cataloged products are
    /// listed too, and loaded again at the end. null means the built-in list.
    /// </summary>
    public ArrayList FindInstalledProductsGenerically(string[] searchproductnames) {
      // Working values for one found product. Each is set again for every entry before
      // IsProductInstalled receives them by ref.
      string foundinstallkey = string.Empty;
      string foundappproductname = string.Empty;
      string foundappbasename = string.Empty;
      string foundappfullname = string.Empty;
      string foundappdirname = string.Empty;
      string foundbaseversion = string.Empty;
      string foundbuildversion = string.Empty;
      string foundinstallroot = string.Empty;
      string foundapppath = string.Empty;
      int retval = 0;
      int cntfound = 0;
      ArrayList bretval = new ArrayList();
      // With LoadProductDefinitions false, the InitializeProductDefinitions call below only resets
      // the find flags and returns true. After the Clear the catalog list therefore stays empty
      // until the end of the scan.
      this.LoadProductDefinitions = false;  // We have to make sure we create it just once
      this.EvvovikProductDefinitions.Clear();
      this.InitializeProductDefinitions(string.Empty);
      SortedDictionary<string, string> newProducts = new SortedDictionary<string, string>();
      string[] genericsearches = {
                "Evvovik Connect SW",
                "CEREC Connect SW",
                "CEREC Ortho SW",
                "CEREC Premium CAM SW",
                "CEREC Premium SW",
                "CEREC Guide SW",
                "CEREC SW",
                "inLab Stack SW",
                "inLab CAM SW",
                "inLab SW",
                "Evvovik Connect Center"
      };
      // A non-null array replaces the built-in names entirely. An empty array searches nothing and
      // returns an empty list after the catalog is reloaded.
      if (searchproductnames != null) {
        genericsearches = searchproductnames;
      }
      foreach (string search in genericsearches) {
        // retval is reset for each search name, so the test below reflects only the current name.
        retval = 0;
        List<EvvovikItem> newitems = new List<EvvovikItem>();
        // So, at this point we will need to do the search for the product by:
        // The DisplayName property.  As in search for in the DisplayName every product
        // that has <whatever>  'DisplayName' regardless of where that DisplayName key
        // exists is the parent container.  We want to find all of those within the
        // Uninstall keys in the registry
        //
        // Now, we could search those keys by wildcard for each loop through the
        // builtin product names so that for each product that we loop through it simply becomes the search string in the
        // path and if present we'll find it.
        string genericProductCode = "GenericProduct_" + search;
        // The return value is treated as a hit count: only a positive result leads to newitems
        // being examined.
        retval = retval + FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(genericProductCode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\", search, ref newitems);
        if (retval > 0) {
          foreach (EvvovikItem newitem in newitems) {
            // Only registry-value items whose value name is DisplayName, ignoring case, and whose
            // content is non-empty are used. That content is taken as the product's display name.
            if (newitem.ItemType == "Regvalue") {
              if (!string.IsNullOrEmpty(newitem.ItemValueName) && newitem.ItemValueName.ToUpper() == "DISPLAYNAME") {
                if (!string.IsNullOrEmpty(newitem.ItemValueContent)) {
                  // The subkey name is the text after the last backslash of ItemName. With no
                  // backslash, LastIndexOf returns -1 and the whole ItemName is taken.
                  string pc = newitem.ItemName.Substring(newitem.ItemName.LastIndexOf(@"\") + 1);   // This should be our productcode again!
                  if (!string.IsNullOrEmpty(pc)) {
                    // Only subkeys for which GetProductDefinition returns null are kept. The
                    // catalog is empty during the scan, so that is every subkey.
                    if (GetProductDefinition(pc) == null) {  // So, this is a new product manager has never found before...
                      cntfound++;
                      // SortedDictionary.Add throws on a key already present, so each subkey must
                      // be reported by only one search name. The dictionary yields subkeys in the
                      // default string order.
                      newProducts.Add(pc, newitem.ItemValueContent);
                    }
                  }
                }
              }
            }
          }
        } else {
          DoProgress(0, "Nothing found while scanning generically for: " + search);
        }
      }
      DoProgress(0, "Generically found new products: " + cntfound);
      foreach (var item in newProducts) {
        foundinstallkey = item.Key;
        foundappproductname = item.Value;
        // Names are derived from the display name. For example, "Lab SW 5.2 (MSI)" loses " (MSI)",
        // giving product and full name "Lab SW 5.2". Cutting before " SW" then gives base and
        // directory name "Lab".
        if (foundappproductname.Contains(" (MSI)")) {
          foundappproductname = foundappproductname.Replace(" (MSI)", "");
        }
        foundappbasename = foundappproductname;
        if (foundappbasename.Contains(" SW")) {
          foundappbasename = foundappbasename.Substring(0, foundappbasename.IndexOf(" SW")).Replace(" SW", "");
        }
        foundappdirname = foundappproductname;
        if (foundappdirname.Contains(" SW")) {
          foundappdirname = foundappdirname.Substring(0, foundappdirname.IndexOf(" SW"));
        }
        foundappfullname = foundappproductname;
        foundbaseversion = string.Empty;
        foundbuildversion = string.Empty;
        foundinstallroot = string.Empty;
        foundapppath = string.Empty;
        // The derived names go in by ref, so the names logged and returned are whatever
        // IsProductInstalled leaves in them, not necessarily the values derived above.
        if (IsProductInstalled(foundinstallkey, ref foundappproductname, ref foundappbasename, ref foundinstallroot, ref foundapppath, ref foundappdirname, 
          ref foundappfullname, ref foundbaseversion, ref foundbuildversion)) {  
          WriteToLogAlways("Found new AppProductName=" + foundappproductname + " ProductCode=" + foundinstallkey + " FullName=" + foundappfullname
                            + " DirName=" + foundappdirname + " InstallRoot=" + foundinstallroot + " ApplicationPath=" + foundapppath); // Always Log
          // The full name is preferred, with the product name as fallback; an entry with both
          // empty is left out. The same name can be added twice.
          if (!string.IsNullOrEmpty(foundappfullname)) {
            bretval.Add(foundappfullname);
          } else {
            if (!string.IsNullOrEmpty(foundappproductname)) {
              bretval.Add(foundappproductname);
            }
          }
        }
        // The list is sorted after each entry, so it ends up in ascending order under the default
        // comparer.
        if (bretval.Count > 0) {
          bretval.Sort();
        }
      }
      // The catalog emptied for the scan is loaded again, so later catalog checks find it.
      this.LoadProductDefinitions = true;
      // The flag ends up true even if the caller had set it false. An exception during the scan
      // skips this reload and leaves the catalog empty with loading off.
      this.InitializeProductDefinitions(string.Empty);
      return bretval;
    }



    /// <summary>
    /// Runs the same Uninstall scan as FindInstalledProductsGenerically, but takes short keys as
    /// input and returns the sorted Uninstall subkey names rather than display names. It reports
    /// through DoProgress instead of WriteToLogAlways.
    /// </summary>
    public ArrayList FindInstalledProductCodesGenerically(string[] searchproductnames) {
      string foundinstallkey = string.Empty;
      string foundappproductname = string.Empty;
      string foundappbasename = string.Empty;
      string foundappfullname = string.Empty;
      string foundappdirname = string.Empty;
      string foundbaseversion = string.Empty;
      string foundbuildversion = string.Empty;
      string foundinstallroot = string.Empty;
      string foundapppath = string.Empty;
      int retval = 0;
      int cntfound = 0;
      ArrayList bretval = new ArrayList();
      this.LoadProductDefinitions = false;  // We have to make sure we create it just once
      this.EvvovikProductDefinitions.Clear();
      this.InitializeProductDefinitions(string.Empty);
      SortedDictionary<string, string> newProducts = new SortedDictionary<string, string>();
      string[] genericsearches = {
                "Evvovik Connect SW",
                "CEREC Connect SW",
                "CEREC Ortho SW",
                "CEREC Premium CAM SW",
                "CEREC Premium SW",
                "CEREC Guide SW",
                "CEREC SW",
                "inLab Stack SW",
                "inLab CAM SW",
                "inLab SW",
                "Evvovik Connect Center"
      };
      List<string> lstgenericsearches = new List<string>();
      // searchproductnames must not be null, since Length is read directly. An empty array selects
      // every built-in name.
      if (searchproductnames.Length == 0) {
        lstgenericsearches.AddRange(genericsearches);
      } else {
        foreach (string searchname in searchproductnames) {
          // Unrecognized keys are dropped without notice, and no key maps to the last built-in
          // name, so that name is searched only with an empty array. A non-empty array of unknown
          // keys searches nothing.
          switch (searchname) {
            case "CERECConnect":
              lstgenericsearches.Add("CEREC Connect SW");
              break;
            case "EvvovikConnect":
              lstgenericsearches.Add("Evvovik Connect SW");
              break;
            case "CERECOrtho":
              lstgenericsearches.Add("CEREC Ortho SW");
              break;
            case "CERECPremiumCAM":
              lstgenericsearches.Add("CEREC Premium CAM SW");
              break;
            case "CERECPremium":
              lstgenericsearches.Add("CEREC Premium SW");
              break;
            case "CEREC":
              lstgenericsearches.Add("CEREC SW");
              break;
            case "inLabStack":
              lstgenericsearches.Add("inLab Stack SW");
              break;
            case "inLabCAM":
              lstgenericsearches.Add("inLab CAM SW");
              break;
            case "inLab":
              lstgenericsearches.Add("inLab SW");
              break;
          }
        }
      }
      foreach (string search in lstgenericsearches) {
        retval = 0;
        List<EvvovikItem> newitems = new List<EvvovikItem>();
        // So, at this point we will need to do the search for the product by:
        // The DisplayName property.  As in search for in the DisplayName every product
        // that has <whatever>  'DisplayName' regardless of where that DisplayName key
        // exists is the parent container.  We want to find all of those within the
        // Uninstall keys in the registry
        //
        // Now, we could search those keys by wildcard for each loop through the
        // builtin product names so that for each product that we loop through it simply becomes the search string in the
        // path and if present we'll find it.
        string genericProductCode = "GenericProduct_" + search;
        retval = retval + FindEvvovikValuecontentInSubkeyValuesAndAddSubkey(genericProductCode, "HKLM", @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\", search, ref newitems);
        if (retval > 0) {
          foreach (EvvovikItem newitem in newitems) {
            if (newitem.ItemType == "Regvalue") {
              if (!string.IsNullOrEmpty(newitem.ItemValueName) && newitem.ItemValueName.ToUpper() == "DISPLAYNAME") {
                if (!string.IsNullOrEmpty(newitem.ItemValueContent)) {
                  string pc = newitem.ItemName.Substring(newitem.ItemName.LastIndexOf(@"\") + 1);   // This should be our productcode again!
                  if (!string.IsNullOrEmpty(pc)) {
                    if (GetProductDefinition(pc) == null) {  // So, this is a new product manager has never found before...
                      cntfound++;
                      // As in the name scan, a subkey reported twice makes Add throw, so each key
                      // should appear only once in searchproductnames.
                      newProducts.Add(pc, newitem.ItemValueContent);
                    }
                  }
                }
              }
            }
          }
        } else {
          DoProgress(0, "Nothing found while scanning generically for: " + search);
        }
      }
      DoProgress(0, "Generically found new products: " + cntfound);
      foreach (var item in newProducts) {
        foundinstallkey = item.Key;
        foundappproductname = item.Value;
        // Example: "Lab Mill SW 5.2 Build 7 (MSI)" gives full name "Lab Mill SW 5.2 Build 7".
        // Cutting before " Build" and then before " SW" gives base "Lab Mill", and the directory
        // name is also "Lab Mill". The product name becomes the base without spaces, "LabMill".
        if (foundappproductname.Contains(" (MSI)")) {
          foundappproductname = foundappproductname.Replace(" (MSI)", "");
        }
        foundappbasename = foundappproductname;
        if (foundappbasename.Contains(" Build")) {
          foundappbasename = foundappbasename.Substring(0, foundappbasename.IndexOf(" Build")).Replace(" Build", "");
        }
        if (foundappbasename.Contains(" SW")) {
          foundappbasename = foundappbasename.Substring(0, foundappbasename.IndexOf(" SW")).Replace(" SW", "");
        }
        foundappdirname = foundappproductname;
        if (foundappdirname.Contains(" SW")) {
          foundappdirname = foundappdirname.Substring(0, foundappdirname.IndexOf(" SW"));
        }
        foundappfullname = foundappproductname;
        // Unlike the name scan, the product name passed to IsProductInstalled is the space-free
        // base name.
        foundappproductname = foundappbasename;
        if (foundappproductname.Contains(" ")) {
          foundappproductname = foundappproductname.Replace(" ", "");
        }
        foundbaseversion = string.Empty;
        foundbuildversion = string.Empty;
        foundinstallroot = string.Empty;
        foundapppath = string.Empty;
        if (IsProductInstalled(foundinstallkey, ref foundappproductname, ref foundappbasename, ref foundinstallroot, ref foundapppath, ref foundappdirname, ref foundappfullname, ref foundbaseversion, ref foundbuildversion)) {
          DoProgress(0, "Found new AppProductName=" + foundappproductname + " ProductCode=" + foundinstallkey + " FullName=" + foundappfullname
                            + " DirName=" + foundappdirname + " InstallRoot=" + foundinstallroot + " ApplicationPath=" + foundapppath); // Keep this one always
          // Only the subkey name is collected; the display names are reported but not returned.
          if (!string.IsNullOrEmpty(foundinstallkey)) {
            bretval.Add(foundinstallkey);
          }
        }
        if (bretval.Count > 0) {
          bretval.Sort();
         }
      }
      // The catalog emptied for the scan is loaded again, so later catalog checks find it.
      this.LoadProductDefinitions = true;
      // As in the name scan, loading ends switched on and the catalog is reloaded. A scan that
      // throws leaves the catalog empty.
      this.InitializeProductDefinitions(string.Empty);
      return bretval;
    }

  }
}
