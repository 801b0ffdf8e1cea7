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
        private readonly string _keyPath;

        public InstallerSettings(IPathsProvider pathsProvider)
        {
            _keyPath = @"Software\" + pathsProvider.GetApplicationDataFolderName();
        }

        public bool IsAnalyticsDisabled
        {
            get
            {
                using RegistryKey key = Registry.CurrentUser.OpenSubKey(_keyPath);
                return key?.GetValue(AnalyticsDisabledValue) is int value && value != 0;
            }
            set
            {
                using RegistryKey key = Registry.CurrentUser.CreateSubKey(_keyPath);
                key.SetValue(AnalyticsDisabledValue, value ? 1 : 0, RegistryValueKind.DWord);
            }
        }
    }
}
