using System;
using System.Collections.Generic; //List
using System.IO; //Path, File, Directory
using System.Runtime.CompilerServices; //MethodImpl
using System.Reflection; //Assembly
using System.Text; //StringBuilder
using Microsoft.Win32;
using System.Data; //CommandBehavior
using System.Diagnostics; //FileVersionInfo
using System.Linq; //OrderByDescending

namespace calbeBex.Utilities
{
    public sealed class WebBrowserUtils
    {
        // The list of Browsers
        public enum WebBrowsers
        {
            InternetExplorer,
            MozillaFirefox,
            GoogleChrome,
            AppleSafari            
        }

        // A structure that represents a downloaded file.
        public class DownloadedFile
        {
            public string URL;
            public string FilePath;
            public string Referrer;
            public DateTime EndTime;            

            public DownloadedFile()
            {
                URL = "";
                FilePath = "";
                Referrer = "";
                EndTime = DateTime.MinValue;
            }        
        }
        
        // Get the list of the installed browsers.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<WebBrowsers> getInstalledWebBrowsers()
        {
            // The list keeps the enum order and has no duplicates. It is empty when no browser is
            // found.
            List<WebBrowsers> browsers = new List<WebBrowsers>();

            // 1. Check Internet Explorer
            if (WebBrowserUtils.isInstalledInternetExplorer()) browsers.Add(WebBrowsers.InternetExplorer);

            // 2. Check Mozzila Firefox
            if (WebBrowserUtils.isInstalledMozillaFirefox()) browsers.Add(WebBrowsers.MozillaFirefox);

            // 3. Check Google Chrome
            if (WebBrowserUtils.isInstalledGoogleChrome()) browsers.Add(WebBrowsers.GoogleChrome);

            // 4. Check Apple Safari
            if (WebBrowserUtils.isInstalledAppleSafari()) browsers.Add(WebBrowsers.AppleSafari);
            
            return browsers;
        }
        
        // Get the default browser from registry
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WebBrowsers getDefaultWebBrowser()
        {
            // Internet Explorer is the result whenever the registry value is missing, unreadable,
            // or matches none of the three checks. The checks run in order, so the first substring
            // that matches wins.
            WebBrowsers browser = WebBrowsers.InternetExplorer;

            try
            {
                // The value is lowercased before the Contains checks, so the matching is
                // case-insensitive.
                string value = RegistryUtils.GetRegistryValue(Registry.CurrentUser, StringTable.getString(13336), "").ToLower();
                if (value.Contains(StringTable.getString(13420))) browser = WebBrowsers.GoogleChrome;
                else if (value.Contains(StringTable.getString(13444))) browser = WebBrowsers.MozillaFirefox;
                else if (value.Contains(StringTable.getString(13470))) browser = WebBrowsers.AppleSafari;
            }
            catch { }
            
            return browser;
        }

        #region  WebBrowsers =====================================================        

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool isInstalledInternetExplorer()
        {
            bool isInstalled = false;

            try
            {
                isInstalled = File.Exists(WebBrowserUtils.filePathInternetExplorer());                
            }
            catch { }

            return isInstalled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string filePathInternetExplorer()
        {
            // Each candidate path is tried in order, and the first one that exists on disk is
            // returned. If none exists, the last candidate is returned anyway, so callers must
            // still check File.Exists.
            string appPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), StringTable.getString(13494));
            try
            {
                if (!File.Exists(appPath))
                {
                    appPath = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(13558), "");
                    if (!File.Exists(appPath))
                    {
                        appPath = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(13694), "");
                        if (!File.Exists(appPath))
                        {
                            appPath = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(13854), "");
                            if (!File.Exists(appPath))
                            {
                                appPath = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(13986), "");
                                if(!File.Exists(appPath))
                                {
                                    appPath = StringTable.getString(14142);
                                    if (!File.Exists(appPath))
                                        appPath = StringTable.getString(14240);
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            return appPath;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string versionInternetExplorer()
        {
            try
            {
                string version = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(14350), StringTable.getString(14426));
                // A second registry location is used only when the first returns an empty string.
                if (version.Length == 0) version = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(14444), StringTable.getString(14544));
                return version;
            }
            catch { return ""; }
        }

