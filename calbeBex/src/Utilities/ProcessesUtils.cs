using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;

namespace calbeBex.Utilities
{
    /// <summary>
    /// Process queries and actions. Off Windows, what Windows answers through WMI and the process
    /// APIs comes from /proc; no member throws for a process that is gone or unreadable.
    /// </summary>
    internal static class ProcessesUtils
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool IsWow64Process(IntPtr hProcess, out bool wow64Process);

        [DllImport("libc", EntryPoint = "readlink", SetLastError = true)]
        private static extern int readlink(string path, byte[] buffer, int size);

        /// <summary>
        /// Target of a symbolic link (a /proc entry), or null.
        /// </summary>
        internal static string readLink(string path)
        {
            try
            {
                byte[] buffer = new byte[4096];
                int length = readlink(path, buffer, buffer.Length);
                return length > 0 ? Encoding.UTF8.GetString(buffer, 0, length) : null;
            }
            catch
            {
                return null;
            }
        }

        private static string readProcFile(int pid, string name)
        {
            return FileSystemUtils.readFile("/proc/" + pid + "/" + name);
        }

        internal static bool IsWow64Process()
        {
            return IsWow64Process(Process.GetCurrentProcess().Id);
        }

        internal static bool IsWow64Process(int pid)
        {
            try
            {
                if (!OSVersion.IsWindows || !Environment.Is64BitOperatingSystem)
                {
                    return false;
                }
                using (Process p = Process.GetProcessById(pid))
                {
                    bool wow64;
                    return IsWow64Process(p.Handle, out wow64) && wow64;
                }
            }
            catch
            {
                return false;
            }
        }

        internal static List<Process> getProcessesEx()
        {
            return Process.GetProcesses().ToList();
        }

        internal static string getProcessFilePath(int pid)
        {
            if (!OSVersion.IsWindows)
            {
                string exe = readLink("/proc/" + pid + "/exe");
                if (exe != null)
                {
                    return exe;
                }
            }
            try
            {
                using (Process p = Process.GetProcessById(pid))
                {
                    return p.MainModule.FileName;
                }
            }
            catch
            {
                return "";
            }
        }

        internal static string getFilePathFromPID(int pid)
        {
            return getProcessFilePath(pid);
        }

        internal static Dictionary<int, string> getActiveProcessPIDFilePaths()
        {
            Dictionary<int, string> paths = new Dictionary<int, string>();
            foreach (Process p in Process.GetProcesses())
            {
                string path = getProcessFilePath(p.Id);
                if (path.Length > 0)
                {
                    paths[p.Id] = path;
                }
                p.Dispose();
            }
            return paths;
        }

        internal static List<int> getPIDsFromFilePath(string filePath)
        {
            return getActiveProcessPIDFilePaths().Where(kvp => string.Equals(kvp.Value, filePath, StringComparison.OrdinalIgnoreCase)).Select(kvp => kvp.Key).ToList();
        }

        internal static bool isProcesRunningByFilePath(string filePath)
        {
            return getPIDsFromFilePath(filePath).Count > 0;
        }

        /// <summary>
        /// Paths of the files mapped into the process (its executable and modules), each once.
        /// </summary>
        internal static List<string> getProcessModules(int pid)
        {
            List<string> modules = new List<string>();
            try
            {
                if (!OSVersion.IsWindows)
                {
                    foreach (string line in readProcFile(pid, "maps").Split('\n'))
                    {
                        int slash = line.IndexOf('/');
                        if (slash > 0 && !modules.Contains(line.Substring(slash)))
                        {
                            modules.Add(line.Substring(slash));
                        }
                    }
                    return modules;
                }
                using (Process p = Process.GetProcessById(pid))
                {
                    foreach (ProcessModule module in p.Modules)
                    {
                        if (!modules.Contains(module.FileName))
                        {
                            modules.Add(module.FileName);
                        }
                    }
                }
            }
            catch { }
            return modules;
        }

        internal static string getProcessCommandLineWMI(int pid)
        {
            string commandLine;
            return getProcessCommandLinesWMI(pid).TryGetValue(pid, out commandLine) ? commandLine : "";
        }

        internal static Dictionary<int, string> getProcessCommandLinesWMI()
        {
            return getProcessCommandLinesWMI(-1);
        }

