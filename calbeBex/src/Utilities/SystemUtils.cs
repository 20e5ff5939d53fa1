using System;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using Microsoft.Win32;

namespace calbeBex.Utilities
{
    /// <summary>
    /// Facts about this machine, from the Windows registry and WMI or, elsewhere, from /etc,
    /// /proc and /sys. No member throws: what can't be read is "" (or its type's zero).
    /// </summary>
    internal static class SystemUtils
    {
        private const string WindowsNTKey = "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion";
        private const string BiosKey = "HARDWARE\\DESCRIPTION\\System\\BIOS";

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibraryEx(string fileName, IntPtr file, uint flags);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int LoadString(IntPtr instance, int id, StringBuilder buffer, int bufferMax);

        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(IntPtr module);

        private static string readText(string path)
        {
            return FileSystemUtils.readFile(path).Trim();
        }

        private static string wmiValue(string wmiClass, string property)
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT " + property + " FROM " + wmiClass))
                {
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        return (mo[property] ?? "").ToString().Trim();
                    }
                }
            }
            catch { }
            return "";
        }

        internal static string GetOSName()
        {
            string name = RegistryUtils.GetRegistryValue(Registry.LocalMachine, WindowsNTKey, "ProductName");
            if (name.Length == 0)
            {
                string line = readText("/etc/os-release").Split('\n').FirstOrDefault(l => l.StartsWith("PRETTY_NAME="));
                name = line != null ? line.Substring(12).Trim('"') : Environment.OSVersion.VersionString;
            }
            return name;
        }

        internal static bool is64Bit()
        {
            return Environment.Is64BitOperatingSystem;
        }

        internal static string GetMfgName()
        {
            string name = RegistryUtils.GetRegistryValue(Registry.LocalMachine, BiosKey, "SystemManufacturer");
            return name.Length > 0 ? name : readText("/sys/class/dmi/id/sys_vendor");
        }

        internal static string GetMfgModel()
        {
            string model = RegistryUtils.GetRegistryValue(Registry.LocalMachine, BiosKey, "SystemProductName");
            return model.Length > 0 ? model : readText("/sys/class/dmi/id/product_name");
        }

        internal static string GetMfgNameWMI()
        {
            return wmiValue("Win32_ComputerSystem", "Manufacturer");
        }

        internal static string GetMfgModelWMI()
        {
            return wmiValue("Win32_ComputerSystem", "Model");
        }

        /// <summary>
        /// Installed memory in bytes.
        /// </summary>
        internal static ulong GetSystemTotalPhysicalMemory()
        {
            ulong bytes;
            if (ulong.TryParse(wmiValue("Win32_ComputerSystem", "TotalPhysicalMemory"), out bytes))
            {
                return bytes;
            }
            string line = readText("/proc/meminfo").Split('\n').FirstOrDefault(l => l.StartsWith("MemTotal:"));
            return line != null && ulong.TryParse(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1], out bytes) ? bytes * 1024 : 0;
        }

        internal static bool isUACEnabled()
        {
            return RegistryUtils.GetRegistryValue(Registry.LocalMachine, "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Policies\\System", "EnableLUA") == "1";
        }

        internal static bool isRunAsAdmin()
        {
            try
            {
                return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// When the system was installed: Windows' InstallDate, else the age of the root folder.
        /// </summary>
        internal static DateTime GetOSInstallDate()
        {
            long seconds;
            if (long.TryParse(RegistryUtils.GetRegistryValue(Registry.LocalMachine, WindowsNTKey, "InstallDate"), out seconds))
            {
                return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds).ToLocalTime();
            }
            try
            {
                return Directory.GetCreationTime(Path.GetPathRoot(Environment.SystemDirectory.Length > 0 ? Environment.SystemDirectory : "/"));
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// String resource id of a DLL or EXE (what "@file.dll,-id" names); "" off Windows.
        /// </summary>
        internal static string getStringResource(string filePath, int resourceId)
        {
            try
            {
                IntPtr module = LoadLibraryEx(filePath, IntPtr.Zero, 0x2);
                if (module == IntPtr.Zero)
                {
                    return "";
                }
                StringBuilder buffer = new StringBuilder(1024);
                int length = LoadString(module, resourceId, buffer, buffer.Capacity);
                FreeLibrary(module);
                return length > 0 ? buffer.ToString() : "";
            }
            catch
            {
                return "";
            }
        }
    }
}
