/*
 * Asks the plugin manager to check for plugin updates, then opens the plugin install window
 * modally. Any exception while creating or showing that window is caught and ignored.
 */
using Common.Infrastructure.Interfaces.Plugin;
using FenteNo.UI.Views.Plugin;

namespace FenteNo.UI.Plugin;

public class PluginDialogCreator : IPluginDialogCreator
{
    #region Fields

    private readonly IPluginManager _pluginManager;

    #endregion

    #region IPluginDialogCreator implementations

    public PluginDialogCreator(IPluginManager pluginManager) 
    {
        _pluginManager = pluginManager;
    }

    public void ShowInstallWindow()
    {
        _pluginManager.CheckPluginsUpdate();

        try
        {
            var installView = new InstallPluginView();
            installView.ShowDialog();
        }
        catch
        {
        }
    }

    #endregion
}
