// Stand-in for the program's link to its host programs (Photoshop, Lightroom, an external
// editor): no host is reached, the result is written over the files named on the command line,
// no plugin is installed into a host, and no Photoshop filter plugin runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics.Loggers;
using Common.Plugin.Hosts;

namespace Common.Plugin
{
    /// <summary>
    /// The program as a plugin of a host application: whether a host started it and the image the
    /// host handed over (the first file named on the command line). The host reads the result
    /// back from the files it handed over: the result is written over them, except for an
    /// external editor, whose host gives none. Installing the program's plugins into the hosts is
    /// the installer's work, and this build installs none, so there is nothing to update or
    /// uninstall in the hosts. Running Photoshop filter plugins needs a filter host, which this
    /// build does not have, so it lists no extra plugins and runs none.
    /// </summary>
    public class PluginManager : IPluginManager
    {
        private readonly IPluginHelper _pluginHelper;
        private readonly string[] _args;

        public PluginManager(IPluginHelper pluginHelper, IArgumentsProvider argumentsProvider)
        {
            _pluginHelper = pluginHelper;
            _args = argumentsProvider.Args.ToArray();
        }

        public bool IsPluginMode => _pluginHelper.IsPluginMode;

        public bool IsBatchPluginMode => _pluginHelper.IsBatchPluginMode;

        public bool IsLightroomPlugin => _pluginHelper.IsLightroomPlugin;

        public string OriginalImageName => IsPluginMode
            ? Path.GetFileName(_args.FirstOrDefault(arg => !arg.StartsWith("-", StringComparison.Ordinal)))
            : null;

        /// <summary>
        /// The first file the host handed over, unless the host opened it as an external editor.
        /// </summary>
        public string ResultPath => IsPluginMode && !_pluginHelper.IsExternalEditor ? HandedFiles().FirstOrDefault() : null;

        /// <summary>
        /// In Lightroom: each handed file, by its name, is where its result goes.
        /// </summary>
        public IReadOnlyDictionary<string, string> ImageResultMappings => IsLightroomPlugin
            ? HandedFiles().GroupBy(Path.GetFileName, StringComparer.OrdinalIgnoreCase).ToDictionary(files => files.Key, files => files.First(), StringComparer.OrdinalIgnoreCase)
            : null;

        /// <summary>
        /// No filter has been chosen: there are none to choose.
        /// </summary>
        public string LastSelectedExtraPsPluginTitle => null;

        public string LastSelectedExtraPsPluginPath => null;

        /// <summary>
        /// The host reads the file when the program ends; there is nothing else to tell it.
        /// </summary>
        public void ImportImage(string filePath)
        {
            Log.Info($"The result '{filePath}' is left for the host to read.");
        }

        /// <summary>
        /// No filter plugin is installed in this build, so every one is not installed.
        /// </summary>
        public bool HandleNotInstalledPrimaryPlugin(string pluginTitle)
        {
            Log.Info($"The filter plugin '{pluginTitle}' is not installed.");
            return true;
        }

        public bool ApplyPsPlugin(string filePath, string pluginTitle, string pluginPath)
        {
            Log.Info($"The filter plugin '{pluginTitle}' cannot run: this build has no filter host.");
            return false;
        }

        private IEnumerable<string> HandedFiles() => _args.Where(arg => !arg.StartsWith("-", StringComparison.Ordinal)).Select(Path.GetFullPath);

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
