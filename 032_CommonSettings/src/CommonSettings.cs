using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace Common.Settings
{
    /// <summary>
    /// Settings shared by the whole program across sessions.
    /// </summary>
    public class CommonSettings : JsonSettings, ICommonSettings
    {
        private static CommonSettings _instance;
        private int _lastSessionExitCode;
        private string _lastLaunchAppVersion;
        private string _mainWindowPlacement;
        private bool _isRawExifDataUpdated;

        public CommonSettings(string filePath)
            : base(filePath)
        {
        }

        public static CommonSettings Instance
        {
            get
            {
                if (_instance == null)
                {
                    var settings = new CommonSettings(Path.Combine(GetDefaultFolder(), "CommonSettings.json"));
                    settings.Load();
                    _instance = settings;
                }

                return _instance;
            }
        }

        /// <summary>
        /// -1 while a session runs, 0 once it closed its main window.
        /// </summary>
        public int LastSessionExitCode
        {
            get => _lastSessionExitCode;
            set => Set(ref _lastSessionExitCode, value);
        }

        public string LastLaunchAppVersion
        {
            get => _lastLaunchAppVersion;
            set => Set(ref _lastLaunchAppVersion, value);
        }

        public string MainWindowPlacement
        {
            get => _mainWindowPlacement;
            set => Set(ref _mainWindowPlacement, value);
        }

        /// <summary>
        /// True once the catalog's raw images have had their EXIF data read, which sorting by it
        /// needs.
        /// </summary>
        public bool IsRawExifDataUpdated
        {
            get => _isRawExifDataUpdated;
            set => Set(ref _isRawExifDataUpdated, value);
        }

        /// <summary>
        /// True until this version of the program has once started to the end.
        /// </summary>
        [JsonIgnore]
        public bool IsFirstRunAfterUpdate => LastLaunchAppVersion != (Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "0.0.0.0");
    }
}
