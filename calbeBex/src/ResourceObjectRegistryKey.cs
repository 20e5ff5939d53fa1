/*
 * Serializable reference to one registry key as a hive plus a subkey path. The RegistryKey hive is
 * left out of the XML and saved only as its name text, so after deserialization RegHive is null.
 */
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Xml.Serialization;
using System;

namespace calbeBex
{
    [Serializable]
    public sealed class ResourceObjectRegistryKey
    {
        [XmlIgnore]
        public RegistryKey RegHive;
        public String RegistryHive;
        public String RegKey;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceObjectRegistryKey()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceObjectRegistryKey(RegistryKey RegHive, string RegKey)
        {
            this.RegHive = RegHive;
            this.RegistryHive = RegHive.ToString();
            this.RegKey = RegKey;
        }
    }
}
