/*
 * Scans registry locations for browser menu extensions, screen savers, desktop wallpapers,
 * protocol open commands, directory copy hook handlers and approved shell extensions, and turns
 * each entry into a file path on disk. Every working scanner follows one pattern: read registry
 * data, convert it with a FileSystemUtils helper, keep it only if the file exists and, when a hash
 * is given, its MD5 equals that hash, then add the lowercased path to the returned list. When the
 * caller passes a non-null ASEPObjects list, each hit also becomes an ASEPObject carrying its
 * category, quarantine state and the registry key or value it came from. The parameterless
 * overloads of the scanners pass an empty hash and a null list, so they return paths only, while
 * the remaining categories return a new empty list without reading anything. A failure inside a
 * scan is caught and logged through Manager.logError, and whatever paths were gathered before it
 * are still returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using System.Runtime.CompilerServices;

namespace calbeBex
{
    internal sealed partial class ASEPs
    {
        /* Browser Menu Extensions */
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getIEMenuExts(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
                // Every path is lowercased before it is added, and duplicates are not filtered, so
                // a file referenced under both MenuExt and Extensions comes back twice.
                List<string> ASEPFilePaths = new List<string>();
                // One try covers both roots, so an exception on any subkey stops the scan of all
                // remaining subkeys and roots; paths added before it are still returned after
                // logging.
                try{
                        // get browser menu extensions from registry: HKEY_CURRENT_USER
                        List<KeyValuePair<RegistryKey, string>> BrowserExts = new List<KeyValuePair<RegistryKey, string>>();
                        // Both locations are read from HKEY_CURRENT_USER only, so entries under
                        // HKEY_LOCAL_MACHINE or other users' hives are not reported here.
                        BrowserExts.Add(new KeyValuePair<RegistryKey, string>(Registry.CurrentUser, "Software\\Microsoft\\Internet Explorer\\MenuExt"));
                        BrowserExts.Add(new KeyValuePair<RegistryKey, string>(Registry.CurrentUser, "Software\\Microsoft\\Internet Explorer\\Extensions"));
                        // The hive and subkey path are kept apart because the hive is stored
                        // unchanged on the resource object, while the path is extended with each
                        // child key name.
                        foreach(KeyValuePair<RegistryKey, string> BrowserExt in BrowserExts)
                        {
                                RegistryKey BrowserExtRootKey = BrowserExt.Key;
                                string BrowserExtRootKeyPath = BrowserExt.Value;
                                // Each child key under the root is visited; the child's default
                                // value, not its name, supplies the text that becomes a file path.
                                string[] BrowserExtKeyNames = Utilities.RegistryUtils.EnumRegistryKeyNames(BrowserExtRootKey, BrowserExtRootKeyPath);
                                foreach(string BrowserExtKeyName in BrowserExtKeyNames)
                                {
                                        // Null names from the enumeration are skipped rather than
                                        // concatenated into a path.
                                        if(BrowserExtKeyName != null)
                                        {
                                                // The same concatenation is repeated when the
                                                // resource key is recorded below, so the two must
                                                // stay in step.
                                                string BrowserExtKeyPath = BrowserExtRootKeyPath + "\\" + BrowserExtKeyName;
                                                // The empty value name reads the key's default
                                                // value; only a non-empty result is resolved
                                                // further.
                                                string BrowserExtClassId = Utilities.RegistryUtils.GetRegistryValue(BrowserExtRootKey, BrowserExtKeyPath, "");
                                                if(BrowserExtClassId.Length > 0)
                                                {
                                                        // The raw default value goes through
                                                        // resolveFilePath, so the existence test sees the
                                                        // resolved form, while Data1 below keeps the
                                                        // unresolved text.
                                                        string BrowserExtFilePath = Utilities.FileSystemUtils.resolveFilePath(BrowserExtClassId);
                                                        // File.Exists returns false rather than throwing for
                                                        // null, empty or malformed paths, so entries that do
                                                        // not resolve to a real file are dropped quietly.
                                                        if(File.Exists(BrowserExtFilePath) == true)
                                                        {
                                                                // Hash filter shared by every scanner: with
                                                                // matchFileHash empty, the second clause is true and
                                                                // && short-circuits, so fileMD5 is never computed;
                                                                // with a hash given, the file is hashed and compared
                                                                // by exact string equality, so the caller's hash
                                                                // must match the case and format fileMD5 returns.
                                                                if(((matchFileHash.Length > 0) && (Utilities.FileSystemUtils.fileMD5(BrowserExtFilePath) == matchFileHash)) || (matchFileHash.Length == 0))
                                                                {
                                                                                // The path list is filled whether or not ASEPObjects
                                                                                // is null; the object list only adds detail on top
                                                                                // of it.
                                                                                ASEPFilePaths.Add(BrowserExtFilePath.ToLower());
                                                                                // A null list means path-only mode: no objects are
                                                                                // built and no quarantine lookup is made.
                                                                                if(ASEPObjects != null)
                                                                                {
                                                                                        // The category literal set on ASEP is also passed to
                                                                                        // the quarantine lookup below, so the two must be
                                                                                        // changed together.
                                                                                        ASEPObject ASEPObject = new ASEPObject();
                                                                                        ASEPObject.ASEP = "Browser Extensions";
                                                                                        ASEPObject.FilePath = BrowserExtFilePath.ToLower();
                                                                                        // The child key name becomes the display name and
                                                                                        // Data1 keeps the raw default value; both CLSID
                                                                                        // fields stay empty because this source supplies no
                                                                                        // class identifier.
                                                                                        ASEPObject.DisplayName = BrowserExtKeyName;
                                                                                        ASEPObject.CLSID = "";
                                                                                        ASEPObject.CLSIDName = "";
                                                                                        ASEPObject.Data1 = BrowserExtClassId;
                                                                                        ASEPObject.Data2 = "";
                                                                                        ASEPObject.Data3 = "";
                                        
                                        
                                                                                        // check if the file is quarantined
                                                                                        if(Quarantine.isQuarantinedASEP("Browser Extensions", ASEPObject.FilePath, out ASEPObject.QuarantineGUID) == true)
                                                                                        {
                                                                                                // The out argument must be assigned by the callee,
                                                                                                // so QuarantineGUID is written whatever the result;
                                                                                                // State changes only on a true result and otherwise
                                                                                                // keeps the value the object was created with.
                                                                                                ASEPObject.State = ASEPObject.States.Quarantined;
                                                                                        }
                                        
                                                                                        // The whole child key is recorded as the resource
                                                                                        // that ties this entry to its registry location,
                                                                                        // whereas most other scanners record a single value.
                                                                                        ASEPObject.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(BrowserExtRootKey, (BrowserExtRootKeyPath + "\\" + BrowserExtKeyName)));
                                                                                        // Objects are appended to the caller's list in
                                                                                        // discovery order; the list is never cleared, so
                                                                                        // repeated calls with the same list accumulate
                                                                                        // entries.
                                                                                        ASEPObjects.Add(ASEPObject);
                                                                                }
                                                                }
                                                        }
                                                }
                                        }
                                }
                        }
                }catch(Exception e){
                        // The exception is swallowed after logging, so a caller cannot tell a
                        // failed scan from one that found nothing except through the log.
                        Manager.logError("calbeBex", "ASEPs", "getIEMenuExts", "Fault", e);
                }
                return ASEPFilePaths;
        }
        /// <summary>
        /// Returns a new empty list without reading anything, and it has no overload that fills
        /// ASEPObjects.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getIEURLs()
        {
                List<string> ASEPFilePaths = new List<string>();
                return ASEPFilePaths;
        }
        /// <summary>
        /// Path-only overload: an empty hash lets every existing file match and a null list skips
        /// object creation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getScrnsaves()
        {
                // A local variable is needed because a ref argument cannot be a literal null.
                List<ASEPObject> ASEPObjects = null;
                return getScrnsaves("", ref ASEPObjects);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getScrnsaves(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
                // At most one path can be returned, since only the single SCRNSAVE.EXE value is
                // read.
                List<string> ASEPFilePaths = new List<string>();
                try{
                        /* get screen saver from registry */
                        string scrnsavePath = Utilities.RegistryUtils.GetRegistryValue(Registry.CurrentUser, "Control Panel\\Desktop", "SCRNSAVE.EXE");
                        // The value is replaced with its resolved form; if it is absent or does
                        // not resolve to an existing file, nothing is added.
                        scrnsavePath = Utilities.FileSystemUtils.resolveFilePath(scrnsavePath);
                        if(File.Exists(scrnsavePath) == true)
                        {
                                // Same hash rule as the other scanners: an empty hash accepts the
                                // file without hashing it.
                                if(((matchFileHash.Length > 0) && (Utilities.FileSystemUtils.fileMD5(scrnsavePath) == matchFileHash)) || (matchFileHash.Length == 0))
                                {
                                        ASEPFilePaths.Add(scrnsavePath.ToLower());
                                        if(ASEPObjects != null)
                                        {
                                                ASEPObject ASEPObject = new ASEPObject();
                                                ASEPObject.ASEP = "Screen Savers";
                                                ASEPObject.FilePath = scrnsavePath.ToLower();
                                                // The display name is the file name of the resolved
                                                // path, not a registry key name.
                                                ASEPObject.DisplayName = Utilities.FileSystemUtils.getFileNameFromPath(scrnsavePath);
                                                ASEPObject.CLSID = "";
                                                ASEPObject.CLSIDName = "";
                                                ASEPObject.Data1 = "";
                                                ASEPObject.Data2 = "";
                                                ASEPObject.Data3 = "";
                                
                                
                                                // check if the file is quarantined
                                                if(Quarantine.isQuarantinedASEP("Screen Savers", ASEPObject.FilePath, out ASEPObject.QuarantineGUID) == true)
                                                {
                                                        ASEPObject.State = ASEPObject.States.Quarantined;
                                                }
                                
                                                // The value is read again to store its current data
                                                // with hive, key path and value name, so the
                                                // resource identifies just SCRNSAVE.EXE rather than
                                                // the whole Desktop key.
                                                ASEPObject.addResourceObjectRegistryValue(new ResourceObjectRegistryValue(Registry.CurrentUser, "Control Panel\\Desktop", "SCRNSAVE.EXE", Utilities.RegistryUtils.GetRegistryValue(Registry.CurrentUser, "Control Panel\\Desktop", "SCRNSAVE.EXE")));
                                                ASEPObjects.Add(ASEPObject);
                                        }
                                }
                        }
                }catch(Exception e){
                        // If the failure came after the path was added, for example in the
                        // quarantine lookup, the returned list still holds the screen saver path.
                        Manager.logError("calbeBex", "ASEPs", "getScrnsaves", "Fault", e);
                }
                return ASEPFilePaths;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getWallpapers()
        {
                List<ASEPObject> ASEPObjects = null;
                return getWallpapers("", ref ASEPObjects);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getWallpapers(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
                // Three sources are checked in a fixed order and each can add its own entry, so up
                // to three paths come back, possibly the same file more than once.
                List<string> ASEPFilePaths = new List<string>();
                // One try covers all three sources, so an exception in the first means the second
                // and third are never read.
                try{
                        /* get wallpapers from registry */
                        string wallpaperPath;
                        // First source: the Wallpaper value under Control Panel\Desktop in
                        // HKEY_CURRENT_USER.
                        wallpaperPath = Utilities.RegistryUtils.GetRegistryValue(Registry.CurrentUser, "Control Panel\\Desktop", "Wallpaper");
                        wallpaperPath = Utilities.FileSystemUtils.resolveFilePath(wallpaperPath);
                        if(File.Exists(wallpaperPath) == true)
                        {
                                // Each source applies the hash filter on its own, so with a hash
                                // given only the sources whose file matches are returned.
                                if(((matchFileHash.Length > 0) && (Utilities.FileSystemUtils.fileMD5(wallpaperPath) == matchFileHash)) || (matchFileHash.Length == 0))
                                {
                                        ASEPFilePaths.Add(wallpaperPath.ToLower());
                                        if(ASEPObjects != null)
                                        {
                                                ASEPObject ASEPObject = new ASEPObject();
                                                ASEPObject.ASEP = "Wallpapers";
                                                ASEPObject.FilePath = wallpaperPath.ToLower();
                                                ASEPObject.DisplayName = Utilities.FileSystemUtils.getFileNameFromPath(wallpaperPath);
                                                ASEPObject.CLSID = "";
                                                ASEPObject.CLSIDName = "";
                                                // Data1 to Data3 are fixed literals, not registry
                                                // data; Data3 separates this Control Panel source
                                                // from the two Internet Explorer desktop sources,
                                                // which share identical literals.
                                                ASEPObject.Data1 = "REG_SZ";
                                                ASEPObject.Data2 = "False";
                                                ASEPObject.Data3 = "PictureFilePath";
                                
                                
                                                // check if the file is quarantined
                                                if(Quarantine.isQuarantinedASEP("Wallpapers", ASEPObject.FilePath, out ASEPObject.QuarantineGUID) == true)
                                                {
                                                        ASEPObject.State = ASEPObject.States.Quarantined;
                                                }
                                
                                                // The registry value is read again to record its
                                                // current data; the resource points at this one
                                                // value.
                                                ASEPObject.addResourceObjectRegistryValue(new ResourceObjectRegistryValue(Registry.CurrentUser, "Control Panel\\Desktop", "Wallpaper", Utilities.RegistryUtils.GetRegistryValue(Registry.CurrentUser, "Control Panel\\Desktop", "Wallpaper")));
                                                ASEPObjects.Add(ASEPObject);
                                        }
                                }
                        }
                        /* get wallpapers from registry */
                        wallpaperPath = Utilities.RegistryUtils.GetRegistryValue(Registry.CurrentUser, "Software\\Microsoft\\Internet Explorer\\Desktop\\General", "Wallpaper");
                        // Second source: the Wallpaper value under the Internet Explorer desktop
                        // General key; the same variable is reused, overwriting the first path.
                        wallpaperPath = Utilities.FileSystemUtils.resolveFilePath(wallpaperPath);
                        if(File.Exists(wallpaperPath) == true)
                        {
                                if(((matchFileHash.Length > 0) && (Utilities.FileSystemUtils.fileMD5(wallpaperPath) == matchFileHash)) || (matchFileHash.Length == 0))
                                {
                                        ASEPFilePaths.Add(wallpaperPath.ToLower());
                                        if(ASEPObjects != null)
                                        {
                                                ASEPObject ASEPObject = new ASEPObject();
                                                ASEPObject.ASEP = "Wallpapers";
                                                ASEPObject.FilePath = wallpaperPath.ToLower();
                                                ASEPObject.DisplayName = Utilities.FileSystemUtils.getFileNameFromPath(wallpaperPath);
                                                ASEPObject.CLSID = "";
                                                ASEPObject.CLSIDName = "";
                                                // These literals are identical to those of the third
                                                // source, so entries from the second and third
                                                // sources differ only in the registry resource
                                                // attached below.
                                                ASEPObject.Data1 = "??_SZ";
                                                ASEPObject.Data2 = "False";
                                                ASEPObject.Data3 = "Desktop Component Method";
                                
                                                // check if the file is quarantined
                                                if(Quarantine.isQuarantinedASEP("Wallpapers", ASEPObject.FilePath, out ASEPObject.QuarantineGUID) == true)
                                                {
                                                        ASEPObject.State = ASEPObject.States.Quarantined;
                                                }
                                
                                                // Records the General key's Wallpaper value with its
                                                // current data as this entry's resource.
                                                ASEPObject.addResourceObjectRegistryValue(new ResourceObjectRegistryValue(Registry.CurrentUser, "Software\\Microsoft\\Internet Explorer\\Desktop\\General", "Wallpaper", Utilities.RegistryUtils.GetRegistryValue(Registry.CurrentUser, "Software\\Microsoft\\Internet Explorer\\Desktop\\General", "Wallpaper")));
                                                ASEPObjects.Add(ASEPObject);
                                        }
                                }
                        }
                        /* get wallpapers from registry */
                        wallpaperPath = Utilities.RegistryUtils.GetRegistryValue(Registry.CurrentUser, "Software\\Microsoft\\Internet Explorer\\Desktop\\Components\\##########", "Source");
                        // Third source: the Source value under one fixed Components subkey path,
                        // used verbatim; no other component subkeys are enumerated.
                        wallpaperPath = Utilities.FileSystemUtils.resolveFilePath(wallpaperPath);
                        if(File.Exists(wallpaperPath) == true)
                        {
                                if(((matchFileHash.Length > 0) && (Utilities.FileSystemUtils.fileMD5(wallpaperPath) == matchFileHash)) || (matchFileHash.Length == 0))
                                {
                                        ASEPFilePaths.Add(wallpaperPath.ToLower());
                                        if(ASEPObjects != null)
                                        {
                                                ASEPObject ASEPObject = new ASEPObject();
                                                ASEPObject.ASEP = "Wallpapers";
                                                ASEPObject.FilePath = wallpaperPath.ToLower();
                                                ASEPObject.DisplayName = Utilities.FileSystemUtils.getFileNameFromPath(wallpaperPath);
                                                ASEPObject.CLSID = "";
                                                ASEPObject.CLSIDName = "";
                                                ASEPObject.Data1 = "??_SZ";
                                                ASEPObject.Data2 = "False";
                                                ASEPObject.Data3 = "Desktop Component Method";
                                
                                                // check if the file is quarantined
                                                if(Quarantine.isQuarantinedASEP("Wallpapers", ASEPObject.FilePath, out ASEPObject.QuarantineGUID) == true)
                                                {
                                                        ASEPObject.State = ASEPObject.States.Quarantined;
                                                }
                                
                                                // The fixed Components path appears in the read
                                                // above and twice here; every occurrence must stay
                                                // identical for the resource to point at the key
                                                // that was read.
                                                ASEPObject.addResourceObjectRegistryValue(new ResourceObjectRegistryValue(Registry.CurrentUser, "Software\\Microsoft\\Internet Explorer\\Desktop\\Components\\##########", "Source", Utilities.RegistryUtils.GetRegistryValue(Registry.CurrentUser, "Software\\Microsoft\\Internet Explorer\\Desktop\\Components\\##########", "Source")));
                                                ASEPObjects.Add(ASEPObject);
                                        }
                                }
                        }
                }catch(Exception e){
                        // Logged with this method's name; paths from sources already handled are
                        // still returned.
                        Manager.logError("calbeBex", "ASEPs", "getWallpapers", "Fault", e);
                }
                return ASEPFilePaths;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getDataHandlers()
        {
                List<ASEPObject> ASEPObjects = null;
                return getDataHandlers("", ref ASEPObjects);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getDataHandlers(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
                // At most one entry per protocol, three in all.
                List<string> ASEPFilePaths = new List<string>();
                try{
                        // get data handlers from registry
                        List<KeyValuePair<RegistryKey, string>> DataHandlers = new List<KeyValuePair<RegistryKey, string>>();
                        // Each protocol's shell\open\command default value is read from
                        // HKEY_CLASSES_ROOT, which merges machine-wide and per-user class
                        // registrations.
                        DataHandlers.Add(new KeyValuePair<RegistryKey, string>(Registry.ClassesRoot, "http\\shell\\open\\command"));
                        DataHandlers.Add(new KeyValuePair<RegistryKey, string>(Registry.ClassesRoot, "https\\shell\\open\\command"));
                        DataHandlers.Add(new KeyValuePair<RegistryKey, string>(Registry.ClassesRoot, "ftp\\shell\\open\\command"));
                        foreach(KeyValuePair<RegistryKey, string> DataHandler in DataHandlers)
                        {
                                RegistryKey DataHandlerRootKey = DataHandler.Key;
                                string DataHandlerKeyPath = DataHandler.Value;
                                string DataHandlerValue = Utilities.RegistryUtils.GetRegistryValue(DataHandlerRootKey, DataHandlerKeyPath, "");
                                // The command value is handed to getFilePathFromCLSID, not
                                // resolveFilePath; whatever that helper returns must name an
                                // existing file for the entry to count.
                                string DataHandlerFilePath = Utilities.FileSystemUtils.getFilePathFromCLSID(DataHandlerValue);
                                if(File.Exists(DataHandlerFilePath) == true)
                                {
                                        if(((matchFileHash.Length > 0) && (Utilities.FileSystemUtils.fileMD5(DataHandlerFilePath) == matchFileHash)) || (matchFileHash.Length == 0))
                                        {
                                                ASEPFilePaths.Add(DataHandlerFilePath.ToLower());
                                                if(ASEPObjects != null)
                                                {
                                                        ASEPObject ASEPObject = new ASEPObject();
                                                        ASEPObject.ASEP = "Data Handlers";
                                                        ASEPObject.FilePath = DataHandlerFilePath.ToLower();
                                                        // Removing the fixed suffix leaves the protocol
                                                        // name: "http\\shell\\open\\command" becomes "http",
                                                        // and likewise "https" and "ftp".
                                                        ASEPObject.DisplayName = DataHandlerKeyPath.Replace("\\shell\\open\\command","");
                                                        // CLSID and the CLSIDName lookup both get the raw
                                                        // command value, and Data1 reads that same value
                                                        // from the registry again.
                                                        ASEPObject.CLSID = DataHandlerValue;
                                                        ASEPObject.CLSIDName = getNamefromCLSID(DataHandlerValue);
                                                        ASEPObject.Data1 = Utilities.RegistryUtils.GetRegistryValue(DataHandlerRootKey, DataHandlerKeyPath, "");
                                                        ASEPObject.Data2 = "";
                                                        ASEPObject.Data3 = "";
                                        
                                        
                                                        // check if the file is quarantined
                                                        if(Quarantine.isQuarantinedASEP("Data Handlers", ASEPObject.FilePath, out ASEPObject.QuarantineGUID) == true)
                                                        {
                                                                ASEPObject.State = ASEPObject.States.Quarantined;
                                                        }
                                        
                                                        // The resource is the command key's default value,
                                                        // recorded with the data it holds now.
                                                        ASEPObject.addResourceObjectRegistryValue(new ResourceObjectRegistryValue(DataHandlerRootKey, DataHandlerKeyPath, "", Utilities.RegistryUtils.GetRegistryValue(DataHandlerRootKey, DataHandlerKeyPath, "")));
                                                        ASEPObjects.Add(ASEPObject);
                                                }
                                        }
                                }
                        }
                }catch(Exception e){
                        // Logged, and protocols not yet reached are skipped.
                        Manager.logError("calbeBex", "ASEPs", "getDataHandlers", "Fault", e);
                }
                return ASEPFilePaths;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getCopyHookHandlers()
        {
                List<ASEPObject> ASEPObjects = null;
                return getCopyHookHandlers("", ref ASEPObjects);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getCopyHookHandlers(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
                // Paths come from class identifiers found under the directory copy hook key, each
                // turned into a file through getFilePathFromCLSID.
                List<string> ASEPFilePaths = new List<string>();
                try{
                        string[] KeyNames;
                        // Declared outside the loop, but both branches below assign classid before
                        // it is used, so a key never inherits the previous key's identifier.
                        string classid = String.Empty;
                        string filename = String.Empty;
                        string filepath = String.Empty;
                        // look in HKEY_CLASSES_ROOT\Directory\shellex\CopyHookHandlers for registry keys
                        KeyNames = Utilities.RegistryUtils.EnumRegistryKeyNames(Registry.ClassesRoot, "Directory\\shellex\\CopyHookHandlers");
                        foreach(string KeyName in KeyNames){
                                if(KeyName != null) {
                                        // Two naming styles: a key whose name is wrapped in braces
                                        // is itself the class identifier; otherwise the key's
                                        // default value supplies it. Example: a key named "{...}"
                                        // gives classid equal to that name, and a key named
                                        // "MyHook" gives classid equal to its default value.
                                        if((KeyName.StartsWith("{")) && (KeyName.EndsWith("}")))
                                        {
                                                classid = KeyName;
                                                filename = Utilities.RegistryUtils.GetRegistryValue(Registry.ClassesRoot, "Directory\\shellex\\CopyHookHandlers\\" + classid, "");
                                        }else{
                                                classid = Utilities.RegistryUtils.GetRegistryValue(Registry.ClassesRoot, "Directory\\shellex\\CopyHookHandlers\\" + KeyName, "");
                                        }
                                        // A length over 10 drops empty or short identifiers before
                                        // any lookup; a standard braced GUID string is 38
                                        // characters and passes.
                                        if(classid.Length > 10)
                                        {
                                                // The identifier is resolved to a file path through
                                                // the same helper used for data handlers and
                                                // approved extensions.
                                                filepath = Utilities.FileSystemUtils.getFilePathFromCLSID(classid);
                                                if(File.Exists(filepath) == true)
                                                {
                                                        if(((matchFileHash.Length > 0) && (Utilities.FileSystemUtils.fileMD5(filepath) == matchFileHash)) || (matchFileHash.Length == 0))
                                                        {
                                                                        ASEPFilePaths.Add(filepath.ToLower());
                                                                        if(ASEPObjects != null)
                                                                        {
                                                                                ASEPObject ASEPObject = new ASEPObject();
                                                                                ASEPObject.ASEP = "Copy Hook Handlers";
                                                                                ASEPObject.FilePath = filepath.ToLower();
                                                                                // DisplayName keeps the key name as found, so
                                                                                // friendly-named keys show that name while
                                                                                // brace-named keys show the identifier.
                                                                                ASEPObject.DisplayName = KeyName;
                                                                                ASEPObject.CLSID = classid;
                                                                                ASEPObject.CLSIDName = getNamefromCLSID(classid);
                                                                                ASEPObject.Data1 = "";
                                                                                ASEPObject.Data2 = "";
                                                                                ASEPObject.Data3 = "";
                                                
                                                
                                                                                // check if the file is quarantined
                                                                                if(Quarantine.isQuarantinedASEP("Copy Hook Handlers", ASEPObject.FilePath, out ASEPObject.QuarantineGUID) == true)
                                                                                {
                                                                                        ASEPObject.State = ASEPObject.States.Quarantined;
                                                                                }
                                                
                                                                                // The resource is the subkey named by KeyName, not
                                                                                // by classid, since that is the key that exists
                                                                                // under CopyHookHandlers.
                                                                                ASEPObject.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(Registry.ClassesRoot, "Directory\\shellex\\CopyHookHandlers\\" + KeyName));
                                                                                ASEPObjects.Add(ASEPObject);
                                                                        }
                                                        }
                                                }
                                        }
                                }
                        }
                }catch(Exception e){
                        // Logged, and subkeys after the failing one are not examined.
                        Manager.logError("calbeBex", "ASEPs", "getCopyHookHandlers", "Fault", e);
                }
                return ASEPFilePaths;
        }
        /// <summary>
        /// Returns a new empty list without reading the registry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getShellIconHandlers()
        {
                List<string> ASEPFilePaths = new List<string>();
                return ASEPFilePaths;
        }
        /// <summary>
        /// Path-only overload of the approved shell extension scan.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getApprovedShellExtensions()
        {
                List<ASEPObject> ASEPObjects = null;
                return getApprovedShellExtensions("", ref ASEPObjects);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getApprovedShellExtensions(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
                // Both the main Approved key and its Wow6432Node counterpart are scanned, so an
                // extension listed in both can produce two entries.
                List<string> ASEPFilePaths = new List<string>();
                try{
                        // get approved shell extensions from registry
                        List<KeyValuePair<RegistryKey, string>> ShellExtensions = new List<KeyValuePair<RegistryKey, string>>();
                        ShellExtensions.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, "Software\\Microsoft\\Windows\\CurrentVersion\\Shell Extensions\\Approved"));
                        ShellExtensions.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, "Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Shell Extensions\\Approved"));
                        foreach(KeyValuePair<RegistryKey, string> ShellExtension in ShellExtensions)
                        {
                                RegistryKey ShellExtRootKey = ShellExtension.Key;
                                string ShellExtRootKeyPath = ShellExtension.Value;
                                // Here the identifiers are value names rather than subkeys: each
                                // value name under Approved is taken as a class identifier, and
                                // the value's data is kept only as Data1.
                                string[] ShellExtValueNames = Utilities.RegistryUtils.EnumRegistryValueNames(ShellExtRootKey, ShellExtRootKeyPath);
                                foreach(string ShellExtValueName in ShellExtValueNames)
                                {
                                        // Null value names are skipped before any lookup.
                                        if(ShellExtValueName != null)
                                        {
                                                // The value name itself is resolved through
                                                // getFilePathFromCLSID; the value's data plays no
                                                // part in finding the file.
                                                string ShellExtFilePath = Utilities.FileSystemUtils.getFilePathFromCLSID(ShellExtValueName);
                                                if(File.Exists(ShellExtFilePath) == true)
                                                {
                                                        if(((matchFileHash.Length > 0) && (Utilities.FileSystemUtils.fileMD5(ShellExtFilePath) == matchFileHash)) || (matchFileHash.Length == 0))
                                                        {
                                                                ASEPFilePaths.Add(ShellExtFilePath.ToLower());
                                                                if(ASEPObjects != null)
                                                                {
                                                                        ASEPObject ASEPObject = new ASEPObject();
                                                                        ASEPObject.ASEP = "Approved Shell Extensions";
                                                                        ASEPObject.FilePath = ShellExtFilePath.ToLower();
                                                                        // DisplayName and CLSID are both the value name, and
                                                                        // CLSIDName comes from getNamefromCLSID.
                                                                        ASEPObject.DisplayName = ShellExtValueName;
                                                                        ASEPObject.CLSID = ShellExtValueName;
                                                                        ASEPObject.CLSIDName = getNamefromCLSID(ShellExtValueName);
                                                                        ASEPObject.Data1 = Utilities.RegistryUtils.GetRegistryValue(ShellExtRootKey, ShellExtRootKeyPath, ShellExtValueName);
                                                                        ASEPObject.Data2 = "";
                                                                        ASEPObject.Data3 = "";
                                        
                                        
                                                                        // check if the file is quarantined
                                                                        if(Quarantine.isQuarantinedASEP("Approved Shell Extensions", ASEPObject.FilePath, out ASEPObject.QuarantineGUID) == true)
                                                                        {
                                                                                ASEPObject.State = ASEPObject.States.Quarantined;
                                                                        }
                                        
                                                                        // The resource is this one named value under the
                                                                        // Approved key, with its current data read again.
                                                                        ASEPObject.addResourceObjectRegistryValue(new ResourceObjectRegistryValue(ShellExtRootKey, ShellExtRootKeyPath, ShellExtValueName, Utilities.RegistryUtils.GetRegistryValue(ShellExtRootKey, ShellExtRootKeyPath, ShellExtValueName)));
                                                                        ASEPObjects.Add(ASEPObject);
                                                                }
                                                        }
                                                }
                                        }
                                }
                        }
                }catch(Exception e){
                        // Logged, and the remaining value names and roots are skipped.
                        Manager.logError("calbeBex", "ASEPs", "getApprovedShellExtensions", "Fault", e);
                }
                return ASEPFilePaths;
        }
        /// <summary>
        /// Returns a new empty list; this category reports no paths.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getNetscapeUserTrustedExternalApplications()
        {
                List<string> ASEPFilePaths = new List<string>();
                return ASEPFilePaths;
        }
        /// <summary>
        /// Returns a new empty list, so callers get no paths from this category.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getPoliciesScripts()
        {
                List<string> ASEPFilePaths = new List<string>();
                // no real 'files' here, look under logon scripts for 'files'
                return ASEPFilePaths;
        }
        /// <summary>
        /// Returns a new empty list without reading anything.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getActiveSetupInstalledComponents()
        {
                List<string> ASEPFilePaths = new List<string>();
                return ASEPFilePaths;
        }
        /// <summary>
        /// Returns a new empty list; no entries are collected for this category.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getBootExecuteLoaders()
        {
                List<string> ASEPFilePaths = new List<string>();
                return ASEPFilePaths;
        }
        /// <summary>
        /// Returns a new empty list without reading anything.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getCommandProcessorAutoruns()
        {
                List<string> ASEPFilePaths = new List<string>();
                return ASEPFilePaths;
        }
        /// <summary>
        /// Returns a new empty list; this category reports no paths.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getWinlogonGPExtensions()
        {
                List<string> ASEPFilePaths = new List<string>();
                return ASEPFilePaths;
        }
        /// <summary>
        /// Returns a new empty list without reading anything.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getWinstartBATs()
        {
                List<string> ASEPFilePaths = new List<string>();
                return ASEPFilePaths;
        }
        /// <summary>
        /// Returns a new empty list; no entries are collected for this category.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getWinlogonPoliciesUIHosts()
        {
                List<string> ASEPFilePaths = new List<string>();
                return ASEPFilePaths;
        }
        /// <summary>
        /// Returns a new empty list without reading anything.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getWinlogonPoliciesSystem()
        {
                List<string> ASEPFilePaths = new List<string>();
                return ASEPFilePaths;
        }
    }
}
