using System.Collections.Generic;
using Common.Infrastructure.Interfaces.Plugin;

namespace Common.Plugin.Models
{
    /// <summary>
    /// The plugins the install window lists: those of the plugin manager, in its order.
    /// </summary>
    public class InstallPluginModel
    {
        private readonly IPluginManager _pluginManager;

        public InstallPluginModel(IPluginManager pluginManager)
        {
            _pluginManager = pluginManager;
        }

        public IEnumerable<IPlugin> GetPlugins()
        {
            return _pluginManager.GetPlugins();
        }
    }
}
