/*
 * Builds the list of plugin rows offered for installation and sends each row-level command to the
 * row it was given. The constructor runs Init once. Init asks an InstallPluginModel built on the
 * injected plugin manager for the plugins and wraps each one in a PluginItemViewModel. Every
 * command takes the target row as its parameter and is created on first access. A null row makes
 * the install and guide commands return early and the launch command do nothing. Install and
 * uninstall share one command that picks the action from the row's current IsInstalled.
 */
using System.Collections.ObjectModel;
using Common.Infrastructure;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.Plugin.Models;
using Prism.Commands;

namespace FenteNo.UI.ViewModels.Plugin;

public class InstallPluginViewModel : ObservableItem
{
    #region Services

    private readonly IPluginManager _pluginManager;

    #endregion

    #region Models

    private InstallPluginModel _installPluginModel;

    #endregion

    #region Variables

    private bool _isPluginInstalled;
    private ObservableCollection<PluginItemViewModel> _pluginCollection;

    #endregion

    #region Comannds

    private DelegateCommand<PluginItemViewModel> _installActionCommand;
    private DelegateCommand<PluginItemViewModel> _openGuideCommand;
    private DelegateCommand<PluginItemViewModel> _launchCommand;

    #endregion

    #region Constructors
    /// <summary>
    /// Init runs inside the constructor, so the plugins are listed and their state is queried
    /// before the instance is returned to the caller.
    /// </summary>
    public InstallPluginViewModel(IPluginManager pluginManager)
    {
        _pluginManager = pluginManager;
        Init();
    }

    #endregion

    #region Properties
    public string Title
    {
        get { return "Install <AppName> as a plugin".Translate(); }
    }

    public bool IsPluginInstalled
    {
        get
        {
            return _isPluginInstalled;
        }
        set
        {
            SetProperty(ref _isPluginInstalled, value);
        }
    }

    public ObservableCollection<PluginItemViewModel> PluginCollection
    {
        get
        {
            return _pluginCollection;
        }
        set
        {
            SetProperty(ref _pluginCollection, value);
        }
    }




    #endregion

    #region Commands

    public DelegateCommand<PluginItemViewModel> InstallActionCommand
    {
        // The command is built on first read and cached in the field, so every later read returns
        // the same instance.
        get { return _installActionCommand ?? (_installActionCommand = new DelegateCommand<PluginItemViewModel>(InstallActionCommandExecute)); }
    }
    public DelegateCommand<PluginItemViewModel> OpenGuideCommand
    {
        get { return _openGuideCommand ?? (_openGuideCommand = new DelegateCommand<PluginItemViewModel>(OpenGuideCommandExecute)); }
    }
    public DelegateCommand<PluginItemViewModel> LaunchCommand
    {
        get { return _launchCommand ?? (_launchCommand = new DelegateCommand<PluginItemViewModel>(LaunchCommandExecute)); }
    }

    #endregion

    #region Methods
    /// <summary>
    /// If GetPlugins returns null, PluginCollection is left null rather than empty, and the view
    /// binds to no collection at all.
    /// </summary>
    private void Init()
    {
        _installPluginModel = new InstallPluginModel(_pluginManager);
        var pluginList = _installPluginModel.GetPlugins();
        if (pluginList == null)
        {
            return;
        }
        // GenerateCollection yields one row per plugin, in the order the model returned them.
        var pluginItemsList = PluginItemViewModel.GenerateCollection(pluginList);
        PluginCollection = new ObservableCollection<PluginItemViewModel>(pluginItemsList);
    }

    private void InstallActionCommandExecute(PluginItemViewModel pluginItem)
    {
        if (pluginItem == null)
        {
            return;
        }
        // An installed row is uninstalled and any other row is installed. The row then reads
        // IsInstalled back from the plugin, so pressing the command again reverses the action.
        if (pluginItem.IsInstalled)
        {
            pluginItem.Uninstall();
        }
        else
        {
            pluginItem.Install();
        }
    }
    private void OpenGuideCommandExecute(PluginItemViewModel pluginItem)
    {
        if (pluginItem != null)
        {
            // The row's GuideUrl is passed as it is, with both flags false.
            UrlManager.OpenUrl(pluginItem.GuideUrl, false, false);
        }
    }
    private void LaunchCommandExecute(PluginItemViewModel pluginItem)
    {
        // A null row is skipped by the null-conditional call.
        pluginItem?.LaunchHostApp();
    }

    #endregion
}