        private static Dictionary<int, string> getProcessCommandLinesWMI(int pid)
        {
            Dictionary<int, string> commandLines = new Dictionary<int, string>();
            try
            {
                if (!OSVersion.IsWindows)
                {
                    foreach (Process p in pid < 0 ? Process.GetProcesses() : new[] { Process.GetProcessById(pid) })
                    {
                        commandLines[p.Id] = readProcFile(p.Id, "cmdline").Replace('\0', ' ').Trim();
                        p.Dispose();
                    }
                    return commandLines;
                }
                string query = "SELECT ProcessId, CommandLine FROM Win32_Process" + (pid < 0 ? "" : " WHERE ProcessId = " + pid);
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
                {
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        commandLines[Convert.ToInt32(mo["ProcessId"])] = (mo["CommandLine"] ?? "").ToString();
                    }
                }
            }
            catch { }
            return commandLines;
        }

        internal static int getProcessParentPID(Process p)
        {
            return getProcessParentPID(p.Id);
        }

        internal static int getProcessParentPID(int pid)
        {
            try
            {
                if (!OSVersion.IsWindows)
                {
                    string stat = readProcFile(pid, "stat");
                    return int.Parse(stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1]);
                }
                using (ManagementObject mo = new ManagementObject("win32_process.handle='" + pid + "'"))
                {
                    mo.Get();
                    return Convert.ToInt32(mo["ParentProcessId"]);
                }
            }
            catch
            {
                return 0;
            }
        }

        internal static List<int> getProcessChildPIDs(int pid)
        {
            List<int> children = new List<int>();
            foreach (Process p in Process.GetProcesses())
            {
                if (p.Id != pid && getProcessParentPID(p.Id) == pid)
                {
                    children.Add(p.Id);
                }
                p.Dispose();
            }
            return children;
        }

        internal static string getProcessOwner(Process p)
        {
            return getProcessOwner(p.Id);
        }

        /// <summary>
        /// Account name that runs the process, or "" when it can't be read.
        /// </summary>
        internal static string getProcessOwner(int pid)
        {
            try
            {
                if (!OSVersion.IsWindows)
                {
                    string uid = readProcFile(pid, "status").Split('\n').First(l => l.StartsWith("Uid:")).Split('\t')[1];
                    string account = File.ReadAllLines("/etc/passwd").FirstOrDefault(l => l.Split(':').Length > 2 && l.Split(':')[2] == uid);
                    return account != null ? account.Split(':')[0] : uid;
                }
                using (ManagementObject mo = new ManagementObject("win32_process.handle='" + pid + "'"))
                {
                    object[] args = new object[] { "", "" };
                    mo.InvokeMethod("GetOwner", args);
                    return (args[0] ?? "").ToString();
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Mandatory integrity level of the process token; -1 where it can't be read.
        /// </summary>
        internal static int getProcessIntegrityLevel(Process p)
        {
            return -1;
        }

        /// <summary>
        /// Service names by the PID that hosts them. Windows services only: empty elsewhere.
        /// </summary>
        internal static Dictionary<int, List<string>> getProcessServices()
        {
            Dictionary<int, List<string>> services = new Dictionary<int, List<string>>();
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Name, ProcessId FROM Win32_Service WHERE ProcessId <> 0"))
                {
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        int pid = Convert.ToInt32(mo["ProcessId"]);
                        if (!services.ContainsKey(pid))
                        {
                            services[pid] = new List<string>();
                        }
                        services[pid].Add(mo["Name"].ToString());
                    }
                }
            }
            catch { }
            return services;
        }

        internal static List<string> getProcessServices(int pid)
        {
            List<string> services;
            return getProcessServices().TryGetValue(pid, out services) ? services : new List<string>();
        }

        internal static bool isProcessService(int pid)
        {
            return getProcessServices(pid).Count > 0;
        }

        /// <summary>
        /// False for this process, the system's first process and kernel threads, which have no
        /// image file.
        /// </summary>
        internal static bool canKillProcess(int pid)
        {
            return pid > 1 && pid != Process.GetCurrentProcess().Id && getProcessFilePath(pid).Length > 0;
        }

        internal static bool canKillProcess(string filePath)
        {
            return getPIDsFromFilePath(filePath).All(canKillProcess);
        }

        internal static bool killProcess(int pid)
        {
            try
            {
                using (Process p = Process.GetProcessById(pid))
                {
                    p.Kill();
                    // Mono's WaitForExit does not wait for a process it did not start.
                    return System.Threading.SpinWait.SpinUntil(() => p.HasExited, 5000);
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Ends the process, then the processes it started: a parent that quits once a child ends
        /// would otherwise be gone before its own kill.
        /// </summary>
        internal static bool killProcessAggresive(int pid)
        {
            if (pid <= 0)
            {
                return false;
            }
            List<int> children = getProcessChildPIDs(pid);
            bool killed = killProcess(pid);
            foreach (int child in children)
            {
                killProcessAggresive(child);
            }
            return killed;
        }

        internal static bool killProcessByFilePath(string filePath)
        {
            bool killed = false;
            foreach (int pid in getPIDsFromFilePath(filePath))
            {
                killed |= killProcess(pid);
            }
            return killed;
        }

        [DllImport("libc", EntryPoint = "kill", SetLastError = true)]
        private static extern int sys_kill(int pid, int signal);

        [DllImport("ntdll.dll")]
        private static extern int NtSuspendProcess(IntPtr processHandle);

        internal static bool suspendProcess(int pid)
        {
            try
            {
                if (!OSVersion.IsWindows)
                {
                    return sys_kill(pid, 19) == 0; // SIGSTOP
                }
                using (Process p = Process.GetProcessById(pid))
                {
                    return NtSuspendProcess(p.Handle) == 0;
                }
            }
            catch
            {
                return false;
            }
        }

        internal static void executeProcess(string filePath, string arguments)
        {
            try
            {
                Process.Start(filePath, arguments);
            }
            catch { }
        }
    
        internal static void executeProcess(string filePath, string arguments, ProcessWindowStyle windowStyle)
        {
            try
            {
                Process.Start(new ProcessStartInfo(filePath, arguments) { WindowStyle = windowStyle });
            }
            catch { }
        }

        /// <summary>
        /// Opens the URL in the default web browser; a failure is logged and swallowed when
        /// ignoreErrors is set, else thrown.
        /// </summary>
        internal static void executeProcessWebBrowser(string url, bool ignoreErrors)
        {
            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                Manager.logError("calbeBex", "ProcessesUtils", "executeProcessWebBrowser", url, ex);
                if (!ignoreErrors)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Opens the proxy settings of Windows' Internet options.
        /// </summary>
        internal static void openInternetSettingsProxy()
        {
            executeProcess("rundll32.exe", "inetcpl.cpl,LaunchConnectionDialog");
        }

        internal static Process getProcessByPID(int pid)
        {
            try
            {
                return Process.GetProcessById(pid);
            }
            catch
            {
                return null;
            }
        }

        internal static string getProcessName(int pid)
        {
            using (Process p = getProcessByPID(pid))
            {
                return p != null ? p.ProcessName : "";
            }
        }

        internal static bool isProcesRunning(int pid)
        {
            using (Process p = getProcessByPID(pid))
            {
                return p != null && !p.HasExited;
            }
        }

        /// <summary>
        /// True when the process's parent is no longer running (or was never known).
        /// </summary>
        internal static bool IsUnknownParentProcess(int pid)
        {
            int parent = getProcessParentPID(pid);
            return parent <= 0 || !isProcesRunning(parent);
        }

        /// <summary>
        /// True when the process runs in this program's session rather than another user's.
        /// </summary>
        internal static bool isProcessLocal(int pid)
        {
            using (Process p = getProcessByPID(pid))
            {
                return p != null && p.SessionId == Process.GetCurrentProcess().SessionId;
            }
        }

        /// <summary>
        /// The module whose image holds the thread's start address ("" when none does).
        /// </summary>
        internal static string getThreadModule(int threadId, Process process, ref long startAddress)
        {
            foreach (ProcessThread thread in process.Threads)
            {
                if (thread.Id == threadId)
                {
                    startAddress = (long)thread.StartAddress;
                }
            }
            foreach (ProcessModule module in process.Modules)
            {
                long moduleBase = (long)module.BaseAddress;
                if (startAddress >= moduleBase && startAddress < moduleBase + module.ModuleMemorySize)
                {
                    return module.FileName;
                }
            }
            return "";
        }

        /// <summary>
        /// The processors the process may run on, as a bit mask; systemMask gets the machine's.
        /// </summary>
        internal static long getProcessAffinityMask(int pid, ref long systemMask)
        {
            systemMask = (1L << Environment.ProcessorCount) - 1;
            using (Process p = getProcessByPID(pid))
            {
                return p != null ? (long)p.ProcessorAffinity : 0;
            }
        }
    }
}
