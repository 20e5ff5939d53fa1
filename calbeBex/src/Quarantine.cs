/*
 * Moves items off a Windows system into a reversible quarantine and puts them back. Files and
 * folders are copied into a Quarantine folder beside the running assembly and then deleted;
 * registry data, services and scheduled tasks are deleted or disabled; browsers are closed. Each
 * quarantine method ends in AddQuarantineEntry, which adds a serialized Entry under a GUID-keyed
 * Item in quarantine.xml. Lookups and restoreQuarantine read that catalogue back through
 * LoadQuarantineFile, and the canQuarantine deny lists are consulted before anything is removed.
 * quarantineFileObject drives a full removal of one file found by its MD5.
 */
using System;
using System.IO;
using System.Text;
using System.Security;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceProcess;

using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;

using System.Runtime.CompilerServices;

using calbeBex.Utilities;

namespace calbeBex
{
    /// <summary>
    /// The class holds no fields. All state lives on disk, in quarantine.xml and the Quarantine
    /// folder, so two calls that overlap in time each load, change and save their own copy of the
    /// whole catalogue.
    /// </summary>
    internal sealed class Quarantine
    {
        /// <summary>
        /// Builds the path of the Quarantine folder next to the executing assembly and creates the
        /// folder when it is missing. quarantineFile, quarantineDirectory and quarantineFileObject
        /// each place a GUID-named copy inside it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string QuarantinePath()
        {
            string strRootPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"Quarantine");

            // A failed CreateDirectory is swallowed and the path is still returned, so the failure
            // surfaces later, when a caller tries to write into the folder.
            try
            {
                if (!Directory.Exists(strRootPath))
                {
                    Directory.CreateDirectory(strRootPath);
                }
            }
            catch (Exception)
            {
            }
            return strRootPath;
        }

