using Common.Infrastructure.Mediators;

namespace FenteNo.DAM.Core.Mediators
{
    /// <summary>
    /// Shared commands of the Photoshop plugins.
    /// </summary>
    public class PluginsCommandManager
    {
        public MediatorCommand SelectPsPluginCommand { get; } = new MediatorCommand();

        public MediatorCommand<string> UsePsPluginCommand { get; } = new MediatorCommand<string>();
    }
}
