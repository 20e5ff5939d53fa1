using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace calbeBex.Utilities
{
    /// <summary>
    /// File and path helpers. Hashes are lowercase hex and "" when the file can't be read; the
    /// queries answer "" or an empty value rather than throw.
    /// </summary>
    internal static class FileSystemUtils
    {
        [DllImport("sfc.dll", CharSet = CharSet.Unicode)]
        private static extern bool SfcIsFileProtected(IntPtr rpcHandle, string path);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool MoveFileEx(string existingFileName, string newFileName, int flags);

        private const int MOVEFILE_DELAY_UNTIL_REBOOT = 0x4;

        /// <summary>Executables that run another file named on their command line.</summary>
        private static readonly string[] GenericHostProcessors = { "wscript.exe", "cscript.exe", "mshta.exe", "rundll32.exe", "regsvr32.exe", "java.exe", "javaw.exe", "mono", "mono-sgen" };

        private static string hashFile(HashAlgorithm algorithm, string filePath)
        {
            try
            {
                using (algorithm)
                using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                {
                    return BitConverter.ToString(algorithm.ComputeHash(stream)).Replace("-", "").ToLower();
                }
            }
            catch
            {
                return "";
            }
        }

        internal static string fileMD5(this string filePath)
        {
            return hashFile(MD5.Create(), filePath);
        }

        /// <summary>
        /// MD5 of the file; a failure is logged when logErrors is set.
        /// </summary>
        internal static string fileMD5(this string filePath, bool logErrors)
        {
            string hash = fileMD5(filePath);
            if (hash.Length == 0 && logErrors)
            {
                Manager.logError("calbeBex", "FileSystemUtils", "fileMD5", filePath, null);
            }
            return hash;
        }

        internal static string fileSHA1(string filePath)
        {
            return hashFile(SHA1.Create(), filePath);
        }

        internal static string fileSHA256(string filePath)
        {
            return hashFile(SHA256.Create(), filePath);
        }

        internal static string readFile(string filePath)
        {
            try
            {
                return File.ReadAllText(filePath);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Writes the text as one line, appended or into a new file.
        /// </summary>
        internal static bool writeFile(string filePath, string text, bool append)
        {
            try
            {
                if (append)
                {
                    File.AppendAllText(filePath, text + Environment.NewLine);
                }
                else
                {
                    File.WriteAllText(filePath, text + Environment.NewLine);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        internal static byte[] getFileBytes(string filePath)
        {
            return File.ReadAllBytes(filePath);
        }

        internal static long getFileSize(string filePath)
        {
            try
            {
                return new FileInfo(filePath).Length;
            }
            catch
            {
                return 0;
            }
        }

        internal static DateTime getFileCreationTime(string filePath)
        {
            return File.GetCreationTime(filePath);
        }

        /// <summary>
        /// When the file was put on this machine: a copy keeps its source's write time but gets a
        /// new creation time.
        /// </summary>
        internal static DateTime getFileInstallDate(string filePath)
        {
            return getFileCreationTime(filePath);
        }

        internal static DateTime getLinkerTimestamp(string filePath)
        {
            return new PEHeader(filePath, false).TimeStamp;
        }

        internal static string getFilePublisher(string filePath)
        {
            try
            {
                return FileVersionInfo.GetVersionInfo(filePath).CompanyName ?? "";
            }
            catch
            {
                return "";
            }
        }

        internal static string getFileNameFromPath(string filePath)
        {
            return filePath.Substring(Math.Max(filePath.LastIndexOf('\\'), filePath.LastIndexOf('/')) + 1);
        }

        internal static bool isPE(string filePath)
        {
            try
            {
                return new PEHeader(filePath, false) != null;
            }
            catch
            {
                return false;
            }
        }

        internal static bool isCLRAssembly(string filePath)
        {
            try
            {
                return AssemblyName.GetAssemblyName(filePath) != null;
            }
            catch
            {
                return false;
            }
        }

        internal static bool isFileWFPProtected(string filePath)
        {
            try
            {
                return OSVersion.IsWindows && SfcIsFileProtected(IntPtr.Zero, filePath);
            }
            catch
            {
                return false;
            }
        }

        internal static void getSignerDetails(string filePath, ref string signerName, ref string authority, ref string expirationDate, ref string effectiveDate,
            ref string certHash, ref string subject, ref string issuer, ref string serialNumber)
        {
            try
            {
                X509Certificate2 cert = new X509Certificate2(X509Certificate.CreateFromSignedFile(filePath));
                signerName = cert.GetNameInfo(X509NameType.SimpleName, false);
                authority = cert.GetNameInfo(X509NameType.SimpleName, true);
                expirationDate = cert.GetExpirationDateString();
                effectiveDate = cert.GetEffectiveDateString();
                certHash = cert.GetCertHashString();
                subject = cert.Subject;
                issuer = cert.Issuer;
                serialNumber = cert.GetSerialNumberString();
            }
            catch { }
        }

        internal static bool fileExistsEx(string filePath)
        {
            return File.Exists(filePath);
        }

        internal static bool fileCopy(string source, string destination, bool overwrite)
        {
            File.Copy(source, destination, overwrite);
            return true;
        }

        internal static bool copyFolder(string source, string destination, bool overwrite)
        {
            Directory.CreateDirectory(destination);
            foreach (string file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(destination, Path.GetFileName(file)), overwrite);
            }
            foreach (string folder in Directory.GetDirectories(source))
            {
                copyFolder(folder, Path.Combine(destination, Path.GetFileName(folder)), overwrite);
            }
            return true;
        }

        internal static bool folderDelete(string folderPath, bool recursive)
        {
            try
            {
                Directory.Delete(folderPath, recursive);
            }
            catch { }
            return !Directory.Exists(folderPath);
        }

        internal static bool fileDelete(string filePath, bool killLockingProcesses)
        {
            return fileDelete(filePath, killLockingProcesses, false);
        }

        internal static bool fileDelete(string filePath, bool killLockingProcesses, bool dontKillParentProcess)
        {
            bool rebootRequired;
            return fileDelete(filePath, killLockingProcesses, out rebootRequired, dontKillParentProcess);
        }

        /// <summary>
        /// Deletes the file. When it is held open, the processes holding it are ended first if
        /// asked (the parent of this process is spared if asked); on Windows a file that still
        /// can't go is marked for deletion at the next reboot.
        /// </summary>
        internal static bool fileDelete(string filePath, bool killLockingProcesses, out bool rebootRequired, bool dontKillParentProcess)
        {
            rebootRequired = false;
            try
            {
                File.Delete(filePath);
            }
            catch
            {
                if (killLockingProcesses)
                {
                    int parent = ProcessesUtils.getProcessParentPID(Process.GetCurrentProcess().Id);
                    foreach (int pid in getFileLockingPids(filePath))
                    {
                        if (!(dontKillParentProcess && pid == parent))
                        {
                            ProcessesUtils.killProcess(pid);
                        }
                    }
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch { }
                }
                if (File.Exists(filePath) && OSVersion.IsWindows)
                {
                    try
                    {
                        rebootRequired = MoveFileEx(filePath, null, MOVEFILE_DELAY_UNTIL_REBOOT);
                        return rebootRequired;
                    }
                    catch { }
                }
            }
            return !File.Exists(filePath);
        }

        internal static bool isFileLocked(string filePath, FileAccess access)
        {
            try
            {
                using (new FileStream(filePath, FileMode.Open, access, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// PIDs of the processes that have the file open (from /proc/PID/fd).
        /// </summary>
        internal static List<int> getFileLockingPids(string filePath)
        {
            List<int> pids = new List<int>();
            string fullPath = Path.GetFullPath(filePath);
            foreach (Process p in Process.GetProcesses())
            {
                try
                {
                    if (Directory.GetFiles("/proc/" + p.Id + "/fd").Any(fd => ProcessesUtils.readLink(fd) == fullPath))
                    {
                        pids.Add(p.Id);
                    }
                }
                catch { }
                p.Dispose();
            }
            return pids;
        }

        internal static string pathCommonStartup()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonStartup);
        }

        /// <summary>
        /// The root of the drive Windows is on, such as C:\ ("" where there is none).
        /// </summary>
        internal static string pathWindows()
        {
            string windows = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            return windows.Length > 0 ? Path.GetPathRoot(windows) : "";
        }

        internal static string filePathExplorer()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "explorer.exe");
        }

        internal static bool filePathsMatch(string path1, string path2, bool caseSensitive)
        {
            Func<string, string> normalise = p => p.Trim().Trim('"').Replace('/', '\\').TrimEnd('\\');
            return string.Equals(normalise(path1), normalise(path2), caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Raw registry or command-line data made plain: white space and quotes trimmed, and an
        /// auto-generated trailing 32-digit hex id (with its separator) dropped.
        /// </summary>
        internal static string cleanFilePath(string data)
        {
            return Regex.Replace(data.Trim().Trim('"').Trim(), "[_\\- ]?[0-9a-fA-F]{32}$", "");
        }

        /// <summary>
        /// Splits a command line into its first item (quoted or not) and the rest.
        /// </summary>
        private static string[] splitCommandLine(string commandLine)
        {
            string line = commandLine.Trim();
            if (line.StartsWith("\""))
            {
                int end = line.IndexOf('"', 1);
                return end < 0 ? new[] { line.Substring(1), "" } : new[] { line.Substring(1, end - 1), line.Substring(end + 1).Trim() };
            }
            int space = line.IndexOf(' ');
            return space < 0 ? new[] { line, "" } : new[] { line.Substring(0, space), line.Substring(space + 1).Trim() };
        }

        internal static string resolveFilePath(string rawPath)
        {
            return resolveFilePath(rawPath, true, true);
        }

        /// <summary>
        /// Turns registry or command-line data (quotes, arguments, environment variables, NT
        /// prefixes, bare names) into the path of a file. Without a file found it gives the
        /// cleaned first item; "" for empty data. searchPath looks bare names up in the folders of
        /// PATH, tryArguments retries an unquoted line cut at each space.
        /// </summary>
        internal static string resolveFilePath(string rawPath, bool searchPath, bool tryArguments)
        {
            try
            {
                if (string.IsNullOrEmpty(rawPath) || rawPath.Trim().Length == 0)
                {
                    return "";
                }
                string data = Environment.ExpandEnvironmentVariables(rawPath.Trim());
                if (data.StartsWith(@"\??\"))
                {
                    data = data.Substring(4);
                }
                if (data.StartsWith(@"\SystemRoot\", StringComparison.OrdinalIgnoreCase))
                {
                    data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), data.Substring(12));
                }
                if (File.Exists(data.Trim('"')))
                {
                    return data.Trim('"');
                }
                string first = splitCommandLine(data)[0].Split(',')[0];
                if (File.Exists(first))
                {
                    return first;
                }
                if (tryArguments && !data.StartsWith("\""))
                {
                    for (int space = data.IndexOf(' '); space > 0; space = data.IndexOf(' ', space + 1))
                    {
                        if (File.Exists(data.Substring(0, space)))
                        {
                            return data.Substring(0, space);
                        }
                    }
                }
                if (searchPath && !Path.IsPathRooted(first))
                {
                    foreach (string folder in (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator))
                    {
                        foreach (string candidate in new[] { first, first + ".exe" })
                        {
                            if (folder.Length > 0 && File.Exists(Path.Combine(folder, candidate)))
                            {
                                return Path.Combine(folder, candidate);
                            }
                        }
                    }
                }
                return first;
            }
            catch
            {
                return "";
            }
        }

        internal static string getFilePathArguments(string commandLine)
        {
            return splitCommandLine(commandLine)[1];
        }

        /// <summary>
        /// The host's path when the executable is a generic host that runs a file named on its
        /// command line (script hosts, rundll32, Java, Mono), else "".
        /// </summary>
        internal static string getGenericHostProcessor(string exePath)
        {
            return GenericHostProcessors.Contains(getFileNameFromPath(exePath).ToLower()) ? exePath : "";
        }

        /// <summary>
        /// The file a generic host runs: the first item after the host that is not a switch.
        /// </summary>
        internal static string getCommandFilePathFromGenericHostProcessor(string commandLine)
        {
            string[] parts = splitCommandLine(commandLine);
            while (parts[1].Length > 0)
            {
                parts = splitCommandLine(parts[1]);
                if (!parts[0].StartsWith("-") && !(parts[0].StartsWith("/") && !File.Exists(parts[0])))
                {
                    return parts[0].Split(',')[0];
                }
            }
            return "";
        }

        /// <summary>
        /// Target of a shell link (.lnk): the LinkInfo's local base path and common path suffix.
        /// </summary>
        internal static string resolveLNKPath(string lnkPath, bool logErrors)
        {
            try
            {
                byte[] data = File.ReadAllBytes(lnkPath);
                int flags = BitConverter.ToInt32(data, 0x14);
                int offset = 0x4C;
                if ((flags & 0x1) != 0)
                {
                    offset += 2 + BitConverter.ToUInt16(data, offset);
                }
                if ((flags & 0x2) == 0)
                {
                    return "";
                }
                Func<int, string> readString = start => Encoding.Default.GetString(data, start, Array.IndexOf(data, (byte)0, start) - start);
                return readString(offset + BitConverter.ToInt32(data, offset + 16)) + readString(offset + BitConverter.ToInt32(data, offset + 24));
            }
            catch (Exception ex)
            {
                if (logErrors)
                {
                    Manager.logError("calbeBex", "FileSystemUtils", "resolveLNKPath", lnkPath, ex);
                }
                return "";
            }
        }

        internal static string getFilePathFromCLSID(string clsid)
        {
            return getFilePathFromCLSID(clsid, false);
        }

        /// <summary>
        /// The COM server file of a CLSID (InprocServer32, else LocalServer32), also looking in
        /// the 32-bit view when asked.
        /// </summary>
        internal static string getFilePathFromCLSID(string clsid, bool includeWow6432)
        {
            foreach (string root in includeWow6432 ? new[] { "CLSID\\", "Wow6432Node\\CLSID\\" } : new[] { "CLSID\\" })
            {
                foreach (string server in new[] { "\\InprocServer32", "\\LocalServer32" })
                {
                    string data = RegistryUtils.GetRegistryValue(Registry.ClassesRoot, root + clsid + server, "");
                    if (data.Length > 0)
                    {
                        return resolveFilePath(data);
                    }
                }
            }
            return "";
        }

        internal static string getProgIDFromCLSID(string clsid)
        {
            return RegistryUtils.GetRegistryValue(Registry.ClassesRoot, "CLSID\\" + clsid + "\\ProgID", "");
        }

        internal static List<string> getCLSIDsByImplementedCategories(string categoryId)
        {
            return RegistryUtils.EnumRegistryKeyNames(Registry.ClassesRoot, "CLSID").Where(clsid => clsid != null)
                .Where(clsid => RegistryUtils.RegistryKeyExists(Registry.ClassesRoot, "CLSID\\" + clsid + "\\Implemented Categories\\" + categoryId)).ToList();
        }

        internal static List<string> getFileCLSIDs(string filePath)
        {
            return RegistryUtils.EnumRegistryKeyNames(Registry.ClassesRoot, "CLSID").Where(clsid => clsid != null)
                .Where(clsid => filePathsMatch(getFilePathFromCLSID(clsid), filePath, false)).ToList();
        }

        /// <summary>
        /// Unregisters a COM server file the way regsvr32 /u does; false where there is no
        /// regsvr32.
        /// </summary>
        internal static bool unregisterCOM(string filePath)
        {
            try
            {
                using (Process p = Process.Start(new ProcessStartInfo("regsvr32.exe", "/u /s \"" + filePath + "\"") { UseShellExecute = false }))
                {
                    p.WaitForExit(30000);
                    return p.ExitCode == 0;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
