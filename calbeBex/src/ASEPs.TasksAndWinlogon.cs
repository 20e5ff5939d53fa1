/*
 * Enumerates Windows autostart locations and returns the lowercased paths of existing files they
 * point to. The locations are the Shared Task Scheduler registry keys, Task Scheduler tasks,
 * context menu and ShellExecute hook handlers, Explorer policy Run values and the Winlogon
 * UserInit value. Most locations have a parameterless overload and a two-argument overload that
 * pass null lists down to a full overload, so callers that only want paths skip building records.
 * In the full overloads an optional MD5 string filters results, a non-null ASEPObjects list
 * receives one ASEPObject per hit with its quarantine state looked up through
 * Quarantine.isQuarantinedASEP, and some locations report entries whose file is missing into a
 * separate invalid list. Exceptions are caught inside each full method and passed to
 * Manager.logError, so callers get back a list, possibly partial, instead of an exception.
 */
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Runtime.CompilerServices;
using System.ServiceProcess;

namespace calbeBex
{
    // Persistence Technique
    internal sealed partial class ASEPs
    {
        /// <summary>
        /// Reads the value names under the native and Wow6432Node SharedTaskScheduler keys in HKLM,
        /// treats each name as a CLSID and resolves it to a file through getFilePathFromCLSID.
        /// Existing files go into the returned list and, when ASEPObjects is non-null, into a
        /// record whose Data1 holds the value's data. A name whose resolved path does not exist
        /// goes into InvalidResourceObjectRegistryValues when that list is non-null. The two keys
        /// are read in order, and a file listed under both appears twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getSharedTaskScheduler(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues) // NOSONAR
        {
            List<string> returnStartups = new List<string>();
            try
            {
                // Each pair is a root hive plus a subkey path; the native view comes first, then
                // the Wow6432Node view.
                List<KeyValuePair<RegistryKey, string>> keyList = new List<KeyValuePair<RegistryKey, string>>();

                keyList.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\SharedTaskScheduler"));
                keyList.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Explorer\SharedTaskScheduler"));
                foreach (KeyValuePair<RegistryKey, string> skeyList in keyList)
                {
                    RegistryKey RootKey = skeyList.Key;
                    string subKey = skeyList.Value;
                    string[] valueNames = Utilities.RegistryUtils.EnumRegistryValueNames(RootKey, subKey);
                    foreach (string valueName in valueNames)
                    {
                        if (valueName != null)
                        {
                            // The value name itself, not the value's data, is the CLSID looked up
                            // here.
                            string filePath = Utilities.FileSystemUtils.getFilePathFromCLSID(valueName);
                            // File.Exists returns false for a null or empty path, so a CLSID that
                            // resolves to nothing falls into the invalid branch. Below, an empty
                            // matchFileHash accepts every existing file; a non-empty one must
                            // equal fileMD5's result by ordinal string comparison, so its letter
                            // case must match what fileMD5 produces.
                            if (File.Exists(filePath))
                            {
                                // only continue if do not need to match a hash OR need to match hash and it matches
                                if ((matchFileHash.Length > 0 && Utilities.FileSystemUtils.fileMD5(filePath) == matchFileHash) || (matchFileHash.Length == 0))
                                {
                                    // Paths are lowercased both here and in FilePath, which is
                                    // also the string passed to the quarantine lookup below.
                                    returnStartups.Add(filePath.ToLower());
                                    if (ASEPObjects != null)
                                    {
                                        ASEPObject oASEPObject = new ASEPObject();
                                        oASEPObject.ASEP = "Shared Task Scheduler";
                                        oASEPObject.FilePath = filePath.ToLower();
                                        oASEPObject.DisplayName = valueName;
                                        oASEPObject.CLSID = valueName;
                                        // getNamefromCLSID supplies a readable name for the CLSID;
                                        // DisplayName and CLSID both keep the raw value name.
                                        oASEPObject.CLSIDName = getNamefromCLSID(valueName);
                                        // Data1 carries the raw registry data for the value; Data2
                                        // and Data3 are set empty because this location has
                                        // nothing else to record.
                                        oASEPObject.Data1 = Utilities.RegistryUtils.GetRegistryValue(RootKey, subKey, valueName);
                                        oASEPObject.Data2 = "";
                                        oASEPObject.Data3 = "";

                                        // The out argument writes QuarantineGUID directly; State
                                        // changes only when the lookup reports the path as
                                        // quarantined, otherwise it keeps the ASEPObject default.
                                        if (Quarantine.isQuarantinedASEP("Shared Task Scheduler", oASEPObject.FilePath, out oASEPObject.QuarantineGUID))
                                        {
                                            oASEPObject.State = ASEPObject.States.Quarantined;
                                        }

                                        // The registry value is attached as a resource holding
                                        // hive, subkey, name and data, and the data is read from
                                        // the registry again here rather than taken from Data1.
                                        oASEPObject.addResourceObjectRegistryValue(new ResourceObjectRegistryValue(RootKey, subKey, valueName, Utilities.RegistryUtils.GetRegistryValue(RootKey, subKey, valueName)));
                                        ASEPObjects.Add(oASEPObject);
                                    }
                                }
                            }
                            else
                            {
                                // Only names whose resolved path is missing reach this branch;
                                // nothing is recorded when the caller passed null.
                                if (InvalidResourceObjectRegistryValues != null)
                                {
                                    InvalidResourceObjectRegistryValues.Add(new ResourceObjectRegistryValue(RootKey, subKey, valueName, Utilities.RegistryUtils.GetRegistryValue(RootKey, subKey, valueName)));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception oException)
            {
                // An exception on either key stops the remaining work, but the paths gathered
                // before it are still returned below.
                Manager.logError("getSharedTaskScheduler", "ASEPs", "protected static List<string> getSharedTaskScheduler(string matchFileHash, ref List<ASEPObject> ASEPObjects)", "Error while getting startup files", oException);
            }
            return returnStartups;
        }

        /// <summary>
        /// Returns every qualifying scheduled task's file path with no hash filter and no records.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getScheduledTasks()
        {
            // Passing null keeps the full overload from building ASEPObject records.
            List<ASEPObject> scheduledTaskASEPObjects = null;
            return getScheduledTasks("", ref scheduledTaskASEPObjects);
        }

        /// <summary>
        /// Equivalent to the full overload with a null invalid-task list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getScheduledTasks(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<string> scheduledTaskInvalidTasks = null;
            return getScheduledTasks(matchFileHash, ref ASEPObjects, ref scheduledTaskInvalidTasks);
        }

        /// <summary>
        /// Walks the whole Task Scheduler tree from the root folder with StartupOnly false, so a
        /// task qualifies on its enabled state and name alone, whatever its triggers.
        /// requireWindows is called first, and any exception from it or from the walk is logged and
        /// an empty or partial list returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getScheduledTasks(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<string> InvalidTasks)
        {
            List<string> returnStartups = new List<string>();
            try
            {
                calbeBex.Utilities.OSVersion.requireWindows("Task Scheduler");
                // The TaskService connection is disposed once the recursive walk returns.
                using (TaskService service = new TaskService())
                {
                    // recursive function call
                    returnStartups.AddRange(getScheduledTasksHelper(service.RootFolder, matchFileHash, ref ASEPObjects, ref InvalidTasks, false));
                }
            }
            catch (Exception oException)
            {
                Manager.logError("getScheduledTasks", "ASEPs", "public static List<string> getScheduledTasks(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<string> InvalidTasks)", "Error while getting startup files", oException);
            }
            return returnStartups;
        }

        /// <summary>
        /// Processes the tasks of one folder and then recurses into each subfolder with the same
        /// arguments, appending child results to its own list. A task is skipped when its state is
        /// Disabled, its settings are disabled or its name equals one fixed task name. When
        /// StartupOnly is true the flag is reset and set again only if some enabled trigger is Boot
        /// or Logon. A qualifying task's action text is resolved to a file path, hash-filtered and,
        /// when ASEPObjects is non-null, turned into a record labelled by mode. An exception stops
        /// the rest of this folder and its subfolders, but the paths already gathered are returned
        /// to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getScheduledTasksHelper(TaskFolder oTaskFolder, string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<string> InvalidTasks, bool StartupOnly)
        {
            List<string> returnStartups = new List<string>();
            try
            {
                foreach (Task oTask in oTaskFolder.Tasks)
                {
                    // The three exclusion checks are chained with else if, so the first one that
                    // matches clears the flag and the rest are not evaluated.
                    bool isStartup = true;
                    if (oTask.State == TaskState.Disabled)
                    {
                        isStartup = false;
                    }
                    else if (!oTask.Definition.Settings.Enabled)
                    {
                        isStartup = false;
                    }
                    else if (oTask.Name == @"Optimize Start Menu Cache Files-S-1-5-21-5813648-2320453403-2125842546-1001")
                    {
                        // Only a task with exactly this name is excluded; the comparison is
                        // ordinal and case-sensitive.
                        isStartup = false;
                    }
                    // Reading trigger definitions can throw; the empty catch leaves isStartup at
                    // whatever value it had when the exception occurred, and processing of this
                    // task continues.
                    try
                    {
                        if (StartupOnly)
                        {
                            isStartup = false;
                            // Triggers may be BootTrigger or LogonTrigger
                            if (oTask.Definition.Triggers != null && oTask.Definition.Triggers.Count > 0)
                            {
                                // Worked case: a task with a disabled Logon trigger and an enabled
                                // Daily trigger ends with isStartup false; one enabled Boot
                                // trigger among several is enough to set it true.
                                foreach (Microsoft.Win32.TaskScheduler.Trigger _trigger in oTask.Definition.Triggers)
                                {
                                    if (_trigger.Enabled)
                                    {
                                        if (_trigger.TriggerType == TaskTriggerType.Boot || _trigger.TriggerType == TaskTriggerType.Logon)
                                        {
                                            isStartup = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception) { }

                    if (isStartup)
                    {
                        if (oTask.Definition.Actions != null)
                        {
                            // The text of the task's action collection is passed to
                            // resolveFilePath to obtain a file path; the unresolved text is kept
                            // in rawPath for the record's arguments and resource object.
                            string rawPath = oTask.Definition.Actions.ToString();
                            string filePath = Utilities.FileSystemUtils.resolveFilePath(rawPath);
                            // Stays empty unless the first trigger is enabled, so a record can
                            // carry an empty trigger type.
                            string TriggerType = "";
                            // A task whose resolved path does not exist is dropped here with
                            // nothing recorded.
                            if (File.Exists(filePath))
                            {
                                // only continue if do not need to match a hash OR need to match hash and it matches
                                if ((matchFileHash.Length > 0 && calbeBex.Utilities.FileSystemUtils.fileMD5(filePath) == matchFileHash) || (matchFileHash.Length == 0))
                                {
                                    // The path is added before the record is built, so the
                                    // returned list also fills when ASEPObjects is null.
                                    returnStartups.Add(filePath.ToLower());
                                    if (ASEPObjects != null)
                                    {

                                        try
                                        {
                                            if (oTask.Definition.Triggers != null && oTask.Definition.Triggers.Count > 0)
                                            {
                                                // Only the first trigger is inspected: a task whose
                                                // first trigger is a disabled Boot trigger and
                                                // second an enabled Logon trigger gets an empty
                                                // TriggerType.
                                                Microsoft.Win32.TaskScheduler.Trigger _trigger = oTask.Definition.Triggers[0];
                                                if (_trigger.Enabled)
                                                {
                                                    TriggerType = _trigger.TriggerType.ToString();
                                                }
                                            }
                                        }
                                        catch (Exception oException)
                                        {
                                            // A failure while reading the trigger is logged, and
                                            // the record is still built with TriggerType left
                                            // empty.
                                            Manager.logError("getScheduledTasksHelper", "ASEPs", "public static List<string> getScheduledTasksHelper(TaskFolder oTaskFolder, string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<string> InvalidTasks, bool StartupOnly)", "Error while getting startup files", oException);
                                        }
                                        catch { }
                                        // The task's path, name, raw action text, last and next
                                        // run times and trigger type are bundled into this
                                        // resource object, whose Trigger and TriggerDisplay feed
                                        // Data2 and Data3 below.
                                        ResourceObjectTaskScheduler oTaskAction = new ResourceObjectTaskScheduler(oTask.Path, oTask.Name, rawPath, oTask.LastRunTime, oTask.NextRunTime, TriggerType);

                                        ASEPObject oASEPObject = new ASEPObject();
                                        // The category label depends on the mode, so the same task
                                        // can appear under either label depending on which public
                                        // entry point started the walk.
                                        oASEPObject.ASEP = StartupOnly ? "TaskScheduler Startups" : "Scheduled Tasks";
                                        oASEPObject.FilePath = filePath.ToLower();
                                        oASEPObject.DisplayName = oTask.Name;

                                        // make the name a little nicer if it's a long auto generated name like "klcp_update_c17de8ed13e94713bf9fc986d0d3119e"
                                        if (oASEPObject.DisplayName.EndsWith("c17de8ed13e94713bf9fc986d0d3119e", StringComparison.OrdinalIgnoreCase)) { oASEPObject.DisplayName = Utilities.FileSystemUtils.cleanFilePath(oASEPObject.DisplayName); }
                                        // CLSID and CLSIDName are filled here with the action's
                                        // arguments and the task description; if either read
                                        // throws, the empty catch leaves the remaining fields
                                        // unset by this block and nothing is logged.
                                        try
                                        {
                                            // Empty action text yields an empty argument string
                                            // instead of calling getFilePathArguments with no
                                            // input.
                                            oASEPObject.CLSID = rawPath.Length > 0 ? Utilities.FileSystemUtils.getFilePathArguments(rawPath) : "";
                                            oASEPObject.CLSIDName = !String.IsNullOrEmpty(oTask.Definition.RegistrationInfo.Description) ? oTask.Definition.RegistrationInfo.Description : "";
                                        }
                                        catch { }
                                        // Data1 holds the task's full path inside the scheduler
                                        // folder tree, which identifies the task when it is
                                        // revisited.
                                        oASEPObject.Data1 = oTask.Path;
                                        oASEPObject.Data2 = !String.IsNullOrEmpty(oTaskAction.Trigger) ? oTaskAction.Trigger : "";
                                        oASEPObject.Data3 = !String.IsNullOrEmpty(oTaskAction.TriggerDisplay) ? oTaskAction.TriggerDisplay : "";

                                        // The out argument fills QuarantineGUID; State changes
                                        // only when the path is reported as quarantined.
                                        if (Quarantine.isQuarantinedASEP("Scheduled Tasks", oASEPObject.FilePath, out oASEPObject.QuarantineGUID))
                                        {
                                            oASEPObject.State = ASEPObject.States.Quarantined;
                                        }
                                        oASEPObject.addResourceObjectTaskScheduler(oTaskAction);
                                        ASEPObjects.Add(oASEPObject);
                                    }
                                }
                            }

                        }
                    }
                }
                // Subfolders are processed after this folder's own tasks, so the returned list is
                // in depth-first order with a parent's tasks ahead of its children's.
                if (oTaskFolder.SubFolders != null)
                {
                    // recursive function call
                    foreach (TaskFolder oSubTaskFolder in oTaskFolder.SubFolders)
                    {
                        // StartupOnly, the hash filter and both ref lists are passed down
                        // unchanged, so every level applies the same rules and appends to the same
                        // record list.
                        returnStartups.AddRange(getScheduledTasksHelper(oSubTaskFolder, matchFileHash, ref ASEPObjects, ref InvalidTasks, StartupOnly));
                    }
                }
            }
            catch (Exception oException)
            {
                // An exception here ends this folder and its remaining subfolders; the list built
                // so far is still returned to the parent.
                Manager.logError("getScheduledTasksHelper", "ASEPs", "public static List<string> getScheduledTasksHelper(TaskFolder oTaskFolder, string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<string> InvalidTasks, bool StartupOnly)", "Error while getting startup files", oException);
            }
            return returnStartups;
        }

        /// <summary>
        /// Returns the startup-triggered scheduled task paths with no hash filter and no records.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getScheduledTasksStartups()
        {
            // Passing null keeps the full overload from building ASEPObject records.
            List<ASEPObject> scheduledTaskASEPObjects = null;
            return getScheduledTasksStartups("", ref scheduledTaskASEPObjects);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getScheduledTasksStartups(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<string> scheduledTaskInvalidTasks = null;
            return getScheduledTasksStartups(matchFileHash, ref ASEPObjects, ref scheduledTaskInvalidTasks);
        }

        /// <summary>
        /// Performs the same walk as getScheduledTasks but with StartupOnly true, so only tasks
        /// with an enabled Boot or Logon trigger are returned, and records are labelled
        /// TaskScheduler Startups.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getScheduledTasksStartups(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<string> InvalidTasks)
        {
            List<string> returnStartups = new List<string>();
            try
            {
                calbeBex.Utilities.OSVersion.requireWindows("Task Scheduler");
                using (TaskService service = new TaskService())
                {
                    // recursive function call
                    returnStartups.AddRange(getScheduledTasksHelper(service.RootFolder, matchFileHash, ref ASEPObjects, ref InvalidTasks, true));
                }
            }
            catch (Exception oException)
            {
                Manager.logError("getScheduledTasksStartups", "ASEPs", "public static List<string> getScheduledTasksStartups(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<string> InvalidTasks)", "Error while getting startup files", oException);
            }
            return returnStartups;
        }

        /// <summary>
        /// Returns context menu and ShellExecute hook file paths with no hash filter and no
        /// records.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getContextMenuHandlers()
        {
            List<ASEPObject> contextMenuHandlerASEPObjects = null;
            return getContextMenuHandlers("", ref contextMenuHandlerASEPObjects);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getContextMenuHandlers(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {

            // Passing null for the invalid-key list makes the full overload skip that reporting.
            List<ResourceObjectRegistryKey> contextMenuInvalidResourceObjectRegistryKeys = null;
            return getContextMenuHandlers(matchFileHash, ref ASEPObjects, ref contextMenuInvalidResourceObjectRegistryKeys);
        }

        /// <summary>
        /// Scans three places: every top-level key under HKEY_CLASSES_ROOT and the native and
        /// Wow6432Node ShellExecuteHooks keys in HKLM. For each subkey, a name in braces is taken
        /// as the CLSID itself; any other name has its default value read as the CLSID. A CLSID
        /// longer than ten characters is resolved to a file with getFilePathFromCLSID,
        /// hash-filtered and recorded with the registry key as its resource. A CLSID whose file is
        /// missing is skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getContextMenuHandlers(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryKey> InvalidResourceObjectRegistryKeys)
        {
            List<string> returnStartups = new List<string>();
            try
            {
                List<KeyValuePair<RegistryKey, string>> keyList = new List<KeyValuePair<RegistryKey, string>>();

                // An empty subkey makes the key enumeration run over the root of
                // HKEY_CLASSES_ROOT, so this entry can yield a large number of keys.
                keyList.Add(new KeyValuePair<RegistryKey, string>(Registry.ClassesRoot, @""));
                keyList.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, @"Software\Microsoft\Windows\CurrentVersion\Explorer\ShellExecuteHooks"));
                keyList.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Explorer\ShellExecuteHooks"));
                foreach (KeyValuePair<RegistryKey, string> skeyList in keyList)
                {
                    RegistryKey RootKey = skeyList.Key;
                    string subKey = skeyList.Value;
                    string[] keyNames = Utilities.RegistryUtils.EnumRegistryKeyNames(RootKey, subKey);
                    foreach (string keyName in keyNames)
                    {
                        if (keyName != null)
                        {
                            string CLSID = "";
                            // A key named like {GUID} is used directly; a key with any other name
                            // contributes its default value instead.
                            if (keyName.StartsWith("{") && keyName.EndsWith("}"))
                            {
                                CLSID = keyName;
                            }
                            else
                            {
                                // The empty value name reads the key's default value; subKey, a
                                // backslash and keyName form the key path relative to RootKey.
                                CLSID = Utilities.RegistryUtils.GetRegistryValue(RootKey, subKey + @"\" + keyName, "");
                            }
                            // Filters out empty or short values: an empty default value or one of
                            // ten characters is skipped, while a braced GUID of 38 characters
                            // passes.
                            if (CLSID.Length > 10)
                            {
                                string filePath = Utilities.FileSystemUtils.getFilePathFromCLSID(CLSID, true);
                                if (File.Exists(filePath))
                                {
                                    // only continue if do not need to match a hash OR need to match hash and it matches
                                    if ((matchFileHash.Length > 0 && Utilities.FileSystemUtils.fileMD5(filePath) == matchFileHash) || (matchFileHash.Length == 0))
                                    {
                                        returnStartups.Add(filePath.ToLower());
                                        if (ASEPObjects != null)
                                        {
                                            ASEPObject oASEPObject = new ASEPObject();
                                            oASEPObject.ASEP = "Context Menu";
                                            oASEPObject.FilePath = filePath.ToLower();
                                            // DisplayName keeps the key name, which for
                                            // brace-named keys is the CLSID itself.
                                            oASEPObject.DisplayName = keyName;
                                            oASEPObject.CLSID = CLSID;
                                            oASEPObject.CLSIDName = getNamefromCLSID(CLSID);
                                            oASEPObject.Data1 = "";
                                            oASEPObject.Data2 = "";
                                            oASEPObject.Data3 = "";
                                            if (Quarantine.isQuarantinedASEP("Context Menu", oASEPObject.FilePath, out oASEPObject.QuarantineGUID))
                                            {
                                                oASEPObject.State = ASEPObject.States.Quarantined;
                                            }
                                            // The resource here is the whole registry key, not a
                                            // single value as in the Run-style locations.
                                            oASEPObject.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(RootKey, subKey + @"\" + keyName));
                                            ASEPObjects.Add(oASEPObject);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception oException)
            {
                // An exception stops the remaining keys; the paths gathered before it are still
                // returned.
                Manager.logError("getContextMenuHandlers", "ASEPs", "public static List<string> getContextMenuHandlers(string matchFileHash, ref List<ASEPObject> ASEPObjects)", "Error while getting startup files", oException);
            }
            return returnStartups;
        }

        /// <summary>
        /// Returns Explorer policy Run file paths with no hash filter and no records.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getPoliciesExplorerRun()
        {
            List<ASEPObject> PoliciesExplorerRunASEPObjects = null;
            return getPoliciesExplorerRun("", ref PoliciesExplorerRunASEPObjects);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getPoliciesExplorerRun(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            // Passing null for the invalid-value list makes the full overload skip that reporting.
            List<ResourceObjectRegistryValue> PoliciesInvalidRegistryValues = null;
            return getPoliciesExplorerRun(matchFileHash, ref ASEPObjects, ref PoliciesInvalidRegistryValues);
        }

        /// <summary>
        /// Reads every value under the Explorer policy Run key in HKCU and HKLM, each in its native
        /// and Wow6432Node form, and resolves each value's data to a file with resolveFilePath.
        /// Data of zero or one character is skipped entirely. Longer data that does not resolve to
        /// an existing file goes into InvalidResourceObjectRegistryValues when that list is
        /// non-null. Records keep the raw data plus the hive name and subkey, so an entry can be
        /// located without its resource.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getPoliciesExplorerRun(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues)
        {
            List<string> returnStartups = new List<string>();
            try
            {
                List<KeyValuePair<RegistryKey, string>> keyList = new List<KeyValuePair<RegistryKey, string>>();

                // Four keys are read in order: HKCU native, HKCU Wow6432Node, HKLM native, HKLM
                // Wow6432Node.
                keyList.Add(new KeyValuePair<RegistryKey, string>(Registry.CurrentUser, @"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer\Run"));
                keyList.Add(new KeyValuePair<RegistryKey, string>(Registry.CurrentUser, @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Policies\Explorer\Run"));
                keyList.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, @"Software\Microsoft\Windows\CurrentVersion\Policies\Explorer\Run"));
                keyList.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Policies\Explorer\Run"));
                foreach (KeyValuePair<RegistryKey, string> skeyList in keyList)
                {
                    RegistryKey RootKey = skeyList.Key;
                    string subKey = skeyList.Value;
                    string[] valueNames = Utilities.RegistryUtils.EnumRegistryValueNames(RootKey, subKey);
                    foreach (string valueName in valueNames)
                    {
                        if (valueName != null)
                        {
                            string rawPath = Utilities.RegistryUtils.GetRegistryValue(RootKey, subKey, valueName);

                            // A value whose data is one character, such as a lone quote, never
                            // reaches the file check and is not reported as invalid.
                            if (rawPath.Length > 1)
                            {

                                string filePath = Utilities.FileSystemUtils.resolveFilePath(rawPath);
                                if (File.Exists(filePath))
                                {
                                    // only continue if do not need to match a hash OR need to match hash and it matches
                                    if ((matchFileHash.Length > 0 && Utilities.FileSystemUtils.fileMD5(filePath) == matchFileHash) || (matchFileHash.Length == 0))
                                    {
                                        returnStartups.Add(filePath.ToLower());
                                        if (ASEPObjects != null)
                                        {
                                            ASEPObject oASEPObject = new ASEPObject();
                                            oASEPObject.ASEP = "Policies Explorer Run";
                                            oASEPObject.FilePath = filePath.ToLower();
                                            oASEPObject.DisplayName = valueName;
                                            oASEPObject.CLSID = "";
                                            oASEPObject.CLSIDName = "";
                                            // Data1 carries the raw command text; Data2 is the
                                            // hive name such as HKEY_CURRENT_USER, taken from
                                            // RegistryKey.Name; Data3 is the subkey path.
                                            oASEPObject.Data1 = Utilities.RegistryUtils.GetRegistryValue(RootKey, subKey, valueName);
                                            oASEPObject.Data2 = RootKey.Name.ToString();
                                            oASEPObject.Data3 = subKey;
                                            if (Quarantine.isQuarantinedASEP("Policies Explorer Run", oASEPObject.FilePath, out oASEPObject.QuarantineGUID))
                                            {
                                                oASEPObject.State = ASEPObject.States.Quarantined;
                                            }
                                            // The registry value resource lets the entry be
                                            // addressed by hive, subkey and value name; the data
                                            // is read from the registry again here.
                                            oASEPObject.addResourceObjectRegistryValue(new ResourceObjectRegistryValue(RootKey, subKey, valueName, Utilities.RegistryUtils.GetRegistryValue(RootKey, subKey, valueName)));
                                            ASEPObjects.Add(oASEPObject);
                                        }
                                    }
                                }
                                else
                                {
                                    // Only data of two or more characters whose resolved path is
                                    // missing reaches this branch.
                                    if (InvalidResourceObjectRegistryValues != null)
                                    {
                                        InvalidResourceObjectRegistryValues.Add(new ResourceObjectRegistryValue(RootKey, subKey, valueName, Utilities.RegistryUtils.GetRegistryValue(RootKey, subKey, valueName)));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception oException)
            {
                // An exception stops the remaining keys and values; paths found before it are
                // still returned.
                Manager.logError("getPoliciesExplorerRun", "ASEPs", "public static List<string> getPoliciesExplorerRun(string matchFileHash, ref List<ASEPObject> ASEPObjects)", "Error while getting startup files", oException);
            }
            return returnStartups;
        }

        /// <summary>
        /// Returns the Winlogon UserInit file paths with no hash filter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesUserInitKey()
        {
            List<ASEPObject> getStartupFilesASEPObjects = null;
            return getStartupFilesUserInitKey("", ref getStartupFilesASEPObjects);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesUserInitKey(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            // Passing null for the invalid-value list forwards to the full overload.
            List<ResourceObjectRegistryValue> UserInitInvalidRegistryValues = null;
            return getStartupFilesUserInitKey(matchFileHash, ref ASEPObjects, ref UserInitInvalidRegistryValues);
        }

        /// <summary>
        /// Reads the UserInit value from the native and Wow6432Node Winlogon keys in HKLM, splits
        /// it on commas and resolves each segment to a file path. Existing files that pass the hash
        /// filter are returned. This overload builds no ASEPObject records and does not write to
        /// either ref list, so only the returned paths carry results.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesUserInitKey(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues)
        {
            List<string> returnStartups = new List<string>();
            try
            {
                List<KeyValuePair<RegistryKey, string>> keyList = new List<KeyValuePair<RegistryKey, string>>();

                keyList.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, @"Software\Microsoft\Windows NT\CurrentVersion\Winlogon"));
                keyList.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, @"Software\Wow6432Node\Microsoft\Windows NT\CurrentVersion\Winlogon"));
                foreach (KeyValuePair<RegistryKey, string> skeyList in keyList)
                {
                    RegistryKey RootKey = skeyList.Key;
                    string subKey = skeyList.Value;
                    string rawPath = Utilities.RegistryUtils.GetRegistryValue(RootKey, subKey, "UserInit");

                    // A value of zero or one character is skipped before splitting.
                    if (rawPath.Length > 1)
                    {

                        // Worked case: data "a.exe,b.exe," splits into "a.exe", "b.exe" and "",
                        // and the empty trailing segment is dropped by the length check below.
                        string[] rawSegments = rawPath.Split(",".ToCharArray());
                        foreach (string rawSegment in rawSegments)
                        {
                            // Segments of one character are skipped as well; longer segments go to
                            // resolveFilePath exactly as split, with any surrounding spaces still
                            // in place.
                            if ((rawSegment != null) && (rawSegment.Length > 1))
                            {
                                string filePath = Utilities.FileSystemUtils.resolveFilePath(rawSegment);

                                if (File.Exists(filePath))
                                {
                                    // only continue if do not need to match a hash OR need to match hash and it matches
                                    if ((matchFileHash.Length > 0 && Utilities.FileSystemUtils.fileMD5(filePath) == matchFileHash) || (matchFileHash.Length == 0))
                                    {
                                        // Paths are lowercased to match the other locations, and
                                        // one file listed under both keys appears twice.
                                        returnStartups.Add(filePath.ToLower());
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception oException)
            {
                // An exception stops the remaining key and segments; paths found before it are
                // still returned.
                Manager.logError("getStartupFilesUserInitKey", "ASEPs", "public static List<string> getStartupFilesUserInitKey(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ASEPObject> InvalidASEPObjects)", "Error while getting startup files", oException);
            }
            return returnStartups;
        }

        /// <summary>
        /// Returns the Winlogon Shell file paths with no hash filter and no records.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesWinlogonShell()
        {
            // Passes an empty hash and a null record list to the two-argument overload.
            List<ASEPObject> getStartupFilesASEPObjects = null;
            return getStartupFilesWinlogonShell("", ref getStartupFilesASEPObjects);
        }
    }
}
