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
    }
}
