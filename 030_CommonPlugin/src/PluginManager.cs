using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics.Loggers;
using Common.Plugin.Hosts;

namespace Common.Plugin
{
    /// <summary>
    /// The program as a plugin of a host application: whether a host started it and the image the
    /// host handed over (the first file named on the command line). Installing the program's
    /// plugins into the hosts is the installer's work, and this build installs none, so there is
    /// nothing to update or uninstall in the hosts. Running Photoshop filter plugins needs a
    /// filter host, which this build does not have, so it lists no extra plugins.
    /// </summary>
    public class PluginManager : IPluginManager
    {
        private readonly IPluginHelper _pluginHelper;
        private readonly string[] _args;

        public PluginManager(IPluginHelper pluginHelper)
        {
            _pluginHelper = pluginHelper;
            _args = Environment.GetCommandLineArgs().Skip(1).ToArray();
        }

        public bool IsPluginMode => _pluginHelper.IsPluginMode;

        public bool IsBatchPluginMode => _pluginHelper.IsBatchPluginMode;

        public bool IsLightroomPlugin => _pluginHelper.IsLightroomPlugin;

        public string OriginalImageName => IsPluginMode
            ? Path.GetFileName(_args.FirstOrDefault(arg => !arg.StartsWith("-", StringComparison.Ordinal)))
            : null;

        public void CheckPluginsUpdate()
        {
            Log.Info("No host plugin of this build is installed; there is none to update.");
        }

        public List<string> GetExtraPsPluginsPrimary() => new List<string>();

        public List<string> GetExtraPsPluginsSecondary() => new List<string>();

        public List<string> GetExtraPsPluginsRecent() => new List<string>();

        /// <summary>
        /// Photoshop and Lightroom, as stand-ins that find no host (see HostPlugin).
        /// </summary>
        public IEnumerable<IPlugin> GetPlugins() => new IPlugin[] { new PhotoshopPlugin(), new LightroomPlugin() };

        public void UninstallLightroomExternalEditor()
        {
            Log.Info("This build registers no external editor in Lightroom; there is none to remove.");
        }
    }
}
