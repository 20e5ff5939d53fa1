/*
 * Serializable record of one file tied to an auto-start entry, optionally reached through a
 * shortcut, plus its quarantine path. Every constructor sets ShortcutFilePath and
 * QuarantineFilePath to "", so only FilePath can be null, when the parameterless XmlSerializer
 * form leaves it unset.
 */
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using System.Xml.Serialization;
using System;

namespace calbeBex
{
    [Serializable]
    public sealed class ResourceObjectFilePath
    {
        public String FilePath;
        public String ShortcutFilePath;
        public String QuarantineFilePath;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceObjectFilePath()
        {
            this.ShortcutFilePath = "";
            this.QuarantineFilePath = "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceObjectFilePath(string FilePath)
        {
            this.ShortcutFilePath = "";
            this.QuarantineFilePath = "";
            this.FilePath = FilePath;
        }

        /// <summary>
        /// The shortcut path given here replaces the "" set just before.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResourceObjectFilePath(string FilePath, string ShortcutFilePath)
        {
            this.ShortcutFilePath = "";
            this.QuarantineFilePath = "";
            this.FilePath = FilePath;
            this.ShortcutFilePath = ShortcutFilePath;
        }
    }
}
