using calbeBex.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace calbeBex {
  internal sealed partial class ASEPs {
    /// <summary>
    /// NoInlining stops the JIT from folding a method into its callers, so each scanner here keeps
    /// its own stack frame and shows up by name in stack traces and exception details; every method
    /// in this class carries the same attribute.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getWinlogonPoliciesVmApplet() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getWinlogonPoliciesTaskman() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getImageFileExecutionOptions() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getControlWOWcmdline() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getControlWOWWOWcmdline() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getSessionManagerKnownDlls() {
      var returnList = new List<string>();

      return returnList;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getSafeBootAlternateShell() {
      var returnList = new List<string>();

      return returnList;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getAccessibilityUtilityManager() {
      var returnList = new List<string>();

      return returnList;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getColumnHandlers() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getPropertySheetHandlers() {
      var returnList = new List<string>();

      return returnList;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getPolicyFiles() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getPoliciesSystemShell() {
      var returnList = new List<string>();

      return returnList;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getMSOfficeAddIns() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getInstallerAssemblies() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getSYSTEMSetupCmdLine() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getMIMEDatabaseContentTypes() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getNetscapeNavigatorViewers() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getExplorerFileExts() {
      var returnList = new List<string>();

      return returnList;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getSystemINI() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getAutoexecBAT() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getAutoexecNT() {
      var returnList = new List<string>();

      return returnList;
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getIniFileMappingsSystemINI() {
      var returnList = new List<string>();

      return returnList;
    }

    #region CLSIDs
    /// <summary>
    /// This overload passes an empty hash, which turns off the MD5 filter, and a null record list,
    /// which makes the worker skip building records. The caller gets back only the lowercased
    /// server paths.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getIOfficeAntiVirusPlugins() {
      // A local variable is needed because the worker takes the list by ref. Because it is null,
      // the whole ASEPObject block in the worker is skipped.
      List<ASEPObject> ASEPObjects = null;
      return getIOfficeAntiVirusPlugins("", ref ASEPObjects);
    }

    /// <summary>
    /// Lists the COM classes registered under one component category, resolves each class to its
    /// server file, and returns the lowercased paths of the files that exist. A non-empty
    /// matchFileHash keeps only files whose MD5 string equals it exactly, so it must match the
    /// format and case that fileMD5 produces. A non-null ASEPObjects list gets one record appended
    /// per kept file, and the caller keeps those entries even if a later item fails.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getIOfficeAntiVirusPlugins(string matchFileHash, ref List<ASEPObject> ASEPObjects) {
      var returnList = new List<string>();
      // Any exception from the registry, file or quarantine calls stops the loop. Paths and
      // records added before the failure are still returned after the error is logged.
      try {
        // The category GUID is used three times: it selects the CLSIDs, it builds the subkey read
        // into Data1, and it builds the registered resource key. All three uses have to change
        // together.
        string sCatID = "{B1D12E3B-D177-4eca-AE33-13B031A4ABB6}";
        List<string> CLSIDs = FileSystemUtils.getCLSIDsByImplementedCategories(sCatID);

        foreach (var item in CLSIDs) {
          // A braced GUID string is 38 characters long, so this test drops only empty or very
          // short names that cannot be a class ID.
          if (item.Length > 10) {
            string filePath = FileSystemUtils.getFilePathFromCLSID(item);
            // A class whose server path does not resolve to an existing file yields neither a path
            // nor a record. No deduplication happens, so two CLSIDs that share one server file add
            // that path twice.
            if (File.Exists(filePath)) {
              // With an empty hash, every existing file is accepted and nothing is read or hashed.
              // With a hash given, each candidate file is hashed. For example, matchFileHash ""
              // keeps every existing server, while a hash that matches one DLL keeps only the
              // classes pointing at that DLL.
              if ((matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filePath) == matchFileHash) || (matchFileHash.Length == 0)) {
                returnList.Add(filePath.ToLower());
                if (ASEPObjects != null) {
                  ASEPObject ASEPObject = new ASEPObject();
                  ASEPObject.ASEP = "IOffice AntiVirus Plugins";
                  // The record path is lowercased the same way as the returned list entry, so the
                  // two stay equal for later lookups such as the quarantine check below.
                  ASEPObject.FilePath = filePath.ToLower();
                  // The CLSID serves as the display name because no friendly name is read here.
                  // The readable name comes separately from getNamefromCLSID.
                  ASEPObject.DisplayName = item;
                  ASEPObject.CLSID = item;
                  ASEPObject.CLSIDName = getNamefromCLSID(item);
                  // Data1 is the default value of the category subkey under the class in
                  // HKEY_CLASSES_ROOT. Data2 and Data3 stay as empty strings for this entry point.
                  ASEPObject.Data1 = RegistryUtils.GetRegistryValue(Microsoft.Win32.Registry.ClassesRoot, @"CLSID\" + item + @"\Implemented Categories\" + sCatID, "");
                  ASEPObject.Data2 = "";
                  ASEPObject.Data3 = "";
                  // The lookup uses the lowercased file path with an empty first argument. On a
                  // match, the out field receives the quarantine GUID and the record is marked
                  // Quarantined; otherwise State keeps whatever default ASEPObject gives it.
                  if (Quarantine.isQuarantinedASEP("", ASEPObject.FilePath, out ASEPObject.QuarantineGUID)) {
                    ASEPObject.State = ASEPObject.States.Quarantined;
                  }
                  // The registry resource recorded for this entry is the category membership
                  // subkey under the class, not the class key itself.
                  ASEPObject.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(Microsoft.Win32.Registry.ClassesRoot, "CLSID\\" + item + "\\Implemented Categories\\" + sCatID));
                  ASEPObjects.Add(ASEPObject);
                }
              }
            }
          }
        }
      } catch (Exception ex) {
        Manager.logError("ASEPs", "ASEPs.cs", "getIOfficeAntiVirusPlugins", @"ASEPObjects.getIOfficeAntiVirusPlugins error", ex);
      }
      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getSafeforScriptingControls() {
      List<ASEPObject> ASEPObjects = null;
      return getSafeforScriptingControls("", ref ASEPObjects);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getSafeforScriptingControls(string matchFileHash, ref List<ASEPObject> ASEPObjects) {
      var returnList = new List<string>();
      try {
        // This GUID differs from the Safe for Initializing one by a single digit, so the two must
        // not be swapped. The label set below is what tells the two kinds of records apart.
        string sCatID = "{7DD95801-9882-11cf-9FA9-00AA006C42C4}";
        List<string> CLSIDs = FileSystemUtils.getCLSIDsByImplementedCategories(sCatID);

        foreach (var item in CLSIDs) {
          if (item.Length > 10) {
            string filePath = FileSystemUtils.getFilePathFromCLSID(item);
            if (File.Exists(filePath)) {
              if ((matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filePath) == matchFileHash) || (matchFileHash.Length == 0)) {
                returnList.Add(filePath.ToLower());
                if (ASEPObjects != null) {
                  ASEPObject ASEPObject = new ASEPObject();
                  ASEPObject.ASEP = "Safe for Scripting controls";
                  ASEPObject.FilePath = filePath.ToLower();
                  ASEPObject.DisplayName = item;
                  ASEPObject.CLSID = item;
                  ASEPObject.CLSIDName = getNamefromCLSID(item);
                  ASEPObject.Data1 = RegistryUtils.GetRegistryValue(Microsoft.Win32.Registry.ClassesRoot, @"CLSID\" + item + @"\Implemented Categories\" + sCatID, "");
                  ASEPObject.Data2 = "";
                  ASEPObject.Data3 = "";
                  if (Quarantine.isQuarantinedASEP("", ASEPObject.FilePath, out ASEPObject.QuarantineGUID)) {
                    ASEPObject.State = ASEPObject.States.Quarantined;
                  }
                  ASEPObject.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(Microsoft.Win32.Registry.ClassesRoot, "CLSID\\" + item + "\\Implemented Categories\\" + sCatID));
                  ASEPObjects.Add(ASEPObject);
                }
              }
            }
          }
        }
      } catch (Exception ex) {
        Manager.logError("ASEPs", "ASEPs.cs", "getSafeforScriptingControls", @"ASEPObjects.getSafeforScriptingControls error", ex);
      }
      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getSafeforInitializingControls() {
      List<ASEPObject> ASEPObjects = null;
      return getSafeforInitializingControls("", ref ASEPObjects);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getSafeforInitializingControls(string matchFileHash, ref List<ASEPObject> ASEPObjects) {
      var returnList = new List<string>();
      try {
        string sCatID = "{7DD95802-9882-11cf-9FA9-00AA006C42C4}";
        List<string> CLSIDs = FileSystemUtils.getCLSIDsByImplementedCategories(sCatID);

        foreach (var item in CLSIDs) {
          if (item.Length > 10) {
            string filePath = FileSystemUtils.getFilePathFromCLSID(item);
            if (File.Exists(filePath)) {
              if ((matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filePath) == matchFileHash) || (matchFileHash.Length == 0)) {
                returnList.Add(filePath.ToLower());
                if (ASEPObjects != null) {
                  ASEPObject ASEPObject = new ASEPObject();
                  ASEPObject.ASEP = "Safe for Initializing controls";
                  ASEPObject.FilePath = filePath.ToLower();
                  ASEPObject.DisplayName = item;
                  ASEPObject.CLSID = item;
                  ASEPObject.CLSIDName = getNamefromCLSID(item);
                  ASEPObject.Data1 = RegistryUtils.GetRegistryValue(Microsoft.Win32.Registry.ClassesRoot, @"CLSID\" + item + @"\Implemented Categories\" + sCatID, "");
                  ASEPObject.Data2 = "";
                  ASEPObject.Data3 = "";
                  if (Quarantine.isQuarantinedASEP("", ASEPObject.FilePath, out ASEPObject.QuarantineGUID)) {
                    ASEPObject.State = ASEPObject.States.Quarantined;
                  }
                  ASEPObject.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(Microsoft.Win32.Registry.ClassesRoot, "CLSID\\" + item + "\\Implemented Categories\\" + sCatID));
                  ASEPObjects.Add(ASEPObject);
                }
              }
            }
          }
        }
      } catch (Exception ex) {
        Manager.logError("ASEPs", "ASEPs.cs", "getSafeforInitializingControls", @"ASEPObjects.getSafeforInitializingControls error", ex);
      }
      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getAutomationObjects() {
      List<ASEPObject> ASEPObjects = null;
      return getAutomationObjects("", ref ASEPObjects);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getAutomationObjects(string matchFileHash, ref List<ASEPObject> ASEPObjects) {
      var returnList = new List<string>();
      try {
        string sCatID = "{40FC6ED5-2438-11cf-A3DB-080036F12502}";
        List<string> CLSIDs = FileSystemUtils.getCLSIDsByImplementedCategories(sCatID);

        foreach (var item in CLSIDs) {
          if (item.Length > 10) {
            string filePath = FileSystemUtils.getFilePathFromCLSID(item);
            if (File.Exists(filePath)) {
              if ((matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filePath) == matchFileHash) || (matchFileHash.Length == 0)) {
                returnList.Add(filePath.ToLower());
                if (ASEPObjects != null) {
                  ASEPObject ASEPObject = new ASEPObject();
                  ASEPObject.ASEP = "Automation Objects";
                  ASEPObject.FilePath = filePath.ToLower();
                  ASEPObject.DisplayName = item;
                  ASEPObject.CLSID = item;
                  ASEPObject.CLSIDName = getNamefromCLSID(item);
                  ASEPObject.Data1 = RegistryUtils.GetRegistryValue(Microsoft.Win32.Registry.ClassesRoot, @"CLSID\" + item + @"\Implemented Categories\" + sCatID, "");
                  ASEPObject.Data2 = "";
                  ASEPObject.Data3 = "";
                  if (Quarantine.isQuarantinedASEP("", ASEPObject.FilePath, out ASEPObject.QuarantineGUID)) {
                    ASEPObject.State = ASEPObject.States.Quarantined;
                  }
                  ASEPObject.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(Microsoft.Win32.Registry.ClassesRoot, "CLSID\\" + item + "\\Implemented Categories\\" + sCatID));
                  ASEPObjects.Add(ASEPObject);
                }
              }
            }
          }
        }
      } catch (Exception ex) {
        Manager.logError("ASEPs", "ASEPs.cs", "getAutomationObjects", @"ASEPObjects.getAutomationObjects error", ex);
      }
      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getIELowRegistryExtensions() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getPrintMonitors() {
      var returnList = new List<string>();

      return returnList;
    }
    #endregion

    #region Security Packages
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getSecurityProviders() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getAuthenticationPackages() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getNotificationPackages() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getSecurityPackages() {
      var returnList = new List<string>();

      return returnList;
    }
    #endregion

    #region Credential Providers
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getCredentialProviders() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getCredentialProviderFilters() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getPLAPProviders() {
      var returnList = new List<string>();

      return returnList;
    }
    #endregion

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getNetworkProvider() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getBootVerificationProgram() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getSetupExecuteLoader() {
      var returnList = new List<string>();

      return returnList;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getSessionManagerExecute() {
      var returnList = new List<string>();

      return returnList;
    }

    /// <summary>
    /// Like the other short overloads, this one disables hash filtering and record building and
    /// returns only the matched paths.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getGoogleChromeExtensions() {
      List<ASEPObject> ASEPObjects = null;
      return getGoogleChromeExtensions("", ref ASEPObjects);
    }

    /// <summary>
    /// Reads the browser policy key under both the machine hive and the user hive and treats each
    /// subkey name as an extension ID. It reads each extension's update_url and keeps only values
    /// that resolve to an existing local file. Records then take their name, description and key
    /// from the extension's manifest.json in Chrome's Default profile folder.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<string> getGoogleChromeExtensions(string matchFileHash, ref List<ASEPObject> ASEPObjects) {
      var returnList = new List<string>();
      try {
        var RegKeyPaths = new List<KeyValuePair<RegistryKey, string>>();
        RegKeyPaths.Add(new KeyValuePair<RegistryKey, string>(
          Microsoft.Win32.Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\PolicyManager\default\Browser\AllowExtensionInstallationBlacklist\value"));
        RegKeyPaths.Add(new KeyValuePair<RegistryKey, string>(
        Microsoft.Win32.Registry.CurrentUser, @"SOFTWARE\Microsoft\Windows\CurrentVersion\PolicyManager\default\Browser\AllowExtensionInstallationBlacklist\value"));
        // Each key and path pair is scanned in turn.
        foreach (var item in RegKeyPaths) {
          RegistryKey RKKeyPath = item.Key;
          string sKeyPath = item.Value;
          string[] extensions = RegistryUtils.EnumRegistryKeyNames(RKKeyPath, sKeyPath);
          foreach (var ext in extensions) {
            // Null names from the enumeration are skipped so they never form a malformed subkey
            // path.
            if (ext != null) {
              string extValue = RegistryUtils.GetRegistryValue(RKKeyPath, sKeyPath + @"\" + ext, "update_url");
              extValue = FileSystemUtils.resolveFilePath(extValue.Replace(@"hxxps://", "https://"));
              if (File.Exists(extValue)) {
                // This is the same hash rule as the COM scanners: an empty hash keeps every
                // existing file, and a non-empty hash keeps only an exact MD5 string match.
                if ((matchFileHash.Length > 0 && FileSystemUtils.fileMD5(extValue) == matchFileHash) || (matchFileHash.Length == 0)) {
                  returnList.Add(extValue.ToLower());
                  if (ASEPObjects != null) {
                    ASEPObject ASEPObject = new ASEPObject();
                    ASEPObject.ASEP = @"Browser\AllowExtensionInstallationBlacklist";
                    ASEPObject.FilePath = extValue.ToLower();
                    // The version value is stored in the CLSID field and also names the folder of
                    // the manifest. For example, extension "abc" at version "1.2" gives <Chrome
                    // user data>\Default\Extensions\abc\1.2\manifest.json.
                    string sVersion1 = RegistryUtils.GetRegistryValue(RKKeyPath, sKeyPath + @"\" + ext, "version");
                    // Only the Default profile is consulted, so an extension installed under
                    // another profile gets its detail fields from a path that may not exist.
                    string sExtFilePath = Path.Combine(WebBrowserUtils.pathGoogleChromeUserData(), @"Default\Extensions\" + ext + @"\" + sVersion1 + @"\manifest.json");
                    ASEPObject.DisplayName = ext;
                    ASEPObject.CLSID = sVersion1;
                    ASEPObject.CLSIDName = "";
                    // All three detail fields come from the same manifest file, through three
                    // separate calls to getGoogleChromeExtension_Detail with the keys name,
                    // description and key.
                    ASEPObject.Data1 = getGoogleChromeExtension_Detail(sExtFilePath, "name");
                    ASEPObject.Data2 = getGoogleChromeExtension_Detail(sExtFilePath, "description");
                    ASEPObject.Data3 = getGoogleChromeExtension_Detail(sExtFilePath, "key");
                    if (Quarantine.isQuarantinedASEP("", ASEPObject.FilePath, out ASEPObject.QuarantineGUID)) {
                      ASEPObject.State = ASEPObject.States.Quarantined;
                    }
                    // The registered resource is the extension's own subkey, in whichever hive it
                    // was found.
                    ASEPObject.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(RKKeyPath, sKeyPath + @"\" + ext));
                    // ParentProcess is set to the Chrome executable path that WebBrowserUtils
                    // reports. This value appears only on records from this scanner, not on the
                    // COM category records.
                    ASEPObject.ParentProcess = WebBrowserUtils.filePathGoogleChrome();
                    ASEPObjects.Add(ASEPObject);
                  }
                }
              }
            }
          }
        }
      } catch (Exception ex) {
        // Errors are logged under the same source and file tags as the other scanners, with this
        // method's name. The paths gathered before the failure are still returned.
        Manager.logError("ASEPs", "ASEPs.cs", "getGoogleChromeExtensions", @"ASEPObjects.getGoogleChromeExtensions error", ex);
      }
      return returnList;
    }
  }
}
