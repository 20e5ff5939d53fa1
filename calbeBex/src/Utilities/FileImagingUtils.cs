using System.Runtime.InteropServices;
using System.Drawing;
using System;
namespace calbeBex.Utilities
{
    /// <summary>
    /// Wraps the shell icon lookup. Both methods return null when the path is excluded or the
    /// lookup fails.
    /// </summary>
    internal sealed class FileImagingUtils
    {
        public static Icon getFileIconSmall(string FilePath)
        {
            Icon ct = null;

            try
            {
                // The prefix check sits inside the try here, so a null path gives null rather than
                // an exception.
                if (FilePath.StartsWith(StringDecryptor.Decrypt(152060)) == false)
                {
                    var shinfo = new NativeMethods.SHFILEINFO();
                    NativeMethods.SHGetFileInfo(FilePath, 0, ref shinfo, (uint)Marshal.SizeOf(shinfo), (uint)(NativeMethods.SHGFI.Icon | NativeMethods.SHGFI.SmallIcon | NativeMethods.SHGFI.SysIconIndex));
                    // The clone owns its own copy, which lets the native handle be destroyed right
                    // after.
                    ct = (Icon)Icon.FromHandle(shinfo.hIcon).Clone();
                    NativeMethods.DestroyIcon(shinfo.hIcon);
                }
            }
            catch { }

            return ct;
        }

        public static Icon getFileIconLarge(string FilePath)
        {
            Icon ct = null;

            if (FilePath.StartsWith(StringDecryptor.Decrypt(152068)) == false)
            {
                try
                {
                    var shinfo = new NativeMethods.SHFILEINFO();
                    NativeMethods.SHGetFileInfo(FilePath, 0, ref shinfo, (uint)Marshal.SizeOf(shinfo), (uint)(NativeMethods.SHGFI.Icon | NativeMethods.SHGFI.LargeIcon | NativeMethods.SHGFI.SysIconIndex));
                    ct = Icon.FromHandle(shinfo.hIcon);
                    ct = (Icon)Icon.FromHandle(shinfo.hIcon).Clone();
                    NativeMethods.DestroyIcon(shinfo.hIcon);
                }
                catch { }
            }
            return ct;
        }
    }
}
