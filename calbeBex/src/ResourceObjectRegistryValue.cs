/*
 * Serializable record of one registry value: its location, name, data as a string, and kind. The
 * hive and the enum kind are left out of the XML and saved as text copies instead. After
 * deserialization, RegistryHive and RegistryValueKind hold that information, while RegHive is null
 * and RegValueKind reads as String.
 */
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Xml.Serialization;
using calbeBex.Utilities;
using System;

namespace calbeBex
{
    [Serializable]
    public sealed class ResourceObjectRegistryValue
    {
        [XmlIgnore]
        public RegistryKey RegHive;
        public String RegistryHive;
        public String RegKey;
        public String RegValue;
        public String RegValueData;
        [XmlIgnore]
        public RegistryValueKind RegValueKind;
        public String RegistryValueKind;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceObjectRegistryValue()
        {
            this.RegValueKind = Microsoft.Win32.RegistryValueKind.String;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceObjectRegistryValue(RegistryKey RegHive, string RegKey, string RegValue, string RegValueData)
        {
            this.RegValueKind = Microsoft.Win32.RegistryValueKind.String;

            this.RegHive = RegHive;
            this.RegistryHive = RegHive.ToString();
            this.RegKey = RegKey;
            this.RegValue = RegValue;
            this.RegValueData = RegValueData;
            // Asks the live registry for the real kind, replacing the String default, then keeps a
            // text copy for XML.
            this.RegValueKind = RegistryUtils.RegistryValueKind(RegHive, RegKey, RegValue);
            this.RegistryValueKind = this.RegValueKind.ToString();
        }
    }
}
