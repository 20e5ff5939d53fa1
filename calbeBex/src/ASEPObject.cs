/*
 * Models one detected auto-start entry and everything tied to it, as a record that XmlSerializer
 * can write and read. The scalar strings identify the entry. Eight typed lists hold its registry
 * keys and values, files, directories, services, scheduled tasks and browser extensions. State and
 * the quarantine fields track how the entry is handled but stay out of the XML. Callers fill the
 * lists through the add methods, then buildResourceObjectRegistryTree expands every recorded key
 * into its full subtree. The constructor must have run first, because it is the only place the
 * lists are created.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Xml.Serialization;
using Microsoft.Win32.TaskScheduler;
using System.Security.Cryptography;
using System;
using calbeBex.Utilities;
using System.ServiceProcess;

namespace calbeBex
{
    /// <summary>
    /// Public fields and a public parameterless constructor are what XmlSerializer needs. Only the
    /// three [XmlIgnore] members are left out of the XML.
    /// </summary>
    [Serializable]
    public sealed class ASEPObject
    {
        /// <summary>
        /// Kind of auto-start point the entry came from; getProgramUninstallers sets it to
        /// "Uninstall".
        /// </summary>
        public String ASEP;

        public String FilePath;

        public String DisplayName;

        public String CLSID;

        public String CLSIDName;

        public String Data1;

        public String Data2;

        public String Data3;

        public String ParentProcess;

        /// <summary>
        /// The constructor never assigns State, so a new or deserialized object starts as Active,
        /// the enum's first member.
        /// </summary>
        public enum States { Active, Disabled, Quarantined }

        /// <summary>
        /// Not serialized, so any state other than Active is lost when the object is written to XML
        /// and read back.
        /// </summary>
        [XmlIgnore]
        public States State;

        [XmlIgnore]
        public String QuarantineGUID;

        [XmlIgnore]
        public String QuarantineDate;

        /// <summary>
        /// The constructor creates every list empty, so the add methods and serialization never
        /// meet a null list unless a caller replaces one.
        /// </summary>
        public List<ResourceObjectRegistryKey> ResourceObjectRegistryKeys;
        public List<ResourceObjectRegistryValue> ResourceObjectRegistryValues;
        public List<ResourceObjectFilePath> ResourceObjectFilePaths;
        public List<ResourceObjectDirectoryPath> ResourceObjectDirectoryPaths;
        public List<ResourceObjectService> ResourceObjectServices;
        public List<ResourceObjectTaskScheduler> ResourceObjectTaskSchedulers;
        public List<ResourceObjectMozillaExtension> ResourceObjectMozillaExtensions;
        public List<ResourceObjectChromeExtension> ResourceObjectChromeExtensions;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addResourceObjectRegistryKey(ResourceObjectRegistryKey oResourceObjectRegistryKey)
        {
            this.ResourceObjectRegistryKeys.Add(oResourceObjectRegistryKey);
        }

        /// <summary>
        /// Snapshots the keys first because the recursive overload appends to
        /// ResourceObjectRegistryKeys while it runs. Appending to a List during its own foreach
        /// throws InvalidOperationException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void buildResourceObjectRegistryTree()
        {
            try
            {
                List<ResourceObjectRegistryKey> TempResourceObjectRegistryKeys = new List<ResourceObjectRegistryKey>();
                foreach(ResourceObjectRegistryKey oRegistryKey in ResourceObjectRegistryKeys)
                {
                    TempResourceObjectRegistryKeys.Add(oRegistryKey);
                }

                // Only the keys that were present before the walk are roots. Subkeys added during
                // the walk are already expanded by the recursion and are not visited again.
                foreach (ResourceObjectRegistryKey oRegistryKey in TempResourceObjectRegistryKeys)
                {
                    buildResourceObjectRegistryTree(oRegistryKey);
                }
            }
            catch { }
        }

        /// <summary>
        /// Depth-first walk: records every value of the key, then appends each subkey and recurses
        /// into it. Example: for "Software\Foo" with subkey "Bar" holding value "X", the keys list
        /// gains "Software\Foo\Bar" and the values list gains (Software\Foo\Bar, X).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void buildResourceObjectRegistryTree(ResourceObjectRegistryKey oResourceObjectRegistryKey)
        {
            // Each recursion level has its own catch. An exception stops only the current key's
            // subtree, and the parent carries on with its next subkey.
            try
            {
                string[] aRegValueNames = RegistryUtils.EnumRegistryValueNames(oResourceObjectRegistryKey.RegHive, oResourceObjectRegistryKey.RegKey);

                foreach (string sRegValueName in aRegValueNames)
                {
                    if (sRegValueName != null)
                    {
                        // Each value's data is read as a string at walk time, and the value's kind
                        // is looked up inside the ResourceObjectRegistryValue constructor.
                        addResourceObjectRegistryValue(new ResourceObjectRegistryValue(oResourceObjectRegistryKey.RegHive, oResourceObjectRegistryKey.RegKey, sRegValueName, RegistryUtils.GetRegistryValue(oResourceObjectRegistryKey.RegHive, oResourceObjectRegistryKey.RegKey, sRegValueName)));
                    }
                }

                string[] aRegKeyNames = RegistryUtils.EnumRegistryKeyNames(oResourceObjectRegistryKey.RegHive, oResourceObjectRegistryKey.RegKey);

                foreach (string sRegKeyName in aRegKeyNames)
                {
                    if (sRegKeyName != null)
                    {
                        // The child path is the parent path plus a backslash plus the subkey name,
                        // under the same hive.
                        ResourceObjectRegistryKey oTempResourceObjectRegistryKey = new ResourceObjectRegistryKey(oResourceObjectRegistryKey.RegHive, oResourceObjectRegistryKey.RegKey + @"\" + sRegKeyName);
                        // The subkey is added before recursing, so parents always come before
                        // their descendants in the list.
                        ResourceObjectRegistryKeys.Add(oTempResourceObjectRegistryKey);
                        buildResourceObjectRegistryTree(oTempResourceObjectRegistryKey);
                    }
                }
            }
            catch { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addResourceObjectRegistryValue(ResourceObjectRegistryValue oResourceObjectRegistryValue)
        {
            this.ResourceObjectRegistryValues.Add(oResourceObjectRegistryValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addResourceObjectFilePath(ResourceObjectFilePath oResourceObjectFilePath)
        {
            this.ResourceObjectFilePaths.Add(oResourceObjectFilePath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addResourceObjectDirectoryPath(ResourceObjectDirectoryPath oResourceObjectDirectoryPath)
        {
            this.ResourceObjectDirectoryPaths.Add(oResourceObjectDirectoryPath);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addResourceObjectService(ResourceObjectService oResourceObjectService)
        {
            this.ResourceObjectServices.Add(oResourceObjectService);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void addResourceObjectTaskScheduler(ResourceObjectTaskScheduler oResourceObjectTaskScheduler)
        {
            this.ResourceObjectTaskSchedulers.Add(oResourceObjectTaskScheduler);
        }

        /// <summary>
        /// Sets every string to "" and every list to empty, so consumers can call Length or Add
        /// without null checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ASEPObject()
        {
            this.ASEP = "";
            this.FilePath = "";
            this.DisplayName = "";
            this.CLSID = "";
            this.CLSIDName = "";
            this.Data1 = "";
            this.Data2 = "";
            this.Data3 = "";
            this.ParentProcess = "";
            this.QuarantineGUID = "";
            this.QuarantineDate = "";
            this.ResourceObjectRegistryKeys = new List<ResourceObjectRegistryKey>();
            this.ResourceObjectRegistryValues = new List<ResourceObjectRegistryValue>();
            this.ResourceObjectFilePaths = new List<ResourceObjectFilePath>();
            this.ResourceObjectDirectoryPaths = new List<ResourceObjectDirectoryPath>();
            this.ResourceObjectServices = new List<ResourceObjectService>();
            this.ResourceObjectTaskSchedulers = new List<ResourceObjectTaskScheduler>();
            this.ResourceObjectMozillaExtensions = new List<ResourceObjectMozillaExtension>();
            this.ResourceObjectChromeExtensions = new List<ResourceObjectChromeExtension>();
        }
    }
}
