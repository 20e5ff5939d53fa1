using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using System.Security.Permissions;
using System.Management;
using System.ServiceProcess;

using calbeBex.Utilities;

namespace calbeBex
{
    sealed partial class ASEPs
    {
        /// <summary>
        ///     Gets a list of shortcut paths from the "Start Menu" folders
        /// </summary>
        /// <returns>List of shortcut paths</returns>
        public static List<string> getStartMenuShortcutPaths(bool rootOnly)
        {
            List<string> startMenuShortcutPaths = new List<string>();
            List<string> filePathsToRemove = new List<string>();

            // The first folder is read outside the inner try blocks, so a failure there jumps to
            // the outer catch and skips every later location. The later locations each have their
            // own try, so a failure in one does not stop the rest.
            try
            {
                // Read all shortcut files (*.lnk) in the folder associated with the current user's "Start menu" directory
                string currentUserSpecialFilder = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
                // rootOnly limits every search in this method to the top folder. Otherwise
                // subfolders are searched at every depth.
                foreach (string filePath in Directory.GetFiles(currentUserSpecialFilder, StringTable.getString(113964), (rootOnly ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories)))
                {
                    startMenuShortcutPaths.Add(filePath);
                }

                // Read all shortcut files (*.lnk) in the folder associated with the all users's "Start menu" directory
                try
                {
                    if (Directory.Exists(StringTable.getString(113974)))
                    {
                        foreach (string filePath in Directory.GetFiles(StringTable.getString(114064), StringTable.getString(114154), (rootOnly ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories)))
                        {
                            // If a shortcut exists in both the current user's and all users's "Start Menu" folders, default to the one found for the all users's "Start menu" directory
                            if (!filePathsToRemove.Contains(filePath))
                                startMenuShortcutPaths.Add(filePath);
                        }
                    }
                }
                catch { } // All users's "Start menu" special folder does not exist

                // Read all shortcut files (*.lnk) in the folder associated with the current user's programs Start menu directory
                try
                {
                    if (Directory.Exists(StringTable.getString(114164)))
                    {
                        foreach (string filePath in Directory.GetFiles(StringTable.getString(114260), StringTable.getString(114356), (rootOnly ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories)))
                        {
                            // If a shortcut already exists in the current user's "Start Menu" folder, move on
                            if (!filePathsToRemove.Contains(filePath))
                                startMenuShortcutPaths.Add(filePath);
                        }
                    }
                }
                catch { } // Current user's programs Start menu folder does not exist

                // Read all shortcut files (*.lnk) in the hard-coded location for a user's "Start menu" directory
                try
                {
                    // The path is built from the current user name placed between two fixed parts.
                    // A user name containing path characters changes which folder gets probed.
                    if (Directory.Exists(StringTable.getString(114366) + Environment.UserName + StringTable.getString(114422)))
                    {
                        foreach (string filePath in Directory.GetFiles(StringTable.getString(114448) + Environment.UserName + StringTable.getString(114504), StringTable.getString(114530), (rootOnly ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories)))
                        {
                            // If a shortcut exists in both the special folder and hard-coded locations for a user's "Start menu", default to the one found in the special folder
                            if (!startMenuShortcutPaths.Contains(filePath))
                                filePathsToRemove.Add(filePath);
                        }
                    }
                }
                catch { } // Hard-coded location for user's "Start menu" special folder does not exist

                // Read all shortcut files (*.lnk) in the hard-coded location for the all users's "Start menu" directory
                try
                {
                    if (Directory.Exists(StringTable.getString(114540)))
                    {
                        foreach (string filePath in Directory.GetFiles(StringTable.getString(114648), StringTable.getString(114756), (rootOnly ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories)))
                        {
                            // If a shortcut exists in both the special folder and hard-coded locations for the all users's "Start menu", default to the one found in the special folder
                            if (!startMenuShortcutPaths.Contains(filePath))
                                filePathsToRemove.Add(filePath);
                        }
                    }
                }
                catch { } // Hard-coded location for the all users's "Start menu" special folder does not exist

                // Read all shortcut files (*.lnk) in the hard-coded location for the current user's programs Start menu directory
                try
                {
                    if (Directory.Exists(StringTable.getString(114766) + Environment.UserName + StringTable.getString(114788)))
                    {
                        foreach (string filePath in Directory.GetFiles(StringTable.getString(114906) + Environment.UserName + StringTable.getString(114928), StringTable.getString(115046), (rootOnly ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories)))
                        {
                            // If a shortcut exists in both the special folder and hard-coded locations for the current user's programs "Start menu", default to the one found in the special folder
                            if (!startMenuShortcutPaths.Contains(filePath))
                                filePathsToRemove.Add(filePath);
                        }
                    }
                }
                catch { } // Hard-coded location for the current user's programs "Start menu" special folder does not exist

                // Read all shortcut files (*.lnk) in the hard-coded location for the all users's programs Start menu directory
                try
                {
                    if (Directory.Exists(StringTable.getString(115056) + Environment.UserName + StringTable.getString(115078)))
                    {
                        foreach (string filePath in Directory.GetFiles(StringTable.getString(115240) + Environment.UserName + StringTable.getString(115262), StringTable.getString(115424), (rootOnly ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories)))
                        {
                            // If a shortcut exists in both the special folder and hard-coded locations for the all users's programs "Start menu", default to the one found in the special folder
                            if (!startMenuShortcutPaths.Contains(filePath))
                                filePathsToRemove.Add(filePath);
                        }
                    }
                }
                catch { } // Hard-coded location for the all users's programs "Start menu" special folder does not exist

                // Remove all file paths determined to be unnecessary above
                foreach (string unnecessaryFile in startMenuShortcutPaths)
                {
                    // Paths ending in any of three fixed suffixes are compared in lower case, so
                    // the match does not depend on the casing of the file name.
                    if (unnecessaryFile.ToLower().EndsWith(StringTable.getString(115434)) || unnecessaryFile.ToLower().EndsWith(StringTable.getString(115446)) || unnecessaryFile.ToLower().EndsWith(StringTable.getString(115458)))
                        filePathsToRemove.Add(unnecessaryFile);
                }
            }
            catch (Exception ex) { Manager.logError(StringTable.getString(115470), StringTable.getString(115508), StringTable.getString(115522), StringTable.getString(115576), ex); }

            startMenuShortcutPaths.RemoveAll(filePathsToRemove.Contains);
            return startMenuShortcutPaths;
        }

