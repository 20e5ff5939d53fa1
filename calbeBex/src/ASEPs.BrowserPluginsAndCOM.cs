/*
 * Finds add-ons registered for Google Chrome and Mozilla Firefox, and COM class registrations, and
 * reports the files behind them. Each browser scan comes as a pair of overloads. The short
 * overload passes an empty hash and a null object list. The full overload returns lower-cased file
 * paths and, when given a non-null list, also appends an ASEPObject describing each hit. A
 * non-empty hash keeps only files whose MD5 equals it. Every scan catches its own exceptions, logs
 * them through Manager.logError and returns whatever it had gathered before the failure.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;
using calbeBex.Utilities;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace calbeBex
{
    sealed partial class ASEPs
    {
        #region Google Chrome

        #region Extensions

        /// <summary>
        /// Returns the value for the given name from the contents from the manifest file
        /// </summary>
        /// <param name="pathManifest"></param>
        /// <param name="Name"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getGoogleChromeExtension_Detail(string pathManifest, String Name)
        {
            // Stays empty unless the manifest exists, is non-empty and contains the quoted key
            // followed by a comma-terminated value, so callers get "" rather than null on any miss
            // or error.
            String res = "";
            try
            {
                if (System.IO.File.Exists(pathManifest))
                {
                    String fileContents = calbeBex.Utilities.FileSystemUtils.readFile(pathManifest);
                    if (fileContents.Length > 0)
                    {
                        // The key is wrapped as a JSON member name with its colon, for example
                        // Name "version" becomes "version":, so a bare word inside some other
                        // value is not matched.
                        string nameToFind = "\"" + Name + "\":";
                        // Both sides are lower-cased, so the key lookup ignores case while the
                        // returned value keeps its original casing.
                        int iproductName = fileContents.ToLower().IndexOf(nameToFind.ToLower());
                        if (iproductName > 0)
                        {
                            // Moves the index past the key and its colon, so the value starts at
                            // the returned position.
                            iproductName = iproductName + nameToFind.Length;
                            // The value is taken to end at the next comma. For example, for
                            // "version": "1.2", the slice is  "1.2" before the quotes are
                            // stripped.
                            int iclosingName = fileContents.IndexOf(",", iproductName + 1);
                            if (iclosingName > iproductName)
                            {
                                // Removes every double quote and trims whitespace, so  "1.2"
                                // becomes 1.2.
                                res = fileContents.Substring(iproductName, iclosingName - iproductName).Replace("\"", "").Trim();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged with the manifest path, and the method still returns the
                // empty string.
                Manager.logError("Error", "ASEPs", "getGoogleChromeExtension_Detail", "Failed to get the value from the manifest file: " + pathManifest, ex);
            }
            return res;
        }

        #endregion

        #region Plugins

        /// <summary>
        /// Returns the Google Chrome plugins
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getGoogleChromePlugins()
        {
            // A null list tells the full overload to build only the path list and skip the
            // ASEPObject construction.
            List<ASEPObject> objects = null;
            return getGoogleChromePlugins("", ref objects);
        }

        /// <summary>
        /// Returns the Google Chrome plugins
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getGoogleChromePlugins(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            // Paths are added in the order their matches appear in the Local State file, and the
            // same path can appear more than once if it occurs repeatedly there.
            var objectsList = new List<string>();
            try
            {
                #region get plugins
                // The Local State JSON file under the Chrome user-data folder is read as plain
                // text rather than parsed.
                string localState = System.IO.Path.Combine(WebBrowserUtils.pathGoogleChromeUserData(), "Local State");
                if (System.IO.File.Exists(localState))
                {
                    string localStateFile = FileSystemUtils.readFile(localState);
                    // The file is scanned only when it contains the text is_metric_enabled, so a
                    // Local State file without that marker yields an empty list.
                    if (localStateFile.Contains("is_metric_enabled"))
                    {
                        // Matches a quoted run without spaces or quotes that ends in two literal
                        // backslashes, a word and .dll. This is how a Windows path looks once JSON
                        // escapes its backslashes, as in "C:\\Plugins\\np.dll". Paths containing a
                        // space are not matched.
                        MatchCollection regexMatch = Regex.Matches(localStateFile, @"""(?<name>[^ ""]*?\\\\\w*\.dll)""", RegexOptions.IgnoreCase);
                        if (regexMatch != null)
                        {
                            foreach (Match m in regexMatch)
                            {
                                if (m.Success && m.Groups["name"] != null)
                                {
                                    // Turns the JSON-escaped double backslashes back into single
                                    // ones, so C:\\Plugins\\np.dll becomes C:\Plugins\np.dll
                                    // before the file is checked on disk.
                                    string fp = m.Groups["name"].Value.Replace(@"\\", @"\");
                                    if (System.IO.File.Exists(fp))
                                    {
                                        // With an empty hash every existing file passes. Otherwise
                                        // the file's MD5 string must equal matchFileHash exactly,
                                        // as an ordinal, case-sensitive comparison, so the caller
                                        // must supply the hash in the same text form that fileMD5
                                        // produces.
                                        if ((matchFileHash.Length > 0 && fp.fileMD5() == matchFileHash) || matchFileHash.Length == 0)
                                        {
                                            objectsList.Add(fp.ToLower());
                                            // ASEPObjects is passed by ref, but this method only
                                            // appends to it and never replaces the list.
                                            if (ASEPObjects != null)
                                            {
                                                ASEPObject o = new ASEPObject();
                                                o.ASEP = "Google Chrome Plug-in";
                                                o.FilePath = fp.ToLower();
                                                o.DisplayName = FileSystemUtils.getFileNameFromPath(fp);
                                                o.CLSID = "";
                                                o.CLSIDName = "";
                                                o.Data1 = "";
                                                o.Data2 = "";
                                                o.Data3 = "";
                                                // The quarantine lookup uses the category label
                                                // "Google Chrome Plug-ins" with the lower-cased
                                                // path. On a hit it fills QuarantineGUID through the
                                                // out field and marks the object Quarantined.
                                                if (Quarantine.isQuarantinedASEP("Google Chrome Plug-ins", o.FilePath, out o.QuarantineGUID)) { o.State = ASEPObject.States.Quarantined; }
                                                // The DLL path is recorded as the resource this
                                                // entry owns, and the Chrome executable as the
                                                // process that loads it.
                                                o.addResourceObjectFilePath(new ResourceObjectFilePath(fp));
                                                o.ParentProcess = WebBrowserUtils.filePathGoogleChrome();
                                                ASEPObjects.Add(o);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                Manager.logError("Error", "ASEPs", "getGoogleChromePlugins", "Failed to get Google Chrome plugins", ex);
            }
            return objectsList;
        }
        #endregion

        #endregion

        #region Mozilla

        #region Plugins

        /// <summary>
        /// Returns the Mozilla plugins
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getMozillaPlugins()
        {
            // Same pattern as the Chrome overload: no hash filter and no object list, so only
            // paths come back.
            List<ASEPObject> objects = null;
            return getMozillaPlugins("", ref objects);
        }

        /// <summary>
        /// Returns the Mozilla plugins
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getMozillaPlugins(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            var objectsList = new List<string>();
            try
            {
                #region get registry plugins
                // Each pair is a registry hive plus a subkey path, and every subkey under each
                // path is treated as one registered extension.
                List<KeyValuePair<RegistryKey, string>> keys = new List<KeyValuePair<RegistryKey, string>>();
                keys.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, "SOFTWARE\\Mozilla\\Firefox\\Extensions"));
                keys.Add(new KeyValuePair<RegistryKey, string>(Registry.LocalMachine, "SOFTWARE\\mozilla.org\\Mozilla\\Firefox\\Extensions"));
                keys.Add(new KeyValuePair<RegistryKey, string>(Registry.CurrentUser, "SOFTWARE\\Mozilla\\Firefox\\Extensions"));
                keys.Add(new KeyValuePair<RegistryKey, string>(Registry.CurrentUser, "SOFTWARE\\Mozilla\\Firefox\\Extensions"));

                foreach (KeyValuePair<RegistryKey, string> key in keys)
                {
                    RegistryKey rKey = key.Key;
                    string sKeyPath = key.Value;
                    // Each subkey name under the Extensions key identifies one extension, and its
                    // default value holds the file path.
                    string[] rKeyNames = RegistryUtils.EnumRegistryKeyNames(rKey, sKeyPath);
                    foreach (string rKeyName in rKeyNames)
                    {
                        if (rKeyName != null)
                        {
                            // An empty value name reads the key's default value.
                            string fp = RegistryUtils.GetRegistryValue(rKey, sKeyPath + "\\" + rKeyName, "");
                            // The raw registry text is normalised by resolveFilePath before the
                            // existence check, so only values that resolve to an existing file are
                            // reported.
                            fp = FileSystemUtils.resolveFilePath(fp);
                            if (System.IO.File.Exists(fp))
                            {
                                // Same hash rule as elsewhere: an empty hash accepts the file, and
                                // a non-empty hash requires an exact MD5 string match.
                                if ((matchFileHash.Length > 0 && fp.fileMD5() == matchFileHash) || matchFileHash.Length == 0)
                                {
                                    objectsList.Add(fp.ToLower());
                                    if (ASEPObjects != null)
                                    {
                                        ASEPObject o = new ASEPObject();
                                        o.ASEP = "Mozilla Firefox Registry";
                                        o.FilePath = fp.ToLower();
                                        // DisplayName and Vendor are optional values on the same
                                        // subkey that supplied the path.
                                        o.DisplayName = RegistryUtils.GetRegistryValue(rKey, sKeyPath + "\\" + rKeyName, "DisplayName");
                                        o.CLSID = "";
                                        o.CLSIDName = "";
                                        o.Data1 = RegistryUtils.GetRegistryValue(rKey, sKeyPath + "\\" + rKeyName, "Vendor");
                                        // Data2 and Data3 keep the hive name and key path, so the
                                        // entry can be traced back to exactly where it was
                                        // registered.
                                        o.Data2 = rKey.Name.ToString();
                                        o.Data3 = sKeyPath;
                                        // If the subkey has no DisplayName value, the subkey name
                                        // itself is shown.
                                        if (o.DisplayName.Length == 0) { o.DisplayName = rKeyName; }
                                        if (Quarantine.isQuarantinedASEP("Mozilla Firefox Extension", o.FilePath, out o.QuarantineGUID)) { o.State = ASEPObject.States.Quarantined; }
                                        // The owned resource is the registry subkey, not the file,
                                        // so actions on this entry target the registration.
                                        o.addResourceObjectRegistryKey(new ResourceObjectRegistryKey(rKey, sKeyPath + "\\" + rKeyName));
                                        o.ParentProcess = WebBrowserUtils.filePathMozillaFirefox();
                                        ASEPObjects.Add(o);
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                Manager.logError("Error", "ASEPs", "getMozillaPlugins", "Failed to get Mozilla get plug-ins", ex);
            }
            return objectsList;
        }

        #endregion

        #region Extensions

        /// <summary>
        /// Returns the Mozilla Firefox extensions
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getMozillaExtensions()
        {
            // No hash filter and no object list, so only extension paths come back.
            List<ASEPObject> objects = null;
            return getMozillaExtensions("", ref objects);
        }

        /// <summary>
        /// Returns the Mozilla Firefox extensions
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getMozillaExtensions(string matchFileHash, ref List<ASEPObject> ASEPObjects)
        {
            bool bDisabled = false;

            var objectsList = new List<string>();
            try
            {
                if (!bDisabled)
                {
                    // file path extensions
                    string pathMozillaFirefoxProfilePath = System.IO.Path.Combine(WebBrowserUtils.pathMozillaFirefoxProfile(), "extensions");
                    // Both kinds of extension live under the profile's extensions folder. Loose
                    // files at its top level are reported as they are, and subfolders are reported
                    // only when they contain install.rdf.
                    if (System.IO.Directory.Exists(pathMozillaFirefoxProfilePath))
                    {
                        #region file normal
                        // Every top-level file counts as an extension whatever its type, and its
                        // file name becomes the display name.
                        string[] sFilesInDir = System.IO.Directory.GetFiles(pathMozillaFirefoxProfilePath);
                        foreach (string fp in sFilesInDir)
                        {
                            if (fp != null && System.IO.File.Exists(fp))
                            {
                                // The hash is checked against the loose file itself.
                                if ((matchFileHash.Length > 0 && fp.fileMD5() == matchFileHash) || matchFileHash.Length == 0)
                                {
                                    objectsList.Add(fp.ToLower());
                                    if (ASEPObjects != null)
                                    {
                                        ASEPObject o = new ASEPObject();
                                        o.ASEP = "Mozilla Firefox Extension file";
                                        o.FilePath = fp.ToLower();
                                        o.DisplayName = FileSystemUtils.getFileNameFromPath(fp);
                                        o.CLSID = "";
                                        o.CLSIDName = "";
                                        o.Data1 = "";
                                        o.Data2 = "";
                                        o.Data3 = "";
                                        o.addResourceObjectFilePath(new ResourceObjectFilePath(fp));
                                        ASEPObjects.Add(o);
                                    }
                                }
                            }
                        }
                        #endregion
                        #region Directory type
                        // Only direct subfolders are examined, and nested folders are not
                        // searched.
                        string[] sDirsInDir = System.IO.Directory.GetDirectories(pathMozillaFirefoxProfilePath, "*.*", System.IO.SearchOption.TopDirectoryOnly);
                        foreach (string fp in sDirsInDir)
                        {
                            if (fp != null && System.IO.Directory.Exists(fp))
                            {
                                // For unpacked extensions the path reported and hashed is the
                                // folder's install.rdf, not the folder itself.
                                string installRdf = System.IO.Path.Combine(fp, "install.rdf");
                                if (System.IO.File.Exists(installRdf))
                                {
                                    if ((matchFileHash.Length > 0 && installRdf.fileMD5() == matchFileHash) || matchFileHash.Length == 0)
                                    {
                                        objectsList.Add(installRdf.ToLower());
                                        if (ASEPObjects != null)
                                        {
                                            string Name, Description, Creator, HomepageURL;
                                            Name = Description = Creator = HomepageURL = "";
                                            // The manifest is parsed only when an object list is
                                            // requested. The path-only mode avoids reading
                                            // install.rdf a second time.
                                            getMozillaExtensions_Details(installRdf, out Name, out Description, out Creator, out HomepageURL);


                                            ASEPObject o = new ASEPObject();
                                            o.ASEP = "Mozilla Firefox Extension";
                                            o.FilePath = installRdf.ToLower();
                                            o.DisplayName = (Name.Length > 0 ? Name : System.IO.Path.GetDirectoryName(fp));
                                            o.CLSID = "";
                                            // The parsed manifest fields are packed into the
                                            // generic slots: CLSIDName holds the homepage URL,
                                            // Data1 the name, Data2 the creator and Data3 the
                                            // description.
                                            o.CLSIDName = HomepageURL;
                                            o.Data1 = Name;
                                            o.Data2 = Creator;
                                            o.Data3 = Description;
                                            // The whole extension folder is recorded as the owned
                                            // resource, even though the reported path is its
                                            // install.rdf.
                                            o.addResourceObjectDirectoryPath(new ResourceObjectDirectoryPath(fp));
                                            ASEPObjects.Add(o);
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError("Error", "ASEPs", "getMozillaExtensions", "Failed to get Mozilla Firefox extensions", ex);
            }
            return objectsList;
        }

        /// <summary>
        /// Returns the Mozilla Firefox extensions details
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void getMozillaExtensions_Details(string FilePath, out string Name, out string Description, out string Creator, out string HomepageURL)
        {
            // All four outputs start as empty strings, so callers get "" for any field that is
            // missing or when reading fails.
            Name = "";
            Description = "";
            Creator = "";
            HomepageURL = "";

            try
            {
                if (System.IO.File.Exists(FilePath))
                {
                    // Only .rdf files are parsed for fields. For .xml files only a name is
                    // derived, and other extensions leave every output empty.
                    if (FilePath.ToLower().EndsWith(".rdf"))
                    {
                        String text = calbeBex.Utilities.FileSystemUtils.readFile(FilePath);
                        if (text.Length > 0)
                        {
                            // Name
                            #region name
                            int iproductName = text.IndexOf("<em:name>", StringComparison.CurrentCultureIgnoreCase);
                            // Each field is tried first as an element such as <em:name>X</em:name>
                            // and then as an attribute such as em:name="X". Each skip constant
                            // fits both forms, because the element adds < and > to the bare name
                            // and the attribute adds =", two characters either way.
                            if (iproductName > 0)
                            {
                                // The 9 is the length of <em:name>, so the index lands on the
                                // first character of the value.
                                iproductName = iproductName + 9;
                                // The value runs up to the closing tag. With
                                // <em:name>Foo</em:name> starting at 0, the value starts at 9, the
                                // closing tag is at 12, and the result is Foo.
                                int iendproductName = text.IndexOf("</em:name>", iproductName + 1);
                                if (iendproductName > iproductName)
                                {
                                    Name = text.Substring(iproductName, iendproductName - iproductName);
                                }
                            }
                            else
                            {
                                // Attribute form: em:name is 7 characters, and the 2 more skip =",
                                // so for em:name="Foo" at p the value starts at p+9, the closing
                                // quote is at p+12, and the result is Foo.
                                iproductName = text.IndexOf("em:name", StringComparison.CurrentCultureIgnoreCase);
                                iproductName = iproductName + 9;
                                int iendproductName = text.IndexOf("\"", iproductName + 1);
                                if (iendproductName > iproductName)
                                {
                                    // The slice is cut at the next double quote. Any = characters
                                    // are then removed and whitespace trimmed.
                                    Name = text.Substring(iproductName, iendproductName - iproductName).Replace("=", "").Trim();
                                }
                            }
                            #endregion
                            // Description
                            #region Description
                            iproductName = text.IndexOf("<em:description>", StringComparison.CurrentCultureIgnoreCase);
                            if (iproductName > 0)
                            {
                                // 16 is the length of <em:description>.
                                iproductName = iproductName + 16;
                                int iendproductName = text.IndexOf("</em:description>", iproductName + 1);
                                if (iendproductName > iproductName)
                                {
                                    Description = text.Substring(iproductName, iendproductName - iproductName);
                                }
                            }
                            else
                            {
                                // Attribute fallback: em:description has 14 characters, and with
                                // =" that makes the same 16 skip used for the element form.
                                iproductName = text.IndexOf("em:description", StringComparison.CurrentCultureIgnoreCase);
                                if (iproductName > 0)
                                {
                                    iproductName = iproductName + 16;
                                    int iendproductName = text.IndexOf("\"", iproductName + 1);
                                    if (iendproductName > iproductName)
                                    {
                                        Description = text.Substring(iproductName, iendproductName - iproductName).Replace("=", "").Trim();
                                    }
                                }
                            }
                            #endregion
                            // Creator
                            #region Creator
                            iproductName = text.IndexOf("<em:creator>", StringComparison.CurrentCultureIgnoreCase);
                            if (iproductName > 0)
                            {
                                // 12 is the length of <em:creator>, and the attribute form
                                // em:creator=" is also 12 characters.
                                iproductName = iproductName + 12;
                                int iendproductName = text.IndexOf("</em:creator>", iproductName + 1);
                                if (iendproductName > iproductName)
                                {
                                    Creator = text.Substring(iproductName, iendproductName - iproductName);
                                }
                            }
                            else
                            {
                                iproductName = text.IndexOf("em:creator", StringComparison.CurrentCultureIgnoreCase);
                                if (iproductName > 0)
                                {
                                    iproductName = iproductName + 12;
                                    int iendproductName = text.IndexOf("\"", iproductName + 1);
                                    if (iendproductName > iproductName)
                                    {
                                        Creator = text.Substring(iproductName, iendproductName - iproductName).Replace("=", "").Trim();
                                    }
                                }
                            }
                            #endregion
                            // HomepageURL
                            #region HomepageURL
                            iproductName = text.IndexOf("<em:homepageURL>", StringComparison.CurrentCultureIgnoreCase);
                            if (iproductName > 0)
                            {
                                // 16 is the length of <em:homepageURL>, and em:homepageURL=" is
                                // also 16. Unlike the other attribute values, the URL is not
                                // trimmed.
                                iproductName = iproductName + 16;
                                int iendproductName = text.IndexOf("</em:homepageURL>", iproductName + 1);
                                if (iendproductName > iproductName)
                                {
                                    HomepageURL = text.Substring(iproductName, iendproductName - iproductName);
                                }
                            }
                            else
                            {
                                iproductName = text.IndexOf("em:homepageURL", StringComparison.CurrentCultureIgnoreCase);
                                if (iproductName > 0)
                                {
                                    iproductName = iproductName + 16;
                                    int iendproductName = text.IndexOf("\"", iproductName + 1);
                                    if (iendproductName > iproductName)
                                    {
                                        HomepageURL = text.Substring(iproductName, iendproductName - iproductName).Replace("=", "");
                                    }
                                }
                            }
                            #endregion
                        }
                    }
                    else if (FilePath.ToLower().EndsWith(".xml"))
                    {
                        #region Name
                        // For .xml files the only detail produced is the file name without its
                        // extension.
                        Name = Path.GetFileNameWithoutExtension(FilePath);
                        #endregion
                    }
                    #region Description
                    // When no description was found but a name was, the name is reused as the
                    // description so the field is not left blank.
                    if (Description.Length == 0 && Name.Length > 0) { Description = Name; }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Outputs already filled before the exception keep their values, because they were
                // assigned as each field was parsed.
                Manager.logError("Error", "ASEPs", "getMozillaExtensions_Details", "Failed to get Mozilla Firefox Extensions for the file: " + FilePath, ex);
            }
        }

        #endregion

        #endregion

        #region CLSID / ProgIDs

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> getCLSIDs()
        {
            // An empty hash means every CLSID that resolves to an existing file is returned.
            return getCLSIDs("");
        }

        /// <summary>
        /// Performs a registry search HKEY_CLASSES_ROOT for CLSIDs and return the associated files if they exist
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> getCLSIDs(string matchFileHash)
        {
            var objectsList = new Dictionary<string, string>();
            try
            {
                // Each subkey of HKEY_CLASSES_ROOT\CLSID is a class ID to resolve.
                string[] CLSIDs = RegistryUtils.EnumRegistryKeyNames(Registry.ClassesRoot, @"CLSID");

                foreach (string clsid in CLSIDs)
                {
                    // Names of 10 characters or fewer are skipped, while a braced GUID is 38
                    // characters and passes.
                    if (clsid != null && clsid.Length > 10)
                    {
                        // getFilePathFromCLSID maps the class ID to the file it registers, and
                        // only existing files are kept.
                        string fp = FileSystemUtils.getFilePathFromCLSID(clsid);
                        if (System.IO.File.Exists(fp))
                        {
                            if ((matchFileHash.Length > 0 && fp.fileMD5() == matchFileHash) || matchFileHash.Length == 0)
                            {
                                // Keys are lower-cased CLSIDs mapped to lower-cased paths. The
                                // ContainsKey check drops entries that differ only in case, so the
                                // first one enumerated wins and Add never throws a duplicate-key
                                // error.
                                if (!objectsList.ContainsKey(clsid.ToLower()))
                                {
                                    objectsList.Add(clsid.ToLower(), fp.ToLower());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError("Error", "ASEPs", "getCLSIDs", "Failed to get CLSIDs ", ex);
            }
            return objectsList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getCLSIDs_byPath(string FilePath, string matchFileHash)
        {
            var objectsList = new List<string>();
            try
            {
                // Walks every registered CLSID again, but keeps only those whose file matches the
                // given path.
                string[] CLSIDs = RegistryUtils.EnumRegistryKeyNames(Registry.ClassesRoot, @"CLSID");

                foreach (string clsid in CLSIDs)
                {
                    if (clsid != null && clsid.Length > 10)
                    {
                        string fp = FileSystemUtils.getFilePathFromCLSID(clsid);
                        // The path comparison ignores case, by lower-casing both sides, and the
                        // file must still exist on disk.
                        if (fp.ToLower() == FilePath.ToLower() && System.IO.File.Exists(fp))
                        {
                            if ((matchFileHash.Length > 0 && fp.fileMD5() == matchFileHash) || matchFileHash.Length == 0)
                            {
                                // The same path is added once per matching CLSID, so the list
                                // length is the number of class registrations pointing at the
                                // file.
                                objectsList.Add(fp.ToLower());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError("Error", "ASEPs", "getCLSIDs_byPath", "Failed to get CLSIDs by path " + FilePath, ex);
            }
            return objectsList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> getProgIDs()
        {
            return getProgIDs("");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> getProgIDs(string matchFileHash)
        {
            var objectsList = new Dictionary<string, string>();
            return objectsList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getTypeLibs()
        {
            var objectsList = new List<string>();
            return objectsList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getInvalidCLSIDs()
        {
            var objectsList = new List<string>();
            try
            {
                // Lists CLSIDs whose registered file cannot be found, keeping their original
                // casing.
                string[] CLSIDs = RegistryUtils.EnumRegistryKeyNames(Registry.ClassesRoot, @"CLSID");

                foreach (string clsid in CLSIDs)
                {
                    if (clsid != null && clsid.Length > 10)
                    {
                        string fp = FileSystemUtils.getFilePathFromCLSID(clsid);
                        // A CLSID is reported when the resolved file does not exist. The Contains
                        // check is case-sensitive and only prevents exact repeats.
                        if (!System.IO.File.Exists(fp) && !objectsList.Contains(clsid))
                        {
                            objectsList.Add(clsid);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError("Error", "ASEPs", "getInvalidCLSIDs", "Failed to get invalid CLSIDs", ex);
            }
            return objectsList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> getInvalidProgIDs()
        {
            var objectsList = new List<string>();
            try
            {
                // An empty subkey path enumerates the top-level names directly under
                // HKEY_CLASSES_ROOT, where ProgIDs are registered.
                string[] ProgIDs = RegistryUtils.EnumRegistryKeyNames(Registry.ClassesRoot, @"");

                foreach (string Prog in ProgIDs)
                {
                    // Names of 10 characters or fewer are skipped.
                    if (Prog != null && Prog.Length > 10)
                    {
                        // Reads the default value of the ProgID's CLSID subkey, which names the
                        // class the ProgID points to.
                        string clsid = RegistryUtils.GetRegistryValue(Registry.ClassesRoot, @"" + Prog + @"\CLSID", "");
                        // Only values containing a brace are treated as class IDs, so missing or
                        // empty CLSID values are ignored.
                        if (clsid.Contains("{"))
                        {
                            string fp = FileSystemUtils.getFilePathFromCLSID(clsid);
                            if (!System.IO.File.Exists(fp) && !objectsList.Contains(clsid))
                            {
                                // The list collects the broken CLSIDs, not the ProgIDs that refer
                                // to them, and a CLSID shared by several ProgIDs is added once.
                                objectsList.Add(clsid);
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError("Error", "ASEPs", "getInvalidProgIDs", "Failed to get invalid ProgIDs", ex);
            }
            return objectsList;
        }

        #endregion
    }
}
