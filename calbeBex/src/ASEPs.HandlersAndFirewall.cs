/*
 * Reads Windows registry locations where programs are set to start or plug in: Winlogon Shell and
 * Notify, the Windows Load value, Winsock catalog entries, firewall authorized-application lists,
 * search handlers and AutoPlay handlers. It resolves their stored strings to file paths. Each
 * scanner walks a fixed set of root and subkey pairs and keeps a path only if the file exists.
 * When a non-empty MD5 string is given, the file's hash must also equal it, and kept paths are
 * collected in lowercase. When the caller passes a non-null ASEPObject list, several scanners also
 * append one record per hit, carrying its source label, its quarantine state and the registry key
 * or value that holds it. Parameterless overloads pass an empty hash and a null list, so they
 * return unfiltered paths and build no records.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Security.Principal;
using System.ServiceProcess;
using System.Xml.Serialization;
using Microsoft.Win32.TaskScheduler;
using calbeBex;

namespace calbeBex
{
    sealed partial class ASEPs
    {
        //Windows Registry
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesWinlogonShell(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            // Paths collected here are returned even if a later step throws, so callers get a
            // partial list rather than an exception.
            List<string> startupFiles = new List<string>();
            try
            {
                //Shell
                List<KeyValuePair<RegistryKey, string>> keysPairs = new List<KeyValuePair<RegistryKey, string>>();
                // Native and Wow6432Node views under both machine and user hives are read. A file
                // listed in several of them is added once per occurrence, since nothing removes
                // duplicates.
                keysPairs.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon"));
                keysPairs.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, "SOFTWARE\\Wow6432Node\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon"));
                keysPairs.Add(new KeyValuePair<RegistryKey, string>(Registry.CurrentUser, "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon"));
                keysPairs.Add(new KeyValuePair<RegistryKey, string>(Registry.CurrentUser, "SOFTWARE\\Wow6432Node\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon"));

                foreach (KeyValuePair<RegistryKey, string> keyPair in keysPairs)
                {
                    RegistryKey rootKey = keyPair.Key;
                    string subKey = keyPair.Value;
                    // The Shell value can name several programs separated by commas. Trimming
                    // first lets a value of only whitespace fall below the length check, which
                    // also skips single-character values.
                    string regStr = Utilities.RegistryUtils.GetRegistryValue(rootKey, subKey, "Shell");
                    regStr = regStr.Trim();
                    if (regStr.Length > 1)
                    {
                        // The pieces are not trimmed, so "a.exe, b.exe" yields "a.exe" and "
                        // b.exe", and the second reaches resolveFilePath with its leading space.
                        string[] paths = regStr.Split(",".ToCharArray());
                        foreach (string path in paths)
                        {
                            if (path != null && path.Length > 1)
                            {
                                string fullFilePath = Utilities.FileSystemUtils.resolveFilePath(path);
                                if (System.IO.File.Exists(fullFilePath))
                                {
                                    // This is the filter rule every scanner here uses. An empty
                                    // hash accepts every existing file. A non-empty one keeps only
                                    // files whose fileMD5 string equals it exactly, so it must be
                                    // in the same text form fileMD5 returns. Short-circuiting
                                    // means the hash is computed only when a filter is set.
                                    if (matchFileHash.Length > 0 && Utilities.FileSystemUtils.fileMD5(fullFilePath) == matchFileHash || matchFileHash.Length == 0)
                                    {
                                        // Lowercasing makes the same file found under different
                                        // casing produce identical strings.
                                        startupFiles.Add(fullFilePath.ToLower());
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception, even from one bad entry, stops the remaining keys for this scan;
                // the list built so far is still returned.
                Manager.logError("ASEPs", "getStartupFilesWinlogonShell", "Error", "", ex);
            }

            return startupFiles;

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesNotify()
        {
            List<ASEPObject> ASEPObjects = null;
            // An empty hash disables filtering, and the null list turns off ASEPObject creation,
            // so only paths come back.
            return getStartupFilesNotify("", ref ASEPObjects);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesNotify(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            // A null invalid-key list means entries whose DllName resolves to no existing file are
            // dropped without being reported.
            List<ResourceObjectRegistryKey> InvalidResourceObjectRegistryKeys = null;
            return getStartupFilesNotify(matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryKeys);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesNotify(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryKey> InvalidResourceObjectRegistryKeys)
        {
            List<string> startupFiles = new List<string>();
            try
            {
                //Notify
                List<KeyValuePair<RegistryKey, string>> keysPairs = new List<KeyValuePair<RegistryKey, string>>();
                // Only machine hives are read here; each subkey under Notify is treated as one
                // entry whose DllName value names its file.
                keysPairs.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon\\Notify"));
                keysPairs.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, "SOFTWARE\\Wow6432Node\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon\\Notify"));

                foreach (KeyValuePair<RegistryKey, string> keyPair in keysPairs)
                {
                    RegistryKey rootKey = keyPair.Key;
                    string subKey = keyPair.Value;
                    // Each enumerated subkey name is appended to the parent path, so a subkey X is
                    // read at ...\Notify\X.
                    string[] subKeyNames = Utilities.RegistryUtils.EnumRegistryKeyNames(rootKey, subKey);
                    foreach (string keyName in subKeyNames)
                    {
                        if (keyName != null)
                        {
                            string regStr = Utilities.RegistryUtils.GetRegistryValue(rootKey, subKey + "\\" + keyName, "DllName");
                            // Unlike Shell, DllName is neither trimmed nor split: the whole value
                            // is one path.
                            if (regStr.Length > 1)
                            {
                                string fullFilePath = Utilities.FileSystemUtils.resolveFilePath(regStr);
                                if (System.IO.File.Exists(fullFilePath))
                                {
                                    if (matchFileHash.Length > 0 && Utilities.FileSystemUtils.fileMD5(fullFilePath) == matchFileHash || matchFileHash.Length == 0)
                                    {
                                        startupFiles.Add(fullFilePath.ToLower());
                                        // Records are built only when the caller supplied a list;
                                        // the returned path list is filled either way.
                                        if (ASEPObjects != null)
                                        {
                                            ASEPObject ASEPObj = new ASEPObject();
                                            ASEPObj.ASEP = "Notify";
                                            ASEPObj.FilePath = fullFilePath.ToLower();
                                            ASEPObj.DisplayName = keyName;
                                            // Notify entries carry no CLSID or extra data, so
                                            // these fields are set explicitly to empty strings.
                                            ASEPObj.CLSID = "";
                                            ASEPObj.CLSIDName = "";
                                            ASEPObj.Data1 = "";
                                            ASEPObj.Data2 = "";
                                            ASEPObj.Data3 = "";
                                            // The out argument writes the quarantine GUID straight
                                            // into the record, and State changes only when the
                                            // lookup returns true.
                                            if (Quarantine.isQuarantinedASEP("ASEPs.getStartupFilesNotify", ASEPObj.FilePath, out ASEPObj.QuarantineGUID))
                                            {
                                                ASEPObj.State = ASEPObject.States.Quarantined;
                                            }
                                            // The resource recorded is the whole Notify subkey,
                                            // not only its DllName value.
                                            ASEPObj.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(rootKey, subKey + "\\" + keyName));
                                            ASEPObjects.Add(ASEPObj);
                                        }
                                    }
                                }
                                else
                                {
                                    // This is reached only when DllName is longer than one
                                    // character but resolves to no existing file. A file that
                                    // exists yet fails the hash filter goes into neither list.
                                    if (InvalidResourceObjectRegistryKeys != null)
                                    {
                                        InvalidResourceObjectRegistryKeys.Add(new ResourceObjectRegistryKey(rootKey, subKey + "\\" + keyName));
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Manager.logError("ASEPs", "getStartupFilesNotify", "Error", "", ex);
            }

            return startupFiles;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesWindowsLoadKey()
        {
            List<ASEPObject> ASEPObjects = null;
            return getStartupFilesWindowsLoadKey("", ref ASEPObjects);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesWindowsLoadKey(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<string> startupFiles = new List<string>();
            try
            {
                //Load
                List<KeyValuePair<RegistryKey, string>> keysPairs = new List<KeyValuePair<RegistryKey, string>>();
                // Load is read from the current user's hive only, in native and Wow6432Node views.
                keysPairs.Add(new KeyValuePair<RegistryKey, string>(Registry.CurrentUser, "Software\\Microsoft\\Windows NT\\CurrentVersion\\Windows"));
                keysPairs.Add(new KeyValuePair<RegistryKey, string>(Registry.CurrentUser, "SOFTWARE\\Wow6432Node\\Microsoft\\Windows NT\\CurrentVersion\\Windows"));

                foreach (KeyValuePair<RegistryKey, string> keyPair in keysPairs)
                {
                    RegistryKey rootKey = keyPair.Key;
                    string subKey = keyPair.Value;
                    string regStr = Utilities.RegistryUtils.GetRegistryValue(rootKey, subKey, "Load");
                    regStr = regStr.Trim();
                    if (regStr.Length > 1)
                    {
                        // Load is split on spaces, so each space-separated token is resolved as
                        // its own path. "a.exe b.exe" gives two candidates, and a path containing
                        // a space is checked as separate pieces.
                        string[] paths = regStr.Split(" ".ToCharArray());
                        foreach (string path in paths)
                        {
                            if (path != null && path.Length > 1)
                            {
                                string fullFilePath = Utilities.FileSystemUtils.resolveFilePath(path);
                                if (System.IO.File.Exists(fullFilePath))
                                {
                                    if (matchFileHash.Length > 0 && Utilities.FileSystemUtils.fileMD5(fullFilePath) == matchFileHash || matchFileHash.Length == 0)
                                    {
                                        startupFiles.Add(fullFilePath.ToLower());
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Manager.logError("ASEPs", "getStartupFilesWindowsLoadKey", "Error", "", ex);
            }

            return startupFiles;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> getWinsockLSPs()
        {
            List<ASEPObject> ASEPObjects = null;
            // An empty hash and a null list, as in the other parameterless overloads.
            return getWinsockLSPs("", ref ASEPObjects);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> getWinsockLSPs(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<string> startupFiles = new List<string>();
            try
            {
                //WinsockLSP
                string[] subKeyNames = Utilities.RegistryUtils.EnumRegistryKeyNames(Registry.LocalMachine, "SYSTEM\\CurrentControlSet\\Services\\WinSock2\\Parameters\\Protocol Catalog9\\Catalog_Entries");
                foreach (string keyName in subKeyNames)
                {
                    if (subKeyNames != null)
                    {
                        // PackedCatalogItem goes through the binary reader and is handled as text;
                        // lowercasing makes the ".exe" search ignore case.
                        string regStr = Utilities.RegistryUtils.GetRegistryValueBinary(Registry.LocalMachine, "SYSTEM\\CurrentControlSet\\Services\\WinSock2\\Parameters\\Protocol Catalog9\\Catalog_Entries\\" + keyName, "PackedCatalogItem");
                        if (regStr.Length > 0)
                        {
                            regStr = regStr.ToLower();
                            int index = regStr.IndexOf(".exe");
                            if (index > -1)
                            {
                                // The text up to and including the first ".exe" is taken as the
                                // path; adding 4 to the index keeps the extension's four
                                // characters. For example, text starting "c:\dir\x.exe" yields
                                // "c:\dir\x.exe".
                                string resolvedPath = regStr.Substring(0, index + 4);
                                resolvedPath = Utilities.FileSystemUtils.resolveFilePath(resolvedPath);
                                bool exe = System.IO.File.Exists(resolvedPath);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Manager.logError("ASEPs", "getWinsockLSPs", "Error", "", ex);
            }

            return startupFiles;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> getWindowsFirewallFiles()
        {
            List<ASEPObject> ASEPObjects = null;
            return getWindowsFirewallFiles("", ref ASEPObjects);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> getWindowsFirewallFiles(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<string> startupFiles = new List<string>();
            try
            {
                //WindowsFirewall
                startupFiles.AddRange(_loadWindowsFirewallAuthorizedApps(Registry.LocalMachine, "SYSTEM\\CurrentControlSet\\Services\\DeviceInstall\\Parameters\\AuthorizedApplications\\List", matchFileHash, ref ASEPObjects));
                startupFiles.AddRange(_loadWindowsFirewallAuthorizedApps(Registry.LocalMachine, "SYSTEM\\CurrentControlSet\\Services\\SharedAccess\\Parameters\\FirewallPolicy\\FirewallRules", matchFileHash, ref ASEPObjects));
                startupFiles.AddRange(_loadWindowsFirewallAuthorizedApps(Registry.LocalMachine, "SYSTEM\\CurrentControlSet\\Services\\SharedAccess\\Epoch", matchFileHash, ref ASEPObjects));
                startupFiles.AddRange(_loadWindowsFirewallAuthorizedApps(Registry.LocalMachine, "SYSTEM\\CurrentControlSet\\Services\\SharedAccess\\Parameters\\FirewallPolicy\\StandardProfile\\AuthorizedApplications\\List", matchFileHash, ref ASEPObjects));
                // The user-hive list is read in both native and Wow6432Node views, like the other
                // scanners here.
                startupFiles.AddRange(_loadWindowsFirewallAuthorizedApps(Registry.CurrentUser, "Software\\Microsoft\\Windows NT\\CurrentVersion\\AppCompatFlags\\AuthorizedFirewallApplications", matchFileHash, ref ASEPObjects));
                startupFiles.AddRange(_loadWindowsFirewallAuthorizedApps(Registry.CurrentUser, "Software\\Wow6432Node\\Microsoft\\Windows NT\\CurrentVersion\\AppCompatFlags\\AuthorizedFirewallApplications", matchFileHash, ref ASEPObjects));

            }
            catch (Exception ex)
            {
                Manager.logError("ASEPs", "getWindowsFirewallFiles", "Error", "", ex);
            }

            return startupFiles;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static List<string> _loadWindowsFirewallAuthorizedApps(RegistryKey rootKey, string subKey, string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<string> startupFiles = new List<string>();
            try
            {
                // Value names rather than subkeys are enumerated, so each value under the list key
                // is one candidate program.
                string[] valueNames = Utilities.RegistryUtils.EnumRegistryValueNames(rootKey, subKey);
                foreach (string valueName in valueNames)
                {
                    if (valueName != null)
                    {
                        string fullFilePath = "";
                        // The data is lowercased for the ".exe" and "|" searches, and values whose
                        // data holds no ".exe" are skipped entirely.
                        string regStr = Utilities.RegistryUtils.GetRegistryValue(rootKey, subKey, valueName).ToLower();
                        if (regStr.IndexOf(".exe") > -1)
                        {
                            // The "|" search starts at index 4, which can't exceed the length
                            // because the string already contains ".exe". Data "c:\app\x.exe|on"
                            // yields "c:\app\x.exe". With no "|" at or after index 4, the value
                            // name itself is used as the path.
                            if (regStr.IndexOf("|", 4) > -1)
                            {
                                fullFilePath = regStr.Substring(0, regStr.IndexOf("|", 4));
                            }
                            else
                            {
                                // The value name keeps its original case here; it is lowercased
                                // only when added to the results.
                                fullFilePath = valueName;
                            }
                            fullFilePath = Utilities.FileSystemUtils.resolveFilePath(fullFilePath);
                            if (System.IO.File.Exists(fullFilePath))
                            {
                                if (matchFileHash.Length > 0 && Utilities.FileSystemUtils.fileMD5(fullFilePath) == matchFileHash || matchFileHash.Length == 0)
                                {
                                    startupFiles.Add(fullFilePath.ToLower());
                                    if (ASEPObjects != null)
                                    {
                                        ASEPObject ASEPObj = new ASEPObject();
                                        ASEPObj.ASEP = "WindowsFirewall";
                                        ASEPObj.FilePath = fullFilePath.ToLower();
                                        ASEPObj.DisplayName = valueName;
                                        ASEPObj.CLSID = "";
                                        ASEPObj.CLSIDName = "";
                                        // Data1 and Data2 record where the entry came from, such
                                        // as "HKEY_LOCAL_MACHINE" and the list subkey, because all
                                        // six sources share the WindowsFirewall label.
                                        ASEPObj.Data1 = rootKey.Name.ToString();
                                        ASEPObj.Data2 = subKey;
                                        ASEPObj.Data3 = "";
                                        if (Quarantine.isQuarantinedASEP("ASEPs._loadWindowsFirewallAuthorizedApps", ASEPObj.FilePath, out ASEPObj.QuarantineGUID))
                                        {
                                            ASEPObj.State = ASEPObject.States.Quarantined;
                                        }
                                        // The value data is read again instead of reusing regStr,
                                        // so the stored resource keeps its original casing rather
                                        // than the lowercased copy.
                                        ASEPObj.addResourceObjectRegistryValue(new ResourceObjectRegistryValue(rootKey, subKey, valueName, Utilities.RegistryUtils.GetRegistryValue(rootKey, subKey, valueName)));
                                        ASEPObjects.Add(ASEPObj);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError("ASEPs", "_loadWindowsFirewallAuthorizedApps", "Error", "", ex);
            }
            return startupFiles;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> getSearchHandlers()
        {
            List<ASEPObject> ASEPObjects = null;
            return getSearchHandlers("", ref ASEPObjects);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> getSearchHandlers(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<string> startupFiles = new List<string>();
            try
            {
                //SearchHandlers
                List<KeyValuePair<RegistryKey, string>> keysPairs = new List<KeyValuePair<RegistryKey, string>>();
                // Explorer search handlers and Internet Explorer search scopes are both read from
                // the machine hive, in native and Wow6432Node views.
                keysPairs.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\SearchHandlers"));
                keysPairs.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Explorer\\SearchHandlers"));
                keysPairs.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, "SOFTWARE\\Microsoft\\Internet Explorer\\SearchScopes"));
                keysPairs.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, "SOFTWARE\\Wow6432Node\\Microsoft\\Internet Explorer\\SearchScopes"));

                foreach (KeyValuePair<RegistryKey, string> keyPair in keysPairs)
                {
                    RegistryKey rootKey = keyPair.Key;
                    string subKey = keyPair.Value;
                    string[] subKeyNames = Utilities.RegistryUtils.EnumRegistryKeyNames(rootKey, subKey);
                    foreach (string keyName in subKeyNames)
                    {
                        if (keyName != null)
                        {
                            // The empty value name reads each subkey's default value, which is
                            // then treated as a CLSID.
                            string regStr = Utilities.RegistryUtils.GetRegistryValue(rootKey, subKey + "\\" + keyName, "");
                            // Default values of ten characters or fewer are skipped before any
                            // CLSID lookup.
                            if (regStr.Length > 10)
                            {
                                // getFilePathFromCLSID maps the CLSID to a file, and its result is
                                // checked for existence directly, without going through
                                // resolveFilePath.
                                string fullFilePath = Utilities.FileSystemUtils.getFilePathFromCLSID(regStr);
                                if (System.IO.File.Exists(fullFilePath))
                                {
                                    if (matchFileHash.Length > 0 && Utilities.FileSystemUtils.fileMD5(fullFilePath) == matchFileHash || matchFileHash.Length == 0)
                                    {
                                        startupFiles.Add(fullFilePath.ToLower());
                                        if (ASEPObjects != null)
                                        {
                                            ASEPObject ASEPObj = new ASEPObject();
                                            ASEPObj.ASEP = "SearchHandlers";
                                            ASEPObj.FilePath = fullFilePath.ToLower();
                                            ASEPObj.DisplayName = keyName;
                                            // The raw default value is stored as the CLSID, and
                                            // getNamefromCLSID supplies its friendly name.
                                            ASEPObj.CLSID = regStr;
                                            ASEPObj.CLSIDName = getNamefromCLSID(regStr);
                                            ASEPObj.Data1 = "";
                                            ASEPObj.Data2 = "";
                                            ASEPObj.Data3 = "";
                                            if (Quarantine.isQuarantinedASEP("ASEPs.getSearchHandlers", ASEPObj.FilePath, out ASEPObj.QuarantineGUID))
                                            {
                                                ASEPObj.State = ASEPObject.States.Quarantined;
                                            }
                                            ASEPObj.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(rootKey, subKey + "\\" + keyName));
                                            ASEPObjects.Add(ASEPObj);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError("ASEPs", "getSearchHandlers", "Error", "", ex);
            }
            return startupFiles;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> getAutoplayHandlers()
        {
            List<ASEPObject> ASEPObjects = null;
            return getAutoplayHandlers("", ref ASEPObjects);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> getAutoplayHandlers(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<string> startupFiles = new List<string>();
            try
            {
                //AutoplayHandlers
                List<KeyValuePair<RegistryKey, string>> keysPairs = new List<KeyValuePair<RegistryKey, string>>();
                // Only machine hives are read here; each subkey under EventHandlers is one
                // handler.
                keysPairs.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\AutoplayHandlers\\EventHandlers"));
                keysPairs.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Explorer\\AutoplayHandlers\\EventHandlers"));

                foreach (KeyValuePair<RegistryKey, string> keyPair in keysPairs)
                {
                    RegistryKey rootKey = keyPair.Key;
                    string subKey = keyPair.Value;
                    string[] subKeyNames = Utilities.RegistryUtils.EnumRegistryKeyNames(rootKey, subKey);
                    foreach (string keyName in subKeyNames)
                    {
                        if (keyName != null)
                        {
                            // ProviderKeyName is used as the HKCR key and InvokeProgID as the verb
                            // under it. When ProviderKeyName is empty, InvokeProgID is used as the
                            // key in its place and InvokeVerb as the verb.
                            string strParentKeyName = Utilities.RegistryUtils.GetRegistryValue(rootKey, subKey + "\\" + keyName, "ProviderKeyName");
                            string strProviderKeyName = Utilities.RegistryUtils.GetRegistryValue(rootKey, subKey + "\\" + keyName, "InvokeProgID");
                            // If both ProviderKeyName and InvokeProgID are empty, strParentKeyName
                            // stays empty and the handler is skipped at the next check.
                            if (strParentKeyName.Length == 0)
                            {
                                strParentKeyName = strProviderKeyName;
                                strProviderKeyName = Utilities.RegistryUtils.GetRegistryValue(rootKey, subKey + "\\" + keyName, "InvokeVerb");
                            }
                            if (strParentKeyName.Length > 0)
                            {
                                //com handler needs to be converted to a file path
                                string fileRootPath = Utilities.RegistryUtils.GetRegistryValue(Registry.ClassesRoot, strParentKeyName + "\\shell\\" + strProviderKeyName + "\\command", "");
                                // Example: ProviderKeyName "X" with InvokeProgID "play" reads
                                // HKCR\X\shell\play\command. If that default value is empty,
                                // HKCR\X\CLSID is tried and a non-empty CLSID is mapped to a file.
                                // progIDPath stays empty whenever the command route succeeds.
                                string progIDPath = "";
                                if (fileRootPath.Length == 0)
                                {
                                    progIDPath = Utilities.RegistryUtils.GetRegistryValue(Registry.ClassesRoot, strParentKeyName + "\\CLSID", "");
                                }
                                if (progIDPath.Length > 0)
                                {
                                    fileRootPath = Utilities.FileSystemUtils.getFilePathFromCLSID(progIDPath);
                                }
                                // Both routes end in resolveFilePath, so a command string and a
                                // CLSID-derived path go through the same resolution before the
                                // existence check.
                                string fullFilePath = Utilities.FileSystemUtils.resolveFilePath(fileRootPath);
                                if (System.IO.File.Exists(fullFilePath))
                                {
                                    if (matchFileHash.Length > 0 && Utilities.FileSystemUtils.fileMD5(fullFilePath) == matchFileHash || matchFileHash.Length == 0)
                                    {
                                        startupFiles.Add(fullFilePath.ToLower());
                                        if (ASEPObjects != null)
                                        {
                                            ASEPObject ASEPObj = new ASEPObject();
                                            ASEPObj.ASEP = "AutoplayHandlers";
                                            ASEPObj.FilePath = fullFilePath.ToLower();
                                            ASEPObj.DisplayName = keyName;
                                            // The CLSID is empty when the command route supplied
                                            // the path, so CLSIDName is then looked up from an
                                            // empty string.
                                            ASEPObj.CLSID = progIDPath;
                                            ASEPObj.CLSIDName = getNamefromCLSID(progIDPath);
                                            // Data1 is read from the EventHandlers key itself
                                            // rather than the handler subkey, using the value
                                            // named by progIDPath; an empty progIDPath reads that
                                            // key's default value.
                                            ASEPObj.Data1 = Utilities.RegistryUtils.GetRegistryValue(rootKey, subKey, progIDPath);
                                            ASEPObj.Data2 = "";
                                            ASEPObj.Data3 = "";
                                            if (Quarantine.isQuarantinedASEP("ASEPs.getAutoplayHandlers", ASEPObj.FilePath, out ASEPObj.QuarantineGUID))
                                            {
                                                ASEPObj.State = ASEPObject.States.Quarantined;
                                            }
                                            // As with Notify, the whole handler subkey is recorded
                                            // as the resource.
                                            ASEPObj.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(rootKey, subKey + "\\" + keyName));
                                            ASEPObjects.Add(ASEPObj);
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError("ASEPs", "getAutoplayHandlers", "Error", "", ex);
            }
            return startupFiles;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<string> getIEMenuExts()
        {
            List<ASEPObject> ASEPObjects = null;
            // An empty hash and a null list, so every existing handler path is returned and no
            // ASEPObject records are built.
            return getIEMenuExts("", ref ASEPObjects);
        }
    }
}
