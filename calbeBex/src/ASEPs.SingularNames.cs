/*
 * Turns a category key string into a singular, human-readable label for one item of that category,
 * through a single static method that checks the key against a fixed series of exact string
 * matches. It reads and writes no fields and keeps no state between calls, so callers can use it
 * at any point and in any order. Keys the chain does not know are returned unchanged, so a caller
 * always gets some text back for non-null input, possibly the raw key itself.
 */
using System.Runtime.CompilerServices;

namespace calbeBex
{
    internal sealed partial class ASEPs
    {
		/// <summary>
		/// The attribute stops the JIT from inlining this method into its callers, so it keeps its
		/// own stack frame wherever it is called from.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static string getASEPNameSingular(string ASEP)
        {
            // Each test uses C# string equality, which is ordinal and case-sensitive and compares
            // whole strings, so "services" or "Services " match nothing and fall through to the
            // final return. A null key also matches no branch and comes back as null. The branches
            // run top to bottom and stop at the first match, and no key appears twice, so their
            // order changes only how many comparisons a lookup costs, not its result.
            if (ASEP == "Services")
            {
                return "Service";
            }
            else if (ASEP == "ServicesPreBoot")
            {
                return "Pre-Boot Driver Service";
            }
            else if (ASEP == "SvcHost")
            {
                return "Svchost.exe Service DLL";
            }
            else if (ASEP == "OptionalExes")
            {
                return "Application";
            }
            else if (ASEP == "DriverServicesNonBoot")
            {
                return "Non-Boot Driver Service";
            }
            else if (ASEP == "RunKeys")
            {
                return "Run Key Entry";
            }
            else if (ASEP == "IEBHOs")
            {
                return "Internet Explorer Browser Helper Object";
            }
            else if (ASEP == "IEExtensions")
            {
                return "Internet Explorer Extension";
            }
            else if (ASEP == "IEURLSearchHooks")
            {
                return "Internet Explorer Search Extension";
            }
            else if (ASEP == "IEToolbars")
            {
                return "Internet Explorer Toolbar";
            }
            else if (ASEP == "ActiveSetup")
            {
                // Because matching is on the whole string, "ActiveSetup" here never catches
                // "ActiveSetupPlus" or "ActiveSetupPlus2". Those keys reach their own branches
                // further down and get longer labels.
                return "Active Setup Entry";
            }
            else if (ASEP == "ChromeExtensions")
            {
                return "Google Chrome Extension";
            }
            else if (ASEP == "FirefoxExtensions")
            {
                return "Mozilla Firefox Extension";
            }
            else if (ASEP == "IPBlacklist")
            {
                return "Suspicious IP Address";
            }
            else if (ASEP == "LaunchItems")
            {
                return "Launch Daemon/ Agent";
            }
            else if (ASEP == "AutoRunBins")
            {
                return "Autorun Application";
            }
            else if (ASEP == "PersistedAutoRunBins")
            {
                return "Parent Application";
            }
            else if (ASEP == "StartupItems")
            {
                return "Startup Item";
            }
            else if (ASEP == "EmetSettings")
            {
                return "EMET DEP/ ASLR Setting";
            }
            else if (ASEP == "WMIFilters")
            {
                return "WMI Filter";
            }
            else if (ASEP == "WMIConsumers")
            {
                return "WMI Consumer";
            }
            else if (ASEP == "WMIBindings")
            {
                // The three binding, filter and consumer keys each have a twin with a "-Modified"
                // suffix below, and no suffix is parsed. "WMIFilters-Modified" gives "Modified WMI
                // Filter" only because it is listed as its own exact key. A suffix not listed,
                // such as "-Removed", would return the key as it stands.
                return "WMI Filter-Filter Binding";
            }
            else if (ASEP == "WMIFilters-Modified")
            {
                return "Modified WMI Filter";
            }
            else if (ASEP == "WMIConsumers-Modified")
            {
                return "Modified WMI Consumer";
            }
            else if (ASEP == "WMIBindings-Modified")
            {
                return "Modified WMI Binding";
            }
            else if (ASEP == "ShimCompatFlags")
            {
                return "Hash w/ Local Compatibility Flag";
            }
            else if (ASEP == "ScheduledTasks")
            {
                return "Scheduled Task";
            }
            else if (ASEP == "PlistFiles")
            {
                return "plist (Property List) File";
            }
            else if (ASEP == "PrefetchEmulation")
            {
                return "Preexecuted Application";
            }
            else if (ASEP == "InterceptionDrivers")
            {
                return "Installed Filter Driver";
            }
            else if (ASEP == "WaitingDrivers")
            {
                return "Installed Driver";
            }
            else if (ASEP == "BundlePlistAuto")
            {
                return "Bundle with plist AutoRun Property";
            }
            else if (ASEP == "BundlePlistContents")
            {
                return "Bundle with plist Property";
            }
            else if (ASEP == "BundlePlistHelper")
            {
                return "Bundle with plist Spawns Helper Property";
            }
            else if (ASEP == "LoadMac")
            {
                // Keys ending in "Mac" keep that suffix only in the key. The labels they map to
                // leave it out, so the displayed text alone does not tell these entries apart from
                // other categories.
                return "AutoLoad Entry";
            }
            else if (ASEP == "DefaultUserShellMac")
            {
                return "Default User Shell Property";
            }
            else if (ASEP == "OfficeManagerMac")
            {
                return "Office AutoRun Template";
            }
            else if (ASEP == "RCitemsMac")
            {
                return "Entry in rc.commom";
            }
            else if (ASEP == "LaunchdOverrideMac")
            {
                return "launchd.authorization Denial Entry";
            }
            else if (ASEP == "LaunchdOverridePlistMac")
            {
                return "Entry in plist for launchd.authorization Denial";
            }
            else if (ASEP == "ReopenedAppsMac")
            {
                return "Reopened Application Entry";
            }
            else if (ASEP == "Folder Actions Setup")
            {
                // This key holds spaces, unlike the other keys, so the caller must pass "Folder
                // Actions Setup" exactly, spacing and capitals included, or the raw string is
                // shown instead of the label.
                return "Folder Action Entry";
            }
            else if (ASEP == "AtJobsPlainText")
            {
                return "plaintext atd Job";
            }
            else if (ASEP == "IPv4TcpRoute")
            {
                // The IPv4 and IPv6 route keys differ only in their address-family digit, and each
                // has its own branch with its own label.
                return "IPv4 TCP/IP Route Entry";
            }
            else if (ASEP == "IPv6TcpRoute")
            {
                return "IPv6 TCP/IP Route Entry";
            }
            else if (ASEP == "HostsFile")
            {
                return "Hosts File Entry";
            }
            else if (ASEP == "AppCertificationEntries")
            {
                return "Certified Application Setting";
            }
            else if (ASEP == "AppInit_DLLs")
            {
                return "AppInit_DLLs Setting";
            }
            else if (ASEP == "KnownManagedDebuggers")
            {
                return "Managed Debugger Setting";
            }
            else if (ASEP == "ShellServiceObjectDelayLoad")
            {
                return "Shell Service Object Delay Loaded Setting";
            }
            else if (ASEP == "ForceFlags")
            {
                return "User Global/ Debugger Flags Setting";
            }
            else if (ASEP == "AutostartsPlus")
            {
                return "Miscellaneous Autostart";
            }
            else if (ASEP == "WERRuntimeExceptionHandlers")
            {
                // This key and "WERPlusExceptionHandlers" further down map to related labels. The
                // later one has " w/ Setting Hash" added, so a display can still tell the two
                // categories apart.
                return "Windows Event Log Runtime Dealer Setting";
            }
            else if (ASEP == "InternetTestUrlMonitorRestriction")
            {
                return "IE Mimetype Security Monitor Setting";
            }
            else if (ASEP == "SecurityProviders")
            {
                return "Local Security Authority Provider";
            }
            else if (ASEP == "NltestDlls")
            {
                return "Domain Controller Test Setting";
            }
            else if (ASEP == "PSProfiles")
            {
                return "Powershell Profile Scripting Setting";
            }
            else if (ASEP == "DbgPrintExts")
            {
                return "Kernel Debugger Extension Setting";
            }
            else if (ASEP == "ActiveSetupPlus")
            {
                // "ActiveSetupPlus2" is tested after "ActiveSetupPlus", but since equality is
                // exact, the order has no effect here. "ActiveSetupPlus2" never matches the
                // shorter key.
                return "Active Setup Entry with Component Unload Process";
            }
            else if (ASEP == "ActiveSetupPlus2")
            {
                return "Active Setup Entry with 3rd Party Payload";
            }
            else if (ASEP == "MyCommonStuff")
            {
                return "Suspicious Binary in Common Application Directory";
            }
            else if (ASEP == "SuspiciousSafeBoot")
            {
                return "Non-Microsoft Safe Mode Service";
            }
            else if (ASEP == "CrashControlSettings")
            {
                return "OS Crash Control Setting";
            }
            else if (ASEP == "AlpcAutoRuns")
            {
                return "Anti-Logging ALPC Port Setting";
            }
            else if (ASEP == "COMHijacks")
            {
                return "Suspicious COM Setting";
            }
            else if (ASEP == "KnownDLLs32bit")
            {
                // The bitness in these two keys is written into the label text itself, so
                // "KnownDLLs64bit" gives "64-bit KnownDLLs Setting".
                return "32-bit KnownDLLs Setting";
            }
            else if (ASEP == "KnownDLLs64bit")
            {
                return "64-bit KnownDLLs Setting";
            }
            else if (ASEP == "COMHijacks32on64")
            {
                // "COMHijacks32on64" is a separate key from "COMHijacks" and adds "32-bit" to its
                // label. Other "32on64" and "64on32" keys further down follow the same pattern.
                return "Suspicious 32-bit COM Setting";
            }
            else if (ASEP == "CustomLSAProviders")
            {
                return "Suspicious Local Security Authority Setting";
            }
            else if (ASEP == "SilentProcessExit")
            {
                return "Suspicious Process Silent Exit Setting";
            }
            else if (ASEP == "ClickOnceAddins")
            {
                return "Clickonce Add-In Setting";
            }
            else if (ASEP == "WERPlusExceptionHandlers")
            {
                return "Windows Event Log Runtime Dealer Setting w/ Setting Hash";
            }
            else if (ASEP == "PrintProcDlls")
            {
                return "Windows Print Monitoring Setting";
            }
            else if (ASEP == "PrintProcBlankDlls")
            {
                // "PrintProcBlankDlls" gets the "PrintProcDlls" label with " w/ Blank Setting"
                // appended, so the two stay distinct when shown side by side.
                return "Windows Print Monitoring Setting w/ Blank Setting";
            }
            else if (ASEP == "BrowserExtensions")
            {
                return "Suspicouus Browser Extension";
            }
            else if (ASEP == "AppPaths")
            {
                return "Suspicious Application Path Entry";
            }
            else if (ASEP == "InstalledComponents")
            {
                return "Installed Component Entry";
            }
            else if (ASEP == "PendingComponents")
            {
                return "Pending Component Entry";
            }
            else if (ASEP == "UserInitLogon")
            {
                return "Userinit Setting";
            }
            else if (ASEP == "ShellCmds")
            {
                return "Suspicious Userinit Shell Setting";
            }
            else if (ASEP == "ImageFileExecOpts")
            {
                return "Execution Hijack of Windows Logon Process";
            }
            else if (ASEP == "SecurityPackages")
            {
                return "Security Package Setting";
            }
            else if (ASEP == "OthersHijacks")
            {
                return "Legacy IMAGE_FILE_EXECUTION_OPTIONS Malware Setting";
            }
            else if (ASEP == "SPP")
            {
                return "Software Protection Platform Setting";
            }
            else if (ASEP == "DriversDownLevel")
            {
                return "Legacy Windows Driver Setting";
            }
            else if (ASEP == "LOLBinHijack32on64")
            {
                return "Living off the Land Binary 32/64-bit Hijack";
            }
            else if (ASEP == "OneDrive")
            {
                return "Active OneDrive Account";
            }
            else if (ASEP == "DriveAutoRuns")
            {
                return "Drive Autorun Configuration";
            }
            else if (ASEP == "DriveFilters")
            {
                return "Drive Filter (Extension)";
            }
            else if (ASEP == "ImportantRunKeys")
            {
                // "ImportantRunKeys" is a separate category from the earlier "RunKeys" and gets
                // its own label. Full-string matching keeps the two from overlapping.
                return "Important Autostart Server";
            }
            else if (ASEP == "ImportantRunKeys32on64")
            {
                return "Important 32-bit Autostart Server";
            }
            else if (ASEP == "LOLBinExec")
            {
                // The three "LOLBinExec" keys differ only by their "32on64" or "64on32" suffix.
                // Their labels mark this with "32/64-bit" and "64/32-bit", so "LOLBinExec64on32"
                // gives "Living Off the Land 64/32-bit Binary Launch of 2nd Binary".
                return "Living Off the Land Binary Launch of 2nd Binary";
            }
            else if (ASEP == "LOLBinExec32on64")
            {
                return "Living Off the Land 32/64-bit Binary Launch of 2nd Binary";
            }
            else if (ASEP == "LOLBinExec64on32")
            {
                return "Living Off the Land 64/32-bit Binary Launch of 2nd Binary";
            }
            else if (ASEP == "AuthenticodeProfileDict")
            {
                return "Suspicious Authenticode Configuration";
            }
            else if (ASEP == "SuspiciousHotfixWOW64Service")
            {
                return "Malicious WOW64 Servicing String";
            }
            else if (ASEP == "Mountpoints")
            {
                return "Drive MRU Mountpoint";
            }
            else if (ASEP == "OutlookAddins")
            {
                return "Maicious Outlook Add-In";
            }
            else if (ASEP == "OutlookMailServers")
            {
                return "Maicious Outlook Mail Server";
            }
            else if (ASEP == "MyBHO")
            {
                return "Suspicious Write-Only Browser Helper Object";
            }
            else if (ASEP == "SystemDrivers")
            {
                return "Malicious Non-Microsoft System Drivers";
            }
            // Any key without a branch reaches this line and is returned unchanged. For example
            // "NewCategory" gives "NewCategory" and null gives null. A new category therefore
            // shows its raw key until a branch is added for it. Adding that branch anywhere in the
            // chain gives the same result, as long as its key does not repeat one already listed,
            // because only the first match is ever returned.
            return ASEP;
        }
    }
}
