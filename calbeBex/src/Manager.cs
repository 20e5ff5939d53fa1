/*
 * Keeps process-wide engine state: a named mutex, an initialized flag, lazily cached assembly
 * location and version strings, and a per-machine identifier kept in the current user's registry.
 * initialize accepts a key only if it equals the MD5 hash of that identifier, then sets network
 * limits and a stored load time. The identifier is reused while its stored hash still matches and
 * is rebuilt otherwise. Failures in any member go to logError, which writes a text file beside the
 * assembly and swallows its own exceptions, so callers get an empty or default value instead of an
 * exception.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;
using calbeBex.Utilities;
using System.Security.Principal;
using System.Reflection;
using Microsoft.Win32.TaskScheduler;
using System.Threading;
using System.Text;
using System.Runtime.CompilerServices;

namespace calbeBex
{
    static class Manager
    {
        /// <summary>
        /// Created when the class is first touched, with initiallyOwned true, so the first thread
        /// to use Manager asks for ownership of this named system-wide mutex.
        /// </summary>
        internal static Mutex mutexHP = new Mutex(true, "calbeBex");
        internal static bool IsInitialized = false;

        internal static bool ScanOnlyMode = false;

        private static string _CurrentDirectory = string.Empty;
        private static string _CurrentPath = string.Empty;
        private static string _CurrentVersion = string.Empty;
        private static string _UUID = string.Empty;
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal static bool initialize(string key)
        {
            try
            {

                // Calls getMachineUUID directly rather than the cached UUID property, so the
                // registry is read again on each call.
                if (key != getMachineUUID().createMD5Hash())
                {
                    return false;
                }

                System.Net.ServicePointManager.DefaultConnectionLimit = 10;
                System.Net.ServicePointManager.MaxServicePoints = 5;

                // A stored load time more than five years old is replaced with now; a newer value
                // is kept as it is.
                if (Settings.getSettingDateTime("EngineLoadTime") < DateTime.Now.AddYears(-5))
                {
                    Settings.setSetting("EngineLoadTime", DateTime.Now);
                }

                IsInitialized = true;

                return true;
            }
            catch (Exception ee)
            {
                logError("calbeBex", "Manager", "initialize", "Section-1", ee);

                return false;

            }

        }

        internal static string CurrentDirectory
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    // Caching rests on the empty string: the catch below stores "" again, so a
                    // failed lookup is retried on the next read.
                    if (_CurrentDirectory == string.Empty)
                    {
                        _CurrentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    }
                }
                catch (Exception ee)
                {
                    logError("calbeBex", "Manager", "CurrentDirectory", "Section-1", ee);
                    _CurrentDirectory = "";
                }

                return _CurrentDirectory;
            }
        }
        internal static string CurrentPath
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                try
                {
                    if (_CurrentPath == string.Empty)
                    {
                        _CurrentPath = Assembly.GetExecutingAssembly().Location;
                    }
                }
                catch (Exception ee)
                {
                    logError("calbeBex", "Manager", "CurrentPath", "Section-1", ee);
                    _CurrentPath = "";
                }

                return _CurrentPath;
            }
        }
        internal static string CurrentVersion
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                try
                {


                    if (_CurrentVersion == string.Empty)
                    {
                        _CurrentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    }
                }
                catch (Exception ee)
                {
                    logError("calbeBex", "Manager", "CurrentVersion", "Section-1", ee);
                    _CurrentVersion = "";
                }

                return _CurrentVersion;
            }
        }
        internal static string UUID
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                // No try here because getMachineUUID catches its own errors; its non-empty
                // fallback is cached like any other result.
                if (_UUID == string.Empty)
                {
                    _UUID = getMachineUUID();
                }

                return _UUID;
            }
        }
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private static string getMachineUUID()
        {
            try
            {

                // Set to false just before the return, so the rebuild branch is reached only when
                // the stored pair is missing, too short or mismatched.
                bool blReset = true;
                string UUID = RegistryUtils.GetRegistryValue(Registry.CurrentUser, "Software\\herdProtect", "Check");
                string checkUUID = RegistryUtils.GetRegistryValue(Registry.CurrentUser, @"Software\Epic", "@");
                // The stored value must be longer than 20 characters and the stored hash longer
                // than 2 before they are compared; a 32-character value made below passes the
                // length test.
                if (UUID.Length > 20 && checkUUID.Length > 2)
                {
                    if (Reason.StringCrypt.createMD5Hash(UUID) == checkUUID)
                    {
                        blReset = false;
                        return UUID;
                    }
                }
                if (blReset)
                {
                    // Falls back to the Windows hardware id, with its surrounding braces removed.
                    UUID = RegistryUtils.GetRegistryValue(Registry.LocalMachine, @"SYSTEM\CurrentControlSet\Control\SystemInformation", "ComputerHardwareId");
                    UUID = UUID.Replace("{", "").Replace("}", "");
                    if (UUID == "00000000-0000-0000-0000-000000000000")
                    {
                        // A random Guid formatted with hyphens has 36 characters; removing the
                        // four hyphens leaves 32 hex digits.
                        UUID = Guid.NewGuid().ToString().Replace("-", "").Replace("{", "");
                    }
                    if (UUID.Length == 0)
                    {
                        UUID = Guid.NewGuid().ToString().Replace("-", "").Replace("{", "");
                    }

                    // The value and its MD5 hash are written as a pair, so the next call finds
                    // them matching and returns the same identifier.
                    checkUUID = Reason.StringCrypt.createMD5Hash(UUID);

                    RegistryUtils.SetRegistryValue(Registry.CurrentUser, "Software\\herdProtect", "Check", UUID);
                    RegistryUtils.SetRegistryValue(Registry.CurrentUser, @"Software\Epic", "@", checkUUID);


                    return UUID;
                }
            }
            catch (Exception ee)
            {
                logError("calbeBex", "Manager", "UUID", "Section-1", ee);
            }
            // Reached only when an exception was caught above.
            return "00000000000000000000000000000000000";
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void logError(string AssemblyName, string ClassName, string MethodName, string SectionName, Exception ee)
        {
            try
            {

                // Uses the same assembly directory as CurrentDirectory but computes it again
                // rather than reading the property, which itself calls logError on failure.
                string errorLog = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "HP_ERRORS.txt");
                // The header of environment details is written only when the log file does not
                // exist yet, so it appears once per file.
                if (!File.Exists(errorLog))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("herdProtect: Engine - " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
                    sb.AppendLine("Location: " + Assembly.GetExecutingAssembly().Location);
                    sb.AppendLine(".NET Version: " + System.Environment.Version.ToString());
                    sb.AppendLine("OSVersion: " + System.Environment.OSVersion.Version.ToString() + " (" + SystemUtils.GetOSName() + ")");
                    sb.AppendLine("OSPack: " + System.Environment.OSVersion.ServicePack.ToString());
                    sb.AppendLine("OSBit: " + (SystemUtils.is64Bit() ? "64 Bit" : "32 Bit"));
                    sb.AppendLine("MFG: " + SystemUtils.GetMfgName());
                    sb.AppendLine("Model: " + SystemUtils.GetMfgModel());
                    sb.AppendLine("Mem: " + SystemUtils.GetSystemTotalPhysicalMemory().ToString());
                    sb.AppendLine("UAC: " + SystemUtils.isUACEnabled());

                    FileSystemUtils.writeFile(errorLog, "File created: " + sb.ToString() + Environment.NewLine, true);

                }

                bool isDebug = false;
                try
                {
                    // The presence of this marker file beside the assembly adds the stack trace to
                    // each entry; a failed check counts as off.
                    isDebug = File.Exists(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "HP_DEBUG.txt"));
                }
                catch { }

                // A null exception gives an empty message and stack text instead of failing.
                FileSystemUtils.writeFile(errorLog, "Time: " + DateTime.Now.ToString() + " Assembly: " + AssemblyName + " Class: " + ClassName + " Method: " + MethodName + " Section: " + SectionName + " Error Msg: " + ((ee != null) ? ee.Message : "") + (isDebug ? " Stack: " + ((ee != null) ? ee.StackTrace : "") : ""), true);


            }
            catch
            {
            }
        }
    }
}
