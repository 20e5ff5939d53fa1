/*
 * Serializable record of one directory tied to an auto-start entry, plus the path it moves to on
 * quarantine. Both constructors set QuarantineDirectoryPath to "", and the parameterless one
 * leaves DirectoryPath null for XmlSerializer to fill.
 */
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Xml.Serialization;
using System;

namespace calbeBex
{
    [Serializable]
    public sealed class ResourceObjectDirectoryPath
    {
        public String DirectoryPath;
        public String QuarantineDirectoryPath;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceObjectDirectoryPath()
        {
            this.QuarantineDirectoryPath = "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceObjectDirectoryPath(string DirectoryPath)
        {
            this.QuarantineDirectoryPath = "";
            this.DirectoryPath = DirectoryPath;
        }
    }
}
