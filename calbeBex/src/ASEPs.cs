/*
 * Collects resource paths from a fixed, ordered series of per-category getters and merges them
 * into one list, while the same getters add entry details to a caller-supplied list of ASEPObject.
 * Each public entry point funnels into the three-argument getASEPMatchingResourceObjects. That
 * method selects categories by comparing a name against the ASEP_ string constants and passes the
 * hash filter and the shared object list to each chosen getter. The two outputs are separate: the
 * returned list holds only paths, and the ref list gathers the objects. A caller that wants both
 * reads the returned list and keeps the list it passed by ref.
 */
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using System.Collections.Generic;
using System.ServiceProcess;
using System.ServiceProcess.Design;
using calbeBex;
using System.Runtime.CompilerServices;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Management;
using System.EnterpriseServices;

namespace calbeBex
{
    internal sealed partial class ASEPs
    {
        /// <summary>
        /// These strings are the only keys the dispatcher accepts for choosing a single category.
        /// Matching uses C# string ==, so it is ordinal and case-sensitive: "services" selects
        /// nothing, while "Services" selects the Services getter. 60 of these 101 constants have a
        /// branch in the dispatcher. The other 41, from ASEP_IEURLs to ASEP_SessionManagerExecute,
        /// are not tested there. Passing one of them yields an empty list.
        /// </summary>
        public const string ASEP_Services = "Services";
        public const string ASEP_Drivers = "Drivers";
        public const string ASEP_StartupFilesUser = "StartupFilesUser";
        public const string ASEP_StartupFilesAllUsers = "StartupFilesAllUsers";
        public const string ASEP_StartupFilesRegistryHLMRun = "StartupFilesRegistryHLMRun";
        public const string ASEP_StartupFilesRegistryHLMRunOnce = "StartupFilesRegistryHLMRunOnce";
        public const string ASEP_StartupFilesRegistryHLMRunOnceSetup = "StartupFilesRegistryHLMRunOnceSetup";
        public const string ASEP_StartupFilesRegistryHLMRunOnceEx = "StartupFilesRegistryHLMRunOnceEx";
        public const string ASEP_StartupFilesRegistryHLMRunServices = "StartupFilesRegistryHLMRunServices";
        public const string ASEP_StartupFilesRegistryHLMRunServicesOnce = "StartupFilesRegistryHLMRunServicesOnce";
        public const string ASEP_StartupFilesRegistryHCURun = "StartupFilesRegistryHCURun";
        public const string ASEP_StartupFilesRegistryHCURunOnce = "StartupFilesRegistryHCURunOnce";
        public const string ASEP_StartupFilesRegistryHCURunOnceSetup = "StartupFilesRegistryHCURunOnceSetup";
        public const string ASEP_StartupFilesRegistryHCURunOnceEx = "StartupFilesRegistryHCURunOnceEx";
        public const string ASEP_StartupFilesRegistryHCURunServices = "StartupFilesRegistryHCURunServices";
        /// <summary>
        /// These IE constants are not handled alike. IEPluginExtensions and IEPlugins are only in
        /// the by-name group at the end of the dispatcher, so a full scan skips them. IEBHOs
        /// through IEActiveXObjects run in a full scan as well.
        /// </summary>
        public const string ASEP_IEBHOs = "IEBHOs";
        public const string ASEP_IEToolbars = "IEToolbars";
        public const string ASEP_IEExtensions = "IEExtensions";
        public const string ASEP_IEExplorerBars = "IEExplorerBars";
        public const string ASEP_IEPluginExtensions = "IEPluginExtensions";
        public const string ASEP_IEPlugins = "IEPlugins";
        public const string ASEP_IEShellBrowsers = "IEShellBrowsers";
        public const string ASEP_IEWebBrowsers = "IEWebBrowsers";
        public const string ASEP_IEURLSearchHooks = "IEURLSearchHooks";
        public const string ASEP_IEActiveXObjects = "IEActiveXObjects";
        public const string ASEP_ShellExecuteHooks = "ShellExecuteHooks";
        public const string ASEP_AppInitDLLs = "AppInitDLLs";
        public const string ASEP_ShellServiceObjectDelayLoads = "ShellServiceObjectDelayLoads";
        public const string ASEP_ActiveXInstalls = "ActiveXInstalls";
        public const string ASEP_ShellOpenCommands = "ShellOpenCommands";
        public const string ASEP_PROTOCOLSFilters = "PROTOCOLSFilters";
        public const string ASEP_PROTOCOLSHandlers = "PROTOCOLSHandlers";
        public const string ASEP_PROTOCOLSNameSpaceHandlers = "PROTOCOLSNameSpaceHandlers";
        public const string ASEP_SharedTaskScheduler = "SharedTaskScheduler";
        public const string ASEP_ScheduledTasks = "ScheduledTasks";
        public const string ASEP_ScheduledTasksStartups = "ScheduledTasksStartups";
        public const string ASEP_ContextMenuHandlers = "ContextMenuHandlers";
        public const string ASEP_PoliciesExplorerRun = "PoliciesExplorerRun";
        public const string ASEP_StartupFilesUserInitKey = "StartupFilesUserInitKey";
        public const string ASEP_StartupFilesWinlogonShell = "StartupFilesWinlogonShell";
        public const string ASEP_StartupFilesNotify = "StartupFilesNotify";
        public const string ASEP_StartupFilesWindowsLoadKey = "StartupFilesWindowsLoadKey";
        public const string ASEP_WinsockLSPs = "WinsockLSPs";
        public const string ASEP_WindowsFirewallFiles = "WindowsFirewallFiles";
        public const string ASEP_SearchHandlers = "SearchHandlers";
        public const string ASEP_AutoplayHandlers = "AutoplayHandlers";
        public const string ASEP_IEMenuExts = "IEMenuExts";
        public const string ASEP_IEURLs = "IEURLs";
        public const string ASEP_Scrnsaves = "Scrnsaves";
        public const string ASEP_Wallpapers = "Wallpapers";
        public const string ASEP_DataHandlers = "DataHandlers";
        public const string ASEP_CopyHookHandlers = "CopyHookHandlers";
        public const string ASEP_ShellIconHandlers = "ShellIconHandlers";
        public const string ASEP_ApprovedShellExtensions = "ApprovedShellExtensions";
        /// <summary>
        /// Constants from here through ASEP_IniFileMappingsSystemINI have no branch in the
        /// dispatcher. A call naming any of them returns an empty list and leaves ASEPObjects as it
        /// was.
        /// </summary>
        public const string ASEP_PoliciesScripts = "PoliciesScripts";
        public const string ASEP_BootExecuteLoaders = "BootExecuteLoaders";
        public const string ASEP_CommandProcessorAutoruns = "CommandProcessorAutoruns";
        public const string ASEP_WinlogonGPExtensions = "WinlogonGPExtensions";
        public const string ASEP_WinstartBATs = "WinstartBATs";
        public const string ASEP_WinlogonPoliciesUIHosts = "WinlogonPoliciesUIHosts";
        public const string ASEP_WinlogonPoliciesSystem = "WinlogonPoliciesSystem";
        public const string ASEP_WinlogonPoliciesVmApplet = "WinlogonPoliciesVmApplet";
        public const string ASEP_WinlogonPoliciesTaskman = "WinlogonPoliciesTaskman";
        public const string ASEP_ImageFileExecutionOptions = "ImageFileExecutionOptions";
        public const string ASEP_ControlWOWcmdline = "ControlWOWcmdline";
        public const string ASEP_ControlWOWWOWcmdline = "ControlWOWWOWcmdline";
        public const string ASEP_SessionManagerKnownDlls = "SessionManagerKnownDlls";
        public const string ASEP_SafeBootAlternateShell = "SafeBootAlternateShell";
        public const string ASEP_AccessibilityUtilityManager = "AccessibilityUtilityManager";
        public const string ASEP_ColumnHandlers = "ColumnHandlers";
        public const string ASEP_PropertySheetHandlers = "PropertySheetHandlers";
        public const string ASEP_PolicyFiles = "PolicyFiles";
        public const string ASEP_PoliciesSystemShell = "PoliciesSystemShell";
        public const string ASEP_MSOfficeAddIns = "MSOfficeAddIns";
        public const string ASEP_InstallerAssemblies = "InstallerAssemblies";
        public const string ASEP_SYSTEMSetupCmdLine = "SYSTEMSetupCmdLine";
        public const string ASEP_MIMEDatabaseContentTypes = "MIMEDatabaseContentTypes";
        public const string ASEP_ExplorerFileExts = "ExplorerFileExts";
        public const string ASEP_SystemINI = "SystemINI";
        public const string ASEP_AutoexecBAT = "AutoexecBAT";
        public const string ASEP_AutoexecNT = "AutoexecNT";
        public const string ASEP_IniFileMappingsSystemINI = "IniFileMappingsSystemINI";
        public const string ASEP_IOfficeAntiVirusPlugins = "IOfficeAntiVirusPlugins";
        public const string ASEP_SafeforScriptingControls = "SafeforScriptingControls";
        public const string ASEP_SafeforInitializingControls = "SafeforInitializingControls";
        public const string ASEP_AutomationObjects = "AutomationObjects";
        public const string ASEP_IELowRegistryExtensions = "IELowRegistryExtensions";
        /// <summary>
        /// None of the constants from here through ASEP_SessionManagerExecute is tested in the
        /// dispatcher, so they select no getter.
        /// </summary>
        public const string ASEP_SecurityProviders = "SecurityProviders";
        public const string ASEP_AuthenticationPackages = "AuthenticationPackages";
        public const string ASEP_NotificationPackages = "NotificationPackages";
        public const string ASEP_SecurityPackages = "SecurityPackages";
        public const string ASEP_CredentialProviders = "CredentialProviders";
        public const string ASEP_CredentialProviderFilters = "CredentialProviderFilters";
        public const string ASEP_PLAPProviders = "PLAPProviders";
        public const string ASEP_BootVerificationProgram = "BootVerificationProgram";
        public const string ASEP_SetupExecuteLoader = "SetupExecuteLoader";
        public const string ASEP_SessionManagerExecute = "SessionManagerExecute";
        public const string ASEP_GoogleChromeExtensions = "GoogleChromeExtensions";
        public const string ASEP_GoogleChromePlugins = "GoogleChromePlugins";
        public const string ASEP_MozillaPlugins = "MozillaPlugins";
        public const string ASEP_MozillaExtensions = "MozillaExtensions";

