/*
 * Serializable record of a Mozilla browser extension's ID, Name and InstallPath. The empty
 * constructor serves XmlSerializer and leaves all three null; the other copies its arguments
 * unchanged.
 */
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Xml.Serialization;
using System;

namespace calbeBex
{
    [Serializable]
    public sealed class ResourceObjectMozillaExtension
    {
        public string ID;
        public string Name;
        public string InstallPath;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceObjectMozillaExtension()
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceObjectMozillaExtension(string ID, string Name, string InstallPath)
        {
            this.ID = ID;
            this.Name = Name;
            this.InstallPath = InstallPath;
        }
    }
}
