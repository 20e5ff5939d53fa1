/*
 * Scans the machine-wide and per-user Run, RunOnce, RunOnce\Setup, RunOnceEx, RunServices and
 * RunServicesOnce registry keys, each in its native and Wow6432Node form, and collects the files
 * their values point to. Each of these key groups uses the same three-step overload chain. The
 * no-argument form passes an empty hash and a null record list, the two-argument form adds a null
 * list for missing files, and the full form calls getStartupFilesRegistryHelper once per key and
 * joins the results. The helper reads each value, resolves it to a path, and keeps existing files
 * that pass the optional MD5 filter. When the caller supplies lists, it also fills them with
 * ASEPObject records and with values whose files are absent.
 */
using calbeBex.Utilities.VendorSpecifics;
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.IO;
using System.Runtime.CompilerServices;
using calbeBex.Utilities;

namespace calbeBex
{
    internal sealed partial class ASEPs
    {
        /// <summary>
        /// Shared worker for every Run-style key. It returns the lowercased paths of existing files
        /// named by the key's values, filtered by matchFileHash when that is non-empty. The two ref
        /// lists are only appended to, never replaced. A caller can therefore pass the same lists
        /// to several calls and gather results across keys, as the wrapper methods below do.
        /// NoInlining keeps this method out of JIT inlining.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHelper(string ASEP, RegistryKey RegHive, string RegKey, string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues)
        {
            // Holds the collected paths. It is returned even when an exception stops the scan part
            // way, so the caller gets whatever was found before the failure.
            List<string> targetedFiles = new List<string>();

            // One try wraps the whole loop. A failure on any value ends the scan of this key
            // rather than skipping just that value, and any later values are not read.
            try
            {
                string[] RegKeyContents = RegistryUtils.EnumRegistryValueNames(RegHive, RegKey);

                // Values are handled in the order the enumeration returns them, and the returned
                // paths and records follow that order.
                foreach (string RegValue in RegKeyContents)
                {
                    // Null names are skipped and are not recorded in either list.
                    if (RegValue != null)
                    {
                        // The raw data string is kept unchanged in RegData because Data1 and the
                        // attached resource record are built from it. targetedFile is rewritten
                        // into a resolved path below.
                        string RegData = RegistryUtils.GetRegistryValue(RegHive, RegKey, RegValue);

			string targetedFile = RegData;
                        // Data of two characters or fewer, such as "" or "ab", is ignored entirely
                        // and is not added to the invalid list. Data of three or more characters,
                        // such as "a.x", goes on to path resolution.
                        if (targetedFile.Length > 2)
                        {
                            // From here on, the existence check, the hash and FilePath all use the
                            // resolved path, not the raw data.
                            targetedFile = FileSystemUtils.resolveFilePath(targetedFile, false, false);

                            // Existing files go on to the hash filter. A missing file falls to the
                            // else branch, which records it only when the caller passed a non-null
                            // list.
                            if (File.Exists(targetedFile))
                            {
                                // An empty matchFileHash accepts every existing file, and the MD5
                                // is then never computed because of the short-circuit. Otherwise
                                // fileMD5 must equal matchFileHash under C# string ==, an ordinal,
                                // case-sensitive compare. A hash given in different letter case
                                // from what fileMD5 returns therefore does not match.
                                if ((matchFileHash.Length > 0 && FileSystemUtils.fileMD5(targetedFile) == matchFileHash) || matchFileHash.Length == 0)
                                {
                                    // Add targeted file, requested to be deleted, to list
                                    // Lowercase because all of the other targeted files are retrieved from 
                                    // the database in lowercase. The removal functionality checks targetedFiles
                                    // list to make sure the file is being removed as a fucntion of an ASEP
                                    targetedFiles.Add(targetedFile.ToLower());

                                    // Not NULL if called from listInstalledASEPs()
                                    if (ASEPObjects != null)
                                    {
                                        // One record is built per matching value. A file named by
                                        // two values yields two records and two entries in
                                        // targetedFiles.
                                        ASEPObject asepObject = new ASEPObject();

                                        // The label passed by the wrapper, such as HLM_RUN_KEY or
                                        // HCU_WOW6432_RUN_KEY, tells which hive, key and registry
                                        // view the record came from.
                                        asepObject.ASEP = ASEP;
                                        // Lowercased like the returned path, so the record, the
                                        // targetedFiles entry and the quarantine lookup below all
                                        // use the same string.
                                        asepObject.FilePath = targetedFile.ToLower();
                                        // The registry value name becomes the display name.
                                        asepObject.DisplayName = RegValue;
                                        // Both CLSID fields are set to empty strings rather than
                                        // left null.
                                        asepObject.CLSID = "";
                                        asepObject.CLSIDName = "";

                                        // Resource object data
                                        asepObject.Data1 = FileSystemUtils.cleanFilePath(RegData);
                                        // Data1 holds the cleaned raw data, not the resolved path.
                                        // Data2 and Data3 are set empty for this kind of entry.
                                        asepObject.Data2 = string.Empty;
                                        asepObject.Data3 = string.Empty;

                                        // Check if ASEP object is currently quarantined
                                        if (Quarantine.isQuarantinedASEP(ASEP, asepObject.FilePath, out asepObject.QuarantineGUID))
                                        {
                                            // Only a positive quarantine lookup changes State;
                                            // otherwise it keeps the value the new object already
                                            // had. QuarantineGUID is assigned through the out
                                            // argument in either case.
                                            asepObject.State = ASEPObject.States.Quarantined;
                                        }

                                        // Attaches the hive, key path, value name and raw data, so
                                        // the exact registry value behind this record can be found
                                        // again.
                                        asepObject.addResourceObjectRegistryValue(new ResourceObjectRegistryValue(RegHive, RegKey, RegValue, RegData));

                                        // The record is added only after its quarantine state and
                                        // resource value are set.
                                        ASEPObjects.Add(asepObject);
                                    }
                                }
                            }
                            else if (InvalidResourceObjectRegistryValues != null)
                            {
                                // File doesn't exist on disk, file location may have changed. Store value so that 
                                // the file can be located later
                                InvalidResourceObjectRegistryValues.Add(new ResourceObjectRegistryValue(RegHive, RegKey, RegValue, RegData));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Logged under the removal prefix with the ASEP label. The exception is not
                // rethrown, so callers always get a list back, possibly partial or empty.
                Manager.logError("[Removal] ", "Error", "ASEPs::getStartupFilesRegistryHelper()", "ASEP: " + ASEP, e);
            }

            // Never null. A key that cannot be read yields an empty list.
            return targetedFiles;
        }

        #region Registry

        #region Run Key Registry

        /// <summary>
        /// Run group, simplest form: returns paths only, with no hash filter and no records.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHLMRun()
        {
            // A ref argument must be a variable, so the null list is held in a local. The null
            // tells the helper not to build ASEPObject records.
            List<ASEPObject> ASEPObjects = null;

            // The empty hash means every existing file is accepted.
            return getStartupFilesRegistryHLMRun(string.Empty, ref ASEPObjects);
        }

        /// <summary>
        /// Records are built when ASEPObjects is non-null, but values whose files are missing are
        /// not collected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHLMRun(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            // A null list makes the helper's missing-file branch do nothing.
            List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues = null;

            return getStartupFilesRegistryHLMRun(matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
        }

        /// <summary>
        /// Full form for the Run keys. Both helper calls append to the same ref lists, so records
        /// from both views end up together.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHLMRun(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues)
        {
            // The native key is read first, then the Wow6432Node copy under the same hive. The
            // returned list keeps that order and is not deduplicated, so a file listed under both
            // keys appears twice.
            List<string> targetedFiles = getStartupFilesRegistryHelper("HLM_RUN_KEY", Registry.LocalMachine, @"Software\Microsoft\Windows\CurrentVersion\Run", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
            targetedFiles.AddRange(getStartupFilesRegistryHelper("HLM_WOW6432_RUN_KEY", Registry.LocalMachine, @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Run", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues));

            // For example, one file under the native key and two under Wow6432Node give a
            // three-entry list, native entry first.
            return targetedFiles;
        }
        #endregion

        #region RunOnce Registry

        /// <summary>
        /// RunOnce group, following the same three-step chain as the Run group.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHLMRunOnce()
        {
            List<ASEPObject> ASEPObjects = null;

            // Paths only, with every existing file accepted.
            return getStartupFilesRegistryHLMRunOnce(string.Empty, ref ASEPObjects);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHLMRunOnce(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues = null;

            // Only the full form below can collect values whose files are missing.
            return getStartupFilesRegistryHLMRunOnce(matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHLMRunOnce(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues)
        {
            // The RunOnce labels keep these records apart from Run records, even when the same
            // file is listed under both keys.
            List<string> targetedFiles = getStartupFilesRegistryHelper("HLM_RUN_ONCE_KEY", Registry.LocalMachine, @"Software\Microsoft\Windows\CurrentVersion\RunOnce", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
            targetedFiles.AddRange(getStartupFilesRegistryHelper("HLM_WOW6432_RUN_ONCE_KEY", Registry.LocalMachine, @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\RunOnce", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues));

            return targetedFiles;
        }
        #endregion

        #region RunOnceSetup Registry

        /// <summary>
        /// RunOnce\Setup group, using the same chain.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHLMRunOnceSetup()
        {
            List<ASEPObject> ASEPObjects = null;

            // Paths only, with no filter.
            return getStartupFilesRegistryHLMRunOnceSetup(string.Empty, ref ASEPObjects);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHLMRunOnceSetup(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues = null;

            // Forwards with a null missing-value list.
            return getStartupFilesRegistryHLMRunOnceSetup(matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHLMRunOnceSetup(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues)
        {
            // The Setup subkey gets its own helper calls and labels, separate from the RunOnce
            // group's calls on its parent key.
            List<string> targetedFiles = getStartupFilesRegistryHelper("HLM_RUN_ONCE_SETUP_KEY", Registry.LocalMachine, @"Software\Microsoft\Windows\CurrentVersion\RunOnce\Setup", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
            targetedFiles.AddRange(getStartupFilesRegistryHelper("HLM_WOW6432_RUN_ONCE_SETUP_KEY", Registry.LocalMachine, @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\RunOnce\Setup", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues));

            return targetedFiles;
        }
        #endregion

        #region RunOnceEx Registry

        /// <summary>
        /// RunOnceEx group, using the same chain.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHLMRunOnceEx()
        {
            List<ASEPObject> ASEPObjects = null;

            // Paths only, with no filter.
            return getStartupFilesRegistryHLMRunOnceEx(string.Empty, ref ASEPObjects);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHLMRunOnceEx(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues = null;

            // Forwards with a null missing-value list.
            return getStartupFilesRegistryHLMRunOnceEx(matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHLMRunOnceEx(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues)
        {
            // Only the RunOnceEx key path itself is passed to the helper, so this call reads the
            // values on that key and no subkey paths.
            List<string> targetedFiles = getStartupFilesRegistryHelper("HLM_RUN_ONCE_EX_KEY", Registry.LocalMachine, @"Software\Microsoft\Windows\CurrentVersion\RunOnceEx", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
            targetedFiles.AddRange(getStartupFilesRegistryHelper("HLM_WOW6432_RUN_ONCE_EX_KEY", Registry.LocalMachine, @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\RunOnceEx", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues));

            return targetedFiles;
        }
        #endregion

        #region RunServices Registry

        /// <summary>
        /// RunServices group, using the same chain.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHLMRunServices()
        {
            List<ASEPObject> ASEPObjects = null;

            // Paths only, with no filter.
            return getStartupFilesRegistryHLMRunServices(string.Empty, ref ASEPObjects);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHLMRunServices(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues = null;

            // Forwards with a null missing-value list.
            return getStartupFilesRegistryHLMRunServices(matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHLMRunServices(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues)
        {
            // Native RunServices key first, then its Wow6432Node counterpart, both under the local
            // machine hive.
            List<string> targetedFiles = getStartupFilesRegistryHelper("HLM_RUN_SERVICES_KEY", Registry.LocalMachine, @"Software\Microsoft\Windows\CurrentVersion\RunServices", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
            targetedFiles.AddRange(getStartupFilesRegistryHelper("HLM_WOW6432_RUN_SERVICES_KEY", Registry.LocalMachine, @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\RunServices", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues));

            return targetedFiles;
        }
        #endregion

        #region RunServicesOnce Registry

        /// <summary>
        /// RunServicesOnce group, using the same chain.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHLMRunServicesOnce()
        {
            List<ASEPObject> ASEPObjects = null;

            // Paths only, with no filter.
            return getStartupFilesRegistryHLMRunServicesOnce(string.Empty, ref ASEPObjects);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHLMRunServicesOnce(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues = null;

            // Forwards with a null missing-value list.
            return getStartupFilesRegistryHLMRunServicesOnce(matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHLMRunServicesOnce(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues)
        {
            // The labels differ from RunServices only by ONCE, which keeps the two groups' records
            // distinguishable.
            List<string> targetedFiles = getStartupFilesRegistryHelper("HLM_RUN_SERVICES_ONCE_KEY", Registry.LocalMachine, @"Software\Microsoft\Windows\CurrentVersion\RunServicesOnce", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
            targetedFiles.AddRange(getStartupFilesRegistryHelper("HLM_WOW6432_RUN_SERVICES_ONCE_KEY", Registry.LocalMachine, @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\RunServicesOnce", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues));

            return targetedFiles;
        }
        #endregion

        #region HCU ASEPs

        /// <summary>
        /// Per-user Run group. It has the same shape as the machine groups but reads
        /// Registry.CurrentUser, the hive of the account the process runs under.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHCURun()
        {
            List<ASEPObject> ASEPObjects = null;

            // Paths only, with no filter and no records.
            return getStartupFilesRegistryHCURun(string.Empty, ref ASEPObjects);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHCURun(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues = null;

            // Forwards with a null missing-value list.
            return getStartupFilesRegistryHCURun(matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHCURun(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues)
        {
            // HCU labels mark these records as coming from the current-user hive.
            List<string> targetedFiles = getStartupFilesRegistryHelper("HCU_RUN_KEY", Registry.CurrentUser, @"Software\Microsoft\Windows\CurrentVersion\Run", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
            // Wow6432Node is also queried under the current-user hive, with its own HCU_WOW6432
            // label.
            targetedFiles.AddRange(getStartupFilesRegistryHelper("HCU_WOW6432_RUN_KEY", Registry.CurrentUser, @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Run", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues));

            return targetedFiles;
        }
        #endregion

        #region RunOnce Registry

        /// <summary>
        /// Per-user RunOnce group, using the same chain.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHCURunOnce()
        {
            List<ASEPObject> ASEPObjects = null;

            // Paths only, with no filter.
            return getStartupFilesRegistryHCURunOnce(string.Empty, ref ASEPObjects);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHCURunOnce(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues = null;

            // Forwards with a null missing-value list.
            return getStartupFilesRegistryHCURunOnce(matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHCURunOnce(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues)
        {
            // Same key paths as the machine RunOnce group, but under the current-user hive.
            List<string> targetedFiles = getStartupFilesRegistryHelper("HCU_RUN_ONCE_KEY", Registry.CurrentUser, @"Software\Microsoft\Windows\CurrentVersion\RunOnce", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
            targetedFiles.AddRange(getStartupFilesRegistryHelper("HCU_WOW6432_RUN_ONCE_KEY", Registry.CurrentUser, @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\RunOnce", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues));

            return targetedFiles;
        }
        #endregion

        #region RunOnceSetup Registry

        /// <summary>
        /// Per-user RunOnce\Setup group, using the same chain.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHCURunOnceSetup()
        {
            List<ASEPObject> ASEPObjects = null;

            // Paths only, with no filter.
            return getStartupFilesRegistryHCURunOnceSetup(string.Empty, ref ASEPObjects);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHCURunOnceSetup(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues = null;

            // Forwards with a null missing-value list.
            return getStartupFilesRegistryHCURunOnceSetup(matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHCURunOnceSetup(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues)
        {
            // Only the Setup subkey under the current-user hive is read here, with separate labels
            // for the native and Wow6432Node views.
            List<string> targetedFiles = getStartupFilesRegistryHelper("HCU_RUN_ONCE_SETUP_KEY", Registry.CurrentUser, @"Software\Microsoft\Windows\CurrentVersion\RunOnce\Setup", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
            targetedFiles.AddRange(getStartupFilesRegistryHelper("HCU_WOW6432_RUN_ONCE_SETUP_KEY", Registry.CurrentUser, @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\RunOnce\Setup", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues));

            return targetedFiles;
        }
        #endregion

        #region RunOnceEx Registry

        /// <summary>
        /// Per-user RunOnceEx group, using the same chain.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHCURunOnceEx()
        {
            List<ASEPObject> ASEPObjects = null;

            // Paths only, with no filter.
            return getStartupFilesRegistryHCURunOnceEx(string.Empty, ref ASEPObjects);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHCURunOnceEx(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues = null;

            // Forwards with a null missing-value list.
            return getStartupFilesRegistryHCURunOnceEx(matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHCURunOnceEx(string matchFileHash,ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues)
        {
            // Only values directly on the current-user RunOnceEx key are read by this call.
            List<string> targetedFiles = getStartupFilesRegistryHelper("HCU_RUN_ONCE_EX_KEY", Registry.CurrentUser, @"Software\Microsoft\Windows\CurrentVersion\RunOnceEx", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
            targetedFiles.AddRange(getStartupFilesRegistryHelper("HCU_WOW6432_RUN_ONCE_EX_KEY", Registry.CurrentUser, @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\RunOnceEx", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues));

            return targetedFiles;
        }
        #endregion

        #region RunServices Registry

        /// <summary>
        /// Per-user RunServices group, using the same chain.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHCURunServices()
        {
            List<ASEPObject> ASEPObjects = null;

            // Paths only, with no filter.
            return getStartupFilesRegistryHCURunServices(string.Empty, ref ASEPObjects);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHCURunServices(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues = null;

            // Forwards with a null missing-value list.
            return getStartupFilesRegistryHCURunServices(matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getStartupFilesRegistryHCURunServices(string matchFileHash, ref List<ASEPObject> ASEPObjects, ref List<ResourceObjectRegistryValue> InvalidResourceObjectRegistryValues)
        {
            // The results from both views are joined in order: native first, then Wow6432Node.
            List<string> targetedFiles = getStartupFilesRegistryHelper("HCU_RUN_SERVICES_KEY", Registry.CurrentUser, @"Software\Microsoft\Windows\CurrentVersion\RunServices", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues);
            targetedFiles.AddRange(getStartupFilesRegistryHelper("HCU_WOW6432_RUN_SERVICES_KEY", Registry.CurrentUser, @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\RunServices", matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryValues));

            return targetedFiles;
        }
        #endregion

        #region Misc ASEPs

        /// <summary>
        /// Paths only, with no hash filter and no records.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getIEBHOs()
        {
            // Null tells the callee not to build ASEPObject records.
            List<ASEPObject> ASEPObjects = null;

            return getIEBHOs(string.Empty, ref ASEPObjects);
        }

        /// <summary>
        /// Unlike the registry-value groups, the third argument here is a list of
        /// ResourceObjectRegistryKey rather than ResourceObjectRegistryValue.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getIEBHOs(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            // Passed as null, so nothing is collected for missing items.
            List<ResourceObjectRegistryKey> InvalidResourceObjectRegistryKeys = null;

            return getIEBHOs(matchFileHash, ref ASEPObjects, ref InvalidResourceObjectRegistryKeys);
        }
        #endregion

        #endregion
    }
}
