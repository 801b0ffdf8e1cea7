using Common.Infrastructure.Enums.Plugin;

namespace Common.Infrastructure.Interfaces.Plugin
{
    public interface IPluginHelper
    {
        bool IsPluginMode { get; }

        bool IsBatchPluginMode { get; }

        bool IsLightroomPlugin { get; }

        /// <summary>
        /// True when the host opened the image in this program as its external editor, giving no
        /// file for the result.
        /// </summary>
        bool IsExternalEditor { get; }

        bool IsPhotoshopPlugin();

        PluginEnum CurrentPlugin { get; }

        /// <summary>
        /// Set once the plugin's export is done.
        /// </summary>
        bool IsExportCompleted { get; set; }

        void ExportExecuted();
    }
}
