using System;
using Microsoft.Win32;
using calbeBex.Utilities;

namespace calbeBex
{
    /// <summary>
    /// The engine's persistent settings, kept as values under HKCU\Software\herdProtect\Settings.
    /// </summary>
    internal static class Settings
    {
        private const string SettingsKey = "Software\\herdProtect\\Settings";

        internal static DateTime getSettingDateTime(string key)
        {
            DateTime value;
            return DateTime.TryParse(RegistryUtils.GetRegistryValue(Registry.CurrentUser, SettingsKey, key), out value) ? value : DateTime.MinValue;
        }

        internal static void setSetting(string key, object value)
        {
            RegistryUtils.SetRegistryValue(Registry.CurrentUser, SettingsKey, key, value.ToString());
        }
    }
}