        // Check is a component is disabled or removed
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool isInternetExplorerAddOnDisabled(string CLSID)
        {
            bool found = false;            
            try
            {
                // This returns true as soon as the CLSID appears as a subkey under any of the four
                // roots, checked machine-wide first. The CLSID is appended as passed, so its
                // format must match the stored key names.
                if (RegistryUtils.RegistryKeyExists(Registry.LocalMachine, StringTable.getString(14562) + CLSID)) found = true;
                else if (RegistryUtils.RegistryKeyExists(Registry.LocalMachine, StringTable.getString(14676) + CLSID)) found = true;
                else if (RegistryUtils.RegistryKeyExists(Registry.CurrentUser, StringTable.getString(14814) + CLSID)) found = true;
                else if (RegistryUtils.RegistryKeyExists(Registry.CurrentUser, StringTable.getString(14928) + CLSID)) found = true;
            }
            catch { }
            
            return found;
        }

        // Get the open tabs for an IE process with a specific window, if any. The Value is the current Tab URL
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<int, string> getInternetExplorerTabs()
        {
            Dictionary<int, string> tabDICT = new Dictionary<int, string>();
            try
            {
                Dictionary<int, string> procDICT = ProcessesUtils.getActiveProcessPIDFilePaths();
                foreach (KeyValuePair<int, string> kvp in procDICT)
                {
                    int key = kvp.Key;
                    string name = FileSystemUtils.getFileNameFromPath(kvp.Value).ToLower();
                    string publisher = FileSystemUtils.getFilePublisher(kvp.Value).ToLower();

                    // A process counts only if both its file name and its lowercased publisher
                    // match. Each matching PID starts with an empty title.
                    if (name == StringTable.getString(15066) && publisher.Contains(StringTable.getString(15094))) tabDICT.Add(kvp.Key, "");
                }

                if (tabDICT.Count > 0)
                {
                    // Now find the tab for each process
                    IntPtr hwnd = NativeMethods.GetTopWindow(IntPtr.Zero);
                    if (hwnd != IntPtr.Zero)
                    {
                        while (hwnd != IntPtr.Zero)
                        {
                            Int32 PID = 0;
                            NativeMethods.GetWindowThreadProcessId(hwnd, out PID);

                            if (tabDICT.ContainsKey(PID))
                            {
                                // Windows Properties Section
                                int length = NativeMethods.GetWindowTextLength(hwnd);
                                if (length > 0)
                                {
                                    // The buffer gets one extra slot for the terminating null.
                                    // Without it, GetWindowText would cut off the last character.
                                    StringBuilder sb = new StringBuilder(length + 1);
                                    NativeMethods.GetWindowText(hwnd, sb, sb.Capacity);

                                    // Windows whose title equals any of five fixed strings are
                                    // skipped, leaving their PID's title unchanged.
                                    if (!sb.ToString().Equals(StringTable.getString(15116)) && !sb.ToString().Equals(StringTable.getString(15142)) && !sb.ToString().Equals(StringTable.getString(15152)) && !sb.ToString().Equals(StringTable.getString(15178)) && !sb.ToString().Equals(StringTable.getString(15198)))
                                    {
                                        // Class names longer than 99 characters are truncated, so
                                        // they will not match the compared names.
                                        StringBuilder className = new StringBuilder(100);
                                        int nRet = NativeMethods.GetClassName(hwnd, className, className.Capacity);
                                        if (nRet != 0)
                                        {
                                            // Only windows of two specific classes supply the
                                            // title.
                                            if (className.ToString().Equals(StringTable.getString(15256)) || className.ToString().Equals(StringTable.getString(15288)))
                                            {
                                                // The Tab
                                                tabDICT[PID] = sb.ToString();
                                            }
                                        }
                                    }
                                }
                            }
                            hwnd = NativeMethods.GetWindow(hwnd, NativeMethods.GetWindow_Cmd.GW_HWNDNEXT);
                        }
                    }
                }
            }
            catch { }

            return tabDICT;
        }