        /// <summary>
        /// NoInlining tells the JIT not to inline this method, so it keeps its own stack frame at
        /// run time. Every public method in this class carries the same attribute.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ASEPObject> getASEPs()
        {					
            // This list is passed by ref all the way down. The getters add their entries to this
            // exact instance, which is why the method can return it after the call.
            List<ASEPObject> ASEPObjects = new List<ASEPObject>();

			// The empty hash and empty category make this a full scan: 57 getters, with the three
			// by-name-only categories left out. The path list the dispatcher returns is dropped
			// here, because this method's result is the object list.
			getASEPMatchingResourceObjects("", "", ref ASEPObjects);
		
			// If a getter throws partway through, this list still holds whatever was added before
			// the exception. The dispatcher swallows the exception, so this method does not report
			// it.
			return ASEPObjects;
        }

        /// <summary>
        /// This overload returns the opposite output from getASEPs. Paths from a full scan come
        /// back, and the ASEPObject entries go into a local list that the caller never sees.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getASEPFilePaths()
        {
			List<ASEPObject> ASEPObjects = new List<ASEPObject>(); //empty var, not really used. this version of the function returns resource paths, and no other info

			// A new list is passed, so the null check in the dispatcher does not fire. Whatever
			// the getters add to it is lost when this method returns.
			return getASEPMatchingResourceObjects("", "", ref ASEPObjects);
        }

