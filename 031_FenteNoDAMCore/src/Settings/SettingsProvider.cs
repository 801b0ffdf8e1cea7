using System.IO;
using Common.Settings;

namespace FenteNo.DAM.Core.Settings
{
    /// <summary>
    /// The one instance of the photo manager's settings.
    /// </summary>
    public static class SettingsProvider
    {
        private static FenteNo.DAM.Core.Settings.DAMSettings _damSettings;

        public static IDAMSettings DAMSettings => _damSettings ??= new FenteNo.DAM.Core.Settings.DAMSettings(Path.Combine(JsonSettings.GetDefaultFolder(), "DAMSettings.json"));
    }
}