        // Get the downloads of Internet Explorer (none are read).
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<DownloadedFile> getDownloadsInternetExplorer()
        {
            // This always returns an empty list.
            List<DownloadedFile> list = new List<DownloadedFile>();                 
            return list;
        }

        #endregion

        #region  Mozilla FireFox =================================================

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool isInstalledMozillaFirefox()
        {
            bool isInstalled = false;
                        
            try
            {
                isInstalled = File.Exists(WebBrowserUtils.filePathMozillaFirefox());
            }
            catch { }
            
            return isInstalled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string filePathMozillaFirefox()
        {
            try
            {
                string appPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), StringTable.getString(15328));
                if (!File.Exists(appPath))
                {
                    appPath = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(15386), "");
                    if (!File.Exists(appPath))
                    {
                        appPath = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(15520), "");
                        if (!File.Exists(appPath))
                        {
                            appPath = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(15678), "");
                            if (!File.Exists(appPath))
                            {
                                appPath = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(15808), "");
                                if (!File.Exists(appPath))
                                                        appPath = StringTable.getString(15962);
                            }
                        }
                    }
                }
                return appPath;
            }
            catch { return ""; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string versionMozillaFirefox()
        {
            string version = "";
            try
            {
                string appPath = filePathMozillaFirefox();
                if (File.Exists(appPath))
                {
                    // ProductVersion can be null, which would be returned as is.
                    FileVersionInfo file = FileVersionInfo.GetVersionInfo(appPath);
                    version = file.ProductVersion;
                }
            }
            catch { }
            return version;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string pathMozillaFirefoxProfile()
        {
            string path = "";
            try
            {
                string appPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringTable.getString(16054));
                if (Directory.Exists(appPath))
                {
                    String[] folders = Directory.GetDirectories(appPath, StringTable.getString(16106), SearchOption.TopDirectoryOnly);
                    // The first folder the file system returns that matches the pattern is used.
                    // If there are several profiles, which one is chosen depends on enumeration
                    // order.
                    if (folders != null && folders.Length > 0) path = folders[0];
                }
            }
            catch { }

            return path;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<DownloadedFile> getDownloadsMozillaFirefox()
        {
            List<DownloadedFile> data = new List<DownloadedFile>();

            try
            {
                // If no profile is found, the empty profile path makes this a relative file name,
                // which is normally missing, so nothing is read.
                string dbfile = Path.Combine(pathMozillaFirefoxProfile(), StringTable.getString(16128));
                if (File.Exists(dbfile))
                {
                    Assembly assem = null; //now correct for 64-bit
                    // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one. The library
                    // loaded must match the process bitness, so the one for the other bitness is
                    // never tried.
                    if (IntPtr.Size * 8 == 64)
                    {
                        string a64 = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), StringTable.getString(16164));
                        if (File.Exists(a64)) assem = Assembly.LoadFrom(a64);
                    }
                    else
                    {
                        string a32 = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), StringTable.getString(16220));
                        if (File.Exists(a32)) assem = Assembly.LoadFrom(a32);
                    }

                    if (assem != null)
                    {
                        Type sqlCommand = assem.GetType(StringTable.getString(16276));
                        // The connection string is built by wrapping the database path between a
                        // fixed prefix and suffix.
                        object sqlCommandO = Activator.CreateInstance(sqlCommand, new object[] { StringTable.getString(16350) + dbfile + StringTable.getString(16378) });
                        MethodInfo sqlCommandOpen = sqlCommand.GetMethod(StringTable.getString(16402));
                        sqlCommandOpen.Invoke(sqlCommandO, null);

                        Type sqlQuery = assem.GetType(StringTable.getString(16414));
                        object sqlQueryO = Activator.CreateInstance(sqlQuery, new object[] { sqlCommandO });
                        PropertyInfo sqlQueryCommandText = sqlQuery.GetProperty(StringTable.getString(16482));
                        sqlQueryCommandText.SetValue(sqlQueryO, StringTable.getString(16508), null);

                        Type sqlDataReader = assem.GetType(StringTable.getString(16566));
                        object sqlDataReaderO = null;
                        // The overload is picked by its single CommandBehavior parameter, so the
                        // lookup does not fail with an ambiguous match when the method has several
                        // overloads.
                        MethodInfo sqlQueryExecuteReader = sqlQuery.GetMethod(StringTable.getString(16640), BindingFlags.Instance | BindingFlags.Public, null, new Type[] { typeof(CommandBehavior) }, null); //This will pick the correct method, if there are many
                        sqlDataReaderO = sqlQueryExecuteReader.Invoke(sqlQueryO, new object[] { CommandBehavior.Default }); //CommandBehavior.Default = 0

                        MethodInfo sqlDataReaderRead = sqlDataReader.GetMethod(StringTable.getString(16670));
                        MethodInfo sqlDataReaderGetString = sqlDataReader.GetMethod(StringTable.getString(16682));
                        MethodInfo sqlDataReaderGetValue = sqlDataReader.GetMethod(StringTable.getString(16704));

                        // Each row is parsed inside its own try, so one bad row skips only that
                        // row. Each column is also read in its own try, so a missing or null
                        // column leaves its field as an empty string.
                        while ((Boolean)sqlDataReaderRead.Invoke(sqlDataReaderO, null))
                        {
                            try
                            {
                                string URL = "";
                                try { URL = (String)sqlDataReaderGetString.Invoke(sqlDataReaderO, new object[] { 2 }); }
                                catch {}

                                string filePath = "";
                                try { filePath = (String)sqlDataReaderGetString.Invoke(sqlDataReaderO, new object[] { 3 }); }
                                catch { }

                                string startTime = "";
                                try { startTime = sqlDataReaderGetValue.Invoke(sqlDataReaderO, new object[] { 6 }).ToString(); }
                                catch { }

                                string referrer = "";
                                try { referrer = (String)sqlDataReaderGetString.Invoke(sqlDataReaderO, new object[] { 8 }); }
                                catch { }

                                string state = "";
                                try { state = sqlDataReaderGetValue.Invoke(sqlDataReaderO, new object[] { 7 }).ToString(); }
                                catch { }

                                // A row is kept only if its state differs from the excluded value
                                // and both the URL and the file path are non-empty.
                                if (state != StringTable.getString(16724) && URL.Length > 0 && filePath.Length > 0)
                                {
                                    // A prefix is stripped from the stored path first, so that
                                    // File.Exists below receives a plain local path.
                                    filePath = filePath.Replace(StringTable.getString(16730), "");
                                    // The lowercased path must contain one of three fragments. The
                                    // checks are case-insensitive only because the path is
                                    // lowercased here.
                                    if (filePath.ToLower().Contains(StringTable.getString(16750)) || filePath.ToLower().Contains(StringTable.getString(16762)) || filePath.ToLower().Contains(StringTable.getString(16774)))
                                    {
                                        if (File.Exists(filePath))
                                        {
                                            DownloadedFile download = new DownloadedFile();
                                            download.URL = URL;
                                            download.FilePath = filePath;
                                            download.Referrer = referrer;

                                            double seconds;
                                            double.TryParse((Convert.ToDouble(startTime) / 1000000).ToString(), out seconds);
                                            download.EndTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds).ToLocalTime();

                                            // The time read from the database is kept only if it
                                            // is not in the future and not more than 720 days old.
                                            // Otherwise EndTime is reset to MinValue, and the next
                                            // line falls back to the file's creation time.
                                            if (download.EndTime > DateTime.Now) download.EndTime = DateTime.MinValue;
                                            // Ticks are subtracted directly, so an EndTime of
                                            // MinValue gives a span of thousands of years, which
                                            // is always over 720 days.
                                            if (new TimeSpan(DateTime.Now.Ticks - download.EndTime.Ticks).TotalDays > 720) download.EndTime = DateTime.MinValue;
                                            if (download.EndTime == DateTime.MinValue) download.EndTime = FileSystemUtils.getFileCreationTime(filePath);

                                            data.Add(download);
                                        }
                                    }                                    
                                }
                            }
                            catch { }
                        }

                        // The reader is closed and disposed before the connection. These calls are
                        // skipped if an exception escapes the loop setup, because there is no
                        // finally block.
                        MethodInfo sqlDataReaderClose = sqlDataReader.GetMethod(StringTable.getString(16786));
                        sqlDataReaderClose.Invoke(sqlDataReaderO, null);
                        MethodInfo sqlDataReaderDispose = sqlDataReader.GetMethod(StringTable.getString(16800));
                        sqlDataReaderDispose.Invoke(sqlDataReaderO, null);
                        MethodInfo sqlCommandClose = sqlCommand.GetMethod(StringTable.getString(16818));
                        sqlCommandClose.Invoke(sqlCommandO, null);
                        MethodInfo sqlCommandDispose = sqlCommand.GetMethod(StringTable.getString(16832));
                        sqlCommandDispose.Invoke(sqlCommandO, null);
                    }                  
                }
            }
            catch { }

            return data;
        }
        #endregion

       #region  Google Chrome ====================================================
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool isInstalledGoogleChrome()
        {
            bool isInstalled = false;
            
            try
            {
                isInstalled = File.Exists(WebBrowserUtils.filePathGoogleChrome());
            }
            catch { }

            return isInstalled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string filePathGoogleChrome()
        {
            try
            {
                // The per-user install location is checked first, then four machine-wide registry
                // values. The last fallback builds a path from a current-user registry value plus
                // a fixed suffix.
                string appPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), StringTable.getString(16850));
                if (!File.Exists(appPath))
                {
                    appPath = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(16926), "");
                    if (!File.Exists(appPath))
                    {
                        appPath = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(17064), "");
                        if (!File.Exists(appPath))
                        {
                            appPath = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(17226), "");
                            if (!File.Exists(appPath))
                            {
                                appPath = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(17354), "");
                                if (!File.Exists(appPath))
                                    appPath = RegistryUtils.GetRegistryValue(Registry.CurrentUser, StringTable.getString(17506), "") + StringTable.getString(17640);
                            }
                        }
                    }
                }
                return appPath;
            }
            catch { return ""; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string versionGoogleChrome()
        {
            string version = "";
            try
            {
                string appPath = filePathGoogleChrome();
                if (File.Exists(appPath))
                {
                    string folderPath = Path.GetDirectoryName(appPath);
                    if (Directory.Exists(folderPath))
                    {
                        Dictionary<string, DateTime> verDICT = new Dictionary<string, DateTime>();
                        // Only direct subfolders of the application folder are searched for a
                        // versioned copy of the file.
                        string[] folders = Directory.GetDirectories(folderPath, StringTable.getString(17666), SearchOption.TopDirectoryOnly);
                        foreach (string folder in folders)
                        {
                            string chromeFile = Path.Combine(folder, StringTable.getString(17672));
                            if (File.Exists(chromeFile))
                            {
                                FileVersionInfo file = FileVersionInfo.GetVersionInfo(chromeFile);
                                FileInfo info = new FileInfo(chromeFile);
                                // Duplicate product versions keep the creation time of the first
                                // folder found that has them.
                                if (!verDICT.ContainsKey(file.ProductVersion)) verDICT.Add(file.ProductVersion, info.CreationTime);
                            }
                        }
                        if (verDICT.Count > 0)
                        {
                            // Sort the list by value descending
                            version = verDICT.OrderByDescending(d => d.Value).First().Key;                            
                        }
                    }
                }
            }
            catch {}
            return version;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string pathGoogleChromeUserData()
        {
            try
            {
                string appPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), StringTable.getString(17696));
                // An empty string is returned when the folder is missing, so callers that combine
                // it into a path end up with a relative name.
                if (!Directory.Exists(appPath)) appPath = "";
                return appPath;
            }
            catch { return ""; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<DownloadedFile> getDownloadsGoogleChrome()
        {
            List<DownloadedFile> data = new List<DownloadedFile>();
            
            try
            {
                string dbfile = Path.Combine(pathGoogleChromeUserData(), StringTable.getString(17762));                
                if (File.Exists(dbfile))
                {
                    // The database is copied to a fixed name in the temp folder and read from
                    // there. Any copy left by an earlier run is deleted first, because File.Copy
                    // without overwrite throws when the target exists.
                    string temp = Path.Combine(Path.GetTempPath(), StringTable.getString(17780));
                    if (File.Exists(temp)) FileSystemUtils.fileDelete(temp, true);
                    File.Copy(dbfile, temp);
                    if (File.Exists(temp))
                    {
                        Assembly assem = null; //now correct for 64-bit
                        string apath = "";
                        if (IntPtr.Size * 8 == 64)
                        {
                            apath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), StringTable.getString(17794));
                            if (File.Exists(apath)) assem = Assembly.LoadFrom(apath);
                        }
                        else
                        {
                            apath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), StringTable.getString(17850));
                            if (File.Exists(apath)) assem = Assembly.LoadFrom(apath);
                        }

                        if (assem != null)
                        {
                            Type sqlCommand = assem.GetType(StringTable.getString(17906));
                            object sqlCommandO = Activator.CreateInstance(sqlCommand, new object[] { StringTable.getString(17980) + temp + StringTable.getString(18008) });
                            MethodInfo sqlCommandOpen = sqlCommand.GetMethod(StringTable.getString(18032));
                            sqlCommandOpen.Invoke(sqlCommandO, null);

                            Type sqlQuery = assem.GetType(StringTable.getString(18044));
                            object sqlQueryO = Activator.CreateInstance(sqlQuery, new object[] { sqlCommandO });
                            PropertyInfo sqlQueryCommandText = sqlQuery.GetProperty(StringTable.getString(18112));
                            sqlQueryCommandText.SetValue(sqlQueryO, StringTable.getString(18138), null);

                            Type sqlDataReader = assem.GetType(StringTable.getString(18388));
                            object sqlDataReaderO = null;
                            MethodInfo sqlQueryExecuteReader = sqlQuery.GetMethod(StringTable.getString(18462), BindingFlags.Instance | BindingFlags.Public, null, new Type[] { typeof(CommandBehavior) }, null); //This will pick the correct method, if there are many
                            sqlDataReaderO = sqlQueryExecuteReader.Invoke(sqlQueryO, new object[] { CommandBehavior.Default }); //CommandBehavior.Default = 0

                            MethodInfo sqlDataReaderRead = sqlDataReader.GetMethod(StringTable.getString(18492));
                            MethodInfo sqlDataReaderGetString = sqlDataReader.GetMethod(StringTable.getString(18504));
                            MethodInfo sqlDataReaderGetValue = sqlDataReader.GetMethod(StringTable.getString(18526));

                            while ((Boolean)sqlDataReaderRead.Invoke(sqlDataReaderO, null))
                            {
                                try
                                {
                                    string URL = "";
                                    try { URL = (String)sqlDataReaderGetString.Invoke(sqlDataReaderO, new object[] { 0 }); }
                                    catch { }

                                    string filePath = "";
                                    try { filePath = (String)sqlDataReaderGetString.Invoke(sqlDataReaderO, new object[] { 1 }); }
                                    catch { }

                                    string state = "";
                                    try { state = sqlDataReaderGetValue.Invoke(sqlDataReaderO, new object[] { 3 }).ToString(); }
                                    catch { }

                                    // Unlike Firefox, Chrome rows are kept only when the state
                                    // equals a single value rather than differing from one.
                                    if (state == StringTable.getString(18546) && URL.Length > 0 && filePath.Length > 0)
                                    {
                                        filePath = filePath.Replace(StringTable.getString(18552), "");
                                        if (filePath.ToLower().Contains(StringTable.getString(18572)) || filePath.ToLower().Contains(StringTable.getString(18584)) || filePath.ToLower().Contains(StringTable.getString(18596)))
                                        {
                                            if (File.Exists(filePath))
                                            {
                                                DownloadedFile download = new DownloadedFile();
                                                download.URL = URL;
                                                download.FilePath = filePath;
                                                
                                                // Chrome rows take EndTime from the file's creation
                                                // time, not from the database, so Referrer stays
                                                // empty.
                                                download.EndTime = FileSystemUtils.getFileCreationTime(filePath);

                                                data.Add(download);
                                            }
                                        }
                                    }
                                }
                                catch (Exception e) { Manager.logError(StringTable.getString(18608), StringTable.getString(18646), StringTable.getString(18680), StringTable.getString(18690), e); }
                            }

                            MethodInfo sqlDataReaderClose = sqlDataReader.GetMethod(StringTable.getString(18700));
                            sqlDataReaderClose.Invoke(sqlDataReaderO, null);
                            MethodInfo sqlDataReaderDispose = sqlDataReader.GetMethod(StringTable.getString(18714));
                            sqlDataReaderDispose.Invoke(sqlDataReaderO, null);
                            MethodInfo sqlCommandClose = sqlCommand.GetMethod(StringTable.getString(18732));
                            sqlCommandClose.Invoke(sqlCommandO, null);
                            MethodInfo sqlCommandDispose = sqlCommand.GetMethod(StringTable.getString(18746));
                            sqlCommandDispose.Invoke(sqlCommandO, null);
                        }
                        else
                        {
                            // When no library can be loaded, the error records the process
                            // bitness, the path tried, and whether that file exists.
                            Manager.logError(StringTable.getString(18764), StringTable.getString(18802), StringTable.getString(18836), StringTable.getString(18846), new Exception(StringTable.getString(18856) + (IntPtr.Size * 8) + StringTable.getString(18876) + apath + StringTable.getString(18888) + (apath.Length > 0 ? File.Exists(apath).ToString() : StringTable.getString(18912))));
                        }

                        // The temp copy is deleted only on this path. If an exception is thrown
                        // between the copy and here, the copy stays behind, and the delete at the
                        // start of the next run clears it.
                        FileSystemUtils.fileDelete(temp, true);
                    }
                }
            }
            catch (Exception e) { Manager.logError(StringTable.getString(18926), StringTable.getString(18964), StringTable.getString(18998), StringTable.getString(19008), e); }

            return data;
        }
        #endregion

        #region  Apple Safari ====================================================

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool isInstalledAppleSafari()
        {
            bool isInstalled = false;
             
            try
            {
                isInstalled = File.Exists(WebBrowserUtils.filePathAppleSafari());
            }
            catch { }

            return isInstalled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string filePathAppleSafari()
        {
            try
            {
                string appPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), StringTable.getString(19026));
                if (!File.Exists(appPath))
                {
                    appPath = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(19064), StringTable.getString(19140));
                    if (!File.Exists(appPath))
                    {
                        appPath = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(19164), StringTable.getString(19264));
                        if (!File.Exists(appPath))
                        {
                            appPath = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(19288), "");
                            if (!File.Exists(appPath))
                                appPath = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(19416), "");
                        }
                    }
                }
                
                return appPath;
            }
            catch { return ""; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string versionAppleSafari()
        {
            string version = "";
            try
            {
                version = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(19568), StringTable.getString(19644));
                // A second registry location is used only when the first returns an empty string.
                if (version.Length == 0) version = RegistryUtils.GetRegistryValue(Registry.LocalMachine, StringTable.getString(19662), StringTable.getString(19762));
            }
            catch {}
                        
            return version;
        }

        #endregion
    }
}
