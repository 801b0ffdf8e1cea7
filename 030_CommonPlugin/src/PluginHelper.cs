using System;
using System.Linq;
using Common.Infrastructure.Enums.Plugin;
using Common.Infrastructure.Interfaces.Plugin;

namespace Common.Plugin
{
    /// <summary>
    /// Whether the program was started by a host application as its plugin ("-plugin" on the
    /// command line), and whether it then runs without a window ("-silent") until its export is
    /// done. "-photoshop" names Photoshop as the host, "-lightroom" Lightroom; "-external" says
    /// the host opened the image in the program as its external editor.
    /// </summary>
    public class PluginHelper : IPluginHelper
    {
        public const string PluginSwitch = "-plugin";
        public const string SilentSwitch = "-silent";
        public const string PhotoshopSwitch = "-photoshop";
        public const string LightroomSwitch = "-lightroom";
        public const string ExternalEditorSwitch = "-external";

        public event Action ExecutedPluginExport;

        public bool IsPluginMode { get; private set; }

        public bool IsSilentMode { get; private set; }

        /// <summary>
        /// True when the host sent several images at once.
        /// </summary>
        public bool IsBatchPluginMode { get; private set; }

        public bool IsLightroomPlugin { get; private set; }

        public bool IsExportCompleted { get; set; }

        /// <summary>
        /// True when the host opened the image in the program as its external editor: the host
        /// gives no file for the result, which is written beside the image.
        /// </summary>
        public bool IsExternalEditor { get; private set; }

        private bool _isPhotoshopHost;

        public void Init()
        {
            Init(Environment.GetCommandLineArgs());
        }

        public void Init(string[] args)
        {
            IsPluginMode = args.Contains(PluginSwitch, StringComparer.OrdinalIgnoreCase);
            IsSilentMode = IsPluginMode && args.Contains(SilentSwitch, StringComparer.OrdinalIgnoreCase);
            _isPhotoshopHost = IsPluginMode && args.Contains(PhotoshopSwitch, StringComparer.OrdinalIgnoreCase);
            IsLightroomPlugin = IsPluginMode && args.Contains(LightroomSwitch, StringComparer.OrdinalIgnoreCase);
            IsExternalEditor = IsPluginMode && args.Contains(ExternalEditorSwitch, StringComparer.OrdinalIgnoreCase);
            IsBatchPluginMode = IsPluginMode && args.Skip(1).Count(arg => !arg.StartsWith('-')) > 1;
        }

        /// <summary>
        /// True when Photoshop started the program as its plugin: "-photoshop" with "-plugin" on
        /// the program's command line.
        /// </summary>
        public bool IsPhotoshopPlugin() => _isPhotoshopHost;

        public PluginEnum CurrentPlugin => _isPhotoshopHost ? PluginEnum.PhotoShop : IsLightroomPlugin ? PluginEnum.Lightroom : PluginEnum.None;

        /// <summary>
        /// Called when the plugin's export has finished.
        /// </summary>
        public void ExportExecuted()
        {
            ExecutedPluginExport?.Invoke();
        }
    }
}
