/*
 * Stores two installer flags as DWORD values under HKEY_CURRENT_USER\Software\<application data
 * folder name>, opening the key anew on each get and set. Reading only opens the key, so a missing
 * key or value reads as false; writing creates the key when it is absent.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Microsoft.Win32;

namespace Common.Settings
{
    /// <summary>
    /// Choices made in the installer, kept in the user's registry key of the program, where the
    /// installer writes them.
    /// </summary>
    public class InstallerSettings : IInstallerSettings
    {
        private const string AnalyticsDisabledValue = "IsAnalyticsDisabled";
        private const string ServerNotifiedValue = "IsServerAnalyticsSettingsNotified";
        private readonly string _keyPath;

        public InstallerSettings(IPathsProvider pathsProvider)
        {
            _keyPath = @"Software\" + pathsProvider.GetApplicationDataFolderName();
        }

        public bool IsAnalyticsDisabled
        {
            get => GetFlag(AnalyticsDisabledValue);
            set => SetFlag(AnalyticsDisabledValue, value);
        }

        public bool IsServerAnalyticsSettingsNotified
        {
            get => GetFlag(ServerNotifiedValue);
            set => SetFlag(ServerNotifiedValue, value);
        }

        private bool GetFlag(string name)
        {
            using RegistryKey key = Registry.CurrentUser.OpenSubKey(_keyPath);
            // A value of any other registry type, such as a string, also reads as false; any
            // non-zero DWORD reads as true.
            return key?.GetValue(name) is int value && value != 0;
        }

        private void SetFlag(string name, bool value)
        {
            using RegistryKey key = Registry.CurrentUser.CreateSubKey(_keyPath);
            key.SetValue(name, value ? 1 : 0, RegistryValueKind.DWord);
        }
    }
}