        /// <summary>
        ///     Gets a list of all folder paths that exist within the "Start Menu" folders
        /// </summary>
        /// <returns>List of folder paths</returns>
        public static List<string> getStartMenuFolderPaths()
        {
            List<string> startMenuFolderPaths = new List<string>();

            // The first folder is read outside the inner try blocks, so a failure there jumps to
            // the outer catch and skips every later location. The later locations each have their
            // own try, so a failure in one does not stop the rest.
            try
            {
                // Read all folder paths in the folder associated with the current user's "Start menu" directory
                string currentUserSpecialFilder = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
                foreach (string folderPath in Directory.GetDirectories(currentUserSpecialFilder, "*", SearchOption.AllDirectories))
                {
                    startMenuFolderPaths.Add(folderPath);
                }

                // Read all folder paths in the folder associated with the all users's "Start menu" directory
                try
                {
                    if (Directory.Exists(StringTable.getString(115594)))
                    {
                        // Contains is an exact, case-sensitive string match, so duplicates are
                        // suppressed only when the paths are spelled identically.
                        foreach (string folderPath in Directory.GetDirectories(StringTable.getString(115684), StringTable.getString(115774), SearchOption.AllDirectories))
                        {
                            // If a folder exists in both the current user's and all users's "Start Menu" folders, default to the one found for the all users's "Start menu" directory
                            if (!startMenuFolderPaths.Contains(folderPath))
                                startMenuFolderPaths.Add(folderPath);
                        }
                    }
                }
                catch { } // All users's "Start menu" special folder does not exist

                // Read all folder paths in the folder associated with the current user's programs Start menu directory
                try
                {
                    if (Directory.Exists(StringTable.getString(115784)))
                    {
                        foreach (string folderPath in Directory.GetDirectories(StringTable.getString(115880), StringTable.getString(115976), SearchOption.AllDirectories))
                        {
                            // If a folder already exists in the current user's "Start Menu" folder, move on
                            if (!startMenuFolderPaths.Contains(folderPath))
                                startMenuFolderPaths.Add(folderPath);
                        }
                    }
                }
                catch { } // Current user's programs Start menu folder does not exist

                // Read all folder paths in the hard-coded location for a user's "Start menu" directory
                try
                {
                    if (Directory.Exists(StringTable.getString(115986) + Environment.UserName + StringTable.getString(116042)))
                    {
                        foreach (string folderPath in Directory.GetDirectories(StringTable.getString(116068) + Environment.UserName + StringTable.getString(116122), StringTable.getString(116148), SearchOption.AllDirectories))
                        {
                            // If a folder exists in both the special folder and hard-coded locations for a user's "Start menu", default to the one found in the special folder
                            if (!startMenuFolderPaths.Contains(folderPath))
                                startMenuFolderPaths.Add(folderPath);
                        }
                    }
                }
                catch { } // Hard-coded location for user's "Start menu" special folder does not exist
            }
            catch (Exception ex) { Manager.logError(StringTable.getString(116158), StringTable.getString(116196), StringTable.getString(116210), StringTable.getString(116260), ex); }

            return startMenuFolderPaths;
        }

