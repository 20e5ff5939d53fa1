/*
 * Scans registry locations where COM and shell components are registered, turns each entry into a
 * file path, and reports the files that exist on disk. Each scanner either walks a list of hive
 * and subkey pairs or enumerates one ClassesRoot key, reading names and data through
 * RegistryUtils. It resolves a CLSID or command to a path through FileSystemUtils, filters by MD5
 * when matchFileHash is non-empty, and adds the lowercased path to the returned list. When the
 * caller passes a non-null ASEPObjects list, each hit also becomes an ASEPObject carrying its
 * registry source, quarantine state and a resource record. The parameterless overloads pass an
 * empty hash and a null list, so they collect paths only. An exception ends a scan, is logged
 * through Manager.logError, and the paths gathered before it are still returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using calbeBex.Utilities;

namespace calbeBex
{
    internal sealed partial class ASEPs
    {
        #region Shell Service Object Delay Load
        /// <summary>
        /// Reads the value names, not the subkeys, under four hive and path pairs, and treats each
        /// value's data as a CLSID to resolve to a file. An empty matchFileHash keeps every
        /// existing file. A non-empty one keeps only files whose MD5 string equals it. ASEPObjects
        /// is only read and appended to, never reassigned. Nothing removes duplicates, so a file
        /// registered under several of the keys appears once per key in both lists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getShellServiceObjectDelayLoads(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            // Declared outside the try so that entries added before an exception are still
            // returned by the final return.
            List<string> autoRunList = new List<string>();

            try
            {
                // Each pair keeps a hive together with a subkey path from StringTable, so one loop
                // body can read from both LocalMachine and CurrentUser.
                List<KeyValuePair<Microsoft.Win32.RegistryKey, string>> registryKeys = new List<KeyValuePair<Microsoft.Win32.RegistryKey, string>>();

                // http://support.microsoft.com/kb/326961

                // HKLM, 32 bits, Wow6432Node will be returned
                registryKeys.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, string>(Microsoft.Win32.Registry.LocalMachine, StringTable.getString(128470)));

                // HKLM, 64 bits
                registryKeys.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, string>(Microsoft.Win32.Registry.LocalMachine, StringTable.getString(128612)));

                // HKCU 32 and 64 bit
                registryKeys.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, string>(Microsoft.Win32.Registry.CurrentUser, StringTable.getString(128778)));

                // HKCU 32 and 64 bit
                registryKeys.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, string>(Microsoft.Win32.Registry.CurrentUser, StringTable.getString(128920)));

                // The order of the pairs sets the order of results in the returned list and in
                // ASEPObjects.
                foreach (KeyValuePair<Microsoft.Win32.RegistryKey, string> registryKey in registryKeys)
                {
                    Microsoft.Win32.RegistryKey regKey = registryKey.Key;
                    string regKeyValue = registryKey.Value;

                    // Value names, not subkey names, are listed here. Each name is then read for
                    // its data under the same key.
                    string[] subKeyValueNames = RegistryUtils.EnumRegistryValueNames(regKey, regKeyValue);

                    foreach (string subKeyValueName in subKeyValueNames)
                    {
                        // Null entries are skipped before any registry read is made with them.
                        if (subKeyValueName != null)
                        {
                            string subKeyValue = RegistryUtils.GetRegistryValue(regKey, regKeyValue, subKeyValueName);

                            // Data of ten characters or fewer is dropped before the CLSID lookup.
                            // For example, an empty string is dropped, while a braced GUID of 38
                            // characters passes on to getFilePathFromCLSID.
                            if (subKeyValue.Length > 10)
                            {                                
                                // FileSystemUtils maps the CLSID text to a file path. Only a path
                                // that exists on disk goes on to the hash filter.
                                string filePath = FileSystemUtils.getFilePathFromCLSID(subKeyValue);

                                if (File.Exists(filePath))
                                {
                                    // Because of short-circuit evaluation, fileMD5 runs only when
                                    // a hash was supplied. The == test is an exact, case-sensitive
                                    // string comparison, so the caller's hash must use the same
                                    // letter case as fileMD5 returns.
                                    if ((matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filePath) == matchFileHash) || matchFileHash.Length == 0)
                                    {
                                        // The path is lowercased here and again for FilePath, so
                                        // both lists hold the same form whatever casing the
                                        // registry used.
                                        autoRunList.Add(filePath.ToLower());

                                        // A null list means the caller wants only paths, so no
                                        // object is built or checked for quarantine.
                                        if (ASEPObjects != null)
                                        {
                                            ASEPObject newASEPObject = new ASEPObject();

                                            // The category label comes from StringTable and marks
                                            // which scanner produced the object.
                                            newASEPObject.ASEP = StringTable.getString(129086);
                                            newASEPObject.FilePath = filePath.ToLower();
                                            // The value name is shown, and the value's data is
                                            // kept as the CLSID that led to the file.
                                            newASEPObject.DisplayName = subKeyValueName;
                                            newASEPObject.CLSID = subKeyValue;
                                            newASEPObject.CLSIDName = getNamefromCLSID(subKeyValue);
                                            // The value is read a second time rather than reusing
                                            // subKeyValue, so Data1 matches it unless the registry
                                            // changed between the two reads.
                                            newASEPObject.Data1 = RegistryUtils.GetRegistryValue(regKey, regKeyValue, subKeyValueName);
                                            // Data2 and Data3 together record the hive name and
                                            // subkey path the entry came from.
                                            newASEPObject.Data2 = regKey.Name.ToString();
                                            newASEPObject.Data3 = regKeyValue;

                                            // The quarantine lookup gets a category key from
                                            // StringTable plus the lowercased path. It writes
                                            // QuarantineGUID straight into the object's field
                                            // through out. A true result overrides whatever State
                                            // the object had.
                                            if (Quarantine.isQuarantinedASEP(StringTable.getString(129146), newASEPObject.FilePath, out newASEPObject.QuarantineGUID))
                                            {
                                                newASEPObject.State = ASEPObject.States.Quarantined;
                                            }

                                            // The exact value is recorded as the resource tied to
                                            // this entry: its hive, path, name, and data from a
                                            // third read.
                                            newASEPObject.addResourceObjectRegistryValue(new ResourceObjectRegistryValue(regKey, regKeyValue, subKeyValueName, RegistryUtils.GetRegistryValue(regKey, regKeyValue, subKeyValueName)));

                                            // Adds to the caller's list object, so the caller sees
                                            // every entry added before any exception.
                                            ASEPObjects.Add(newASEPObject);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Logs four message strings from StringTable with the exception. The remaining
                // pairs and values are not scanned after a failure.
                Manager.logError(StringTable.getString(129206), StringTable.getString(129244), StringTable.getString(129258), StringTable.getString(129324), e);
            }

            // Returns whatever was collected, which is an empty list if nothing matched or the
            // first registry read failed.
            return autoRunList;
        }
        #endregion

        #region ActiveX Installs
        /// <summary>
        /// Paths-only form: the empty hash keeps every existing file, and the null list skips all
        /// ASEPObject work.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getActiveXInstalls()
        {
            List<ASEPObject> ASEPObjects = null;

            return getActiveXInstalls("", ref ASEPObjects);
        }

        /// <summary>
        /// Enumerates subkeys under two LocalMachine paths. For each subkey it reads two values
        /// from concatenated paths, then lists the value names under a deeper nested key and treats
        /// each name as a file reference. One subkey can therefore yield several files, and each
        /// one shares that subkey's Data1, Data2 and CLSID.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getActiveXInstalls(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<string> autoRunList = new List<string>();

            try
            {
                List<KeyValuePair<Microsoft.Win32.RegistryKey, string>> registryKeys = new List<KeyValuePair<Microsoft.Win32.RegistryKey, string>>();

                // http://msdn.microsoft.com/library/default.asp?url=/workshop/components/activex/safety.asp

                registryKeys.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, string>(Microsoft.Win32.Registry.LocalMachine, StringTable.getString(129342)));

                // http://hybrid.msfn.org/index.php?showtopic=45781&view=findpost&p=293971
                registryKeys.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, string>(Microsoft.Win32.Registry.LocalMachine, StringTable.getString(129460)));

                foreach (KeyValuePair<Microsoft.Win32.RegistryKey, string> registryKey in registryKeys)
                {
                    Microsoft.Win32.RegistryKey regKey = registryKey.Key;
                    string regKeyValue = registryKey.Value;
                    
                    // Subkey names are listed here, and each name serves as the CLSID for the
                    // display name, the name lookup and the add-on disabled check.
                    string[] subKeyValueNames = RegistryUtils.EnumRegistryKeyNames(regKey, regKeyValue);

                    foreach (string subKeyValueName in subKeyValueNames)
                    {
                        if (subKeyValueName != null)
                        {
                            // Read once per subkey, before the file loop, so every file found
                            // under this subkey gets the same Data1.
                            string subKeyValue = RegistryUtils.GetRegistryValue(regKey, regKeyValue + StringTable.getString(129602) + subKeyValueName, StringTable.getString(129608));

                            // This value is also read once per subkey and stored as Data2 on each
                            // object from it.
                            string stubPath = RegistryUtils.GetRegistryValue(regKey, regKeyValue + StringTable.getString(129630) + subKeyValueName + StringTable.getString(129636), StringTable.getString(129680));

                            // The value names under this nested key are the file references. Their
                            // data is never read.
                            string[] subKeyValueNames1 = RegistryUtils.EnumRegistryValueNames(regKey, regKeyValue + StringTable.getString(129700) + subKeyValueName + StringTable.getString(129706));

                            foreach (string subKeyValueName1 in subKeyValueNames1)
                            {
                                if (subKeyValueName1 != null)
                                {
                                    // resolveFilePath turns the value name into a path that
                                    // File.Exists can test. A name that does not resolve to an
                                    // existing file is dropped.
                                    string filePath = FileSystemUtils.resolveFilePath(subKeyValueName1);

                                    if (File.Exists(filePath))
                                    {
                                        if ((matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filePath) == matchFileHash) || matchFileHash.Length == 0)
                                        {
                                            autoRunList.Add(filePath.ToLower());

                                            if (ASEPObjects != null)
                                            {
                                                ASEPObject newASEPObject = new ASEPObject();

                                                newASEPObject.ASEP = StringTable.getString(129740);
                                                newASEPObject.FilePath = filePath.ToLower();
                                                newASEPObject.DisplayName = subKeyValueName;
                                                // Unlike the delay-load scan, the subkey name itself
                                                // fills both DisplayName and CLSID.
                                                newASEPObject.CLSID = subKeyValueName;
                                                newASEPObject.CLSIDName = getNamefromCLSID(subKeyValueName);
                                                newASEPObject.Data1 = subKeyValue;
                                                newASEPObject.Data2 = stubPath;
                                                newASEPObject.Data3 = "";

                                                // The disabled check runs first, and the quarantine
                                                // check after it can overwrite the state. For
                                                // example, an entry that is both disabled and
                                                // quarantined ends up Quarantined.
                                                if (WebBrowserUtils.isInternetExplorerAddOnDisabled(subKeyValueName))
                                                {
                                                    newASEPObject.State = ASEPObject.States.Disabled;
                                                }

                                                if (Quarantine.isQuarantinedASEP(StringTable.getString(129774), newASEPObject.FilePath, out newASEPObject.QuarantineGUID))
                                                {
                                                    newASEPObject.State = ASEPObject.States.Quarantined;
                                                }

                                                // The whole subkey is recorded as the resource
                                                // rather than a single value, so the record covers
                                                // every file listed beneath it.
                                                newASEPObject.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(regKey, regKeyValue + StringTable.getString(129808) + subKeyValueName));

                                                ASEPObjects.Add(newASEPObject);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // A failure stops both the remaining subkeys and the second root path, and the
                // list so far is still returned.
                Manager.logError(StringTable.getString(129814), StringTable.getString(129852), StringTable.getString(129866), StringTable.getString(129906), e);
            }

            return autoRunList;
        }
        #endregion

        #region Internet Explorer ActiveX Objects
        /// <summary>
        /// Paths-only form of the scan below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getIEActiveXObjects()
        {
            List<ASEPObject> ASEPObjects = null;

            return getIEActiveXObjects("", ref ASEPObjects);
        }

        /// <summary>
        /// Enumerates subkeys under two LocalMachine paths and keeps only those where a named value
        /// equals a fixed StringTable string. Each surviving subkey name is resolved as a CLSID. No
        /// extra data is stored, so Data1 to Data3 stay empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getIEActiveXObjects(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<string> autoRunList = new List<string>();

            try
            {
                List<KeyValuePair<Microsoft.Win32.RegistryKey, string>> registryKeys = new List<KeyValuePair<Microsoft.Win32.RegistryKey, string>>();

                // HKLM, 32 and 64 bits
                registryKeys.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, string>(Microsoft.Win32.Registry.LocalMachine, StringTable.getString(129924)));

                // HKLM, 32 bits, Wow6432Node will be returned
                registryKeys.Add(new KeyValuePair<Microsoft.Win32.RegistryKey, string>(Microsoft.Win32.Registry.LocalMachine, StringTable.getString(130044)));

                foreach (KeyValuePair<Microsoft.Win32.RegistryKey, string> registryKey in registryKeys)
                {
                    Microsoft.Win32.RegistryKey regKey = registryKey.Key;
                    string regKeyValue = registryKey.Value;

                    string[] subKeyValueNames = RegistryUtils.EnumRegistryKeyNames(regKey, regKeyValue);

                    foreach (string subKeyValueName in subKeyValueNames)
                    {
                        if (subKeyValueName != null)
                        {
                            // The value is compared with == against the StringTable string, an
                            // exact and case-sensitive match. Any other data skips the subkey
                            // before any file lookup.
                            if (RegistryUtils.GetRegistryValue(regKey, regKeyValue + StringTable.getString(130188) + subKeyValueName, StringTable.getString(130194)) == StringTable.getString(130236))
                            {
                                // Unlike the scans that read a CLSID from value data, no length
                                // check comes first. The subkey name goes straight to
                                // getFilePathFromCLSID.
                                string filePath = FileSystemUtils.getFilePathFromCLSID(subKeyValueName);

                                if (File.Exists(filePath))
                                {
                                    if ((matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filePath) == matchFileHash) || matchFileHash.Length == 0)
                                    {
                                        autoRunList.Add(filePath.ToLower());

                                        if (ASEPObjects != null)
                                        {
                                            ASEPObject newASEPObject = new ASEPObject();

                                            newASEPObject.ASEP = StringTable.getString(130242);
                                            newASEPObject.FilePath = filePath.ToLower();
                                            newASEPObject.DisplayName = subKeyValueName;
                                            newASEPObject.CLSID = subKeyValueName;
                                            newASEPObject.CLSIDName = getNamefromCLSID(subKeyValueName);
                                            newASEPObject.Data1 = "";
                                            newASEPObject.Data2 = "";
                                            newASEPObject.Data3 = "";

                                            if (Quarantine.isQuarantinedASEP(StringTable.getString(130278), newASEPObject.FilePath, out newASEPObject.QuarantineGUID))
                                            {
                                                newASEPObject.State = ASEPObject.States.Quarantined;
                                            }

                                            // The matching subkey as a whole is recorded as the
                                            // resource for this entry.
                                            newASEPObject.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(regKey, regKeyValue + StringTable.getString(130314) + subKeyValueName));

                                            ASEPObjects.Add(newASEPObject);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Logged with this scanner's own four StringTable messages, and partial results
                // are kept.
                Manager.logError(StringTable.getString(130320), StringTable.getString(130358), StringTable.getString(130372), StringTable.getString(130414), e);
            }

            return autoRunList;
        }
        #endregion
        
        #region Shell Open Commands
        /// <summary>
        /// Paths-only form of the scan below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getShellOpenCommands()
        {
            List<ASEPObject> ASEPObjects = null;

            return getShellOpenCommands("", ref ASEPObjects);
        }

        /// <summary>
        /// Takes its names from one StringTable string split on separator characters, not from a
        /// registry enumeration. Each name is a ClassesRoot key, and the default value under that
        /// key plus a suffix is resolved to a file path. No CLSID is involved, so CLSID and
        /// CLSIDName are left empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getShellOpenCommands(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<string> autoRunList = new List<string>();

            try
            {
                // http://support.microsoft.com/kb/299648

                // http://support.microsoft.com/?kbid=238963
                string regKeyValue = StringTable.getString(130432);

                // Every character of the separator string acts as a delimiter. Adjacent delimiters
                // yield empty names, which then read a path made of the suffix alone.
                string[] subKeyValueNames = regKeyValue.Split(StringTable.getString(131472).ToCharArray());

                foreach (string subKeyValueName in subKeyValueNames)
                {
                    if (subKeyValueName != null)
                    {
                        // The empty value name reads the key's default value.
                        string subKeyValue = RegistryUtils.GetRegistryValue(Microsoft.Win32.Registry.ClassesRoot, subKeyValueName + StringTable.getString(131478), "");

                        // subKeyValue is overwritten with the resolved path, so from here on it is
                        // a file path and no longer the registry text.
                        subKeyValue = FileSystemUtils.resolveFilePath(subKeyValue);
                        
                        if (File.Exists(subKeyValue))
                        {
                            if ((matchFileHash.Length > 0 && FileSystemUtils.fileMD5(subKeyValue) == matchFileHash) || matchFileHash.Length == 0)
                            {
                                autoRunList.Add(subKeyValue.ToLower());

                                if (ASEPObjects != null)
                                {
                                    ASEPObject newASEPObject = new ASEPObject();

                                    newASEPObject.ASEP = StringTable.getString(131520);
                                    newASEPObject.FilePath = subKeyValue.ToLower();
                                    newASEPObject.DisplayName = subKeyValueName;
                                    newASEPObject.CLSID = "";
                                    newASEPObject.CLSIDName = "";
                                    // Read again because subKeyValue now holds the resolved path.
                                    // The path is built from the name plus a separate StringTable
                                    // suffix.
                                    newASEPObject.Data1 = RegistryUtils.GetRegistryValue(Microsoft.Win32.Registry.ClassesRoot, subKeyValueName + StringTable.getString(131558), "");
                                    newASEPObject.Data2 = "";
                                    newASEPObject.Data3 = "";

                                    if (Quarantine.isQuarantinedASEP(StringTable.getString(131600), newASEPObject.FilePath, out newASEPObject.QuarantineGUID))
                                    {
                                        newASEPObject.State = ASEPObject.States.Quarantined;
                                    }

                                    // Records the default value under the name plus suffix,
                                    // together with its current data from another ClassesRoot
                                    // read.
                                    newASEPObject.addResourceObjectRegistryValue(new ResourceObjectRegistryValue(Microsoft.Win32.Registry.ClassesRoot, subKeyValueName + StringTable.getString(131638), "", RegistryUtils.GetRegistryValue(Microsoft.Win32.Registry.ClassesRoot, subKeyValueName + StringTable.getString(131680), "")));

                                    ASEPObjects.Add(newASEPObject);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // One failure stops the remaining names, and the list built so far is returned.
                Manager.logError(StringTable.getString(131722), StringTable.getString(131760), StringTable.getString(131774), StringTable.getString(131818), e);
            }

            return autoRunList;
        }
        #endregion
        
        #region PROTOCOLS Filter
        /// <summary>
        /// Paths-only form of the scan below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getPROTOCOLSFilters()
        {
            List<ASEPObject> ASEPObjects = null;

            return getPROTOCOLSFilters("", ref ASEPObjects);
        }

        /// <summary>
        /// Enumerates subkeys of one ClassesRoot key and reads a named value under each one. Data
        /// longer than ten characters is resolved as a CLSID. The stored CLSID comes from a
        /// separate read whose path and value name are separate StringTable entries, and the name
        /// lookup uses that read, not subKeyValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getPROTOCOLSFilters(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<string> autoRunList = new List<string>();

            try
            {
                string[] subKeyValueNames = RegistryUtils.EnumRegistryKeyNames(Microsoft.Win32.Registry.ClassesRoot, StringTable.getString(131836));

                foreach (string subKeyValueName in subKeyValueNames)
                {
                    if (subKeyValueName != null)
                    {
                        string subKeyValue = RegistryUtils.GetRegistryValue(Microsoft.Win32.Registry.ClassesRoot, StringTable.getString(131872) + subKeyValueName, StringTable.getString(131910));

                        // As in the delay-load scan, short data such as an empty string never
                        // reaches the CLSID lookup.
                        if (subKeyValue.Length > 10)
                        {
                            string filePath = FileSystemUtils.getFilePathFromCLSID(subKeyValue);

                            if (File.Exists(filePath))
                            {
                                if ((matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filePath) == matchFileHash) || matchFileHash.Length == 0)
                                {
                                    autoRunList.Add(filePath.ToLower());

                                    if (ASEPObjects != null)
                                    {
                                        ASEPObject newASEPObject = new ASEPObject();

                                        newASEPObject.ASEP = StringTable.getString(131924);
                                        newASEPObject.FilePath = filePath.ToLower();
                                        newASEPObject.DisplayName = subKeyValueName;
                                        // This is a separate registry read, so CLSID holds
                                        // whatever that path and value name return and may differ
                                        // from the text that located the file.
                                        newASEPObject.CLSID = RegistryUtils.GetRegistryValue(Microsoft.Win32.Registry.ClassesRoot, StringTable.getString(131960) + subKeyValueName, StringTable.getString(131998));
                                        newASEPObject.CLSIDName = getNamefromCLSID(newASEPObject.CLSID);
                                        newASEPObject.Data1 = "";
                                        newASEPObject.Data2 = "";
                                        newASEPObject.Data3 = "";

                                        if (Quarantine.isQuarantinedASEP(StringTable.getString(132012), newASEPObject.FilePath, out newASEPObject.QuarantineGUID))
                                        {
                                            newASEPObject.State = ASEPObject.States.Quarantined;
                                        }

                                        // The resource is a named value under the subkey, with its
                                        // data read once more.
                                        newASEPObject.addResourceObjectRegistryValue(new ResourceObjectRegistryValue(Microsoft.Win32.Registry.ClassesRoot, StringTable.getString(132048) + subKeyValueName, StringTable.getString(132086), RegistryUtils.GetRegistryValue(Microsoft.Win32.Registry.ClassesRoot, StringTable.getString(132100) + subKeyValueName, StringTable.getString(132138))));

                                        ASEPObjects.Add(newASEPObject);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Logged with this scanner's messages, and partial results are returned.
                Manager.logError(StringTable.getString(132152), StringTable.getString(132190), StringTable.getString(132204), StringTable.getString(132246), e);
            }

            return autoRunList;
        }
        #endregion

        #region PROTOCOLS Handlers
        /// <summary>
        /// Paths-only form of the scan below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getPROTOCOLSHandlers()
        {
            List<ASEPObject> ASEPObjects = null;

            return getPROTOCOLSHandlers("", ref ASEPObjects);
        }

        /// <summary>
        /// Same shape as the filter scan, over a different ClassesRoot key: subkeys are enumerated,
        /// a value longer than ten characters is resolved as a CLSID, and CLSID is read separately
        /// for the object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getPROTOCOLSHandlers(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<string> autoRunList = new List<string>();

            try
            {
                string[] subKeyValueNames = RegistryUtils.EnumRegistryKeyNames(Microsoft.Win32.Registry.ClassesRoot, StringTable.getString(132264));

                foreach (string subKeyValueName in subKeyValueNames)
                {
                    if (subKeyValueName != null)
                    {
                        // The path is a StringTable prefix followed by the subkey name, with the
                        // value name also taken from StringTable.
                        string subKeyValue = RegistryUtils.GetRegistryValue(Microsoft.Win32.Registry.ClassesRoot, StringTable.getString(132302) + subKeyValueName, StringTable.getString(132342));

                        if (subKeyValue.Length > 10)
                        {
                            string filePath = FileSystemUtils.getFilePathFromCLSID(subKeyValue);

                            if (File.Exists(filePath))
                            {
                                if ((matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filePath) == matchFileHash) || matchFileHash.Length == 0)
                                {
                                    autoRunList.Add(filePath.ToLower());

                                    if (ASEPObjects != null)
                                    {
                                        ASEPObject newASEPObject = new ASEPObject();

                                        newASEPObject.ASEP = StringTable.getString(132356);
                                        newASEPObject.FilePath = filePath.ToLower();
                                        newASEPObject.DisplayName = subKeyValueName;
                                        // CLSID comes from its own read, and CLSIDName is looked
                                        // up from that result.
                                        newASEPObject.CLSID = RegistryUtils.GetRegistryValue(Microsoft.Win32.Registry.ClassesRoot, StringTable.getString(132394) + subKeyValueName, StringTable.getString(132434));
                                        newASEPObject.CLSIDName = getNamefromCLSID(newASEPObject.CLSID);
                                        newASEPObject.Data1 = "";
                                        newASEPObject.Data2 = "";
                                        newASEPObject.Data3 = "";

                                        if (Quarantine.isQuarantinedASEP(StringTable.getString(132448), newASEPObject.FilePath, out newASEPObject.QuarantineGUID))
                                        {
                                            newASEPObject.State = ASEPObject.States.Quarantined;
                                        }

                                        // Records the named value and its freshly read data as the
                                        // resource for this entry.
                                        newASEPObject.addResourceObjectRegistryValue(new ResourceObjectRegistryValue(Microsoft.Win32.Registry.ClassesRoot, StringTable.getString(132486) + subKeyValueName, StringTable.getString(132526), RegistryUtils.GetRegistryValue(Microsoft.Win32.Registry.ClassesRoot, StringTable.getString(132540) + subKeyValueName, StringTable.getString(132580))));

                                        ASEPObjects.Add(newASEPObject);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any exception ends the enumeration, and the paths already found are returned.
                Manager.logError(StringTable.getString(132594), StringTable.getString(132632), StringTable.getString(132646), StringTable.getString(132690), e);
            }

            return autoRunList;
        }
        #endregion

        #region PROTOCOLS NameSpace Handlers
        /// <summary>
        /// Paths-only form of the scan below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getPROTOCOLSNameSpaceHandlers()
        {
            List<ASEPObject> ASEPObjects = null;

            return getPROTOCOLSNameSpaceHandlers("", ref ASEPObjects);
        }

        /// <summary>
        /// Enumerates subkeys of one ClassesRoot key, then reads a named value under a path that
        /// adds a suffix after each subkey name. Data longer than ten characters is resolved as a
        /// CLSID, and that same data is stored as the object's CLSID.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getPROTOCOLSNameSpaceHandlers(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<string> autoRunList = new List<string>();

            try
            {
                string[] subKeyValueNames = RegistryUtils.EnumRegistryKeyNames(Microsoft.Win32.Registry.ClassesRoot, StringTable.getString(132708));

                foreach (string subKeyValueName in subKeyValueNames)
                {
                    if (subKeyValueName != null)
                    {
                        // The path is built as prefix, then subkey name, then suffix, all joined
                        // with StringTable pieces.
                        string subKeyValue = RegistryUtils.GetRegistryValue(Microsoft.Win32.Registry.ClassesRoot, StringTable.getString(132768) + subKeyValueName + StringTable.getString(132830), StringTable.getString(132838));

                        if (subKeyValue.Length > 10)
                        {
                            string filePath = FileSystemUtils.getFilePathFromCLSID(subKeyValue);

                            if (File.Exists(filePath))
                            {
                                if ((matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filePath) == matchFileHash) || matchFileHash.Length == 0)
                                {
                                    autoRunList.Add(filePath.ToLower());

                                    if (ASEPObjects != null)
                                    {
                                        ASEPObject newASEPObject = new ASEPObject();

                                        newASEPObject.ASEP = StringTable.getString(132852);
                                        newASEPObject.FilePath = filePath.ToLower();
                                        newASEPObject.DisplayName = subKeyValueName;
                                        // CLSID is the value read above that located the file.
                                        newASEPObject.CLSID = subKeyValue;
                                        newASEPObject.CLSIDName = getNamefromCLSID(newASEPObject.CLSID);
                                        newASEPObject.Data1 = "";
                                        newASEPObject.Data2 = "";
                                        newASEPObject.Data3 = "";

                                        if (Quarantine.isQuarantinedASEP(StringTable.getString(132984), newASEPObject.FilePath, out newASEPObject.QuarantineGUID))
                                        {
                                            newASEPObject.State = ASEPObject.States.Quarantined;
                                        }

                                        // The resource path is built from the same prefix, name
                                        // and suffix pattern, along with the value's current data.
                                        newASEPObject.addResourceObjectRegistryValue(new ResourceObjectRegistryValue(Microsoft.Win32.Registry.ClassesRoot, StringTable.getString(133040) + subKeyValueName + StringTable.getString(133102), StringTable.getString(133110), RegistryUtils.GetRegistryValue(Microsoft.Win32.Registry.ClassesRoot, StringTable.getString(133124) + subKeyValueName + StringTable.getString(133186), StringTable.getString(133194))));

                                        ASEPObjects.Add(newASEPObject);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // A failure stops the scan, and partial results are returned.
                Manager.logError(StringTable.getString(133208), StringTable.getString(133246), StringTable.getString(133260), StringTable.getString(133322), e);
            }

            return autoRunList;
        }
        #endregion

        #region Shared Task Scheduler
        /// <summary>
        /// Paths-only form: an empty hash and a null object list are forwarded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getSharedTaskScheduler()
        {
            List<ASEPObject> ASEPObjects = null;

            return getSharedTaskScheduler("", ref ASEPObjects);
        }

        /// <summary>
        /// Forwards to the three-argument overload with a null registry-value list and returns its
        /// result unchanged. Any objects it adds go into the caller's ASEPObjects.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getSharedTaskScheduler(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<ResourceObjectRegistryValue> ASEPResourceObjectRegistryValues = null;

            return getSharedTaskScheduler(matchFileHash, ref ASEPObjects, ref ASEPResourceObjectRegistryValues);
        }
        #endregion
    }
}
