/*
 * Looks up a fixed, human-readable description for a named autostart location, and gathers
 * shortcut files from the desktop and start-menu folders. The lookup takes one key string. The key
 * is either a registry path that starts with the HKLM or HKCU abbreviation, or a slash-separated
 * category name such as System/..., Mac OS X/... or Linux/.... The lookup returns the matching
 * sentence, or an empty string when the key is unknown. The shortcut scan reads several folders
 * one after another into a single list. It then keeps only .lnk, .url and .pif files. Neither
 * method keeps state between calls, so they can be called in any order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.IO;

namespace calbeBex
{
    sealed partial class ASEPs
    {
        /// <summary>
        /// Returns the hardcoded description of the given ASEP, or an empty string if it is unknown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getASEPDescription(string ASEP)
        {
            // The chain compares the argument with each key in turn using string ==, which is
            // ordinal and case-sensitive. A key must therefore match character for character,
            // including backslashes, spaces and letter case. The first equal branch returns, and
            // no later branch is tested. A null argument equals none of the keys, so it falls
            // through to the empty-string result instead of throwing. The doubled backslashes in
            // the source become single backslashes at run time.
            if (ASEP == "HKLM\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon\\Shell")
            {
                // Keys use the HKLM or HKCU abbreviation, not the full hive name. A caller passing
                // HKEY_LOCAL_MACHINE\Software\... therefore gets no match and an empty
                // description.
                return "Windows uses this registry setting to start a list of approved executables when it boots.";
            }
            else if (ASEP == "System/Current/Start files")
            {
                // Keys starting with System/ use forward slashes and name a category rather than a
                // registry path. They are matched as plain strings like every other key. The
                // escaped quotes put literal double-quote characters into the returned text.
                return "Files with the \"system\" attribute set to \"Start\" are executed during the system boot.";
            }
            else if (ASEP == "HKLM\\System\\CurrentControlSet\\Control\\Session Manager\\SetupExecute")
            {
                return "One or more Windows Setup operations are prepared to run after a restart, or you manually ran the SetupCl.exe command-line tool.";
            }
            else if (ASEP == "HKLM\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Run")
            {
                // Keys containing Wow6432Node are separate entries from their counterparts without
                // that segment. For example, this key and
                // HKLM\Software\Microsoft\Windows\CurrentVersion\Run further down return the same
                // sentence through two distinct branches.
                return "This registry value allows a program to start, without requiring a user to login.";
            }
            else if (ASEP == "System/Current/Enabled cron tabs")
            {
                return "These are used to launch applications on your computer automatically on a set schedule.";
            }
            else if (ASEP == "HKLM\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\RunOnce")
            {
                // Because the comparison is exact, ...\RunOnce does not match ...\RunOnceEx or
                // ...\RunOnce\Setup. Each of those has its own branch, even where the text is
                // nearly the same.
                return "A program in this registry key will run once, without requiring a user to login.";
            }
            else if (ASEP == "Mac OS X/LaunchAgent")
            {
                // Mac OS X/ keys follow the same slash-separated pattern as the System/ keys.
                // Several of them return this identical sentence, so the text alone does not show
                // which key matched.
                return "Programmed with iOS platform, they are located on the Mac OSX.";
            }
            else if (ASEP == "HKCU\\Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\Explorer\\Run")
            {
                return "This can be error-prone in the event of failed updates, so it is not common for new software to utilize this startup method.";
            }
            else if (ASEP == "HKCU\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Run")
            {
                return "This registry value allows a program to start after the current user has logged in.";
            }
            else if (ASEP == "HKLM\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\RunOnceEx")
            {
                // This key and its ...\RunOnceEx\0000 subkey, handled further down, return the
                // same sentence. A caller cannot use the description to tell them apart.
                return "A program in this key will run once, without requiring a user to login.";
            }
            else if (ASEP == "HKLM\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\URL\\AssociationHandler\\mailto")
            {
                return "These define what application to start, when a MAILTO: command is executed.";
            }
            else if (ASEP == "Mac OS X/Folder Actions Setup")
            {
                return "These apply folder actions to folders in the file system.";
            }
            else if (ASEP == "System/Current/Enabled Init scripts")
            {
                return "This is used for the basic initialisation of the system and can be used to automate a task upon startup.";
            }
            else if (ASEP == "HKCU\\Console\\%SystemRoot%_system32_cmd.exe")
            {
                return "These define a console command to be run when the command prompt is opened.";
            }
            else if (ASEP == "Mac OS X/Dock item")
            {
                return "This application is inserted into the doc.";
            }
            else if (ASEP == "HKCU\\Console\\%SystemRoot%_SysWOW64_cmd.exe")
            {
                return "These define a console command to be run when the command prompt is opened.";
            }
            else if (ASEP == "HKLM\\Software\\Wow6432Node\\Microsoft\\Internet Explorer\\Desktop\\Components")
            {
                return "Applications defined in Active Desktop components are started with Windows Explorer.";
            }
            else if (ASEP == "HKCU\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\RunOnce")
            {
                return "Any program in this registry location will run once, after the current user logs in.";
            }
            else if (ASEP == "HKLM\\Software\\Wow6432Node\\Microsoft\\Windows NT\\CurrentVersion\\Terminal Server\\Install\\Software\\Microsoft\\Windows\\CurrentVersion\\Run")
            {
                // This Terminal Server key and its sibling keys return this one sentence. The
                // siblings are the Run, RunOnce, RunOnce\Setup, RunOnceEx, RunOnceEx\0000 and
                // Run\Startup variants, both with and without Wow6432Node, and under both hives.
                // The returned text therefore cannot identify which of them matched.
                return "This registry location is used when an application is installed on a Terminal Server system.";
            }
            else if (ASEP == "HKLM\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shared Task Scheduler")
            {
                return "These handlers are invoked after each login.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Internet Explorer\\Extensions")
            {
                return "This defines Browser Helper Objects, which can be used to extend the functionality of Internet Explorer.";
            }
            else if (ASEP == "Mac OS X/Administration Service")
            {
                return "Programmed with iOS platform, they are located on the Mac OSX.";
            }
            else if (ASEP == "System/Current/Enabled rc.local services")
            {
                return "These activities set options for the system and provide system services when the system boots.";
            }
            else if (ASEP == "Mac OS X/Global Service")
            {
                return "Programmed with iOS platform, they are located on the Mac OSX.";
            }
            else if (ASEP == "HKCU\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Windows\\load")
            {
                return "Windows uses these defines to start processes.";
            }
            else if (ASEP == "HKLM\\System\\CurrentControlSet\\Control\\Session Manager\\BootExecute")
            {
                return "This setting provides a list of additional tasks to be completed after a restart, and prior to Windows logon.";
            }
            else if (ASEP == "HKLM\\System\\CurrentControlSet\\Services")
            {
                // The returned string ends with a trailing space. That space is part of the
                // result, so code that compares or measures descriptions sees it.
                return "These defines programs and libraries that are loaded and executed when the Windows system is started. ";
            }
            else if (ASEP == "HKCU\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Compatibility")
            {
                return "These define settings and parameters for backwards compatibility.";
            }
            else if (ASEP == "HKCU\\Software\\Microsoft\\Windows\\CurrentVersion\\Run")
            {
                return "This registry value allows a program to start automatically when the current user logs in.";
            }
            else if (ASEP == "Mac OS X/Mach-o Header")
            {
                return "Programmed with iOS platform, they are located on the Mac OSX.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon\\System")
            {
                return "These defines programs that are executed when Windows reads the user registry, each time a user logs in.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Terminal Server\\Install\\Software\\Microsoft\\Windows\\CurrentVersion\\RunOnce")
            {
                return "This registry location is used when an application is installed on a Terminal Server system.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Active Setup\\Installed Components")
            {
                // This description has no final period. Every description is returned exactly as
                // written, with no normalising.
                return "These can be used to load Windows with firmly designated values";
            }
            else if (ASEP == "HKCU\\SessionInformation\\ProgramCount")
            {
                return "This ASEP is launched by the kernel during startup.";
            }
            else if (ASEP == "System/Current/Task scheduler jobs")
            {
                return "Task scheduler tasks are used to do things like disk defrag, update software, etc.";
            }
            else if (ASEP == "HKLM\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Run\\Startup")
            {
                // The embedded path uses escaped backslashes, so at run time it reads
                // HKLM\Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Run\ with a single
                // trailing backslash.
                return "What is in HKLM\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Run\\ subfolder is launched automatically after Windows startup or user (re)login. The Run keys themselves are never seen by Explorer.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Policies\\Explorer\\Run")
            {
                return "This ASEP executes a program on systems that have DEP enabled.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\System\\Shell")
            {
                return "This value takes precedence over the winlogon shell value.";
            }
            else if (ASEP == "HKCU\\Software\\Wow6432Node\\Microsoft\\Windows NT\\CurrentVersion\\Windows\\load")
            {
                return "Windows uses these defines to start processes.";
            }
            else if (ASEP == "HKLM\\Software\\Wow6432Node\\Microsoft\\Windows NT\\CurrentVersion\\Terminal Server\\Install\\Software\\Microsoft\\Windows\\CurrentVersion\\RunOnce\\Setup")
            {
                return "This registry location is used when an application is installed on a Terminal Server system.";
            }
            else if (ASEP == "HKLM\\System\\CurrentControlSet\\Control\\Lsa\\Authentication Packages")
            {
                return "These processes will be referenced when a user logs in to the Windows operating system.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Windows\\AppInit_DLLs")
            {
                return "This feature helps to load user32.dll before anything else can use it.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Windows\\CurrentVersion\\RunServices")
            {
                return "These are optional, launched after startup.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Windows\\CurrentVersion\\Shell Extensions\\Approved")
            {
                return "The Approved subkey holds a list of shell extensions to get executed and do additional tasks.";
            }
            else if (ASEP == "HKCU\\Software\\Microsoft\\Windows\\CurrentVersion\\RunOnceEx")
            {
                // The hive prefix is part of the key. This HKCU RunOnceEx key and the HKLM
                // RunOnceEx key further down never match each other, even though everything after
                // the hive is identical.
                return "Any program in this key will run once after the current user logs in.";
            }
            else if (ASEP == "System/Current/Windows services")
            {
                return "These run depending on trigger criteria. These services named servicename.exe are legitimate Microsoft services normally.";
            }
            else if (ASEP == "HKCU\\Software\\Microsoft\\Internet Explorer\\URLSearchHooks")
            {
                // Two trailing spaces are part of the returned string.
                return "These extend the functionality of Internet Explorer to include custom search hooks.  ";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Terminal Server\\Install\\Software\\Microsoft\\Windows\\CurrentVersion\\Run")
            {
                return "This registry location is used when an application is installed on a Terminal Server system.";
            }
            else if (ASEP == "Mac OS X/User-specific application")
            {
                return "Programmed with iOS platform, they are located on the Mac OSX.";
            }
            else if (ASEP == "Mac OS X/Designated loading of kernel code")
            {
                return "Programmed with iOS platform, they are located on the Mac OSX.";
            }
            else if (ASEP == "HKLM\\System\\CurrentControlSet\\Control\\Print\\Monitors")
            {
                return "This setting defines which executables are used to print documents.";
            }
            else if (ASEP == "Mac OS X/System-wide application")
            {
                return "Programmed with iOS platform, they are located on the Mac OSX.";
            }
            else if (ASEP == "HKLM\\Software\\Policies\\Microsoft\\Windows\\System\\Scripts\\Startup")
            {
                return "This is run prior to the login of any user. It is executed in the SYSTEM context.";
            }
            else if (ASEP == "HKLM\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\RunOnceEx\\0000")
            {
                // A four-digit subkey under RunOnceEx has its own exact entry. Other numbered
                // subkeys, such as ...\RunOnceEx\0001, reach the empty-string result.
                return "A program in this key will run once, without requiring a user to login.";
            }
            else if (ASEP == "Mac OS X/Periodic task")
            {
                return "Programmed with iOS platform, they are located on the Mac OSX.";
            }
            else if (ASEP == "HKCU\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Terminal Server\\Install\\Software\\Microsoft\\Windows\\CurrentVersion\\RunOnce")
            {
                return "This registry location is used when an application is installed on a Terminal Server system.";
            }
            else if (ASEP == "HKLM\\Software\\Wow6432Node\\Microsoft\\Active Setup\\Installed Components")
            {
                return "This URL defines links to Microsoft's Tips of the Day website for each new user that logs into the system.";
            }
            else if (ASEP == "HKCU\\Software\\Wow6432Node\\Microsoft\\Internet Explorer\\Desktop\\Components")
            {
                return "Any program in this registry location will run once, after the current user logs in.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Terminal Server\\Install\\Software\\Microsoft\\Windows\\CurrentVersion\\RunOnce\\Setup")
            {
                return "This registry location is used when an application is installed on a Terminal Server system.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Windows\\CurrentVersion\\Run")
            {
                // This key is the variant without Wow6432Node of the earlier Wow6432Node Run
                // branch, and it returns identical text.
                return "This registry value allows a program to start, without requiring a user to login.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Terminal Server\\Install\\Software\\Microsoft\\Windows\\CurrentVersion\\Run\\Startup")
            {
                return "This registry location is used when an application is installed on a Terminal Server system.";
            }
            else if (ASEP == "HKCU\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Windows\\RegisteredOrganization")
            {
                return "These set initial action when a user log in.";
            }
            else if (ASEP == "HKLM\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Browser Helper Objects")
            {
                return "These extend the functionality of Internet Explorer to include custom search hooks.";
            }
            else if (ASEP == "HKLM\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\RunOnce\\Setup")
            {
                return "A program in this registry location will run once, without requiring a user to login.";
            }
            else if (ASEP == "Mac OS X/Mach-o bundle")
            {
                return "Programmed with iOS platform, they are located on the Mac OSX.";
            }
            else if (ASEP == "HKLM\\System\\CurrentControlSet\\Control\\BootVerificationProgram")
            {
                return "Startup of services is validated by the BootVerificationProgram in Windows.";
            }
            else if (ASEP == "HKCU\\Software\\Microsoft\\Internet Explorer\\UrlSearchHooks\\")
            {
                // The key ends with a backslash and spells UrlSearchHooks in mixed case. It
                // therefore does not equal HKCU\Software\Microsoft\Internet
                // Explorer\URLSearchHooks, which is handled earlier. Each spelling has its own
                // branch and a different description.
                return "Internet Explorer Browser Helper Objects are scripts that modify and extend the functionality of Internet Explorer.";
            }
            else if (ASEP == "Mac OS X/Dock item")
            {
                return "This application is inserted into the doc.";
            }
            else if (ASEP == "Mac OS X/Scripting Addition")
            {
                return "Programmed with iOS platform, they are located on the Mac OSX.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\Explorer\\Run")
            {
                return "This highly useful function provides the capability to alter operating parameters at the user level only.";
            }
            else if (ASEP == "Linux/nohup_.log")
            {
                // The underscore and dot are literal characters of the key, not a pattern. A
                // concrete file name such as nohup_123.log does not match; only the exact string
                // Linux/nohup_.log does.
                return "Accepted anti-virus applications which are triggered with the nohup command are adding a log file with a \"nohup_\" prefix to /tmp directory.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\Explorer\\Run")
            {
                return "This highly useful function provides the capability to alter operating parameters at the machine level only.";
            }
            else if (ASEP == "HKCU\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon\\Shell")
            {
                // Differs from the HKLM Winlogon\Shell key at the top of the chain only in its
                // hive prefix, and it returns a different sentence.
                return "This will launch any shell specification in addition to Explorer at login time.";
            }
            else if (ASEP == "Mac OS X/Dock item")
            {
                return "This application is inserted into the doc.";
            }
            else if (ASEP == "HKLM\\Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Run\\ctfmon.exe")
            {
                // This key ends with a program file name, so it matches only that exact entry
                // under the Run key. It does not match the Run key itself.
                return "This application listens for newly launched programs requesting input from a user.";
            }
            else if (ASEP == "HKLM\\Software\\Wow6432Node\\Microsoft\\Windows NT\\CurrentVersion\\AeDebug\\Debugger\\")
            {
                // The trailing backslash after Debugger is part of the key. The same path without
                // it reaches the empty-string result.
                return "This is run for every application or process that crashes if the native system error handling is disabled.";
            }
            else if (ASEP == "System/Current/Enabled xinitd services")
            {
                return "This is typically used for servers that only need to transmit a few packets (like a log server or password tracking service).";
            }
            else if (ASEP == "HKCU\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon\\Userinit")
            {
                return "These are triggered when a user logs into the system.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\System\\Scripts\\Startup")
            {
                return "This is the list of scripts to run, without requiring a user to login. They are run after the above commands.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Terminal Server\\Install\\Software\\Microsoft\\Windows\\CurrentVersion\\RunOnce\\Setup\\")
            {
                // Differs from the Terminal Server RunOnce\Setup key above only by its trailing
                // backslash. Under the exact comparison these are separate keys that return the
                // same sentence.
                return "This registry location is used when an application is installed on a Terminal Server system.";
            }
            else if (ASEP == "HKLM\\Software\\Wow6432Node\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon")
            {
                return "A list of programs which will launch during the Windows runtime.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Terminal Server\\Install\\Software\\Microsoft\\Windows\\CurrentVersion\\Runonce\\Setup")
            {
                // This key spells Runonce with a lowercase o. It is not equal to the RunOnce\Setup
                // keys above, because == does not ignore case.
                return "This registry location is used when an application is installed on a Terminal Server system.";
            }
            else if (ASEP == "System/Unverified Security Softwares/Unverified Antivirus applications leftover")
            {
                // A three-segment System/ key, compared as one whole string. Its middle segment
                // alone, or any shorter prefix, does not match.
                return "Unverified anti-virus software should be removed from the system.";
            }
            else if (ASEP == "HKCU\\Software\\Microsoft\\Command Processor\\Autorun")
            {
                return "Executable paths are specified in the autoruns to be triggered prior to a command prompt window opening.";
            }
            else if (ASEP == "HKLM\\System\\Setup\\CmdLine")
            {
                return "Can be used to display the the desktop in case of unexpected Windows shutdown.";
            }
            else if (ASEP == "Mac OS X/LaunchAgent")
            {
                return "This is a user-specific process that ensures the execution of applications saved to the user library directory.";
            }
            else if (ASEP == "Mac OS X/LaunchAgent")
            {
                return "Programmed with iOS platform, they are located on the Mac OSX.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon\\UserInit")
            {
                // This key is UserInit with a capital I, while the HKCU key above is Userinit. The
                // two differ in both hive and case, so each needs its own branch.
                return "This will launch userinit.exe when a user logs in.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Terminal Server\\Install\\Software\\Microsoft\\Windows\\CurrentVersion\\RunOnceEx\\0000")
            {
                return "This registry location is used when an application is installed on a Terminal Server system.";
            }
            else if (ASEP == "HKLM\\System\\CurrentControlSet\\Control\\Session Manager\\EnvironmentFile")
            {
                // The key ends at the EnvironmentFile value name under Session Manager. The
                // sibling BootExecute and SetupExecute keys are matched separately.
                return "This controls boot path before drivers are loaded.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon\\UIHost")
            {
                return "This startup method has been abandoned since Windows XP.";
            }
            else if (ASEP == "HKLM\\Software\\Wow6432Node\\Microsoft\\Windows NT\\CurrentVersion\\Terminal Server\\Install\\Software\\Microsoft\\Windows\\CurrentVersion\\RunOnceEx\\0000")
            {
                return "This registry location is used when an application is installed on a Terminal Server system.";
            }
            else if (ASEP == "Mac OS X/Folder Actions Setup")
            {
                return "These apply folder actions to folders in the file system.";
            }
            else if (ASEP == "HKLM\\Software\\Wow6432Node\\Microsoft\\Windows NT\\CurrentVersion\\Terminal Server\\Install\\Software\\Microsoft\\Windows\\CurrentVersion\\RunOnceEx")
            {
                return "This registry location is used when an application is installed on a Terminal Server system.";
            }
            else if (ASEP == "HKLM\\Software\\Microsoft\\Windows\\CurrentVersion\\RunOnceEx")
            {
                // The HKLM RunOnceEx key without Wow6432Node. Its Wow6432Node form, handled near
                // the top, returns a differently worded sentence.
                return "Any program in this registry location will run once, without requiring a user to login.";
            }
            else if (ASEP == "Mac OS X/Login item")
            {
                // The final known key. Any other argument continues to the else branch.
                return "Login items are applications that are launched when a user logs in.";
            }
            else
            {
                // An empty string, not null, signals an unknown key. Callers can use the result
                // directly but must check its length, or use string.IsNullOrEmpty, to tell known
                // keys from unknown ones. For example,
                // HKLM\Software\Microsoft\Windows\CurrentVersion\run with a lowercase run reaches
                // this line.
                return "";
            }
        }

        /// <summary>
        /// Returns the path of the shortcut files.
        /// </summary>
        /// <returns> a list of the path of the shortcut files. </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getShortcutPaths()
        {
            // Holds every file found in the scanned folders, before the extension filter runs. The
            // NoInlining attribute above keeps the JIT from folding this method into its callers,
            // so it always keeps its own stack frame.
            List<string> shortcutFilePaths = new List<string>();
            // Receives only the files that pass the extension filter, and is the list returned. It
            // starts empty and stays empty if collection fails before the filter runs.
            List<string> lnkPaths = new List<string>();

            // The outer try covers both the desktop enumeration, which has no inner try and no
            // existence check, and the filtering loop. An exception in either skips everything
            // after it and is logged in the catch below.
            try
            {
                // Directory.GetFiles without a search option lists only files directly in the
                // folder, not in its subfolders. If this call throws, for example because the
                // desktop folder cannot be read, control jumps to the catch. None of the
                // start-menu folders are scanned, and an empty list is returned, because filtering
                // runs only after all folders are collected.
                foreach (string path in Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory)))
                    shortcutFilePaths.Add(path);
                // The machine-wide Startup folder is read from a fixed path on drive C:. The
                // Exists check skips a missing folder without raising an exception. The empty
                // catch swallows any other error, such as access denied, without logging, so the
                // next folder is still scanned.
                try { if (Directory.Exists("C:\\ProgramData\\Microsoft\\Windows\\Start Menu\\Programs\\Startup")) foreach (string path in Directory.GetFiles("C:\\ProgramData\\Microsoft\\Windows\\Start Menu\\Programs\\Startup")) shortcutFilePaths.Add(path); } catch { }
                // The current user's folder is resolved through Environment.GetFolderPath, because
                // Directory.Exists and GetFiles do not expand environment-style placeholders such
                // as %UserProfile% themselves.
                try { if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Programs))) foreach (string path in Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.Programs))) shortcutFilePaths.Add(path); } catch { }
                // The current user's roaming start-menu folder is resolved in the same way.
                try { if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.StartMenu))) foreach (string path in Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.StartMenu))) shortcutFilePaths.Add(path); } catch { }
                // The start-menu folder of the Default profile is read from a fixed C: path. Like
                // the other guarded folders, it is skipped silently when absent or unreadable.
                // Only its top-level files are taken, so shortcuts inside its Programs subfolder
                // are not listed.
                try { if (Directory.Exists("C:\\Users\\Default\\AppData\\Roaming\\Microsoft\\Windows\\Start Menu")) foreach (string path in Directory.GetFiles("C:\\Users\\Default\\AppData\\Roaming\\Microsoft\\Windows\\Start Menu")) shortcutFilePaths.Add(path); } catch { }

                // Each name is lowercased before its ending is tested, so both Tool.LNK and
                // tool.lnk are kept. A name like notes.lnk.txt is dropped, because only the final
                // ending counts. Paths keep their collection order: desktop first, then each
                // start-menu folder in the order above.
                foreach (string path in shortcutFilePaths)
                    if (path.ToLower().EndsWith(".lnk") || path.ToLower().EndsWith(".url") || path.ToLower().EndsWith(".pif"))
                        lnkPaths.Add(path);
            }
            catch (Exception ex)
            {
                // Concatenating the exception uses its ToString text, which includes the type,
                // message and stack trace. The exception object is also passed on as its own
                // argument. After logging, the method still returns normally, with whatever the
                // filtered list held at that point.
                Manager.logError("ASEPs", "getShortcutPaths", "Exception: "+ex, "ASEPs were not able to list", ex);
            }

            // The result is never null, but it may be empty. The same shortcut path can appear
            // twice only if two of the scanned folders resolve to the same directory.
            return lnkPaths;
        }
    }
}
