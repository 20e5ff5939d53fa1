/*
 * Looks up installed programs through the Windows Uninstall registry keys and resolves CLSIDs to
 * names. getProgramUninstallLocations supplies the roots. getProgramUninstallStrings matches their
 * subkeys on DisplayName text, and getProgramUninstallers matches them on the file an entry points
 * at. Both log and swallow any exception and return whatever they had collected, so a partial list
 * can come back.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Xml.Serialization;
using Microsoft.Win32.TaskScheduler;
using System.Security.Cryptography;
using System;
using calbeBex.Utilities;
using System.Management;
using System.ServiceProcess;


namespace calbeBex
{
    sealed partial class ASEPs
    {

        /// <summary>
        /// Returns the UninstallString of every program whose DisplayName matches any of the given
        /// patterns, with no duplicates. An exception part way through returns the strings gathered
        /// so far.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getProgramUninstallStrings(List<string> matchDisplayNames)
        {
            List<string> Uninstallers = new List<string>();

            try
            {
                List<KeyValuePair<RegistryKey, string>> ProgramLocations = getProgramUninstallLocations();
                foreach (KeyValuePair<RegistryKey, string> kvp in ProgramLocations)
                {
                    RegistryKey RegHive = kvp.Key;
                    string RegKey = kvp.Value;

                    // Every subkey under an Uninstall root is one installed program.
                    string[] ProgramUninstallers = RegistryUtils.EnumRegistryKeyNames(RegHive, RegKey);

                    foreach (string ProgramUninstaller in ProgramUninstallers)
                    {
                        // Null subkey names are skipped.
                        if (ProgramUninstaller != null)
                        {
                            string RegKeyEXEValue = RegistryUtils.GetRegistryValue(RegHive, RegKey + "\\" + ProgramUninstaller, "DisplayName");
                            foreach (string matchDisplayName in matchDisplayNames)
                            {
                                // && binds tighter than ||. A pattern with "*" has every "*"
                                // removed and becomes a case-insensitive prefix test; a pattern
                                // without it is a case-insensitive substring test. Example: "Foo*"
                                // matches "foo toolbar 2.0" but not "my foo", while "foo" matches
                                // both.
                                if (matchDisplayName.Contains("*") && RegKeyEXEValue.ToLower().StartsWith(matchDisplayName.ToLower().Replace("*", "")) || !matchDisplayName.Contains("*") && RegKeyEXEValue.ToLower().Contains(matchDisplayName.ToLower()))
                                {
                                    string UninstallString = RegistryUtils.GetRegistryValue(RegHive, RegKey + "\\" + ProgramUninstaller, "UninstallString");
                                    // Strings of two characters or fewer are ignored, and a string
                                    // that is already collected is not added again.
                                    if (UninstallString.Length > 2 && !Uninstallers.Contains(UninstallString))
                                    {
                                        Uninstallers.Add(UninstallString);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the failure and falls through, so the caller still gets the partial list.
                Manager.logError("Detection",
                                 "Program uninstalled detection failed",
                                 "ASEPs: getProgramUninstallStrings",
                                 "Unexpected exception encountered while getting program uninstall strings",
                                 ex);
            }
            return Uninstallers;
        }

        /// <summary>
        /// Lists the installed programs whose uninstall entry runs or shows the file (its
        /// UninstallString or DisplayIcon), or, with matchInstallLocation, whose InstallLocation
        /// holds it. Each is added to ASEPObjects as an "Uninstall" ASEP; the uninstall strings
        /// are returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getProgramUninstallers(string FilePath, ref List<ASEPObject> ASEPObjects, bool matchInstallLocation)
        {
            List<string> Uninstallers = new List<string>();
            try
            {
                foreach (KeyValuePair<RegistryKey, string> kvp in getProgramUninstallLocations())
                {
                    foreach (string Program in RegistryUtils.EnumRegistryKeyNames(kvp.Key, kvp.Value))
                    {
                        // Null subkey names are skipped.
                        if (Program == null)
                        {
                            continue;
                        }
                        string ProgramKey = kvp.Value + "\\" + Program;
                        string UninstallString = RegistryUtils.GetRegistryValue(kvp.Key, ProgramKey, "UninstallString");
                        string InstallLocation = RegistryUtils.GetRegistryValue(kvp.Key, ProgramKey, "InstallLocation");
                        // The third test trims trailing slashes from InstallLocation and checks it
                        // as a case-insensitive prefix of FilePath. Example: "C:\Program
                        // Files\Foo\" matches "c:\program files\foo\bin\a.exe". Locations of two
                        // characters or fewer never match.
                        if (FileSystemUtils.filePathsMatch(FileSystemUtils.resolveFilePath(UninstallString), FilePath, false)
                            || FileSystemUtils.filePathsMatch(FileSystemUtils.resolveFilePath(RegistryUtils.GetRegistryValue(kvp.Key, ProgramKey, "DisplayIcon")), FilePath, false)
                            || (matchInstallLocation && InstallLocation.Length > 2 && FilePath.StartsWith(InstallLocation.TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase)))
                        {
                            ASEPObject asepObject = new ASEPObject();
                            asepObject.ASEP = "Uninstall";
                            // Stored lower-cased, unlike the other recorded values.
                            asepObject.FilePath = FilePath.ToLower();
                            asepObject.DisplayName = RegistryUtils.GetRegistryValue(kvp.Key, ProgramKey, "DisplayName");
                            asepObject.Data1 = UninstallString;
                            // The program's own Uninstall subkey is recorded as the entry's
                            // resource.
                            asepObject.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(kvp.Key, ProgramKey));
                            ASEPObjects.Add(asepObject);
                            // Unlike getProgramUninstallStrings, nothing removes duplicates here,
                            // so two matching programs with the same string add it twice.
                            Uninstallers.Add(UninstallString);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError("Detection", "Program uninstaller detection failed", "ASEPs: getProgramUninstallers", "Unexpected exception encountered while getting program uninstallers", ex);
            }
            return Uninstallers;
        }

        /// <summary>
        /// Four roots in a fixed order: machine-wide first, then per-user, each with its native and
        /// Wow6432Node (32-bit) path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<KeyValuePair<RegistryKey, string>> getProgramUninstallLocations()
        {
            List<KeyValuePair<RegistryKey, string>> ProgramLocations = new List<KeyValuePair<RegistryKey, string>>();

            try
            {
                ProgramLocations.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall"));
                ProgramLocations.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, "Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall"));
                ProgramLocations.Add(new KeyValuePair<RegistryKey, string>(Registry.CurrentUser, "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall"));
                ProgramLocations.Add(new KeyValuePair<RegistryKey, string>(Registry.CurrentUser, "Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall"));
            }
            catch (Exception ex)
            {
                Manager.logError("Detection",
                                 "Program uninstalled detection failed",
                                 "ASEPs: getProgramUninstallLocations",
                                 "Unexpected exception encountered while getting program uninstall locations",
                                 ex);
            }
            return ProgramLocations;
        }

        /// <summary>
        /// Returns the CLSID's registered name, or "" when neither lookup finds one or an exception
        /// occurs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getNamefromCLSID(string CLSID)
        {
            string Name = "";
            try
            {
                // The empty value name reads the key's default value. The Wow6432Node entry is
                // tried first, and the native CLSID key is used only when that result is empty.
                Name = RegistryUtils.GetRegistryValue(Registry.ClassesRoot, "Wow6432Node\\CLSID\\" + CLSID, "");
                if (Name.Length == 0)
                {
                    Name = RegistryUtils.GetRegistryValue(Registry.ClassesRoot, "CLSID\\" + CLSID, "");
                }
            }
            catch {}
            return Name;
        }
    }
}
