using System.Collections.Generic;

namespace Common.Infrastructure.Interfaces.Plugin
{
    public interface IPluginManager
    {
        bool IsPluginMode { get; }

        bool IsBatchPluginMode { get; }
        bool IsLightroomPlugin { get; }
        string OriginalImageName { get; }
        void CheckPluginsUpdate();
        List<string> GetExtraPsPluginsPrimary();
        List<string> GetExtraPsPluginsSecondary();
        List<string> GetExtraPsPluginsRecent();
        void UninstallLightroomExternalEditor();

        /// <summary>
        /// The program's plugins for its host applications.
        /// </summary>
        IEnumerable<IPlugin> GetPlugins();

        /// <summary>
        /// The file the host reads the result from; null when the host gave none.
        /// </summary>
        string ResultPath { get; }

        /// <summary>
        /// For Lightroom: the file the host reads each image's result from, by the image's file
        /// name.
        /// </summary>
        IReadOnlyDictionary<string, string> ImageResultMappings { get; }

        /// <summary>
        /// Hands the exported file back to the host.
        /// </summary>
        void ImportImage(string filePath);

        string LastSelectedExtraPsPluginTitle { get; }

        string LastSelectedExtraPsPluginPath { get; }

        /// <summary>
        /// True when the Photoshop filter plugin cannot run because it is not installed; the user
        /// has then been told.
        /// </summary>
        bool HandleNotInstalledPrimaryPlugin(string pluginTitle);

        /// <summary>
        /// Runs the Photoshop filter plugin on the file; true when the file holds its result.
        /// </summary>
        bool ApplyPsPlugin(string filePath, string pluginTitle, string pluginPath);
    }
}
