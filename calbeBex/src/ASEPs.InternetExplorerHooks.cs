/*
 * Finds autostart entries tied to Internet Explorer and the Windows shell: registry keys and
 * values under the native and Wow6432Node views, plus DLLs in the Network Diagnostic folders. Each
 * scanner builds a fixed list of roots, enumerates subkeys, value names or files, and resolves
 * each entry to a file path. Entries whose file exists and passes an optional MD5 filter are
 * returned as lowercased paths. When the caller supplies lists, matches also become ASEPObject
 * records marked Disabled or Quarantined, and entries whose file is absent go into an
 * invalid-entries list. Parameterless and shorter overloads forward an empty hash and null lists,
 * so they return paths only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace calbeBex
{
    internal sealed partial class ASEPs
    {
        /// <summary>
        /// Scans the PreApproved subkeys under HKLM, in both the native and Wow6432Node views, and
        /// reads each subkey's ButtonPath value as the file to report. ASEPObjects and
        /// InvalidResourceObjectRegistryKeys are optional: pass null to skip building records or
        /// collecting dangling keys. The returned list holds the lowercased paths that passed the
        /// hash filter. Any exception is logged, and the paths found up to that point are still
        /// returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> getIEPluginExtensions(String matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryKey> InvalidResourceObjectRegistryKeys)
        {
            // Filled in root order, native view first. Nothing is de-duplicated, so a file named
            // by a subkey in both views appears twice.
            List<String> ASEPs = new List<String>();

            try
            {
                List <KeyValuePair<Microsoft.Win32.RegistryKey, String>> ASEPRoots = new List<KeyValuePair<Microsoft.Win32.RegistryKey, String>>();

                // These two roots are scanned in this order; roots for other registry paths would
                // be added here the same way.
                ASEPRoots.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, String>(Microsoft.Win32.Registry.LocalMachine, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Ext\\PreApproved"));
                ASEPRoots.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, String>(Microsoft.Win32.Registry.LocalMachine, "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Ext\\PreApproved"));

                foreach (KeyValuePair<Microsoft.Win32.RegistryKey, String> kvpASEP in ASEPRoots)
                {
                    Microsoft.Win32.RegistryKey RootKey = kvpASEP.Key;
                    String ASEPRoot = kvpASEP.Value;
                    // Subkey names are the entries here, and each name is also used as the display
                    // name and as the key for the add-on disabled check.
                    String[] RegKeys = calbeBex.Utilities.RegistryUtils.EnumRegistryKeyNames(RootKey, ASEPRoot);

                    foreach (String RegKey in RegKeys)
                    {
                        if (RegKey != null)
                        {
                            // The path of each entry is kept in the subkey's ButtonPath value, not
                            // in the subkey name.
                            String ASEP = calbeBex.Utilities.RegistryUtils.GetRegistryValue(RootKey, ASEPRoot + "\\" + RegKey, "ButtonPath");

                            // resolveFilePath turns the stored text into a path that File.Exists
                            // can test.
                            ASEP = calbeBex.Utilities.FileSystemUtils.resolveFilePath(ASEP);

                            // File.Exists returns false for a null, empty or missing path, so all
                            // of those cases take the else branch and are reported as invalid
                            // keys.
                            if (System.IO.File.Exists(ASEP))
                            {
                                // An empty matchFileHash accepts every existing file; a non-empty
                                // one keeps only files whose fileMD5 string equals it exactly. For
                                // example, with "" every existing ButtonPath file is kept; with a
                                // hash, a file is kept only if == (ordinal and case-sensitive)
                                // finds fileMD5 gives the same string, so both sides must use the
                                // same letter case.
                                if ((matchFileHash.Length > 0 && calbeBex.Utilities.FileSystemUtils.fileMD5(ASEP) == matchFileHash) || matchFileHash.Length == 0)
                                {
                                    // Paths are lowercased, so callers comparing against this list
                                    // must lowercase their own paths too.
                                    ASEPs.Add(ASEP.ToLower());

                                    // A null ASEPObjects means the caller wants paths only, as
                                    // with the wrappers that pass null.
                                    if (ASEPObjects != null)
                                    {
                                        ASEPObject newASEPObject = new ASEPObject();

                                        // This tag, together with the lowercased path, is the key
                                        // for the quarantine lookup below, so changing the string
                                        // changes which quarantine records match.
                                        newASEPObject.ASEP = "ASEPs::getIEPluginExtensions";
                                        newASEPObject.FilePath = ASEP.ToLower();
                                        newASEPObject.DisplayName = RegKey;
                                        newASEPObject.CLSID = "";
                                        newASEPObject.CLSIDName = "";
                                        newASEPObject.Data1 = "";
                                        newASEPObject.Data2 = "";
                                        newASEPObject.Data3 = "";

                                        // The subkey name is passed as the add-on identifier for
                                        // the disabled check.
                                        if (calbeBex.Utilities.WebBrowserUtils.isInternetExplorerAddOnDisabled(RegKey) == true)
                                        {
                                            newASEPObject.State = ASEPObject.States.Disabled;
                                        }

                                        // The quarantine check runs after the disabled check so
                                        // that Quarantined overwrites Disabled when both apply. If
                                        // neither applies, State keeps whatever default ASEPObject
                                        // gives it.
                                        if (Quarantine.isQuarantinedASEP(newASEPObject.ASEP, newASEPObject.FilePath, out newASEPObject.QuarantineGUID))
                                        {
                                            newASEPObject.State = ASEPObject.States.Quarantined;
                                        }

                                        // The whole PreApproved subkey is recorded as the
                                        // resource, so acting on this record works on the key
                                        // rather than a single value.
                                        newASEPObject.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(RootKey, ASEPRoot + "\\" + RegKey));

                                        ASEPObjects.Add(newASEPObject);
                                    }
                                }
                            }
                            else
                            {
                                // Entries whose ButtonPath does not name an existing file are
                                // collected only when the caller supplies a list. The hash filter
                                // is not applied here.
                                if (InvalidResourceObjectRegistryKeys != null)
                                {
                                    InvalidResourceObjectRegistryKeys.Add(new ResourceObjectRegistryKey(RootKey, ASEPRoot + "\\" + RegKey));
                                }
                            }
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                // A single try covers both roots, so an exception stops the scan of any remaining
                // entries and roots. The caller still receives the partial list.
                Manager.logError("ASEPs", "getIEPluginExtensions", "", "calbeBex.ASEPs.getIEPluginExtensions", ex);
            }

            return ASEPs;
        }

        /// <summary>
        /// Returns paths only, with no hash filter and no records.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> getIEPlugins()
        {
            List<ASEPObject> ASEPObjects = null;

            return getIEPlugins("", ref ASEPObjects);
        }

        /// <summary>
        /// Scans the top level of the Network Diagnostic folders under the Windows directory and
        /// under SysWOW64 for files named *.dll. A file counts only if isPE accepts it and it
        /// passes the hash filter. Registry roots are not involved here, so no invalid-entries list
        /// is collected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> getIEPlugins(String matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<String> ASEPs = new List<String>();

            try
            {
                List<string> ASEPRoots = new List<string>();

                //
                // Resolve windows\directory
                //

                String ASEPRoot = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + "\\Network Diagnostic";

                // Each folder is added only if it exists. Directory.GetFiles on a missing folder
                // would throw, and the single catch would end the whole scan.
                if (Directory.Exists(ASEPRoot))
                {
                    ASEPRoots.Add(ASEPRoot);
                }

                //
                // Resolve windows\syswow64\directory
                //

                ASEPRoot = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + "\\SysWOW64\\Network Diagnostic";

                if (Directory.Exists(ASEPRoot))
                {
                    ASEPRoots.Add(ASEPRoot);
                }

                foreach (String ASEPRootDirectory in ASEPRoots)
                {
                    // GetFiles with a pattern and no SearchOption searches only the top directory,
                    // so DLLs in subfolders are not found.
                    foreach (String ASEPFile in Directory.GetFiles(ASEPRootDirectory, "*.dll"))
                    {
                        if (ASEPFile != null)
                        {
                            // The .dll extension alone is not enough: the file must also pass isPE
                            // before it is hashed or reported.
                            if (calbeBex.Utilities.FileSystemUtils.isPE(ASEPFile))
                            {
                                if ((matchFileHash.Length > 0 && calbeBex.Utilities.FileSystemUtils.fileMD5(ASEPFile) == matchFileHash) || matchFileHash.Length == 0)
                                {
                                    ASEPs.Add(ASEPFile.ToLower());

                                    if (ASEPObjects != null)
                                    {
                                        ASEPObject newASEPObject = new ASEPObject();

                                        newASEPObject.ASEP = "calbeBex::ASEPs::getIEPlugins";
                                        newASEPObject.FilePath = ASEPFile.ToLower();
                                        // There is no registry name for these entries, so the file
                                        // name from the path is used as the display name.
                                        newASEPObject.DisplayName = calbeBex.Utilities.FileSystemUtils.getFileNameFromPath(ASEPFile);
                                        newASEPObject.CLSID = "";
                                        newASEPObject.CLSIDName = "";
                                        newASEPObject.Data1 = "";
                                        newASEPObject.Data2 = "";
                                        newASEPObject.Data3 = "";

                                        // There is no add-on disabled check for these entries, so
                                        // State can only become Quarantined or stay at its
                                        // default.
                                        if (Quarantine.isQuarantinedASEP(newASEPObject.ASEP, newASEPObject.FilePath, out newASEPObject.QuarantineGUID))
                                        {
                                            newASEPObject.State = ASEPObject.States.Quarantined;
                                        }

                                        // The resource is the DLL file itself, recorded as a
                                        // lowercased path rather than a registry location.
                                        newASEPObject.addResourceObjectFilePath(new ResourceObjectFilePath(ASEPFile.ToLower()));

                                        ASEPObjects.Add(newASEPObject);
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Manager.logError("ASEPs", "getIEPlugins", "", "calbeBex.ASEPs.getIEPlugins", ex);
            }

            return ASEPs;
        }

        /// <summary>
        /// Returns paths only, with no hash filter, no records and no invalid values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> getIEShellBrowsers()
        {
            List<ASEPObject> ASEPObjects = null;

            return getIEShellBrowsers("", ref ASEPObjects);
        }

        /// <summary>
        /// Passes a null invalid-values list to the full overload, so dangling entries are not
        /// collected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> getIEShellBrowsers(String matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues = null;

            return getIEShellBrowsers(matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
        }

        /// <summary>
        /// Reads value names under the per-user Explorer Bars key in both views, and resolves each
        /// name that starts with '{' as a CLSID to a file path. Matches become records that carry
        /// the CLSID, its name and the value data. Entries whose file is missing go into the
        /// optional invalid-values list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> getIEShellBrowsers(String matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues)
        {
            // Full list of ASEP locations is at http://technet.microsoft.com/en-us/sysinternals/bb963902.aspx            
            List<String> ASEPs = new List<String>();

            try
            {
                // Both roots are under HKCU, so only the current user's entries are scanned.
                List <KeyValuePair<Microsoft.Win32.RegistryKey, String>> ASEPRoots = new List<KeyValuePair<Microsoft.Win32.RegistryKey, String>>();

                ASEPRoots.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, String>(Microsoft.Win32.Registry.CurrentUser, "Software\\Microsoft\\Internet Explorer\\Explorer Bars"));
                ASEPRoots.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, String>(Microsoft.Win32.Registry.CurrentUser, "Software\\Wow6432Node\\Microsoft\\Internet Explorer\\Explorer Bars"));

                foreach (KeyValuePair<Microsoft.Win32.RegistryKey, String> kvpASEP in ASEPRoots)
                {
                    Microsoft.Win32.RegistryKey RootKey = kvpASEP.Key;
                    String ASEPRoot = kvpASEP.Value;

                    // Here the entries are value names on the root key itself, not subkeys as in
                    // the PreApproved scan.
                    String[] ASEPValues = calbeBex.Utilities.RegistryUtils.EnumRegistryValueNames(RootKey, ASEPRoot);

                    foreach (String ASEPValue in ASEPValues)
                    {
                        // Only names starting with '{' are treated as CLSIDs. Other value names
                        // are skipped entirely and are not reported as invalid either.
                        if (ASEPValue != null && ASEPValue.StartsWith("{"))
                        {
                            // getFilePathFromCLSID maps the CLSID to the file registered for it. A
                            // null or empty result fails the File.Exists test below.
                            String ASEP = calbeBex.Utilities.FileSystemUtils.getFilePathFromCLSID(ASEPValue);

                            if (System.IO.File.Exists(ASEP))
                            {
                                if ((matchFileHash.Length > 0 && calbeBex.Utilities.FileSystemUtils.fileMD5(ASEP) == matchFileHash) || matchFileHash.Length == 0)
                                {
                                    ASEPs.Add(ASEP.ToLower());

                                    if (ASEPObjects != null)
                                    {
                                        ASEPObject newASEPObject = new ASEPObject();

                                        newASEPObject.ASEP = "ASEPs::getIEShellBrowsers";
                                        newASEPObject.FilePath = ASEP.ToLower();
                                        newASEPObject.DisplayName = ASEPValue;
                                        newASEPObject.CLSID = ASEPValue;
                                        // The CLSID is kept both as the display name and in the
                                        // CLSID field; CLSIDName holds the name looked up for it.
                                        newASEPObject.CLSIDName = getNamefromCLSID(ASEPValue);
                                        // Data1 holds the data stored under this value name, read
                                        // separately from the name itself.
                                        newASEPObject.Data1 = calbeBex.Utilities.RegistryUtils.GetRegistryValue(RootKey, ASEPRoot, ASEPValue);
                                        newASEPObject.Data2 = "";
                                        newASEPObject.Data3 = "";

                                        if (calbeBex.Utilities.WebBrowserUtils.isInternetExplorerAddOnDisabled(ASEPValue) == true)
                                        {
                                            newASEPObject.State = ASEPObject.States.Disabled;
                                        }

                                        // This literal is the same string assigned to
                                        // newASEPObject.ASEP above, so the quarantine key matches
                                        // the record's tag.
                                        if (Quarantine.isQuarantinedASEP("ASEPs::getIEShellBrowsers", newASEPObject.FilePath, out newASEPObject.QuarantineGUID))
                                        {
                                            newASEPObject.State = ASEPObject.States.Quarantined;
                                        }

                                        // The resource holds the root, the key path, the value
                                        // name and its current data, so the record identifies this
                                        // one value.
                                        newASEPObject.addResourceObjectRegistryValue(new ResourceObjectRegistryValue(RootKey, ASEPRoot, ASEPValue, calbeBex.Utilities.RegistryUtils.GetRegistryValue(RootKey, ASEPRoot, ASEPValue)));

                                        ASEPObjects.Add(newASEPObject);
                                    }
                                }
                            }
                            else
                            {
                                // Dangling CLSID values are recorded with their data, as in the
                                // matched case, but only when the caller passes a list.
                                if (InvalidResourceObjectRegistryValues != null)
                                {
                                    InvalidResourceObjectRegistryValues.Add(new ResourceObjectRegistryValue(RootKey, ASEPRoot, ASEPValue, calbeBex.Utilities.RegistryUtils.GetRegistryValue(RootKey, ASEPRoot, ASEPValue)));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError("ASEPs", "getIEShellBrowsers", "", "calbeBex.ASEPs.getIEShellBrowsers", ex);
            }

            return ASEPs;
        }        

        /// <summary>
        /// Returns the paths of the Toolbar entries only, with no hash filter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> getIEWebBrowsers()
        {
            List<ASEPObject> ASEPObjects = null;

            return getIEWebBrowsers("", ref ASEPObjects);
        }

        /// <summary>
        /// Forwards with a null invalid-values list, so missing files are skipped rather than
        /// collected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> getIEWebBrowsers(String matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues = null;

            return getIEWebBrowsers(matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
        }

        /// <summary>
        /// Same scan as getIEShellBrowsers, but over the per-user Toolbar key in both views. Value
        /// names starting with '{' are resolved as CLSIDs, and the records use the getIEWebBrowsers
        /// tag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> getIEWebBrowsers(String matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues)
        {
            // Full list of ASEP locations is at http://technet.microsoft.com/en-us/sysinternals/bb963902.aspx            
            List<String> ASEPs = new List<String>();

            try
            {
                List <KeyValuePair<Microsoft.Win32.RegistryKey, String>> ASEPRoots = new List<KeyValuePair<Microsoft.Win32.RegistryKey, String>>();

                // Both roots are per-user; machine-wide toolbar entries are not read by this
                // method.
                ASEPRoots.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, String>(Microsoft.Win32.Registry.CurrentUser, "Software\\Microsoft\\Internet Explorer\\Toolbar"));
                ASEPRoots.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, String>(Microsoft.Win32.Registry.CurrentUser, "Software\\Wow6432Node\\Microsoft\\Internet Explorer\\Toolbar"));

                foreach (KeyValuePair<Microsoft.Win32.RegistryKey, String> kvpASEP in ASEPRoots)
                {
                    Microsoft.Win32.RegistryKey RootKey = kvpASEP.Key;
                    String ASEPRoot = kvpASEP.Value;

                    String[] ASEPValues = calbeBex.Utilities.RegistryUtils.EnumRegistryValueNames(RootKey, ASEPRoot);

                    foreach (String ASEPValue in ASEPValues)
                    {
                        // Names without a leading '{' are ignored and never reach the invalid
                        // list.
                        if (ASEPValue != null && ASEPValue.StartsWith("{"))
                        {
                            String ASEP = calbeBex.Utilities.FileSystemUtils.getFilePathFromCLSID(ASEPValue);

                            if (System.IO.File.Exists(ASEP))
                            {
                                if ((matchFileHash.Length > 0 && calbeBex.Utilities.FileSystemUtils.fileMD5(ASEP) == matchFileHash) || matchFileHash.Length == 0)
                                {
                                    ASEPs.Add(ASEP.ToLower());

                                    if (ASEPObjects != null)
                                    {
                                        ASEPObject newASEPObject = new ASEPObject();

                                        newASEPObject.ASEP = "ASEPs::getIEWebBrowsers";
                                        newASEPObject.FilePath = ASEP.ToLower();
                                        newASEPObject.DisplayName = ASEPValue;
                                        newASEPObject.CLSID = ASEPValue;
                                        newASEPObject.CLSIDName = getNamefromCLSID(ASEPValue);
                                        newASEPObject.Data1 = calbeBex.Utilities.RegistryUtils.GetRegistryValue(RootKey, ASEPRoot, ASEPValue);
                                        newASEPObject.Data2 = "";
                                        newASEPObject.Data3 = "";

                                        if (calbeBex.Utilities.WebBrowserUtils.isInternetExplorerAddOnDisabled(ASEPValue) == true)
                                        {
                                            newASEPObject.State = ASEPObject.States.Disabled;
                                        }

                                        // The literal here matches the ASEP tag set above; the two
                                        // strings must change together for quarantine lookups to
                                        // keep matching.
                                        if (Quarantine.isQuarantinedASEP("ASEPs::getIEWebBrowsers", newASEPObject.FilePath, out newASEPObject.QuarantineGUID))
                                        {
                                            newASEPObject.State = ASEPObject.States.Quarantined;
                                        }

                                        newASEPObject.addResourceObjectRegistryValue(new ResourceObjectRegistryValue(RootKey, ASEPRoot, ASEPValue, calbeBex.Utilities.RegistryUtils.GetRegistryValue(RootKey, ASEPRoot, ASEPValue)));

                                        ASEPObjects.Add(newASEPObject);
                                    }
                                }
                            }
                            else
                            {
                                if (InvalidResourceObjectRegistryValues != null)
                                {
                                    InvalidResourceObjectRegistryValues.Add(new ResourceObjectRegistryValue(RootKey, ASEPRoot, ASEPValue, calbeBex.Utilities.RegistryUtils.GetRegistryValue(RootKey, ASEPRoot, ASEPValue)));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError("ASEPs", "getIEWebBrowsers", "", "calbeBex.ASEPs.getIEWebBrowsers", ex);
            }

            return ASEPs;
        }

        /// <summary>
        /// Returns the paths of URL search hook entries only, with no hash filter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> getIEURLSearchHooks()
        {
            List<ASEPObject> ASEPObjects = null;

            return getIEURLSearchHooks("", ref ASEPObjects);
        }

        /// <summary>
        /// Forwards with a null invalid-values list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> getIEURLSearchHooks(String matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues = null;

            return getIEURLSearchHooks(matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
        }

        /// <summary>
        /// Scans URLSearchHooks value names under HKCU and HKLM, each in both views, and resolves
        /// every name as a CLSID. Records and invalid entries are built as in the Explorer Bars
        /// scan.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> getIEURLSearchHooks(String matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues)
        {
            // Full list of ASEP locations is at http://technet.microsoft.com/en-us/sysinternals/bb963902.aspx            
            List<String> ASEPs = new List<String>();

            try
            {
                List <KeyValuePair<Microsoft.Win32.RegistryKey, String>> ASEPRoots = new List<KeyValuePair<Microsoft.Win32.RegistryKey, String>>();

                // Four roots are scanned in this order: HKCU native, HKCU Wow6432Node, HKLM
                // native, HKLM Wow6432Node. A hook registered in several of them is reported once
                // per root.
                ASEPRoots.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, String>(Microsoft.Win32.Registry.CurrentUser, "Software\\Microsoft\\Internet Explorer\\URLSearchHooks"));
                ASEPRoots.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, String>(Microsoft.Win32.Registry.CurrentUser, "Software\\Wow6432Node\\Microsoft\\Internet Explorer\\URLSearchHooks"));
                ASEPRoots.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, String>(Microsoft.Win32.Registry.LocalMachine, "Software\\Microsoft\\Internet Explorer\\URLSearchHooks"));
                ASEPRoots.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, String>(Microsoft.Win32.Registry.LocalMachine, "Software\\Wow6432Node\\Microsoft\\Internet Explorer\\URLSearchHooks"));

                foreach (KeyValuePair<Microsoft.Win32.RegistryKey, String> kvpASEP in ASEPRoots)
                {
                    Microsoft.Win32.RegistryKey RootKey = kvpASEP.Key;
                    String ASEPRoot = kvpASEP.Value;

                    String[] ASEPValues = calbeBex.Utilities.RegistryUtils.EnumRegistryValueNames(RootKey, ASEPRoot);

                    foreach (String ASEPValue in ASEPValues)
                    {
                        // Unlike the Explorer Bars and Toolbar scans, there is no '{' filter here.
                        // Every non-null value name is passed to getFilePathFromCLSID, and names
                        // that resolve to no existing file land in the invalid list.
                        if (ASEPValue != null)
                        {
                            String ASEP = calbeBex.Utilities.FileSystemUtils.getFilePathFromCLSID(ASEPValue);

                            if (System.IO.File.Exists(ASEP))
                            {
                                if ((matchFileHash.Length > 0 && calbeBex.Utilities.FileSystemUtils.fileMD5(ASEP) == matchFileHash) || matchFileHash.Length == 0)
                                {
                                    ASEPs.Add(ASEP.ToLower());

                                    if (ASEPObjects != null)
                                    {
                                        ASEPObject newASEPObject = new ASEPObject();

                                        // This tag carries the calbeBex:: prefix, unlike
                                        // getIEShellBrowsers and getIEWebBrowsers, and it is the
                                        // exact string used as the quarantine key.
                                        newASEPObject.ASEP = "calbeBex::ASEPs::getIEURLSearchHooks";
                                        newASEPObject.FilePath = ASEP.ToLower();
                                        newASEPObject.DisplayName = ASEPValue;
                                        newASEPObject.CLSID = ASEPValue;
                                        newASEPObject.CLSIDName = getNamefromCLSID(ASEPValue);
                                        newASEPObject.Data1 = calbeBex.Utilities.RegistryUtils.GetRegistryValue(RootKey, ASEPRoot, ASEPValue);
                                        newASEPObject.Data2 = "";
                                        newASEPObject.Data3 = "";

                                        if (calbeBex.Utilities.WebBrowserUtils.isInternetExplorerAddOnDisabled(ASEPValue) == true)
                                        {
                                            newASEPObject.State = ASEPObject.States.Disabled;
                                        }

                                        if (Quarantine.isQuarantinedASEP(newASEPObject.ASEP, newASEPObject.FilePath, out newASEPObject.QuarantineGUID))
                                        {
                                            newASEPObject.State = ASEPObject.States.Quarantined;
                                        }

                                        newASEPObject.addResourceObjectRegistryValue(new ResourceObjectRegistryValue(RootKey, ASEPRoot, ASEPValue, calbeBex.Utilities.RegistryUtils.GetRegistryValue(RootKey, ASEPRoot, ASEPValue)));

                                        ASEPObjects.Add(newASEPObject);
                                    }
                                }
                            }
                            else
                            {
                                if (InvalidResourceObjectRegistryValues != null)
                                {
                                    InvalidResourceObjectRegistryValues.Add(new ResourceObjectRegistryValue(RootKey, ASEPRoot, ASEPValue, calbeBex.Utilities.RegistryUtils.GetRegistryValue(RootKey, ASEPRoot, ASEPValue)));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError("ASEPs", "getIEURLSearchHooks", "", "calbeBex.ASEPs.getIEURLSearchHooks", ex);
            }

            return ASEPs;
        }

        /// <summary>
        /// Returns the paths of shell execute hook entries only, with no hash filter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> getShellExecuteHooks()
        {
            List<ASEPObject> ASEPObjects = null;

            return getShellExecuteHooks("", ref ASEPObjects);
        }

        /// <summary>
        /// Forwards with a null invalid-values list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> getShellExecuteHooks(String matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues = null;

            return getShellExecuteHooks(matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
        }

        /// <summary>
        /// Scans ShellExecuteHooks value names under HKLM in both views and resolves each as a
        /// CLSID. No '{' filter is applied, and there is no add-on disabled check, so records can
        /// only be Quarantined or keep their default state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> getShellExecuteHooks(String matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues)
        {
            // Full list of ASEP locations is at http://technet.microsoft.com/en-us/sysinternals/bb963902.aspx            
            List<String> ASEPs = new List<String>();

            try
            {
                List <KeyValuePair<Microsoft.Win32.RegistryKey, String>> ASEPRoots = new List<KeyValuePair<Microsoft.Win32.RegistryKey, String>>();

                // Only machine-wide roots are read, native view first and then Wow6432Node.
                ASEPRoots.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, String>(Microsoft.Win32.Registry.LocalMachine, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\ShellExecuteHooks"));
                ASEPRoots.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, String>(Microsoft.Win32.Registry.LocalMachine, "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\ShellExecuteHooks"));

                foreach (KeyValuePair<Microsoft.Win32.RegistryKey, String> kvpASEP in ASEPRoots)
                {
                    Microsoft.Win32.RegistryKey RootKey = kvpASEP.Key;
                    String ASEPRoot = kvpASEP.Value;

                    String[] ASEPValues = calbeBex.Utilities.RegistryUtils.EnumRegistryValueNames(RootKey, ASEPRoot);

                    foreach (String ASEPValue in ASEPValues)
                    {
                        if (ASEPValue != null)
                        {
                            String ASEP = calbeBex.Utilities.FileSystemUtils.getFilePathFromCLSID(ASEPValue);

                            if (System.IO.File.Exists(ASEP))
                            {
                                if ((matchFileHash.Length > 0 && calbeBex.Utilities.FileSystemUtils.fileMD5(ASEP) == matchFileHash) || matchFileHash.Length == 0)
                                {
                                    ASEPs.Add(ASEP.ToLower());

                                    if (ASEPObjects != null)
                                    {
                                        ASEPObject newASEPObject = new ASEPObject();

                                        newASEPObject.ASEP = "calbeBex::ASEPs::getShellExecuteHooks";
                                        newASEPObject.FilePath = ASEP.ToLower();
                                        newASEPObject.DisplayName = ASEPValue;
                                        newASEPObject.CLSID = ASEPValue;
                                        newASEPObject.CLSIDName = getNamefromCLSID(ASEPValue);
                                        newASEPObject.Data1 = calbeBex.Utilities.RegistryUtils.GetRegistryValue(RootKey, ASEPRoot, ASEPValue);
                                        newASEPObject.Data2 = "";
                                        newASEPObject.Data3 = "";

                                        // The quarantine key is the calbeBex::-prefixed tag set
                                        // above together with the lowercased path.
                                        if (Quarantine.isQuarantinedASEP(newASEPObject.ASEP, newASEPObject.FilePath, out newASEPObject.QuarantineGUID))
                                        {
                                            newASEPObject.State = ASEPObject.States.Quarantined;
                                        }

                                        newASEPObject.addResourceObjectRegistryValue(new ResourceObjectRegistryValue(RootKey, ASEPRoot, ASEPValue, calbeBex.Utilities.RegistryUtils.GetRegistryValue(RootKey, ASEPRoot, ASEPValue)));

                                        ASEPObjects.Add(newASEPObject);
                                    }
                                }
                            }
                            else
                            {
                                if (InvalidResourceObjectRegistryValues != null)
                                {
                                    InvalidResourceObjectRegistryValues.Add(new ResourceObjectRegistryValue(RootKey, ASEPRoot, ASEPValue, calbeBex.Utilities.RegistryUtils.GetRegistryValue(RootKey, ASEPRoot, ASEPValue)));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError("ASEPs", "getShellExecuteHooks", "", "calbeBex.ASEPs.getShellExecuteHooks", ex);
            }

            return ASEPs;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> getAppInitDLLs()
        {
            List<ASEPObject> ASEPObjects = null;

            return getAppInitDLLs("", ref ASEPObjects);
        }

        /// <summary>
        /// Reads the AppInit_DLLs value under the HKLM Windows NT Windows key in both views, splits
        /// it into file names, resolves each one and returns the existing files that pass the hash
        /// filter. Only the path list is built by this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> getAppInitDLLs(String matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            // Full list of ASEP locations is at http://technet.microsoft.com/en-us/sysinternals/bb963902.aspx            
            List<String> ASEPs = new List<String>();

            try
            {
                List<KeyValuePair<Microsoft.Win32.RegistryKey, String>> ASEPRoots = new List<KeyValuePair<Microsoft.Win32.RegistryKey, String>>();

                ASEPRoots.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, String>(Microsoft.Win32.Registry.LocalMachine, "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Windows"));
                ASEPRoots.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, String>(Microsoft.Win32.Registry.LocalMachine, "SOFTWARE\\Wow6432Node\\Microsoft\\Windows NT\\CurrentVersion\\Windows"));

                foreach (KeyValuePair<Microsoft.Win32.RegistryKey, String> kvpASEP in ASEPRoots)
                {
                    Microsoft.Win32.RegistryKey RootKey = kvpASEP.Key;
                    String ASEPRoot = kvpASEP.Value;
                    
                    // The value holds a list of DLL names in one string rather than one entry per
                    // value name.
                    String ASEPValue = calbeBex.Utilities.RegistryUtils.GetRegistryValue(RootKey, ASEPRoot, "AppInit_DLLs");
               
                    // Quotes are removed before splitting, so a quoted name does not keep its
                    // quote characters after the split.
                    ASEPValue = ASEPValue.Replace("\"", "");
                    ASEPValue = ASEPValue.Trim();

                    // A value of length 0 or 1 after trimming is treated as empty, and the root is
                    // skipped.
                    if (ASEPValue.Length > 1)
                    {
                        // Splits on both spaces and commas. For example, "\"a.dll\", b.dll"
                        // becomes "a.dll, b.dll" after quote removal and splits into "a.dll", ""
                        // and "b.dll". The empty piece is dropped by the length check below.
                        String[] ASEPLocations = ASEPValue.Split(" ,".ToCharArray());

                        foreach (String ASEP in ASEPLocations)
                        {
                            // Pieces of one character or less are skipped; this also drops the
                            // empty strings produced by adjacent separators such as ", ".
                            if (ASEP != null && ASEP.Length > 1)
                            {
                                // Each name goes through resolveFilePath, which is the same step
                                // the PreApproved scan uses for ButtonPath.
                                String ASEPPath = calbeBex.Utilities.FileSystemUtils.resolveFilePath(ASEP);

                                if (System.IO.File.Exists(ASEPPath))
                                {
                                    if ((matchFileHash.Length > 0 && calbeBex.Utilities.FileSystemUtils.fileMD5(ASEPPath) == matchFileHash) || matchFileHash.Length == 0)
                                    {
                                        // Paths are added lowercased, and a DLL listed under both
                                        // views is added twice.
                                        ASEPs.Add(ASEPPath.ToLower());
                                    }
                                }
                            }
                        }

                        ASEPLocations = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception while reading either root ends the scan and is logged, and the
                // paths collected so far are returned.
                Manager.logError("ASEPs", "getAppInitDLLs", "", "calbeBex.ASEPs.getAppInitDLLs", ex);
            }

            return ASEPs;
        }

        /// <summary>
        /// Returns paths only by forwarding an empty hash and a null record list to the
        /// two-argument overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> getShellServiceObjectDelayLoads()
        {
            List<ASEPObject> ASEPObjects = null;

            return getShellServiceObjectDelayLoads("", ref ASEPObjects);
        }        
    }
}