        /// <summary>
        /// Returns false for an empty list, and also when any comparison throws, because the
        /// exception is swallowed. Matching stops at the first hit.
        /// </summary>
        public static bool containsFile(List<string> ASEPList, string FilePath)
        {
            bool bFound = false;
            try
            {
                foreach (string file in ASEPList)
                {
                    // The comparison is delegated to filePathsMatch, so how casing and separators
                    // are treated is decided there, not by string equality.
                    if (FileSystemUtils.filePathsMatch(file, FilePath, false))
                    {
                        bFound = true;
                        break;
                    }
                }
            }
            catch (Exception) {};
            return bFound;
        }

        #region Services
        public static List<string> getServices()
        {
            // Passes an empty hash so that nothing is filtered, and a null list so that only paths
            // are collected.
            List<ASEPObject> refNullObject = null;
            return getServices("", ref refNullObject);
        }
        public static List<string> getServices(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<string> fileNames = new List<string>();
            // The whole enumeration shares one try block, so a single failing service ends the
            // scan and everything after it is missed.
            try
            {
                // Get a reference to all services
                ServiceController[] services = ServiceController.GetServices(Environment.MachineName);
                foreach (ServiceController _serviceController in services)
                {
                    string filename = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(116278) + _serviceController.ServiceName, StringTable.getString(116350));

                    filename = FileSystemUtils.resolveFilePath(filename);
                    // Services whose resolved image path does not exist on disk are skipped
                    // entirely, so they appear in neither the returned list nor ASEPObjects.
                    if (File.Exists(filename))
                    {
                        // && binds tighter than ||, so this reads (hash given and file hash equals
                        // it) or no hash given. An empty matchFileHash disables the filter and no
                        // MD5 is computed.
                        if (matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filename) == matchFileHash || matchFileHash.Length == 0)
                        {
                            // Returned paths are lower-cased, so callers comparing against them
                            // must compare lower-case or case-insensitively.
                            fileNames.Add(filename.ToLower());
                            // A null ASEPObjects list means the caller wants paths only, and no
                            // objects are built.
                            if (ASEPObjects != null)
                            {
                                ASEPObject ASEPObject = new ASEPObject();
                                ASEPObject.ASEP = StringTable.getString(116372);
                                ASEPObject.FilePath = filename.ToLower();
                                ASEPObject.DisplayName = _serviceController.DisplayName;
                                ASEPObject.CLSID = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(116392) + _serviceController.ServiceName, StringTable.getString(116464));
                                ASEPObject.CLSIDName = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(116478) + _serviceController.ServiceName, StringTable.getString(116550));
                                ASEPObject.Data1 = _serviceController.ServiceName;
                                ASEPObject.Data2 = ServiceUtils.getServiceDescription(_serviceController.ServiceName);
                                ASEPObject.Data3 = _serviceController.ServiceType.ToString();
                                // State is changed only for a Stopped service. Any other status
                                // keeps the default state of a new ASEPObject.
                                if (_serviceController.Status == ServiceControllerStatus.Stopped)
                                    ASEPObject.State = ASEPObject.States.Disabled;
                                // The quarantine check runs after the Stopped check, so
                                // Quarantined overrides Disabled when both apply. QuarantineGUID
                                // is written through the out argument whether or not a match is
                                // found.
                                if (Quarantine.isQuarantinedASEP(StringTable.getString(116584), ASEPObject.FilePath, out ASEPObject.QuarantineGUID))
                                    ASEPObject.State = ASEPObject.States.Quarantined;
                                // The startup mode is not read here and is always recorded as
                                // Unknown. Only the live status is captured.
                                ASEPObject.addResourceObjectService(new ResourceObjectService(_serviceController.ServiceName, ServiceUtils.ServiceStartupModes.Unknown, _serviceController.Status));
                                ASEPObjects.Add(ASEPObject);
                            }
                        }
                    }
                    // Each controller is disposed at the end of its own pass. If an exception
                    // escapes mid-loop, the remaining controllers are left undisposed and the
                    // outer catch returns the paths collected so far.
                    _serviceController.Dispose();
                }
            }
            catch (Exception ex) { Manager.logError(StringTable.getString(116604), StringTable.getString(116642), StringTable.getString(116656), StringTable.getString(116682), ex); }

            return fileNames;
        }
        #endregion

        #region Drivers
        public static List<string> getDrivers()
        {
            // Passes an empty hash so that nothing is filtered, and a null list so that only paths
            // are collected.
            List<ASEPObject> refNullObject = null;
            return getDrivers("", ref refNullObject);
        }
        public static List<string> getDrivers(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<string> driverFilePaths = new List<string>();

            try
            {
                // GetDevices returns driver services, which GetServices does not list, so these
                // two scans do not overlap.
                ServiceController[] deviceServices = ServiceController.GetDevices(Environment.MachineName);
                foreach (ServiceController deviceService in deviceServices)
                {
                    // The registry value has a fixed substring stripped before use. Anything left
                    // empty skips straight to the fallback path below.
                    string instanceName = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(116700) + deviceService.ServiceName, StringTable.getString(116772)).Replace(StringTable.getString(116794), "");
                    if (instanceName.Length > 0)
                    {
                        instanceName = FileSystemUtils.resolveFilePath(instanceName);
                    }
                    // Falls back to a path built from the System folder and the service name when
                    // the registry value is empty or does not point at an existing file. That
                    // built path is resolved again before it is checked.
                    if (instanceName.Length == 0 || !File.Exists(instanceName))
                    {
                        instanceName = Environment.GetFolderPath(Environment.SpecialFolder.System) + StringTable.getString(116806) + deviceService.ServiceName + StringTable.getString(116828);
                        instanceName = FileSystemUtils.resolveFilePath(instanceName);
                    }

                    // The length check guards against resolveFilePath returning an empty string
                    // for the fallback path.
                    if (instanceName.Length > 0 && File.Exists(instanceName))
                    {
                        // && binds tighter than ||, so an empty matchFileHash accepts every driver
                        // without computing a hash.
                        if (matchFileHash.Length > 0 && FileSystemUtils.fileMD5(instanceName) == matchFileHash || matchFileHash.Length == 0)
                        {
                            driverFilePaths.Add(instanceName.ToLower());
                            if (ASEPObjects != null)
                            {
                                ASEPObject ASEPObject = new ASEPObject();
                                ASEPObject.ASEP = StringTable.getString(116840);
                                ASEPObject.FilePath = instanceName.ToLower();
                                ASEPObject.DisplayName = deviceService.DisplayName;
                                ASEPObject.CLSID = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(116858) + deviceService.ServiceName, StringTable.getString(116930));
                                ASEPObject.CLSIDName = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(116944) + deviceService.ServiceName, StringTable.getString(117016));
                                ASEPObject.Data1 = deviceService.ServiceName;
                                ASEPObject.Data2 = ServiceUtils.getServiceDescription(deviceService.ServiceName);
                                ASEPObject.Data3 = deviceService.ServiceType.ToString();
                                // State is changed only for a Stopped service. Any other status
                                // keeps the default state of a new ASEPObject.
                                if (deviceService.Status == ServiceControllerStatus.Stopped)
                                    ASEPObject.State = ASEPObject.States.Disabled;
                                // The quarantine check runs after the Stopped check, so
                                // Quarantined overrides Disabled when both apply. QuarantineGUID
                                // is written through the out argument whether or not a match is
                                // found.
                                if (Quarantine.isQuarantinedASEP(StringTable.getString(117050), ASEPObject.FilePath, out ASEPObject.QuarantineGUID))
                                    ASEPObject.State = ASEPObject.States.Quarantined;
                                // The startup mode is not read here and is always recorded as
                                // Unknown. Only the live status is captured.
                                ASEPObject.addResourceObjectService(new ResourceObjectService(deviceService.ServiceName, ServiceUtils.ServiceStartupModes.Unknown, deviceService.Status));
                                ASEPObjects.Add(ASEPObject);
                            }
                        }
                    }
                    // Each controller is disposed at the end of its own pass. If an exception
                    // escapes mid-loop, the remaining controllers are left undisposed and the
                    // outer catch returns the paths collected so far.
                    deviceService.Dispose();
                }
            }
            catch (Exception ex) { Manager.logError(StringTable.getString(117068), StringTable.getString(117106), StringTable.getString(117120), StringTable.getString(117144), ex); }

            return driverFilePaths;
        }
        #endregion

        #region Startup Files
        // Current User
        public static List<string> getStartupFilesUser()
        {
            // Passes an empty hash so that nothing is filtered, and a null list so that only paths
            // are collected.
            List<ASEPObject> refNullObject = null;
            return getStartupFilesUser("", ref refNullObject);
        }
        public static List<string> getStartupFilesUser(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            // A null list here means shortcuts are not reported as invalid resource paths.
            List<ResourceObjectFilePath> refNullObject = null;
            return getStartupFilesUser(matchFileHash, ref ASEPObjects, ref refNullObject);
        }
        public static List<string> getStartupFilesUser(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectFilePath> InvalidResourceObjectFilePaths)
        {
            List<string> fileNames = new List<string>();

            try
            {
                // Folders are gathered first and scanned afterwards. List.Contains compares exact
                // strings, so the same folder spelled with different casing would be scanned
                // twice.
                List<string> paths = new List<string>();

                string commonStartupFolder = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
                if (!paths.Contains(commonStartupFolder))
                    paths.Add(commonStartupFolder);

                string commonStartMenuFolder = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
                if (!paths.Contains(commonStartMenuFolder))
                    paths.Add(commonStartMenuFolder);

                string userLocalAppDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), StringTable.getString(117162));
                if (!paths.Contains(userLocalAppDataFolder))
                    paths.Add(userLocalAppDataFolder);

                string userRoamingAppDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.getString(117256));
                if (!paths.Contains(userRoamingAppDataFolder))
                    paths.Add(userRoamingAppDataFolder);

                foreach (string path in paths)
                {
                    // Folders that do not exist are skipped quietly, with nothing logged.
                    if (Directory.Exists(path))
                    {
                        String[] pathFiles = Directory.GetFiles(path);
                        foreach (String file in pathFiles)
                        {
                            // Entries with one particular suffix are skipped before any resolving
                            // happens. The null and existence checks guard against files removed
                            // between listing and reading.
                            if (file != null && !file.ToLower().EndsWith(StringTable.getString(117350)) && File.Exists(file))
                            {
                                // Resolve the referenced file path from the shortcut
                                string filename = "";
                                bool bResourceObject = false;
                                if (file.ToLower().EndsWith(StringTable.getString(117376)))
                                {
                                    // For a shortcut, the recorded file is the target the link
                                    // points to. bResourceObject marks that the on-disk entry and
                                    // the recorded path differ.
                                    filename = FileSystemUtils.resolveLNKPath(file, false);
                                    bResourceObject = true;
                                    if (InvalidResourceObjectFilePaths != null && !File.Exists(filename))
                                        InvalidResourceObjectFilePaths.Add(new ResourceObjectFilePath(file));
                                }
                                else
                                    filename = file;

                                // A shortcut whose target cannot be resolved to an existing file
                                // is dropped from both outputs.
                                if (File.Exists(filename))
                                {
                                    // The hash is taken from the recorded file, so for a shortcut
                                    // it is the target's, not the .lnk file's.
                                    if (matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filename) == matchFileHash || matchFileHash.Length == 0)
                                    {
                                        fileNames.Add(filename.ToLower());
                                        if (ASEPObjects != null)
                                        {
                                            ASEPObject ASEPObject = new ASEPObject();
                                            ASEPObject.ASEP = StringTable.getString(117388);
                                            ASEPObject.FilePath = filename.ToLower();
                                            ASEPObject.DisplayName = FileSystemUtils.getFileNameFromPath(filename);
                                            ASEPObject.CLSID = "";
                                            ASEPObject.CLSIDName = "";
                                            ASEPObject.Data1 = FileSystemUtils.cleanFilePath(file);
                                            ASEPObject.Data2 = "";
                                            ASEPObject.Data3 = "";
                                            if (Quarantine.isQuarantinedASEP(StringTable.getString(117424), ASEPObject.FilePath, out ASEPObject.QuarantineGUID))
                                                ASEPObject.State = ASEPObject.States.Quarantined;
                                            // The second argument carries the shortcut path only
                                            // when the entry was a shortcut; plain files pass an
                                            // empty string.
                                            ASEPObject.addResourceObjectFilePath(new ResourceObjectFilePath(filename, (bResourceObject ? file : "")));
                                            ASEPObjects.Add(ASEPObject);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { Manager.logError(StringTable.getString(117460), StringTable.getString(117498), StringTable.getString(117512), StringTable.getString(117554), ex); }

            // On any exception the error is logged and the files found up to that point are
            // returned.
            return fileNames;
        }

        // All Users
        public static List<string> getStartupFilesAllUsers()
        {
            // Passes an empty hash so that nothing is filtered, and a null list so that only paths
            // are collected.
            List<ASEPObject> refNullObject = null;
            return getStartupFilesAllUsers("", ref refNullObject);
        }
        public static List<string> getStartupFilesAllUsers(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            // A null list here means shortcuts are not reported as invalid resource paths.
            List<ResourceObjectFilePath> refNullObject = null;
            return getStartupFilesAllUsers(matchFileHash, ref ASEPObjects, ref refNullObject);
        }
        public static List<string> getStartupFilesAllUsers(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectFilePath> InvalidResourceObjectFilePaths)
        {
            List<string> fileNames = new List<string>();

            try
            {
                // Folders are gathered first and scanned afterwards. List.Contains compares exact
                // strings, so the same folder spelled with different casing would be scanned
                // twice.
                List<string> paths = new List<string>();

                string commonStartupFolder = FileSystemUtils.pathCommonStartup();
                if (!paths.Contains(commonStartupFolder))
                    paths.Add(commonStartupFolder);

                string commonStartupMenuFolder = StringTable.getString(117572);
                if (!paths.Contains(commonStartupMenuFolder))
                    paths.Add(commonStartupMenuFolder);

                foreach (string path in paths)
                {
                    // Folders that do not exist are skipped quietly, with nothing logged.
                    if (Directory.Exists(path))
                    {
                        String[] pathFiles = Directory.GetFiles(path);
                        foreach (String file in pathFiles)
                        {
                            // Entries with one particular suffix are skipped before any resolving
                            // happens. The null and existence checks guard against files removed
                            // between listing and reading.
                            if (file != null && !file.ToLower().EndsWith(StringTable.getString(117696)) && File.Exists(file))
                            {
                                // Resolve the referenced file path from the shortcut
                                string filename = "";
                                bool bResourceObject = false;
                                if (file.ToLower().EndsWith(StringTable.getString(117722)))
                                {
                                    // For a shortcut, the recorded file is the target the link
                                    // points to. bResourceObject marks that the on-disk entry and
                                    // the recorded path differ.
                                    filename = FileSystemUtils.resolveLNKPath(file, false);
                                    bResourceObject = true;
                                    if (InvalidResourceObjectFilePaths != null && !File.Exists(filename))
                                        InvalidResourceObjectFilePaths.Add(new ResourceObjectFilePath(file));
                                }
                                else
                                    filename = file;

                                // A shortcut whose target cannot be resolved to an existing file
                                // is dropped from both outputs.
                                if (File.Exists(filename))
                                {
                                    // The hash is taken from the recorded file, so for a shortcut
                                    // it is the target's, not the .lnk file's.
                                    if (matchFileHash.Length > 0 && FileSystemUtils.fileMD5(filename) == matchFileHash || matchFileHash.Length == 0)
                                    {
                                        fileNames.Add(filename.ToLower());
                                        if (ASEPObjects != null)
                                        {
                                            ASEPObject ASEPObject = new ASEPObject();
                                            ASEPObject.ASEP = StringTable.getString(117734);
                                            ASEPObject.FilePath = filename.ToLower();
                                            ASEPObject.DisplayName = FileSystemUtils.getFileNameFromPath(filename);
                                            ASEPObject.CLSID = "";
                                            ASEPObject.CLSIDName = "";
                                            ASEPObject.Data1 = FileSystemUtils.cleanFilePath(file);
                                            ASEPObject.Data2 = "";
                                            ASEPObject.Data3 = "";
                                            if (Quarantine.isQuarantinedASEP(StringTable.getString(117770), ASEPObject.FilePath, out ASEPObject.QuarantineGUID))
                                                ASEPObject.State = ASEPObject.States.Quarantined;
                                            // The second argument carries the shortcut path only
                                            // when the entry was a shortcut; plain files pass an
                                            // empty string.
                                            ASEPObject.addResourceObjectFilePath(new ResourceObjectFilePath(filename, (bResourceObject ? file : "")));
                                            ASEPObjects.Add(ASEPObject);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { Manager.logError(StringTable.getString(117814), StringTable.getString(117852), StringTable.getString(117866), StringTable.getString(117916), ex); }

            // On any exception the error is logged and the files found up to that point are
            // returned.
            return fileNames;
        }
        #endregion

        #region Startup Registry Values
        public static List<string> getStartupFilesRegistryHelper(string ASEP, RegistryKey RegHive, string RegKey)
        {
            // Passes an empty hash so that nothing is filtered, and a null list so that only paths
            // are collected.
            List<ASEPObject> refNullObject = null;
            return getStartupFilesRegistryHelper(ASEP, RegHive, RegKey, "", ref refNullObject);
        }
        public static List<string> getStartupFilesRegistryHelper(string ASEP, RegistryKey RegHive, string RegKey, string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            // A null list here means no invalid registry values are collected.
            List<ResourceObjectRegistryValue> refNullObject = null;
            return getStartupFilesRegistryHelper(ASEP, RegHive, RegKey, matchFileHash, ref ASEPObjects, ref refNullObject);
        }
        #endregion
    }
}
