using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace calbeBex.Utilities
{
    /// <summary>
    /// Win32 declarations. The TCP and UDP owner tables are read from /proc/net where Windows'
    /// iphlpapi is not there, in the same row layout.
    /// </summary>
    internal static class NativeMethods
    {
        internal static class SCM_ACCESS
        {
            internal const uint SC_MANAGER_CREATE_SERVICE = 0x0002;
            internal const uint SC_MANAGER_ALL_ACCESS = 0xF003F;
        }

        internal static class SERVICE_ACCESS
        {
            internal const uint SERVICE_ALL_ACCESS = 0xF01FF;
        }

        internal enum SERVICE_CONTROL : uint { STOP = 0x1 }

        [StructLayout(LayoutKind.Sequential)]
        internal struct SERVICE_STATUS
        {
            public int dwServiceType, dwCurrentState, dwControlsAccepted, dwWin32ExitCode, dwServiceSpecificExitCode, dwCheckPoint, dwWaitHint;
        }

        [StructLayout(LayoutKind.Sequential)]
        internal sealed class SERVICE_STATUS_PROCESS
        {
            public int dwServiceType, dwCurrentState, dwControlsAccepted, dwWin32ExitCode, dwServiceSpecificExitCode, dwCheckPoint, dwWaitHint, dwProcessId, dwServiceFlags;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)] public string szTypeName;
        }

        [Flags]
        internal enum SHGFI : uint { Icon = 0x100, LargeIcon = 0x0, SmallIcon = 0x1, SysIconIndex = 0x4000 }

        [StructLayout(LayoutKind.Sequential)]
        internal struct ICONINFO
        {
            public bool fIcon;
            public int xHotspot, yHotspot;
            public IntPtr hbmMask, hbmColor;
        }

        internal enum TCP_TABLE_CLASS { TCP_TABLE_OWNER_PID_ALL = 5 }
        internal enum UDP_TABLE_CLASS { UDP_TABLE_OWNER_PID = 1 }
        internal enum GetWindow_Cmd : uint { GW_HWNDNEXT = 2 }

        [DllImport("kernel32.dll", SetLastError = true)] internal static extern bool CloseHandle(IntPtr hObject);
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)] internal static extern IntPtr OpenSCManager(string machineName, string databaseName, uint access);
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)] internal static extern IntPtr OpenService(IntPtr hSCManager, string serviceName, uint access);
        [DllImport("advapi32.dll", SetLastError = true)] internal static extern bool QueryServiceStatusEx(IntPtr hService, int infoLevel, byte[] buffer, int bufSize, out int bytesNeeded);
        [DllImport("advapi32.dll", SetLastError = true)] internal static extern bool CloseServiceHandle(IntPtr hSCObject);
        [DllImport("advapi32.dll", SetLastError = true)] internal static extern bool DeleteService(IntPtr hService);
        [DllImport("advapi32.dll", SetLastError = true)] internal static extern bool ControlService(IntPtr hService, SERVICE_CONTROL control, ref SERVICE_STATUS status);
        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern IntPtr CreateService(IntPtr hSCManager, string serviceName, string displayName, uint desiredAccess, uint serviceType, uint startType, uint errorControl,
            string binaryPathName, string loadOrderGroup, uint tagId, string dependencies, string serviceStartName, string password);
        [DllImport("user32.dll")] internal static extern bool GetIconInfo(IntPtr hIcon, out ICONINFO piconinfo);
        [DllImport("gdi32.dll")] internal static extern bool DeleteObject(IntPtr hObject);
        [DllImport("user32.dll", SetLastError = true)] internal static extern bool DestroyIcon(IntPtr hIcon);
        [DllImport("shell32.dll", CharSet = CharSet.Auto)] internal static extern IntPtr SHGetFileInfo(string path, uint fileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint flags);
        [DllImport("user32.dll")] internal static extern IntPtr GetTopWindow(IntPtr hWnd);
        [DllImport("user32.dll")] internal static extern IntPtr GetWindow(IntPtr hWnd, GetWindow_Cmd cmd);
        [DllImport("user32.dll")] internal static extern uint GetWindowThreadProcessId(IntPtr hWnd, out int processId);
        [DllImport("user32.dll", CharSet = CharSet.Auto)] internal static extern int GetWindowTextLength(IntPtr hWnd);
        [DllImport("user32.dll", CharSet = CharSet.Auto)] internal static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);
        [DllImport("user32.dll", CharSet = CharSet.Auto)] internal static extern int GetClassName(IntPtr hWnd, StringBuilder className, int maxCount);

        internal const int WM_NCLBUTTONDOWN = 0xA1;
        internal const int HT_CAPTION = 0x2;
        internal const int HTLEFT = 10, HTRIGHT = 11, HTTOP = 12, HTBOTTOM = 15, HTBOTTOMLEFT = 16, HTBOTTOMRIGHT = 17;

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct BLENDFUNCTION
        {
            public byte BlendOp, BlendFlags, SourceConstantAlpha, AlphaFormat;
        }

        [Flags]
        internal enum SetWindowPosFlags : uint { IgnoreResize = 0x1, IgnoreMove = 0x2, IgnoreZOrder = 0x4, DoNotActivate = 0x10 }

        [DllImport("gdi32.dll")] internal static extern IntPtr CreateRoundRectRgn(int left, int top, int right, int bottom, int widthEllipse, int heightEllipse);
        [DllImport("gdi32.dll")] internal static extern IntPtr CreateCompatibleDC(IntPtr hdc);
        [DllImport("gdi32.dll")] internal static extern bool DeleteDC(IntPtr hdc);
        [DllImport("gdi32.dll")] internal static extern IntPtr SelectObject(IntPtr hdc, IntPtr hObject);
        [DllImport("user32.dll")] internal static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("user32.dll")] internal static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);
        [DllImport("user32.dll")] internal static extern bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref System.Drawing.Point pptDst, ref System.Drawing.Size psize,
            IntPtr hdcSrc, ref System.Drawing.Point pprSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags);
        [DllImport("user32.dll")] internal static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll")] internal static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, SetWindowPosFlags flags);
        [DllImport("user32.dll")] internal static extern bool ReleaseCapture();
        [DllImport("user32.dll")] internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll")] internal static extern IntPtr LoadCursor(IntPtr hInstance, int cursorName);

        [DllImport("iphlpapi.dll", EntryPoint = "GetExtendedTcpTable", SetLastError = true)]
        private static extern uint GetExtendedTcpTableNative(byte[] table, out int size, bool order, int af, TCP_TABLE_CLASS tableClass, int reserved);
        [DllImport("iphlpapi.dll", EntryPoint = "GetExtendedUdpTable", SetLastError = true)]
        private static extern uint GetExtendedUdpTableNative(byte[] table, out int size, bool order, int af, UDP_TABLE_CLASS tableClass, int reserved);

        private const uint ERROR_INSUFFICIENT_BUFFER = 122;

        internal static uint GetExtendedTcpTable(byte[] table, out int size, bool order, int af, TCP_TABLE_CLASS tableClass, int reserved)
        {
            if (OSVersion.IsWindows)
            {
                size = table.Length;
                return GetExtendedTcpTableNative(table, out size, order, af, tableClass, reserved);
            }
            return fillTable(readProcNet("/proc/net/tcp", true), 24, table, out size);
        }

        internal static uint GetExtendedUdpTable(byte[] table, out int size, bool order, int af, UDP_TABLE_CLASS tableClass, int reserved)
        {
            if (OSVersion.IsWindows)
            {
                size = table.Length;
                return GetExtendedUdpTableNative(table, out size, order, af, tableClass, reserved);
            }
            return fillTable(readProcNet("/proc/net/udp", false), 12, table, out size);
        }

        private static uint fillTable(List<byte[]> rows, int rowSize, byte[] table, out int size)
        {
            size = 4 + rows.Count * rowSize;
            if (table.Length < size)
            {
                return ERROR_INSUFFICIENT_BUFFER;
            }
            BitConverter.GetBytes(rows.Count).CopyTo(table, 0);
            for (int i = 0; i < rows.Count; i++)
            {
                rows[i].CopyTo(table, 4 + i * rowSize);
            }
            return 0;
        }

        /// <summary>
        /// Rows of /proc/net/tcp or udp in the MIB_TCPROW_OWNER_PID / MIB_UDPROW_OWNER_PID layout:
        /// [state,] address in network order, port in network order, [remote address, port,] PID.
        /// </summary>
        private static List<byte[]> readProcNet(string path, bool tcp)
        {
            // Linux tcp_states (1..11) to MIB_TCP_STATE (1..12).
            int[] tcpStates = { 0, 5, 3, 4, 6, 7, 11, 1, 8, 10, 2, 9 };
            Dictionary<string, int> socketOwners = getSocketOwners();
            List<byte[]> rows = new List<byte[]>();
            string[] lines = File.ReadAllLines(path);
            for (int i = 1; i < lines.Length; i++)
            {
                string[] fields = lines[i].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                List<byte> row = new List<byte>();
                if (tcp)
                {
                    row.AddRange(BitConverter.GetBytes(tcpStates[int.Parse(fields[3], NumberStyles.HexNumber)]));
                }
                row.AddRange(endpointBytes(fields[1]));
                if (tcp)
                {
                    row.AddRange(endpointBytes(fields[2]));
                }
                int pid;
                socketOwners.TryGetValue(fields[9], out pid);
                row.AddRange(BitConverter.GetBytes(pid));
                rows.Add(row.ToArray());
            }
            return rows;
        }

        private static byte[] endpointBytes(string endpoint)
        {
            string[] parts = endpoint.Split(':');
            byte[] bytes = new byte[8];
            BitConverter.GetBytes(uint.Parse(parts[0], NumberStyles.HexNumber)).CopyTo(bytes, 0);
            int port = int.Parse(parts[1], NumberStyles.HexNumber);
            bytes[4] = (byte)(port >> 8);
            bytes[5] = (byte)port;
            return bytes;
        }

        /// <summary>
        /// Socket inode to the PID holding it, from the links in /proc/PID/fd.
        /// </summary>
        private static Dictionary<string, int> getSocketOwners()
        {
            Dictionary<string, int> owners = new Dictionary<string, int>();
            foreach (string dir in Directory.GetDirectories("/proc"))
            {
                int pid;
                if (!int.TryParse(Path.GetFileName(dir), out pid))
                {
                    continue;
                }
                try
                {
                    foreach (string fd in Directory.GetFiles(Path.Combine(dir, "fd")))
                    {
                        string target = ProcessesUtils.readLink(fd);
                        if (target != null && target.StartsWith("socket:["))
                        {
                            owners[target.Substring(8, target.Length - 9)] = pid;
                        }
                    }
                }
                catch { }
            }
            return owners;
        }
    }
}
