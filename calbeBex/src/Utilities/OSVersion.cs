using System;

namespace calbeBex.Utilities
{
    /// <summary>
    /// The system's version as a WindowsVersion number (major times ten plus minor), from what
    /// Environment.OSVersion reports. UAC and the Metro UI are Windows features only.
    /// </summary>
    internal static class OSVersion
    {
        private static int Current
        {
            get { return Environment.OSVersion.Version.Major * 10 + Environment.OSVersion.Version.Minor; }
        }

        internal static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        /// <summary>
        /// Throws NotSupportedException off Windows, before a Windows-only service is opened: a
        /// half-built TaskService, for one, ends the process.
        /// </summary>
        internal static void requireWindows(string feature)
        {
            if (!IsWindows)
            {
                throw new NotSupportedException(feature);
            }
        }

        internal static bool IsBelow(WindowsVersion version)
        {
            return Current < (int)version;
        }

        internal static bool IsAbove(WindowsVersion version)
        {
            return Current > (int)version;
        }

        internal static bool IsAboveOrEqual(WindowsVersion version)
        {
            return Current >= (int)version;
        }

        internal static bool HasUac
        {
            get { return IsWindows && IsAboveOrEqual(WindowsVersion.WindowsVista); }
        }

        internal static bool HasMetroUI
        {
            get { return IsWindows && IsAboveOrEqual(WindowsVersion.Windows8); }
        }
    }
}
