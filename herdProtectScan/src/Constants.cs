using calbeBex.Utilities;

namespace herdProtectScan
{
    internal static class parameters
    {
        /// <summary>The page that shows a finished scan; the scan's figures are appended as query values.</summary>
        internal const string WEB_PAGE_SCAN_COMPLETED = "http://www.herdprotect.example/scancompleted.aspx?";
    }

    /// <summary>Labels of the log lines written by the security overview.</summary>
    internal static class LogEventIDS
    {
        internal static class EVENT_PROCESS
        {
            internal const string Threats_Show = "Threats_Show";
        }
    }

    internal static class LogManager_Tasks
    {
        internal const string UserHandledSecurityIssue = "UserHandledSecurityIssue";
    }

    internal static class NoiseFilter
    {
        internal static bool iWin7andAbove()
        {
            return OSVersion.IsAboveOrEqual(WindowsVersion.Windows7);
        }
    }
}

namespace herdProtectScan.Utilities
{
    internal static partial class Common
    {
        internal static string getFileName(string filePath)
        {
            return FileSystemUtils.getFileNameFromPath(filePath);
        }
    }
}

namespace herdProtectEULA
{
    internal static class ttlConsts
    {
        internal const string LOG_LINE = "herdProtectScan";
    }
}

// Imported by frmFileDetails.HtmlView.cs; no type of them is used.
namespace herdProtectLib { }
namespace Secretary { }