        /// <summary>
        /// This runs a single category by name, with no hash filter. The caller's list receives the
        /// entries. Passing "" instead of a constant turns this into the same full scan as
        /// getASEPFilePaths().
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getASEPFilePaths(string ASEP, ref List<ASEPObject> ASEPObjects)
        {
			// If the caller passes null for ASEPObjects, the dispatcher assigns a new list.
			// Because the parameter is ref, that new list is what the caller's variable holds
			// afterwards.
			return getASEPMatchingResourceObjects("", ASEP, ref ASEPObjects);
        }



        /// <summary>
        /// This runs every category of a full scan with the given hash filter. The hash is passed
        /// through untouched, so its format and how it is compared depend entirely on each getter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getASEPMatchingResourceObjects(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {	
			// An empty category string selects the 57 full-scan getters. A non-empty hash only
			// narrows what those getters report, not which getters run.
			return getASEPMatchingResourceObjects(matchFileHash, "", ref ASEPObjects);
        }

        /// <summary>
        /// Central dispatcher that every public overload reaches. An empty matchASEP runs every
        /// category below but the last group. Otherwise only the getter whose ASEP_ constant equals
        /// matchASEP runs. An unknown name runs nothing and gives an empty list. matchFileHash is
        /// handed to each getter unchanged, and an empty string is what the other overloads pass
        /// when they want no hash filter. The returned list holds paths only; entry details are added to ASEPObjects.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getASEPMatchingResourceObjects(string matchFileHash, string matchASEP, ref List<ASEPObject> ASEPObjects)
        {
			//var should only be null on the first call
			//all other calls should reuse the original list
			if(ASEPObjects == null){
				// Assigning through the ref parameter hands this list back to the caller. Later
				// calls that pass the same variable then add to one shared list, not to separate
				// lists.
				ASEPObjects = new List<ASEPObject>();
			}
			
			// Every branch below appends to this list in source order, so the paths come out
			// grouped by category in the order the branches appear. This method removes no
			// duplicates. A path that two getters both return will appear twice.
			List<string> resourcePaths = new List<string>();

			// The try surrounds all the branches together, not each one. An exception from any
			// getter ends the scan at that point, and the categories after it are not run. The
			// empty catch then returns the paths gathered so far, with no sign that the scan
			// stopped early.
			try
            {
						// ########################################################
						// ASEPs executed with special care BEFORE Winlogon initiates
						// ########################################################
                        if (matchASEP == "" || matchASEP == ASEP_Services)												{ resourcePaths.AddRange(getServices(matchFileHash, ref ASEPObjects)); }
                        // Each line follows one pattern: run when the category is empty or equal
                        // to its constant, and append that getter's paths. At most one constant
                        // can equal a given non-empty name, so a named call runs at most one
                        // getter in the whole method. A null matchASEP equals neither "" nor any
                        // constant, so no getter runs and the result is empty.
                        if (matchASEP == "" || matchASEP == ASEP_Drivers)												{ resourcePaths.AddRange(getDrivers(matchFileHash, ref ASEPObjects)); }					
                        if (matchASEP == "" || matchASEP == ASEP_StartupFilesUser)									{ resourcePaths.AddRange(getStartupFilesUser(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_StartupFilesAllUsers)									{ resourcePaths.AddRange(getStartupFilesAllUsers(matchFileHash, ref ASEPObjects)); }						
                        if (matchASEP == "" || matchASEP == ASEP_StartupFilesRegistryHLMRun)							{ resourcePaths.AddRange(getStartupFilesRegistryHLMRun(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_StartupFilesRegistryHLMRunOnce)						{ resourcePaths.AddRange(getStartupFilesRegistryHLMRunOnce(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_StartupFilesRegistryHLMRunOnceSetup)					{ resourcePaths.AddRange(getStartupFilesRegistryHLMRunOnceSetup(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_StartupFilesRegistryHLMRunOnceEx)						{ resourcePaths.AddRange(getStartupFilesRegistryHLMRunOnceEx(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_StartupFilesRegistryHLMRunServices)					{ resourcePaths.AddRange(getStartupFilesRegistryHLMRunServices(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_StartupFilesRegistryHLMRunServicesOnce)				{ resourcePaths.AddRange(getStartupFilesRegistryHLMRunServicesOnce(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_StartupFilesRegistryHCURun)							{ resourcePaths.AddRange(getStartupFilesRegistryHCURun(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_StartupFilesRegistryHCURunOnce)						{ resourcePaths.AddRange(getStartupFilesRegistryHCURunOnce(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_StartupFilesRegistryHCURunOnceSetup)					{ resourcePaths.AddRange(getStartupFilesRegistryHCURunOnceSetup(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_StartupFilesRegistryHCURunOnceEx)						{ resourcePaths.AddRange(getStartupFilesRegistryHCURunOnceEx(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_StartupFilesRegistryHCURunServices)					{ resourcePaths.AddRange(getStartupFilesRegistryHCURunServices(matchFileHash, ref ASEPObjects)); }
                        // The scheduled-task getters sit in the first group. In a full scan they
                        // run after all the registry Run-key getters and before any of the IE
                        // getters below.
                        if (matchASEP == "" || matchASEP == ASEP_ScheduledTasks)										{ resourcePaths.AddRange(getScheduledTasks(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_ScheduledTasksStartups)								{ resourcePaths.AddRange(getScheduledTasksStartups(matchFileHash, ref ASEPObjects)); }

						// ########################################################
						// Once winlogon is initialized, the Explorer process is created
						// ########################################################

                        if (matchASEP == "" || matchASEP == ASEP_IEBHOs)												{ resourcePaths.AddRange(getIEBHOs(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_IEToolbars)											{ resourcePaths.AddRange(getIEToolbars(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_IEExtensions)											{ resourcePaths.AddRange(getIEExtensions(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_IEExplorerBars)										{ resourcePaths.AddRange(getIEExplorerBars(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_IEShellBrowsers)										{ resourcePaths.AddRange(getIEShellBrowsers(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_IEWebBrowsers)											{ resourcePaths.AddRange(getIEWebBrowsers(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_IEURLSearchHooks)										{ resourcePaths.AddRange(getIEURLSearchHooks(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_IEActiveXObjects)										{ resourcePaths.AddRange(getIEActiveXObjects(matchFileHash, ref ASEPObjects)); }
                        // Several of these branches sit on long, unbroken runs of one-line ifs, so
                        // order matters. When a new category is added, the line must go in the
                        // group where full-scan order wants it, and it needs a matching ASEP_
                        // constant above, or a named call can never reach it.
                        if (matchASEP == "" || matchASEP == ASEP_ShellExecuteHooks)									{ resourcePaths.AddRange(getShellExecuteHooks(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_AppInitDLLs)											{ resourcePaths.AddRange(getAppInitDLLs(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_ShellServiceObjectDelayLoads)							{ resourcePaths.AddRange(getShellServiceObjectDelayLoads(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_ActiveXInstalls)										{ resourcePaths.AddRange(getActiveXInstalls(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_ShellOpenCommands)									{ resourcePaths.AddRange(getShellOpenCommands(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_PROTOCOLSFilters)									    { resourcePaths.AddRange(getPROTOCOLSFilters(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_PROTOCOLSHandlers)									{ resourcePaths.AddRange(getPROTOCOLSHandlers(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_PROTOCOLSNameSpaceHandlers)							{ resourcePaths.AddRange(getPROTOCOLSNameSpaceHandlers(matchFileHash, ref ASEPObjects)); }						
                        if (matchASEP == "" || matchASEP == ASEP_SharedTaskScheduler)									{ resourcePaths.AddRange(getSharedTaskScheduler(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_ContextMenuHandlers)									{ resourcePaths.AddRange(getContextMenuHandlers(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_PoliciesExplorerRun)									{ resourcePaths.AddRange(getPoliciesExplorerRun(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_StartupFilesUserInitKey)								{ resourcePaths.AddRange(getStartupFilesUserInitKey(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_StartupFilesWinlogonShell)							{ resourcePaths.AddRange(getStartupFilesWinlogonShell(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_StartupFilesNotify)									{ resourcePaths.AddRange(getStartupFilesNotify(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_StartupFilesWindowsLoadKey)							{ resourcePaths.AddRange(getStartupFilesWindowsLoadKey(matchFileHash, ref ASEPObjects)); }						
                        if (matchASEP == "" || matchASEP == ASEP_WinsockLSPs)											{ resourcePaths.AddRange(getWinsockLSPs(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_WindowsFirewallFiles)									{ resourcePaths.AddRange(getWindowsFirewallFiles(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_SearchHandlers)										{ resourcePaths.AddRange(getSearchHandlers(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_AutoplayHandlers)										{ resourcePaths.AddRange(getAutoplayHandlers(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_IEMenuExts)											{ resourcePaths.AddRange(getIEMenuExts(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_Scrnsaves)											{ resourcePaths.AddRange(getScrnsaves(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_DataHandlers)											{ resourcePaths.AddRange(getDataHandlers(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_CopyHookHandlers)										{ resourcePaths.AddRange(getCopyHookHandlers(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_ApprovedShellExtensions)								{ resourcePaths.AddRange(getApprovedShellExtensions(matchFileHash, ref ASEPObjects)); }


						// ########################################################
						// Periodically executed ASEPs - e.g. whenever IE, Winrar etc is opened
						// ########################################################

                        if (matchASEP == "" || matchASEP == ASEP_IOfficeAntiVirusPlugins)								{ resourcePaths.AddRange(getIOfficeAntiVirusPlugins(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_SafeforScriptingControls)							{ resourcePaths.AddRange(getSafeforScriptingControls(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_SafeforInitializingControls)							{ resourcePaths.AddRange(getSafeforInitializingControls(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_AutomationObjects)									{ resourcePaths.AddRange(getAutomationObjects(matchFileHash, ref ASEPObjects)); }

						// ########################################################
						// Browser extensions that do not require loading IE, which would automatically invoke its own autostarts
						// ########################################################
						
                        if (matchASEP == "" || matchASEP == ASEP_GoogleChromeExtensions)								{ resourcePaths.AddRange(getGoogleChromeExtensions(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_GoogleChromePlugins)									{ resourcePaths.AddRange(getGoogleChromePlugins(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_MozillaPlugins)										{ resourcePaths.AddRange(getMozillaPlugins(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == "" || matchASEP == ASEP_MozillaExtensions)									{ resourcePaths.AddRange(getMozillaExtensions(matchFileHash, ref ASEPObjects)); }

						// ########################################################
						// Scanned only when asked for by name; an empty matchASEP leaves them out
						// ########################################################

                        if (matchASEP == ASEP_IEPluginExtensions)														{ resourcePaths.AddRange(getIEPluginExtensions(matchFileHash, ref ASEPObjects)); }
                        if (matchASEP == ASEP_IEPlugins)																{ resourcePaths.AddRange(getIEPlugins(matchFileHash, ref ASEPObjects)); }
                        // A wallpaper path is returned only through a named call such as
                        // getASEPFilePaths(ASEP_Wallpapers, ref list). getASEPs and the
                        // parameterless getASEPFilePaths never include it.
                        if (matchASEP == ASEP_Wallpapers)																{ resourcePaths.AddRange(getWallpapers(matchFileHash, ref ASEPObjects)); }
            }
            catch { }

			// This is reached after the last branch or after a caught exception. With an unknown
			// or null category, it is the empty list created before the try.
			return resourcePaths;
        }
    }
}