        /// <summary>
        /// Only composes the catalogue path beside the executing assembly. Unlike QuarantinePath it
        /// neither checks nor creates anything, so LoadQuarantineFile is where a missing catalogue
        /// gets written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string QuarantineFilePath()
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"quarantine.xml");
        }

        /// <summary>
        /// Returns the catalogue as a fresh XmlDocument parsed from disk on every call; nothing is
        /// cached, so each lookup and each AddQuarantineEntry pays a full parse. The call may also
        /// write: a missing or unparsable file is replaced by an empty Quarantine/Items skeleton.
        /// Any failure is swallowed and the document as it stands is returned, so callers always
        /// get an object and never an exception from here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static XmlDocument LoadQuarantineFile()
        {
            XmlDocument xDoc = new XmlDocument();

            try
            {
                // A missing file and an unreadable file are handled alike: both are replaced by an
                // empty catalogue. A corrupt quarantine.xml is first copied aside, so its recorded
                // items are kept in that copy.
                bool blnCreateDoc = false;
                string strQuarantineFilePath = QuarantineFilePath();
                if (!File.Exists(strQuarantineFilePath))
                {
                    blnCreateDoc = true;
                }
                else
                {
                    try { xDoc.Load(strQuarantineFilePath); }
                    catch
                    {
                        // The backup is named quarantine.xml.<current ticks>.bak and overwrite is
                        // off. If this copy throws, control jumps to the outer catch, no skeleton
                        // is written, and the document left by the failed Load is returned.
                        File.Copy(strQuarantineFilePath, strQuarantineFilePath + "." + DateTime.Now.Ticks.ToString() + ".bak", false);
                        blnCreateDoc = true;
                    }
                }

                if (blnCreateDoc)
                {
                    xDoc = new XmlDocument();
                    xDoc.LoadXml(
                        "<?xml version=\"1.0\"?>" +
                        "<Quarantine>" +
                          "<Items>" +
                          "</Items>"+
                        "</Quarantine>"
                        );
                    // The skeleton is saved at once, so the file on disk and the returned document
                    // agree before any Entry is added.
                    xDoc.Save(strQuarantineFilePath);
                }

                XmlNode nodeQuarantine = xDoc.SelectSingleNode("/Quarantine");
                if (nodeQuarantine == null)
                {
                    nodeQuarantine = xDoc.CreateElement("Items");
                    xDoc.DocumentElement.AppendChild(nodeQuarantine);
                }
            }
            catch (Exception)
            {
            }

            return xDoc;
        }

        /// <summary>
        /// Appends one Entry holding OptionalData under the Item for GUID, creating the Item on the
        /// first call for that GUID, then saves the whole catalogue. Each call is a full load,
        /// change and save, so quarantineRegistryKey, which calls it once per subkey and value,
        /// rewrites the file that many times. Unlike the public methods it rethrows, and each
        /// caller's own catch decides what a failed record means.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AddQuarantineEntry(string GUID, string ASEP, string FilePath, string DisplayName, string OptionalData)
        {
            try
            {
                XmlDocument xDoc = LoadQuarantineFile();
                XmlNode nodeQuarantine = xDoc.SelectSingleNode("/Quarantine/Items");

                //Find QuarantineEntry with GUID
                XmlNode nodeEntry = null;
                // The GUID is concatenated into the XPath as is, so a GUID containing a single
                // quote changes the expression. Any exception here is passed on to the caller by
                // the outer catch, and then nothing is recorded.
                nodeEntry = xDoc.SelectSingleNode("/Quarantine/Items/Item[@GUID='" + GUID + "']");

                //If No item, create it
                if (nodeEntry == null)
                {
                    // Item attributes are written only here, when the GUID is new. Later calls
                    // with the same GUID add Entries but keep the ASEP, FilePath and DisplayName
                    // from the first call. restoreQuarantine relies on that ASEP to decide how a
                    // stored file is written back.
                    nodeEntry = xDoc.CreateElement("Item");
                    XmlAttribute attrGUID = xDoc.CreateAttribute("GUID");
                    attrGUID.Value = GUID;
                    nodeEntry.Attributes.Append(attrGUID);

                    XmlAttribute date = xDoc.CreateAttribute("QuarantineDate");
                    // The date is stored as DateTime.Now.ToString() in the current culture.
                    // getQuarantineASEPObject only ever reads it back as text; it is never parsed.
                    date.Value = DateTime.Now.ToString();
                    nodeEntry.Attributes.Append(date);

                    XmlAttribute asep = xDoc.CreateAttribute("ASEP");
                    asep.Value = ASEP;
                    nodeEntry.Attributes.Append(asep);

                    XmlAttribute filePath = xDoc.CreateAttribute("FilePath");
                    filePath.Value = FilePath;
                    nodeEntry.Attributes.Append(filePath);

                    XmlAttribute displayName = xDoc.CreateAttribute("DisplayName");
                    displayName.Value = DisplayName;
                    nodeEntry.Attributes.Append(displayName);

                    nodeQuarantine.AppendChild(nodeEntry);
                }

                //add Item data
                XmlNode nodeItemEntry = xDoc.CreateElement("Entry");
                // Default namespace declarations for these two schemas are removed before parsing,
                // so the fragment's elements carry no namespace. Both readers classify an Entry by
                // plain substring tests on its inner XML, such as "<ResourceObjectTaskScheduler>".
                OptionalData = OptionalData.Replace(@" xmlns=""http://schemas.microsoft.com/Win32/2013/Tasks""", @"");
                OptionalData = OptionalData.Replace(@" xmlns=""http://schemas.microsoft.com/Win32/2004/02/Mozila""", @"");
                // Setting InnerXml parses OptionalData as a fragment. Malformed XML throws, and
                // the whole entry is dropped without saving.
                nodeItemEntry.InnerXml = OptionalData;
                // nodeEntry is either the Item just appended or the existing one found by GUID. An
                // Item therefore collects its Entries in call order, which is the order restore
                // replays them.
                nodeEntry.AppendChild(nodeItemEntry);

                // The entire document is written back, replacing the file. This is the only point
                // at which the new Entry becomes durable.
                xDoc.Save(QuarantineFilePath());
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Stops and disables a scheduled task found by its path, then records the serialized task
        /// object. The task stays registered, so restore only sets Enabled back to true. A missing
        /// task records nothing. A failure while stopping or disabling is ignored and the entry is
        /// still recorded. Any other exception, including one from AddQuarantineEntry, ends the
        /// call silently.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void quarantineTaskScheduler(string GUID, string ASEP, string FilePath, string DisplayName, ResourceObjectTaskScheduler oResourceObjectTaskScheduler)
        {
            // A null object or an empty TaskPath returns at once, before any Task Scheduler
            // connection is opened and with no catalogue entry.
            if (oResourceObjectTaskScheduler == null) return;
            if (oResourceObjectTaskScheduler.TaskPath.Length == 0) return;

            try
            {
                OSVersion.requireWindows("Task Scheduler");
                using (TaskService service = new TaskService())
                {
                    Task taskToQuarantine = service.GetTask(oResourceObjectTaskScheduler.TaskPath);
                    if (taskToQuarantine != null)
                    {
                        try
                        {
                            // Stop ends running instances. RegisterChanges is what persists
                            // Enabled = false to the registered task; editing the definition alone
                            // does not update it.
                            taskToQuarantine.Stop();
                            taskToQuarantine.Definition.Settings.Enabled = false;
                            taskToQuarantine.RegisterChanges();
                        }
                        catch (Exception)
                        {
                        }

                        AddQuarantineEntry(GUID, ASEP, FilePath, DisplayName, ObjectUtils.serialize<ResourceObjectTaskScheduler>(oResourceObjectTaskScheduler));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Closes Firefox by its executable path and records the extension object; the extension
        /// itself is not touched here. An empty ID returns with nothing recorded. Restoring such an
        /// Entry only closes the browser again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void quarantineMozillaExtension(string GUID, string ASEP, string FilePath, string DisplayName, ResourceObjectMozillaExtension oResourceObjectMozillaExtension)
        {
            if (oResourceObjectMozillaExtension == null) return;
            if (oResourceObjectMozillaExtension.ID.Length == 0) return;

            try
            {
                ProcessesUtils.killProcessByFilePath(WebBrowserUtils.filePathMozillaFirefox());
                AddQuarantineEntry(GUID, ASEP, FilePath, DisplayName, ObjectUtils.serialize<ResourceObjectMozillaExtension>(oResourceObjectMozillaExtension));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same shape as the Mozilla case, but for Chrome, and the guard is an empty Name rather
        /// than an empty ID. Failures from the browser kill or from the record are swallowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void quarantineChromeExtension(string GUID, string ASEP, string FilePath, string DisplayName, ResourceObjectChromeExtension oResourceObjectChromeExtension)
        {
            if (oResourceObjectChromeExtension == null) return;
            if (oResourceObjectChromeExtension.Name.Length == 0) return;

            try
            {
                ProcessesUtils.killProcessByFilePath(WebBrowserUtils.filePathGoogleChrome());
                AddQuarantineEntry(GUID, ASEP, FilePath, DisplayName, ObjectUtils.serialize<ResourceObjectChromeExtension>(oResourceObjectChromeExtension));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies the file into the Quarantine folder under a new GUID name, deletes the original
        /// and records where both live. The copy runs before the delete, so an exception from the
        /// copy leaves the original in place and records nothing. The stored copy keeps the
        /// original byte order, and the Item gets an empty ASEP, which makes restore copy it back
        /// unchanged rather than reversing it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void quarantineFile(string GUID, string ASEP, string FilePath, string DisplayName)
        {
            // Missing files, and files the deny rules reject, return before any GUID is made. A
            // null FilePath makes File.Exists return false, so it also ends here.
            if (!File.Exists(FilePath)) return;
            if (!canQuarantineFilePath(FilePath)) return;

            // An empty GUID is replaced locally by a new one. The parameter is passed by value, so
            // the caller never sees the generated GUID and can only find the item again by path,
            // through isQuarantined.
            if (GUID.Length == 0)
            {
                Guid guid = Guid.NewGuid();
                GUID = guid.ToString();
            }

            try
            {
                // The stored file's name is a separate GUID, not the item GUID, so several stored
                // files can belong to one Item without clashing.
                String QuarantineFile = Path.Combine(QuarantinePath(), System.Guid.NewGuid().ToString());

                ResourceObjectFilePath oResourceObjectFilePath = new ResourceObjectFilePath();
                oResourceObjectFilePath.FilePath = FilePath;
                oResourceObjectFilePath.QuarantineFilePath = QuarantineFile;
                try
                {
                    // For a shortcut, the resolved target is recorded alongside it. A resolution
                    // failure is swallowed, so the shortcut is still quarantined, just without
                    // ShortcutFilePath.
                    if (FilePath.ToLower().EndsWith(".lnk"))
                    {
                        oResourceObjectFilePath.ShortcutFilePath = FileSystemUtils.resolveLNKPath(FilePath, false);
                    }
                }
                catch (Exception)
                {
                }
                
                FileSystemUtils.fileCopy(FilePath, QuarantineFile, true);

                FileSystemUtils.fileDelete(FilePath, false, false);

                AddQuarantineEntry(GUID, "", FilePath, DisplayName, ObjectUtils.serialize<ResourceObjectFilePath>(oResourceObjectFilePath));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies a whole directory tree into a new GUID-named folder in the quarantine, deletes
        /// the original tree and records both paths. The deny check runs before the existence check
        /// and before a GUID is made, so protected paths such as the Windows or Program Files
        /// folder are refused even when they exist. The record object is built only after the
        /// delete, so a throw from copyFolder or folderDelete leaves no entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void quarantineDirectory(string GUID, string ASEP, string DirectoryPath, string DisplayName)
        {
            try
            {
                if (!canQuarantineDirectory(DirectoryPath)) return;
                if (!Directory.Exists(DirectoryPath)) return;

                if (GUID.Length == 0)
                {
                    Guid guid = Guid.NewGuid();
                    GUID = guid.ToString();
                }

                String QuarantineDirectoryPath = Path.Combine(QuarantinePath(), System.Guid.NewGuid().ToString());

                FileSystemUtils.copyFolder(DirectoryPath, QuarantineDirectoryPath, false);
                FileSystemUtils.folderDelete(DirectoryPath, true);

                ResourceObjectDirectoryPath oResourceObjectDirectoryPath = new ResourceObjectDirectoryPath();
                oResourceObjectDirectoryPath.DirectoryPath = DirectoryPath;
                oResourceObjectDirectoryPath.QuarantineDirectoryPath = QuarantineDirectoryPath;

                AddQuarantineEntry(GUID, ASEP, DirectoryPath, DisplayName, ObjectUtils.serialize<ResourceObjectDirectoryPath>(oResourceObjectDirectoryPath));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Deletes one registry value and records the object exactly as passed. Restore writes
        /// RegValueData back, with the kind taken from RegistryValueKind, so the caller must fill
        /// those fields with the current data beforehand; nothing here reads the value first. A
        /// value the deny rules refuse returns with nothing changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void quarantineRegistryValue(string GUID, string ASEP, string FilePath, string DisplayName, ResourceObjectRegistryValue oResourceObjectRegistryValue)
        {
            try
            {
                if (!canQuarantineRegistryValue(oResourceObjectRegistryValue)) return;

                RegistryUtils.DeleteRegistryValue(oResourceObjectRegistryValue.RegHive, oResourceObjectRegistryValue.RegKey, oResourceObjectRegistryValue.RegValue);
                AddQuarantineEntry(GUID, ASEP, FilePath, DisplayName, ObjectUtils.serialize<ResourceObjectRegistryValue>(oResourceObjectRegistryValue));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Records a whole key tree and then deletes it. A stack walk visits keys depth first and
        /// reads each value's data as it goes. The tree is deleted only afterwards, and the root
        /// key's own Entry is added last. Example: root A has value x and subkey B with value y.
        /// Popping A records A\B and pushes it, then records A:x. Popping A\B records A\B:y. Then A
        /// is deleted and recorded. Restore replays Entries in this same order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void quarantineRegistryKey(string GUID, string ASEP, string FilePath, string DisplayName, ResourceObjectRegistryKey oResourceObjectRegistryKey)
        {
            try
            {
                if (!canQuarantineRegistryKey(oResourceObjectRegistryKey)) return;

                // Each subkey and each value of the tree gets its own entry before the tree is
                // deleted, so restore brings them back along with the key.
                Stack<string> keys = new Stack<string>(new string[] { oResourceObjectRegistryKey.RegKey });
                while (keys.Count > 0)
                {
                    string key = keys.Pop();
                    // Null names from the enumerators are filtered out, so no path such as "A\"
                    // with an empty tail is built or recorded.
                    foreach (string subKey in RegistryUtils.EnumRegistryKeyNames(oResourceObjectRegistryKey.RegHive, key).Where(name => name != null))
                    {
                        string subKeyPath = key + "\\" + subKey;
                        keys.Push(subKeyPath);
                        AddQuarantineEntry(GUID, ASEP, FilePath, DisplayName, ObjectUtils.serialize<ResourceObjectRegistryKey>(new ResourceObjectRegistryKey(oResourceObjectRegistryKey.RegHive, subKeyPath)));
                    }
                    foreach (string value in RegistryUtils.EnumRegistryValueNames(oResourceObjectRegistryKey.RegHive, key).Where(name => name != null))
                        AddQuarantineEntry(GUID, ASEP, FilePath, DisplayName, ObjectUtils.serialize<ResourceObjectRegistryValue>(new ResourceObjectRegistryValue(oResourceObjectRegistryKey.RegHive, key, value, RegistryUtils.GetRegistryValue(oResourceObjectRegistryKey.RegHive, key, value))));
                }
                // The recursive delete runs only after every subkey and value Entry is saved. An
                // exception in any recording step skips the delete and leaves the registry
                // untouched, but Entries already saved stay in the catalogue.
                RegistryUtils.DeleteRegistryKey(oResourceObjectRegistryKey.RegHive, oResourceObjectRegistryKey.RegKey, true);
                AddQuarantineEntry(GUID, ASEP, FilePath, DisplayName, ObjectUtils.serialize<ResourceObjectRegistryKey>(oResourceObjectRegistryKey));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stops the service if it is running, switches its startup mode to the one given and
        /// records the service object. The object recorded is the caller's, unchanged by these
        /// steps, and restore uses its ServiceStartupMode and Status to undo them, so it should
        /// describe the service as it was. A protected service, or a null object (whose ServiceName
        /// access throws inside the try), ends the call with nothing changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void quarantineService(string GUID, string ASEP, string FilePath, string DisplayName, ResourceObjectService oResourceObjectService, ServiceUtils.ServiceStartupModes NewServiceStartupMode)
        {
            try
            {
                if (!canQuarantineService(oResourceObjectService.ServiceName, FilePath)) return;

                // The stop is attempted only for a running service, and the startup mode change
                // below follows whatever the stop returns.
                if (ServiceUtils.isServiceRunning(oResourceObjectService.ServiceName))
                    ServiceUtils.serviceStop(oResourceObjectService.ServiceName, 20);

                ServiceUtils.changeServiceStartupMode(oResourceObjectService.ServiceName, NewServiceStartupMode);

                AddQuarantineEntry(GUID, ASEP, FilePath, DisplayName, ObjectUtils.serialize<ResourceObjectService>(oResourceObjectService));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Collects each distinct non-empty GUID in catalogue order; Items without a GUID attribute
        /// are skipped. The Contains test keeps a GUID that appears on several Items from being
        /// listed twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<String> getQuarnatinedGUIDs()
        {
            List<String> result = new List<String>();

            try
            {
                XmlDocument xDoc = LoadQuarantineFile();

                /////Check quarantined ASEPs
                XmlNodeList nodeList = xDoc.SelectNodes("/Quarantine/Items/Item");
                if (nodeList != null)
                {
                    String strGUID;
                    foreach (XmlNode xNode in nodeList)
                    {
                        strGUID = xNode.Attributes["GUID"] != null ? xNode.Attributes["GUID"].InnerText : "";
                        if ((strGUID.Length > 0) && (result.Contains(strGUID) == false))
                        {
                            result.Add(strGUID);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Finds the first Item whose FilePath equals the given path, ignoring case, and returns
        /// its GUID through the out parameter. The result is true when that GUID is non-empty. The
        /// first path match ends the search even when its GUID attribute is missing, and the result
        /// is then false. A null FilePath throws inside the try, which leaves GUID empty and
        /// returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean isQuarantined(String FilePath, out String GUID)
        {
            GUID = "";

            try
            {
                XmlDocument xDoc = LoadQuarantineFile();

                /////Check quarantined ASEPs
                XmlNodeList nodeList = xDoc.SelectNodes("/Quarantine/Items/Item");
                if (nodeList != null)
                {
                    String strGUID, strFilePath;
                    foreach (XmlNode xNode in nodeList)
                    {
                        strGUID = xNode.Attributes["GUID"] != null ? xNode.Attributes["GUID"].InnerText : "";
                        strFilePath = xNode.Attributes["FilePath"] != null ? xNode.Attributes["FilePath"].InnerText : "";

                        // ToLower uses the current culture on both sides, so for example
                        // C:\Temp\A.EXE matches c:\temp\a.exe.
                        if (strFilePath.ToLower() == FilePath.ToLower())
                        {
                            GUID = strGUID;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return GUID.Length > 0;
        }

        /// <summary>
        /// Overload for callers that need only the yes or no answer; the GUID is discarded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean isQuarantinedASEP(String ASEP, String FilePath)
        {
            String strGUID = "";
            return isQuarantinedASEP(ASEP, FilePath, out strGUID);
        }

        /// <summary>
        /// Matches on ASEP and FilePath together, both ignoring case. Unlike isQuarantined, it
        /// skips Items with an empty GUID or an empty FilePath instead of stopping at them. Items
        /// recorded by quarantineFile carry an empty ASEP, so they are found only when the caller
        /// passes an empty ASEP.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean isQuarantinedASEP(String ASEP, String FilePath, out String GUID)
        {
            GUID = "";

            try
            {
                XmlDocument xDoc = LoadQuarantineFile();

                /////Check quarantined ASEPs
                XmlNodeList nodeList = xDoc.SelectNodes("/Quarantine/Items/Item");
                if (nodeList != null)
                {
                    String strASEP, strGUID, strFilePath;
                    foreach (XmlNode xNode in nodeList)
                    {
                        strASEP = xNode.Attributes["ASEP"] != null ? xNode.Attributes["ASEP"].InnerText : "";
                        strGUID = xNode.Attributes["GUID"] != null ? xNode.Attributes["GUID"].InnerText : "";
                        strFilePath = xNode.Attributes["FilePath"] != null ? xNode.Attributes["FilePath"].InnerText : "";
                        
                        if ((strASEP.ToLower() == ASEP.ToLower()) && (strGUID.Length > 0) && (strFilePath.Length > 0) && (strFilePath.ToLower() == FilePath.ToLower()))
                        {
                            GUID = strGUID;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return GUID.Length > 0;
        }

        /// <summary>
        /// Loads the catalogue and finds the Item by GUID. There is no try here, so an exception
        /// from the XPath lookup reaches the caller, while the node overload catches its own
        /// failures. A GUID with no Item gives a null node and therefore a null result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ASEPObject getQuarantineASEPObject(String GUID)
        {
            XmlDocument xDoc = LoadQuarantineFile();
            XmlNode nodeQuarantineItem = xDoc.SelectSingleNode("/Quarantine/Items/Item[@GUID='" + GUID + "']");
            return getQuarantineASEPObject(nodeQuarantineItem);
        }
        
        /// <summary>
        /// Turns one Item into an ASEPObject: each Entry is deserialized into the list matching its
        /// type, and the Item's attributes are copied onto the result. Null input returns null. The
        /// header fields are assigned inside the loop, so an Item with no Entry children yields an
        /// object with them unset. A deserialization failure is caught and the object built up to
        /// that Entry is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ASEPObject getQuarantineASEPObject(XmlNode nodeQuarantineItem)
        {
            ASEPObject oResult = null;
            try
            {
                if (nodeQuarantineItem != null)
                {
                    String DisplayName = nodeQuarantineItem.Attributes["DisplayName"] != null ? nodeQuarantineItem.Attributes["DisplayName"].InnerText : "";
                    String QuarantineGUID = nodeQuarantineItem.Attributes["GUID"] != null ? nodeQuarantineItem.Attributes["GUID"].InnerText : "";
                    String FilePath = nodeQuarantineItem.Attributes["FilePath"] != null ? nodeQuarantineItem.Attributes["FilePath"].InnerText : "";
                    string ASEP = nodeQuarantineItem.Attributes["ASEP"] != null ? nodeQuarantineItem.Attributes["ASEP"].InnerText : "";
                    String QuarantineDate = nodeQuarantineItem.Attributes["QuarantineDate"] != null ? nodeQuarantineItem.Attributes["QuarantineDate"].InnerText : "";
                    XmlNodeList nodeList = nodeQuarantineItem.SelectNodes("Entry");

                    if (nodeList != null)
                    {
                        oResult = new ASEPObject();
                        String strEntryXML;

                        foreach (XmlNode xNode in nodeList)
                        {
                            strEntryXML = xNode.InnerXml;

                            // Types are tried in this order and the first substring found wins. An
                            // Entry matching none of them adds nothing to any list but still gets
                            // the header fields assigned.
                            if (strEntryXML.Contains("<ResourceObjectRegistryValue>"))
                                oResult.ResourceObjectRegistryValues.Add((ResourceObjectRegistryValue)ObjectUtils.deserialize(strEntryXML, typeof(ResourceObjectRegistryValue)));
                            else
                              if (strEntryXML.Contains("<ResourceObjectRegistryKey>"))
                                oResult.ResourceObjectRegistryKeys.Add((ResourceObjectRegistryKey)ObjectUtils.deserialize(strEntryXML, typeof(ResourceObjectRegistryKey)));
                            else
                                if (strEntryXML.Contains("<ResourceObjectService>"))
                                oResult.ResourceObjectServices.Add((ResourceObjectService)ObjectUtils.deserialize(strEntryXML, typeof(ResourceObjectService)));
                            else
                                    if (strEntryXML.Contains("<ResourceObjectTaskScheduler>"))
                                oResult.ResourceObjectTaskSchedulers.Add((ResourceObjectTaskScheduler)ObjectUtils.deserialize(strEntryXML, typeof(ResourceObjectTaskScheduler)));
                            else
                                        if (strEntryXML.Contains("<ResourceObjectMozillaExtension>"))
                                oResult.ResourceObjectMozillaExtensions.Add((ResourceObjectMozillaExtension)ObjectUtils.deserialize(strEntryXML, typeof(ResourceObjectMozillaExtension)));
                            else
                                            if (strEntryXML.Contains("<ResourceObjectChromeExtension>"))
                                oResult.ResourceObjectChromeExtensions.Add((ResourceObjectChromeExtension)ObjectUtils.deserialize(strEntryXML, typeof(ResourceObjectChromeExtension)));
                            else
                                                if (strEntryXML.Contains("<ResourceObjectFilePath>"))
                                oResult.ResourceObjectFilePaths.Add((ResourceObjectFilePath)ObjectUtils.deserialize(strEntryXML, typeof(ResourceObjectFilePath)));
                            else
                                                    if (strEntryXML.Contains("<ResourceObjectDirectoryPath>"))
                                oResult.ResourceObjectDirectoryPaths.Add((ResourceObjectDirectoryPath)ObjectUtils.deserialize(strEntryXML, typeof(ResourceObjectDirectoryPath)));

                            // These five assignments repeat for every Entry with the same values,
                            // so only the last pass has any effect.
                            oResult.FilePath = FilePath;
                            oResult.ASEP = ASEP;
                            oResult.QuarantineGUID = QuarantineGUID;
                            oResult.DisplayName = DisplayName;
                            oResult.QuarantineDate = QuarantineDate;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return oResult;
        }

        /// <summary>
        /// Loads a fresh catalogue and restores one Item from it; the overload below does the work
        /// and saves the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void restoreQuarantine(String GUID)
        {
            XmlDocument xDoc = LoadQuarantineFile();
            restoreQuarantine(GUID, ref xDoc);
        }

        /// <summary>
        /// Replays each Entry of the Item for GUID in document order, removing each one that
        /// succeeds, then removes the Item and saves. Taking the document by reference lets a
        /// caller restore several GUIDs against one loaded document, though each call saves the
        /// whole document. An unknown GUID does nothing and saves nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void restoreQuarantine(String GUID, ref XmlDocument xmlQuarantine)
        {
            try
            {
                XmlNode nodeQuarantineItem = xmlQuarantine.SelectSingleNode("/Quarantine/Items/Item[@GUID='" + GUID + "']");
                if (nodeQuarantineItem != null)
                {
                    // Only the Item's ASEP attribute tells how its stored files were written.
                    // ASEP_FILE means quarantineFileObject reversed the bytes; any other value
                    // means a plain copy.
                    String strItemASEP = nodeQuarantineItem.Attributes["ASEP"] != null ? nodeQuarantineItem.Attributes["ASEP"].InnerText : "";

                    /////Restore Entries
                    XmlNodeList nodeList = nodeQuarantineItem.SelectNodes("Entry");
                    if (nodeList != null)
                    {
                        String strSerializedObject;
                        ResourceObjectRegistryValue oResourceObjectRegistryValue;
                        ResourceObjectRegistryKey oResourceObjectRegistryKey;
                        ResourceObjectService oResourceObjectService;
                        ResourceObjectTaskScheduler oResourceObjectTaskScheduler;
                        ResourceObjectFilePath oResourceObjectFilePath;
                        ResourceObjectDirectoryPath oResourceObjectDirectoryPath;

                        foreach (XmlNode xNode in nodeList)
                        {
                            // Each Entry has its own try, so one failure does not stop the rest. A
                            // failed Entry is not removed here, but the Item is removed after the
                            // loop regardless, so the failed Entry leaves the saved catalogue
                            // along with it.
                            try
                            {
                                strSerializedObject = xNode.InnerXml;

                                if (strSerializedObject.Contains("<ResourceObjectRegistryValue>"))
                                {
                                    oResourceObjectRegistryValue = (ResourceObjectRegistryValue)ObjectUtils.deserialize(strSerializedObject, typeof(ResourceObjectRegistryValue));

                                    // The hive is stored as the RegistryKey name text, such as
                                    // HKEY_LOCAL_MACHINE, and mapped back to a live key. Only
                                    // these three hives are mapped; any other name leaves RegHive
                                    // as deserialization produced it.
                                    if (oResourceObjectRegistryValue.RegistryHive == Microsoft.Win32.Registry.LocalMachine.ToString()) oResourceObjectRegistryValue.RegHive = Microsoft.Win32.Registry.LocalMachine;
                                    if (oResourceObjectRegistryValue.RegistryHive == Microsoft.Win32.Registry.CurrentUser.ToString()) oResourceObjectRegistryValue.RegHive = Microsoft.Win32.Registry.CurrentUser;
                                    if (oResourceObjectRegistryValue.RegistryHive == Microsoft.Win32.Registry.ClassesRoot.ToString()) oResourceObjectRegistryValue.RegHive = Microsoft.Win32.Registry.ClassesRoot;

                                    // Unknown is written back as String. Kinds not listed here,
                                    // such as MultiString or QWord, keep whatever RegValueKind
                                    // deserialization produced.
                                    if (oResourceObjectRegistryValue.RegistryValueKind == Microsoft.Win32.RegistryValueKind.String.ToString() || oResourceObjectRegistryValue.RegistryValueKind == Microsoft.Win32.RegistryValueKind.Unknown.ToString()) oResourceObjectRegistryValue.RegValueKind = Microsoft.Win32.RegistryValueKind.String;
                                    if (oResourceObjectRegistryValue.RegistryValueKind == Microsoft.Win32.RegistryValueKind.DWord.ToString()) oResourceObjectRegistryValue.RegValueKind = Microsoft.Win32.RegistryValueKind.DWord;
                                    if (oResourceObjectRegistryValue.RegistryValueKind == Microsoft.Win32.RegistryValueKind.ExpandString.ToString()) oResourceObjectRegistryValue.RegValueKind = Microsoft.Win32.RegistryValueKind.ExpandString;
                                    if (oResourceObjectRegistryValue.RegistryValueKind == Microsoft.Win32.RegistryValueKind.Binary.ToString()) oResourceObjectRegistryValue.RegValueKind = Microsoft.Win32.RegistryValueKind.Binary;

                                    RegistryUtils.SetRegistryValue(oResourceObjectRegistryValue.RegHive, oResourceObjectRegistryValue.RegKey, oResourceObjectRegistryValue.RegValue, oResourceObjectRegistryValue.RegValueData, oResourceObjectRegistryValue.RegValueKind);
                                }
                                else if (strSerializedObject.Contains("<ResourceObjectRegistryKey>"))
                                {
                                    // Only the key itself is created here. Hive mapping works as
                                    // for values above, limited to the same three hives.
                                    oResourceObjectRegistryKey = (ResourceObjectRegistryKey)ObjectUtils.deserialize(strSerializedObject, typeof(ResourceObjectRegistryKey));

                                    if (oResourceObjectRegistryKey.RegistryHive == Microsoft.Win32.Registry.LocalMachine.ToString()) oResourceObjectRegistryKey.RegHive = Microsoft.Win32.Registry.LocalMachine;
                                    if (oResourceObjectRegistryKey.RegistryHive == Microsoft.Win32.Registry.CurrentUser.ToString()) oResourceObjectRegistryKey.RegHive = Microsoft.Win32.Registry.CurrentUser;
                                    if (oResourceObjectRegistryKey.RegistryHive == Microsoft.Win32.Registry.ClassesRoot.ToString()) oResourceObjectRegistryKey.RegHive = Microsoft.Win32.Registry.ClassesRoot;

                                    // Values and subkeys of the tree have entries of their own.
                                    RegistryUtils.CreateRegistryKey(oResourceObjectRegistryKey.RegHive, oResourceObjectRegistryKey.RegKey);
                                }
                                else if (strSerializedObject.Contains("<ResourceObjectService>"))
                                {
                                    oResourceObjectService = (ResourceObjectService)ObjectUtils.deserialize(strSerializedObject, typeof(ResourceObjectService));

                                    // The recorded startup mode is restored first. The service is
                                    // started only if the recorded Status was Running, so a
                                    // service that was stopped when quarantined stays stopped.
                                    ServiceUtils.changeServiceStartupMode(oResourceObjectService.ServiceName, oResourceObjectService.ServiceStartupMode);
                                    if (oResourceObjectService.Status == ServiceControllerStatus.Running)
                                        ServiceUtils.serviceStart(oResourceObjectService.ServiceName);
                                }
                                else if (strSerializedObject.Contains("<ResourceObjectTaskScheduler>"))
                                {
                                    oResourceObjectTaskScheduler = (ResourceObjectTaskScheduler)ObjectUtils.deserialize(strSerializedObject, typeof(ResourceObjectTaskScheduler));

                                    // Only re-enables a task that still exists, and does not start
                                    // it. A task that no longer exists is not recreated, and its
                                    // Entry is still removed below.
                                    OSVersion.requireWindows("Task Scheduler");
                                    using (TaskService service = new TaskService())
                                    {
                                        Task taskToQuarantine = service.GetTask(oResourceObjectTaskScheduler.TaskPath);
                                        if (taskToQuarantine != null)
                                        {
                                            taskToQuarantine.Definition.Settings.Enabled = true;
                                            taskToQuarantine.RegisterChanges();
                                        }
                                    }
                                }
                                else if (strSerializedObject.Contains("<ResourceObjectMozillaExtension>"))
                                {
                                    ResourceObjectMozillaExtension oResourceObjectMozillaExtension = (ResourceObjectMozillaExtension)ObjectUtils.deserialize(strSerializedObject, typeof(ResourceObjectMozillaExtension));
                                    // Restoring an extension Entry amounts to closing the browser
                                    // by its path; the Entry is then removed below.
                                    ProcessesUtils.killProcessByFilePath(WebBrowserUtils.filePathMozillaFirefox());
                                }
                                else if (strSerializedObject.Contains("<ResourceObjectChromeExtension>"))
                                {
                                    ResourceObjectChromeExtension oResourceObjectChromeExtension = (ResourceObjectChromeExtension)ObjectUtils.deserialize(strSerializedObject, typeof(ResourceObjectChromeExtension));
                                    ProcessesUtils.killProcessByFilePath(WebBrowserUtils.filePathGoogleChrome());
                                }
                                else if (strSerializedObject.Contains("<ResourceObjectFilePath>"))
                                {
                                    oResourceObjectFilePath = (ResourceObjectFilePath)ObjectUtils.deserialize(strSerializedObject, typeof(ResourceObjectFilePath));
                                    
                                    if (File.Exists(oResourceObjectFilePath.QuarantineFilePath))
                                    {
                                        // The copy back, made without overwrite, throws if a file
                                        // already exists at the original path. The catch then keeps
                                        // this Entry, and the stored copy is not deleted.
                                        if (strItemASEP == "ASEP_FILE")
                                        {
                                            // Reversing the stored bytes again restores the
                                            // original order: a stored [3, 2, 1] becomes [1, 2,
                                            // 3]. The whole file is held in memory, and CreateNew
                                            // refuses to replace a file already at the original
                                            // path.
                                            byte[] storedBytes = System.IO.File.ReadAllBytes(oResourceObjectFilePath.QuarantineFilePath);
                                            Array.Reverse(storedBytes);
                                            using (FileStream fsRestored = new FileStream(oResourceObjectFilePath.FilePath, FileMode.CreateNew))
                                                fsRestored.Write(storedBytes, 0, storedBytes.Length);
                                        }
                                        else
                                            System.IO.File.Copy(oResourceObjectFilePath.QuarantineFilePath, oResourceObjectFilePath.FilePath);
                                        // The stored copy is deleted only after the write or copy
                                        // has returned, so a failure keeps it in the Quarantine
                                        // folder.
                                        System.IO.File.Delete(oResourceObjectFilePath.QuarantineFilePath);
                                    }
                                }
                                else if (strSerializedObject.Contains("<ResourceObjectDirectoryPath>"))
                                {
                                    oResourceObjectDirectoryPath = (ResourceObjectDirectoryPath)ObjectUtils.deserialize(strSerializedObject, typeof(ResourceObjectDirectoryPath));
                                    
                                    // A missing stored folder means nothing is copied back, yet
                                    // the Entry is still removed below.
                                    if (Directory.Exists(oResourceObjectDirectoryPath.QuarantineDirectoryPath))
                                    {
                                        calbeBex.Utilities.FileSystemUtils.copyFolder(oResourceObjectDirectoryPath.QuarantineDirectoryPath, oResourceObjectDirectoryPath.DirectoryPath, false);
                                        calbeBex.Utilities.FileSystemUtils.folderDelete(oResourceObjectDirectoryPath.QuarantineDirectoryPath, true);
                                    }
                                }
                                
                                //delete entry
                                xNode.ParentNode.RemoveChild(xNode);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }

                    // The Item is removed whether or not each Entry succeeded, and the save below
                    // makes that final on disk.
                    nodeQuarantineItem.ParentNode.RemoveChild(nodeQuarantineItem);
                    xmlQuarantine.Save(QuarantineFilePath());
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Decides whether a file may be quarantined. It refuses when ProcessesUtils.canKillProcess
        /// rejects the path, or when the resolved file name, in any folder, is one of three runtime
        /// DLLs. Every other path is allowed, including any path whose checks throw, since the
        /// catch falls through to true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Boolean canQuarantineFilePath(String FilePath)
        {
            try
            {
                String fileName;
                // The name comes from the resolved path and is compared alone, so for example
                // D:\Tools\COMCTL32.DLL also compares as comctl32.dll and is refused.
                fileName = Path.GetFileName(calbeBex.Utilities.FileSystemUtils.resolveFilePath(FilePath));
                String filePublic = calbeBex.Utilities.FileSystemUtils.getFilePublisher(FilePath);

                if (!ProcessesUtils.canKillProcess(FilePath)) return false;

                if (fileName.ToLower() == "msvbvm50.dll") return false;
                if (fileName.ToLower() == "comctl32.dll") return false;
                if (fileName.ToLower() == "mscoree.dll") return false;
            }
            catch (Exception)
            {
            }
            return true;
        }

        /// <summary>
        /// Deny list of service names, compared in lower case by exact match, with three
        /// exceptions. Any name containing "windows" is refused. "themes" is refused only when
        /// FilePath contains themes.exe, and "wuauserv" only when FilePath contains
        /// system32\wuauclt.exe. Example: WinDefend becomes windefend and is refused, while a
        /// service named themes running another binary is allowed. A null argument throws into the
        /// catch, and the method returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Boolean canQuarantineService(String ServiceName, String FilePath)
        {
            try
            {
                String ServiceNameLower = ServiceName.ToLower();

                if ("appinfo" == ServiceNameLower) return false;
                if ("appmgmt" == ServiceNameLower) return false;
                if ("appreadiness" == ServiceNameLower) return false;
                if ("audiosrv" == ServiceNameLower) return false;
                if ("bfe" == ServiceNameLower) return false;
                if ("bits" == ServiceNameLower) return false;
                if ("browser" == ServiceNameLower) return false;
                if ("certpropsvc" == ServiceNameLower) return false;
                if ("clr_optimization_v2.0.50727_32" == ServiceNameLower) return false;
                if ("clr_optimization_v4.0.30319_32" == ServiceNameLower) return false;
                if ("cryptsvc" == ServiceNameLower) return false;
                if ("dcomlaunch" == ServiceNameLower) return false;
                if ("deviceinstall" == ServiceNameLower) return false;

                if ("dhcp" == ServiceNameLower) return false;
                if ("diagnosticshub.standardcollector.service" == ServiceNameLower) return false;
                if ("diagsvc" == ServiceNameLower) return false;
                if ("dnscache" == ServiceNameLower) return false;
                if ("dot3svc" == ServiceNameLower) return false;
                if ("dps" == ServiceNameLower) return false;
                if ("eaphost" == ServiceNameLower) return false;
                if ("efs" == ServiceNameLower) return false;
                if ("enterpriseappmgmtsvc" == ServiceNameLower) return false;
                if ("eventlog" == ServiceNameLower) return false;
                if ("eventsystem" == ServiceNameLower) return false;
                if ("fdphost" == ServiceNameLower) return false;
                if ("fdrespub" == ServiceNameLower) return false;
                if ("fontcache" == ServiceNameLower) return false;
                if ("gpsvc" == ServiceNameLower) return false;
                if ("httpfilter" == ServiceNameLower) return false;
                if ("iamanager" == ServiceNameLower) return false;
                if ("iphlpsvc" == ServiceNameLower) return false;
                if ("ktmrm" == ServiceNameLower) return false;
                if ("kttn" == ServiceNameLower) return false;
                if ("lanmanserver" == ServiceNameLower) return false;
                if ("lanmanworkstation" == ServiceNameLower) return false;
                if ("lltdsvc" == ServiceNameLower) return false;
                if ("lmhosts" == ServiceNameLower) return false;
                if ("mpssvc" == ServiceNameLower) return false;
                if ("netlogon" == ServiceNameLower) return false;
                if ("netman" == ServiceNameLower) return false;
                if ("netprofm" == ServiceNameLower) return false;
                if ("netsetupsvc" == ServiceNameLower) return false;
                if ("nsi" == ServiceNameLower) return false;
                if ("openssh" == ServiceNameLower) return false;
                if ("performancetrace" == ServiceNameLower) return false;
                if ("pla" == ServiceNameLower) return false;
                if ("plugplay" == ServiceNameLower) return false;
                if ("policyagent" == ServiceNameLower) return false;
                if ("power" == ServiceNameLower) return false;
                if ("profsvc" == ServiceNameLower) return false;
                if ("rasauto" == ServiceNameLower) return false;
                if ("rasman" == ServiceNameLower) return false;
                if ("rpceptmapper" == ServiceNameLower) return false;
                if ("rpclocator" == ServiceNameLower) return false;
                if ("rpcss" == ServiceNameLower) return false;
                if ("samss" == ServiceNameLower) return false;
                if ("sc3s" == ServiceNameLower) return false;
                if ("schedule" == ServiceNameLower) return false;
                if ("scmanager" == ServiceNameLower) return false;
                if ("sens" == ServiceNameLower) return false;
                if ("seclogon" == ServiceNameLower) return false;
                if ("shellhwdetection" == ServiceNameLower) return false;
                if ("srservice" == ServiceNameLower) return false;
                if ("ssdpsrv" == ServiceNameLower) return false;
                if ("sstpsvc" == ServiceNameLower) return false;
                if ("stisvc" == ServiceNameLower) return false;
                if ("storsvc" == ServiceNameLower) return false;
                if ("swprv" == ServiceNameLower) return false;
                if ("sysmain" == ServiceNameLower) return false;
                if ("tapisrv" == ServiceNameLower) return false;
                if ("tcpipreg" == ServiceNameLower) return false;
                if ("termservice" == ServiceNameLower) return false;
                if ("thememgr" == ServiceNameLower) return false;
                if ("themes" == ServiceNameLower && FilePath.ToLower().Contains("themes.exe")) return false;
                if ("tiledatamodelsvc" == ServiceNameLower) return false;
                if ("trkwks" == ServiceNameLower) return false;
                if ("uiodetect" == ServiceNameLower) return false;
                if ("upnphost" == ServiceNameLower) return false;
                if ("usoclient" == ServiceNameLower) return false;
                if ("uxsms" == ServiceNameLower) return false;
                if ("vds" == ServiceNameLower) return false;
                if ("virtualimcsnapin" == ServiceNameLower) return false;
                if ("vss" == ServiceNameLower) return false;
                if ("w32time" == ServiceNameLower) return false;
                if ("w3ssvc" == ServiceNameLower) return false;
                if ("wbengine" == ServiceNameLower) return false;
                if ("wbiosrvc" == ServiceNameLower) return false;
                if ("wcncsvc" == ServiceNameLower) return false;
                if ("wcpsvc" == ServiceNameLower) return false;
                if ("wcspluginservice" == ServiceNameLower) return false;
                if ("wdiservicehost" == ServiceNameLower) return false;
                if ("webclient" == ServiceNameLower) return false;
                if ("wecsvc" == ServiceNameLower) return false;
                if ("wephostsvc" == ServiceNameLower) return false;
                if ("wercplsupport" == ServiceNameLower) return false;
                if ("wersvc" == ServiceNameLower) return false;
                if ("win32_encryption_operator_service" == ServiceNameLower) return false;
                if ("windefend" == ServiceNameLower) return false;
                // A substring test, so a name such as mywindowshelper is refused too, not only
                // exact matches.
                if (ServiceNameLower.Contains("windows")) return false;
                if ("winhttpautoproxysvc" == ServiceNameLower) return false;
                if ("winmgmt" == ServiceNameLower) return false;
                if ("winrm" == ServiceNameLower) return false;
                if ("wisvc" == ServiceNameLower) return false;
                if ("wlansvc" == ServiceNameLower) return false;
                if ("wlidsvc" == ServiceNameLower) return false;
                if ("wpcsvc" == ServiceNameLower) return false;
                if ("wpndservice" == ServiceNameLower) return false;
                if ("wscsvc" == ServiceNameLower) return false;
                if ("wsearch" == ServiceNameLower) return false;
                if ("wuauserv" == ServiceNameLower && FilePath.ToLower().Contains("system32\\wuauclt.exe"))
                    return false;
                if ("wudfsvc" == ServiceNameLower) return false;
            }
            catch (Exception)
            {
            }
            return true;
        }

        /// <summary>
        /// Refuses drive roots, the system and profile special folders, some fixed folders on the
        /// Windows drive, and a few fixed folders on C. Every test is exact path equality after
        /// lowering, so a subfolder such as c:\program files\vendor is allowed. Any exception falls
        /// through to true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Boolean canQuarantineDirectory(String DirectoryPath)
        {
            try
            {
                String DirectoryPathToLower = DirectoryPath.ToLower();
                // Trimming one trailing backslash makes c:\temp\ compare equal to c:\temp, and
                // turns a root such as d:\ into d:, which the length test then refuses.
                if (DirectoryPathToLower.EndsWith(@"\"))
                    DirectoryPathToLower = DirectoryPathToLower.Substring(0, DirectoryPathToLower.Length - 1);

                String WindowsRootPath = calbeBex.Utilities.FileSystemUtils.pathWindows().ToLower();

                // A length of three or less refuses roots and near-roots; for example d: has
                // length 2. A four-character path such as d:\x passes this test.
                if (DirectoryPathToLower.Length <= 3) return false;
                if (DirectoryPathToLower == WindowsRootPath) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.System).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.Cookies).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.Desktop).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.Favorites).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.History).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.InternetCache).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.MyComputer).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.MyMusic).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.MyPictures).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.Programs).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.SendTo).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.StartMenu).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.Startup).ToLower()) return false;
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.Templates).ToLower()) return false;
                // These compare against the root of the Windows drive joined with the name, so
                // they only match that folder exactly.
                if (DirectoryPathToLower == Path.GetPathRoot(WindowsRootPath) + "Program Files".ToLower()) return false;
                if (DirectoryPathToLower == Path.GetPathRoot(WindowsRootPath) + "ProgramData".ToLower()) return false;
                if (DirectoryPathToLower == Path.GetPathRoot(WindowsRootPath) + "Program Files (x86)".ToLower()) return false;
                if (DirectoryPathToLower == Path.GetPathRoot(WindowsRootPath) + "Users".ToLower()) return false;
                if (DirectoryPathToLower == Path.GetPathRoot(WindowsRootPath) + "Windows".ToLower()) return false;
                // The printer spool folder is built from the System folder path plus
                // \spool\printers, so it matches only that exact folder.
                if (DirectoryPathToLower == Environment.GetFolderPath(Environment.SpecialFolder.System).ToLower() + "\\spool\\printers") return false;
                // These fixed paths apply only to drive C, whatever drive Windows is on.
                if (DirectoryPathToLower == @"c:\$recycle.bin".ToLower()) return false;
                if (DirectoryPathToLower == @"c:\drivers".ToLower()) return false;
                if (DirectoryPathToLower == @"c:\intel".ToLower()) return false;
                if (DirectoryPathToLower == @"c:\recycled".ToLower()) return false;
                if (DirectoryPathToLower == @"c:\temp".ToLower()) return false;
            }
            catch (Exception)
            {
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Boolean canQuarantineRegistryKey(ResourceObjectRegistryKey oResourceObjectRegistryKey)
        {
            try
            {
                String RegKeyLower = oResourceObjectRegistryKey.RegKey.ToLower();

                if (RegKeyLower == "")
                    return false;

                if (RegKeyLower == @"software\microsoft\windows\currentversion\run".ToLower()) return false;
                if (RegKeyLower == @"software\microsoft\windows\currentversion\runonce") return false;
                if (RegKeyLower == @"software\microsoft\windows\currentversion\policies\system") return false;
                if (RegKeyLower == @"software\microsoft\windows\currentversion\policies\explorer") return false;
                if (RegKeyLower == @"system\currentcontrolset\control\lsa\authentication packages") return false;
                if (RegKeyLower == @"system\currentcontrolset\control\commandpackages") return false;
                if (RegKeyLower == @"software\microsoft\windows nt\currentversion\windows") return false;
                if (RegKeyLower == @"software\microsoft\windows nt\currentversion\winlogon") return false;
                if (RegKeyLower == @"software\microsoft\windows nt\currentversion\winlogon\notify") return false;
                if (RegKeyLower == @"software\microsoft\windows nt\currentversion\winlogon\utilman") return false;
                if (RegKeyLower == @"software\microsoft\windows nt\currentversion\winlogon\login") return false;
                if (RegKeyLower == @"software\microsoft\windows nt\currentversion\winlogon\shell") return false;
                if (RegKeyLower == @"software\microsoft\windows nt\currentversion\winlogon\system") return false;
                if (RegKeyLower == @"software\microsoft\windows nt\currentversion\classes\clsid") return false;
                if (RegKeyLower == @"software\classes\clsid") return false;
                if (RegKeyLower == @"software\microsoft\windows nt\currentversion\classes\shellex") return false;
                if (RegKeyLower == @"software\microsoft\windows nt\currentversion\classes\shellex\contextmenuhandlers") return false;
                if (RegKeyLower == @"software\microsoft\windows nt\currentversion\classes") return false;
                if (RegKeyLower == @"software\microsoft\windows nt\currentversion\windows\appinit_dlls") return false;
                if (RegKeyLower == @"software\microsoft\windows nt\currentversion\image file execution options") return false;
                if (RegKeyLower == @"software\microsoft\windows nt\currentversion\drivers32") return false;
                if (RegKeyLower == @"software\microsoft\windows nt\currentversion\fontdrivers") return false;
                if (RegKeyLower == @"software\classes") return false;
                if (RegKeyLower == @"software\classes\*") return false;
                if (RegKeyLower == @"software\classes\*\shellex") return false;
                if (RegKeyLower == @"software\classes\*\shellex\contextmenuhandlers") return false;
                if (RegKeyLower == @"software\classes\allfilesystemobjects\shellex\contextmenuhandlers") return false;
                if (RegKeyLower == @"software\classes\allfilesystemobjects\shellex") return false;
                if (RegKeyLower == @"software\classes\allfilesystemobjects") return false;
                if (RegKeyLower == @"software\classes\dllfile") return false;
                if (RegKeyLower == @"software\classes\dllfile\shell") return false;
                if (RegKeyLower == @"software\classes\dllfile\shell\open") return false;
                if (RegKeyLower == @"software\classes\dllfile\shell\open\command") return false;
                if (RegKeyLower == @"software\classes\drive") return false;
                if (RegKeyLower == @"software\classes\drive\shellex") return false;
                if (RegKeyLower == @"software\classes\drive\shellex\contextmenuhandlers") return false;
                if (RegKeyLower == @"software\classes\directory") return false;
                if (RegKeyLower == @"software\classes\directory\background\shellex\contextmenuhandlers") return false;
                if (RegKeyLower == @"software\classes\directory\shellex") return false;
                if (RegKeyLower == @"software\classes\directory\shellex\contextmenuhandlers") return false;
                if (RegKeyLower == @"software\classes\exefile") return false;
                if (RegKeyLower == @"software\classes\inifile") return false;
                if (RegKeyLower == @"software\classes\launchwin") return false;
                if (RegKeyLower == @"software\classes\launchwin\shell") return false;
                if (RegKeyLower == @"software\classes\launchwin\shell\open") return false;
                if (RegKeyLower == @"software\classes\launchwin\shell\open\command") return false;
                if (RegKeyLower == @"software\classes\lnkfile") return false;
                if (RegKeyLower == @"software\classes\mspfile\shell") return false;
                if (RegKeyLower == @"software\classes\mspfile\shell\open") return false;
                if (RegKeyLower == @"software\classes\mspfile\shell\open\command") return false;
                if (RegKeyLower == @"software\classes\opensearch.description") return false;
                if (RegKeyLower == @"software\classes\opensearch.description\shell") return false;
                if (RegKeyLower == @"software\classes\opensearch.description\shell\open") return false;
                if (RegKeyLower == @"software\classes\opensearch.description\shell\open\command") return false;
                if (RegKeyLower == @"software\classes\piffile") return false;
                if (RegKeyLower == @"software\classes\piffile\shell") return false;
                if (RegKeyLower == @"software\classes\piffile\shell\open") return false;
                if (RegKeyLower == @"software\classes\piffile\shell\open\command") return false;
                if (RegKeyLower == @"software\classes\scriptfile") return false;
                if (RegKeyLower == @"software\classes\scriptfile\shell") return false;
                if (RegKeyLower == @"software\classes\scriptfile\shell\open") return false;
                if (RegKeyLower == @"software\classes\scriptfile\shell\open\command") return false;
                if (RegKeyLower == @"software\classes\unknown") return false;
                if (RegKeyLower == @"software\classes\unknown\shellex") return false;
                if (RegKeyLower == @"software\classes\unknown\shellex\contextmenuhandlers") return false;
                if (RegKeyLower == @"software\classes\vcfile") return false;
                if (RegKeyLower == @"software\classes\vcfile\shell") return false;
                if (RegKeyLower == @"software\classes\vcfile\shell\open") return false;
                if (RegKeyLower == @"software\classes\vcfile\shell\open\command") return false;
                if (RegKeyLower == @"software\classes\vcsfile") return false;
                if (RegKeyLower == @"software\classes\vcsfile\shell") return false;
                if (RegKeyLower == @"software\classes\vcsfile\shell\open") return false;
                if (RegKeyLower == @"software\classes\vcsfile\shell\open\command") return false;
                if (RegKeyLower == @"software\classes\verificationfile") return false;
                if (RegKeyLower == @"software\classes\verificationfile\shell") return false;
                if (RegKeyLower == @"software\classes\verificationfile\shell\open") return false;
                if (RegKeyLower == @"software\classes\verificationfile\shell\open\command") return false;
                if (RegKeyLower == @"software\classes\vxdfile") return false;
                if (RegKeyLower == @"software\classes\vxdfile\shell") return false;
                if (RegKeyLower == @"software\classes\vxdfile\shell\open") return false;
                if (RegKeyLower == @"software\classes\vxdfile\shell\open\command") return false;
                if (RegKeyLower == @"software\microsoft\windows\currentversion\iniversion") return false;
                if (RegKeyLower == @"software\microsoft\windows\currentversion\app paths") return false;
                if (RegKeyLower == @"software\classes\active setup installed components") return false;
                if (RegKeyLower == @"software\microsoft\active setup\installed components") return false;
                if (RegKeyLower == @"software\microsoft\windows\currentversion\windows\run") return false;
                if (RegKeyLower == @"software\microsoft\windows\currentversion\expandabledefaultkeys") return false;
                if (RegKeyLower == @"software\microsoft\windows\currentversion\explorer\deskcutextensions") return false;
                if (RegKeyLower == @"software\microsoft\windows\currentversion\explorer\browser helper objects") return false;
                if (RegKeyLower == @"software\microsoft\windows nt\currentversion\policies\system") return false;
                if (RegKeyLower == @"software\microsoft\windows nt\currentversion\ntvdm64") return false;
                if (RegKeyLower == @"system\currentcontrolset\control\session manager\executive") return false;
                if (RegKeyLower == @"system\currentcontrolset\control\session manager\appcertdlls") return false;
                if (RegKeyLower == @"system\currentcontrolset\control\session manager") return false;
                if (RegKeyLower == @"system\currentcontrolset\control\lsa") return false;
                if (RegKeyLower == @"system\currentcontrolset\control\lsa\osconfig") return false;
                if (RegKeyLower == @"system\currentcontrolset\control\terminal server\wds\rdpwd\startupprograms") return false;
                if (RegKeyLower == @"software\microsoft\windows\currentversion\explorer\fileassociation") return false;
                if (RegKeyLower == @"system\currentcontrolset\control\terminal server\wds\rdpwd") return false;
                if (RegKeyLower == @"software\wow6432node\microsoft\windows\currentversion\run") return false;
                if (RegKeyLower == @"software\microsoft\windows\currentversion\runservicesonce") return false;
                if (RegKeyLower == @"software\microsoft\windows\currentversion\runservices") return false;
                if (RegKeyLower == @"software\wow6432node\microsoft\windows\currentversion\runonce") return false;
                if (RegKeyLower == @"software\microsoft\windows\currentversion\policies\explorer\run") return false;
                if (RegKeyLower == @"software\wow6432node\microsoft\windows\currentversion\explorer\browser helper objects") return false;
                if (RegKeyLower == @"software\microsoft\ctf\langbaraddin") return false;
                if (RegKeyLower == @"software\wow6432node\fontdrivers") return false;
                if (RegKeyLower == @"software\classes\protocols\handler") return false;
                if (RegKeyLower == @"software\classes\protocols\filter") return false;
                if (RegKeyLower == @"software\microsoft\windows\currentversion\ext\stats") return false;
                if (RegKeyLower == @"system\currentcontrolset\control\nls\extendedlocale") return false;
                if (RegKeyLower == @"software\microsoft\windows\currentversion\shellserviceobjectdelayload") return false;
                if (RegKeyLower == @"system\currentcontrolset\control\session manager\subsystems") return false;
            }
            catch (Exception)
            {
            }
            return true;
        }

        /// <summary>
        /// Rules for a single value. An empty value name means the key's default value, so the key
        /// deny list decides. An empty key path is refused. Then two specific cases are refused.
        /// Example: value DevicePath under Software\Microsoft\Windows\CurrentVersion is refused,
        /// while any other value under that key is allowed. As in the other checks, an exception
        /// yields true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Boolean canQuarantineRegistryValue(ResourceObjectRegistryValue oResourceObjectRegistryValue)
        {
            try
            {
                String RegKeyLower = oResourceObjectRegistryValue.RegKey.ToLower();
                String RegValueLower = oResourceObjectRegistryValue.RegValue.ToLower();

                if (RegValueLower == "")
                    if (!canQuarantineRegistryKey(new ResourceObjectRegistryKey(oResourceObjectRegistryValue.RegHive, oResourceObjectRegistryValue.RegKey))) return false;

                if (RegKeyLower == "")
                    return false;

                if (RegKeyLower == @"system\currentcontrolset\services\null".ToLower()) return false;
                if (RegKeyLower == @"software\microsoft\windows\currentversion".ToLower() && RegValueLower == "devicepath") return false;

            }
            catch (Exception)
            {
            }
            return true;
        }

        /// <summary>
        /// Removes a file and what launches it. Autostart entries matching its MD5 are found first.
        /// Services and drivers running it are stopped and deleted, and its processes are suspended
        /// and killed. Processes that loaded it as a module are killed unless DontKillParentProcess
        /// is set. COM registration is undone, and each entry's registry data, other files, tasks
        /// and browsers are removed. Finally the bytes are stored reversed and the original is
        /// deleted. Returns the item GUID and fills Log, or returns an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static String quarantineFileObject(FileObject oFileObject, Boolean DontKillParentProcess, out String Log, out Boolean RebootRequired)
        {
            // Log is assigned only at the end of the try, so an early return or an exception
            // leaves it empty even though sbLog already holds text.
            String QuarantineGUID = "";
            RebootRequired = false;
            Log = "";
            StringBuilder sbLog = new StringBuilder();
            Boolean blnRestartExplorer = false;

            try
            {
                sbLog.AppendLine("Quarantine file: " + oFileObject.FilePath + " [" + oFileObject.SHA1 + "]");

                // Each guard returns an empty GUID and changes nothing. The guards cover a missing
                // path, an MD5 shorter than 10 characters, a path the file or process rules
                // reject, and a file that does not exist.
                if (oFileObject == null) return "";
                if (oFileObject.FilePath.Length == 0) return "";
                if (oFileObject.MD5.Length < 10) return "";
                if (!canQuarantineFilePath(oFileObject.FilePath)) return "";
                if (!ProcessesUtils.canKillProcess(oFileObject.FilePath)) return "";
                if (!FileSystemUtils.fileExistsEx(oFileObject.FilePath)) return "";

                QuarantineGUID = Guid.NewGuid().ToString();
                Boolean blnQuarantined = false;

                List<ASEPObject> lstASEPObjects = new List<ASEPObject>();
                // Fills lstASEPObjects with every autostart entry whose resources match the MD5.
                // Everything removed below comes from this list, and none of it is written to the
                // catalogue, so restoring the GUID brings back only the file.
                ASEPs.getASEPMatchingResourceObjects(oFileObject.MD5, ref lstASEPObjects);

                //Stop and delete the services running the file
                if (lstASEPObjects.Count > 0)
                {
                    // The ASEP only triggers this step. The services themselves come from
                    // getServiceNamesFromFilePath, so any service whose binary is this file is
                    // handled, each checked against canQuarantineService first. They are deleted
                    // outright, not disabled.
                    if (lstASEPObjects.Find(x => x.ASEP.Equals("ASEP_SERVICES_PRIMARY")) != null)
                    {
                        List<String> lstServiceNames = ServiceUtils.getServiceNamesFromFilePath(oFileObject.FilePath);
                        foreach (String strServiceName in lstServiceNames)
                        {
                            if (canQuarantineService(strServiceName, oFileObject.FilePath))
                            {
                                if (ServiceUtils.isServiceRunning(strServiceName))
                                {
                                    if (ServiceUtils.serviceStop(strServiceName))
                                        sbLog.AppendLine("Service stopped: " + strServiceName + " [OK]");
                                    else
                                        sbLog.AppendLine("Service stopped: " + strServiceName + " [FAILED]");
                                }

                                if (ServiceUtils.serviceDelete(strServiceName))
                                    sbLog.AppendLine("Service deleted: " + strServiceName + " [OK]");
                                else
                                    sbLog.AppendLine("Service deleted: " + strServiceName + " [FAILED]");
                            }
                            else
                            {
                                sbLog.AppendLine("Service protected: " + strServiceName + " [SKIPPED]");
                            }
                        }
                    }
                }

                if (lstASEPObjects.Count > 0)
                {
                    // Same step for the secondary service entries; only the log wording differs,
                    // naming them drivers.
                    if (lstASEPObjects.Find(x => x.ASEP.Equals("ASEP_SERVICES_SECONDARY")) != null)
                    {
                        List<String> lstServiceNames = ServiceUtils.getServiceNamesFromFilePath(oFileObject.FilePath);
                        foreach (String strServiceName in lstServiceNames)
                        {
                            if (canQuarantineService(strServiceName, oFileObject.FilePath))
                            {
                                if (ServiceUtils.isServiceRunning(strServiceName))
                                {
                                    if (ServiceUtils.serviceStop(strServiceName))
                                        sbLog.AppendLine("Driver stopped: " + strServiceName + " [OK]");
                                    else
                                        sbLog.AppendLine("Driver stopped: " + strServiceName + " [FAILED]");
                                }

                                if (ServiceUtils.serviceDelete(strServiceName))
                                    sbLog.AppendLine("Driver deleted: " + strServiceName + " [OK]");
                                else
                                    sbLog.AppendLine("Driver deleted: " + strServiceName + " [FAILED]");
                            }
                            else
                            {
                                sbLog.AppendLine("Driver protected: " + strServiceName + " [SKIPPED]");
                            }
                        }
                    }
                }

                //Suspend and kill the processes of the file
                if (ProcessesUtils.canKillProcess(oFileObject.FilePath))
                {
                    List<int> lstPIDs = ProcessesUtils.getPIDsFromFilePath(oFileObject.FilePath);
                    if (lstPIDs.Count > 0)
                    {
                        foreach (int PID in lstPIDs)
                        {
                            if (ProcessesUtils.suspendProcess(PID))
                                sbLog.AppendLine("Process suspended: PID " + PID.ToString() + " [OK]");
                            else
                                sbLog.AppendLine("Process suspended: PID " + PID.ToString() + " [FAILED]");
                        }

                        foreach (int PID in lstPIDs)
                        {
                            if (ProcessesUtils.killProcess(PID))
                                sbLog.AppendLine("Process killed: PID " + PID.ToString() + " [OK]");
                            else
                                sbLog.AppendLine("Process killed: PID " + PID.ToString() + " [FAILED]");
                        }
                    }
                }
                else
                {
                    sbLog.AppendLine("Process can not be killed [SKIPPED]");
                }

                //Kill the processes that loaded the file as a module
                if (!DontKillParentProcess)
                {
                    // Each running process whose own executable may be killed is scanned for a
                    // loaded module with exactly this path, ignoring case. A process whose main
                    // module cannot be read throws and is skipped. Each process object is disposed
                    // in finally either way.
                    List<int> lstModulePIDs = new List<int>();
                    foreach (Process oProcess in ProcessesUtils.getProcessesEx())
                    {
                        try
                        {
                            if (oProcess != null)
                            {
                                String strProcessFilePath = oProcess.MainModule.FileName.ToLower();
                                if (ProcessesUtils.canKillProcess(strProcessFilePath))
                                {
                                    foreach (String strModule in ProcessesUtils.getProcessModules(oProcess.Id))
                                    {
                                        if (strModule.ToLower() == oFileObject.FilePath.ToLower())
                                        {
                                            sbLog.AppendLine("Module loaded by process: PID " + oProcess.Id.ToString() + " [" + oProcess.ProcessName + "]");
                                            if (!lstModulePIDs.Contains(oProcess.Id))
                                                lstModulePIDs.Add(oProcess.Id);
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            oProcess.Dispose();
                        }
                    }

                    // Up to 29 such processes are killed. At 30 or more, none is killed and a
                    // reboot is flagged instead.
                    if (lstModulePIDs.Count < 30)
                    {
                        foreach (int PID in lstModulePIDs)
                        {
                            // If Explorer is among the killed processes, it is marked to be
                            // started again at the end.
                            if (ProcessesUtils.getFilePathFromPID(PID).Equals(FileSystemUtils.filePathExplorer(), StringComparison.OrdinalIgnoreCase))
                                blnRestartExplorer = true;

                            if (ProcessesUtils.killProcess(PID))
                                sbLog.AppendLine("Module process killed: PID " + PID + " [OK]");
                            else
                                sbLog.AppendLine("Module process killed: PID " + PID + " [FAILED]");
                        }
                    }
                    else
                    {
                        sbLog.AppendLine("Too many processes loaded the module: " + lstModulePIDs.Count() + " [REBOOT REQUIRED]");
                        RebootRequired = true;
                    }
                }

                // COM unregistration runs while the file is still at its original path, before it
                // is moved.
                if (oFileObject.FileCOMRegistered)
                {
                    if (FileSystemUtils.unregisterCOM(oFileObject.FilePath))
                        sbLog.AppendLine("COM unregistered [OK]");
                    else
                        sbLog.AppendLine("COM unregistered [FAILED]");
                }

                //Remove the ASEP resources
                foreach (ASEPObject oASEPObject in lstASEPObjects)
                {
                    sbLog.AppendLine("ASEP: " + oASEPObject.ASEP + " - " + oASEPObject.DisplayName);

                    try
                    {
                        // A parent process is killed only when killing is allowed, a path is set,
                        // and a process with that path is running.
                        if (!DontKillParentProcess && oASEPObject.ParentProcess.Length > 0 && ProcessesUtils.isProcesRunningByFilePath(oASEPObject.ParentProcess))
                        {
                            if (ProcessesUtils.killProcessByFilePath(oASEPObject.ParentProcess))
                                sbLog.AppendLine(oASEPObject.ASEP + " - " + oASEPObject.DisplayName + " parent process killed: " + oASEPObject.ParentProcess + " [OK]");
                            else
                                sbLog.AppendLine(oASEPObject.ASEP + " - " + oASEPObject.DisplayName + " parent process killed: " + oASEPObject.ParentProcess + " [FAILED]");
                        }

                        if (oASEPObject.ResourceObjectRegistryValues != null && oASEPObject.ResourceObjectRegistryValues.Count > 0)
                        {
                            foreach (ResourceObjectRegistryValue oResourceObjectRegistryValue in oASEPObject.ResourceObjectRegistryValues)
                            {
                                // Each registry value and key is deleted only when the deny checks
                                // allow it; refused ones are skipped without a log line.
                                if (canQuarantineRegistryValue(oResourceObjectRegistryValue))
                                {
                                    if (RegistryUtils.DeleteRegistryValue(oResourceObjectRegistryValue.RegHive, oResourceObjectRegistryValue.RegKey, oResourceObjectRegistryValue.RegValue))
                                        sbLog.AppendLine(oASEPObject.ASEP + " - " + oASEPObject.DisplayName + " registry value deleted: " + oResourceObjectRegistryValue.RegHive.ToString() + "\\" + oResourceObjectRegistryValue.RegKey + " : " + oResourceObjectRegistryValue.RegValue + " (" + oResourceObjectRegistryValue.RegistryValueKind + ") [OK]");
                                    else
                                        sbLog.AppendLine(oASEPObject.ASEP + " - " + oASEPObject.DisplayName + " registry value deleted: " + oResourceObjectRegistryValue.RegHive.ToString() + "\\" + oResourceObjectRegistryValue.RegKey + " : " + oResourceObjectRegistryValue.RegValue + " (" + oResourceObjectRegistryValue.RegistryValueKind + ") [FAILED]");
                                }
                            }
                        }

                        if (oASEPObject.ResourceObjectRegistryKeys != null && oASEPObject.ResourceObjectRegistryKeys.Count > 0)
                        {
                            foreach (ResourceObjectRegistryKey oResourceObjectRegistryKey in oASEPObject.ResourceObjectRegistryKeys)
                            {
                                if (canQuarantineRegistryKey(oResourceObjectRegistryKey))
                                {
                                    if (RegistryUtils.DeleteRegistryKey(oResourceObjectRegistryKey.RegHive, oResourceObjectRegistryKey.RegKey, true))
                                        sbLog.AppendLine(oASEPObject.ASEP + " - " + oASEPObject.DisplayName + " registry key deleted: " + oResourceObjectRegistryKey.RegHive.ToString() + "\\" + oResourceObjectRegistryKey.RegKey + " [OK]");
                                    else
                                        sbLog.AppendLine(oASEPObject.ASEP + " - " + oASEPObject.DisplayName + " registry key deleted: " + oResourceObjectRegistryKey.RegHive.ToString() + "\\" + oResourceObjectRegistryKey.RegKey + " [FAILED]");
                                }
                            }
                        }

                        if (oASEPObject.ResourceObjectFilePaths != null && oASEPObject.ResourceObjectFilePaths.Count > 0)
                        {
                            foreach (ResourceObjectFilePath oResourceObjectFilePath in oASEPObject.ResourceObjectFilePaths)
                            {
                                // Other files of the entry are deleted unless they are refused,
                                // have this file's path, or have the same MD5 as this file. A copy
                                // of this file elsewhere is therefore left in place, and this file
                                // itself is moved to quarantine below rather than deleted here.
                                // fileMD5 reads each candidate file.
                                if (canQuarantineFilePath(oResourceObjectFilePath.FilePath)
                                    && !oResourceObjectFilePath.FilePath.Equals(oFileObject.FilePath, StringComparison.OrdinalIgnoreCase)
                                    && !FileSystemUtils.fileMD5(oResourceObjectFilePath.FilePath, false).Equals(oFileObject.MD5, StringComparison.OrdinalIgnoreCase))
                                {
                                    if (FileSystemUtils.fileDelete(oResourceObjectFilePath.FilePath, true, DontKillParentProcess))
                                        sbLog.AppendLine(oASEPObject.ASEP + " - " + oASEPObject.DisplayName + " file deleted: " + oResourceObjectFilePath.FilePath + " [OK]");
                                    else
                                        sbLog.AppendLine(oASEPObject.ASEP + " - " + oASEPObject.DisplayName + " file deleted: " + oResourceObjectFilePath.FilePath + " [FAILED]");
                                }
                            }
                        }

                        if (oASEPObject.ResourceObjectTaskSchedulers != null && oASEPObject.ResourceObjectTaskSchedulers.Count > 0)
                        {
                            foreach (ResourceObjectTaskScheduler oResourceObjectTaskScheduler in oASEPObject.ResourceObjectTaskSchedulers)
                            {
                                if (oResourceObjectTaskScheduler != null && oResourceObjectTaskScheduler.TaskPath.Length > 0)
                                {
                                    OSVersion.requireWindows("Task Scheduler");
                                    using (TaskService service = new TaskService())
                                    {
                                        Task taskToQuarantine = service.GetTask(oResourceObjectTaskScheduler.TaskPath);
                                        if (taskToQuarantine != null)
                                        {
                                            // The stop and disable run before deletion, so any
                                            // running instance of the task ends first.
                                            taskToQuarantine.Stop();
                                            taskToQuarantine.Definition.Settings.Enabled = false;
                                            taskToQuarantine.RegisterChanges();
                                            sbLog.AppendLine(oASEPObject.ASEP + " - " + oASEPObject.DisplayName + " task disabled: " + oResourceObjectTaskScheduler.TaskPath + " [" + oResourceObjectTaskScheduler.TaskName + "]");

                                            // The task is deleted by name from its own folder.
                                            // These tasks are never catalogued.
                                            taskToQuarantine.Folder.DeleteTask(taskToQuarantine.Name);
                                            sbLog.AppendLine(oASEPObject.ASEP + " - " + oASEPObject.DisplayName + " task deleted: " + oResourceObjectTaskScheduler.TaskPath + " [" + oResourceObjectTaskScheduler.TaskName + "]");

                                            taskToQuarantine.Dispose();
                                        }
                                    }
                                }
                            }
                        }

                        if (oASEPObject.ResourceObjectMozillaExtensions != null && oASEPObject.ResourceObjectMozillaExtensions.Count > 0)
                        {
                            foreach (ResourceObjectMozillaExtension oResourceObjectMozillaExtension in oASEPObject.ResourceObjectMozillaExtensions)
                            {
                                // One kill attempt is made per listed extension, so an entry with
                                // three Firefox extensions tries three times.
                                if (ProcessesUtils.killProcessByFilePath(WebBrowserUtils.filePathMozillaFirefox()))
                                    sbLog.AppendLine(oASEPObject.ASEP + " - " + oASEPObject.DisplayName + " browser process killed [OK]");
                                else
                                    sbLog.AppendLine(oASEPObject.ASEP + " - " + oASEPObject.DisplayName + " browser process killed [FAILED]");
                            }
                        }

                        if (oASEPObject.ResourceObjectChromeExtensions != null && oASEPObject.ResourceObjectChromeExtensions.Count > 0)
                        {
                            foreach (ResourceObjectChromeExtension oResourceObjectChromeExtension in oASEPObject.ResourceObjectChromeExtensions)
                            {
                                if (ProcessesUtils.killProcessByFilePath(WebBrowserUtils.filePathGoogleChrome()))
                                    sbLog.AppendLine(oASEPObject.ASEP + " - " + oASEPObject.DisplayName + " browser process killed [OK]");
                                else
                                    sbLog.AppendLine(oASEPObject.ASEP + " - " + oASEPObject.DisplayName + " browser process killed [FAILED]");
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                //Move the file into the quarantine folder
                ResourceObjectFilePath oFileResource = new ResourceObjectFilePath(oFileObject.FilePath);
                // The file is checked again because the steps above may already have removed it.
                // If it is gone, only its path is recorded, with no stored copy.
                if (FileSystemUtils.fileExistsEx(oFileObject.FilePath))
                {
                    String QuarantineFile = Path.Combine(QuarantinePath(), Guid.NewGuid().ToString());
                    oFileResource.QuarantineFilePath = QuarantineFile;

                    if (oFileObject.FilePath.ToLower().EndsWith(".lnk"))
                        oFileResource.ShortcutFilePath = FileSystemUtils.resolveLNKPath(oFileObject.FilePath, false);

                    byte[] fileBytes = FileSystemUtils.getFileBytes(oFileObject.FilePath);
                    // The stored copy holds the bytes in reverse order, e.g. [1, 2, 3] is written
                    // as [3, 2, 1]. restoreQuarantine reverses them back for Items whose ASEP is
                    // ASEP_FILE.
                    byte[] reversedBytes = fileBytes.Reverse().ToArray();
                    File.WriteAllBytes(QuarantineFile, reversedBytes);

                    // The out argument reassigns RebootRequired, so from here on it carries what
                    // fileDelete reports.
                    if (FileSystemUtils.fileDelete(oFileObject.FilePath, false, out RebootRequired, DontKillParentProcess))
                        sbLog.AppendLine("File deleted: " + oFileObject.FilePath + " [OK]" + (RebootRequired ? " [REBOOT REQUIRED]" : "") + ".");
                    else
                        sbLog.AppendLine("File deleted: " + oFileObject.FilePath + (RebootRequired ? " [REBOOT REQUIRED]" : "") + " [FAILED]");

                    // This first call creates the Item with ASEP_FILE and one Entry; the call
                    // below adds an identical Entry to the same Item. On restore, the first Entry
                    // writes the file back and deletes the stored copy; the second then finds no
                    // stored copy and is simply removed. When the file was already gone, only the
                    // call below runs, creating the Item with an empty ASEP.
                    AddQuarantineEntry(QuarantineGUID, "ASEP_FILE", oFileObject.FilePath, oFileObject.FileName, ObjectUtils.serialize<ResourceObjectFilePath>(oFileResource));
                    blnQuarantined = true;
                }
                else
                {
                    blnQuarantined = true;
                }

                if (blnQuarantined)
                    AddQuarantineEntry(QuarantineGUID, "", oFileObject.FilePath, oFileObject.FileName, ObjectUtils.serialize<ResourceObjectFilePath>(oFileResource));
                else
                    QuarantineGUID = "";

                // Explorer is started if one of its processes was killed above, or if it is not
                // running at all.
                if (blnRestartExplorer || !ProcessesUtils.isProcesRunningByFilePath(FileSystemUtils.filePathExplorer()))
                    ProcessesUtils.executeProcess(FileSystemUtils.filePathExplorer(), "");

                Log = sbLog.ToString();
            }
            catch (Exception ex)
            {
                // Any exception is logged and the GUID is cleared, but removals and catalogue
                // entries made before the exception remain.
                Manager.logError("Quarantine", "quarantineFileObject", "try", "", ex);
                QuarantineGUID = "";
            }

            return QuarantineGUID;
        }

        /// <summary>
        /// Lists the PIDs tied to a file. These are processes whose executable may be killed and
        /// that have the file loaded as a module. When the file is locked for read-write access,
        /// the lock holders that may be killed are added too. Each PID appears once, and nothing is
        /// killed here. A failure is logged and the PIDs found so far are returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static List<int> getOwnedProcesses(FileObject oFileObject)
        {
            List<int> result = new List<int>();

            try
            {
                foreach (Process oProcess in ProcessesUtils.getProcessesEx())
                {
                    try
                    {
                        if (oProcess != null)
                        {
                            String strProcessFilePath = oProcess.MainModule.FileName.ToLower();
                            if (ProcessesUtils.canKillProcess(strProcessFilePath))
                            {
                                foreach (String strModule in ProcessesUtils.getProcessModules(oProcess.Id))
                                {
                                    if (strModule.ToLower() == oFileObject.FilePath.ToLower() && !result.Contains(oProcess.Id))
                                        result.Add(oProcess.Id);
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                    finally
                    {
                        oProcess.Dispose();
                    }
                }

                // Lock holders are looked up only when the file is actually locked for read-write
                // access; an unlocked file adds no PIDs here.
                if (FileSystemUtils.isFileLocked(oFileObject.FilePath, FileAccess.ReadWrite))
                {
                    List<int> lstLockingPIDs = FileSystemUtils.getFileLockingPids(oFileObject.FilePath);
                    foreach (int PID in lstLockingPIDs)
                    {
                        if (!result.Contains(PID) && ProcessesUtils.canKillProcess(PID))
                            result.Add(PID);
                    }
                }
            }
            catch (Exception ex)
            {
                Manager.logError("Quarantine", "getOwnedProcesses", "try", "", ex);
            }

            return result;
        }
    }
}
