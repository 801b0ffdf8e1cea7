/*
 * Binds the Import Images and Show Preferences commands from the shared mediator container to
 * handlers that open modal dialogs owned by the main window. Each command's availability depends
 * on the current navigation module, and Import Images also needs a populated root folder and a
 * hidden search panel. Once root nodes exist, child changes under the root folder make Import
 * Images re-check whether it can run.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Dialogs.ViewModels;
using FenteNo.DAM.Dialogs.Views;
using FenteNo.DAM.PreferencesDialog.ViewModels;
using FenteNo.DAM.PreferencesDialog.Views;
using System.Windows;

namespace BravoRix.MainContent.Mediators;

public class DialogMediatorCommandManager
{
    private readonly INodeManager _nodeManager;
    private readonly IDAMPanelsVisibilityManager _panelsVisibilityManager;
    private readonly IDAMCommandMediatorContainer _damMediatorContainer;
    private IInstallerSettings _installerSettings;
    private FenteNo.DAM.Core.Settings.IDAMSettings _settings;
    private readonly IApplicationInfo _applicationInfo;

    public DialogMediatorCommandManager(
        INodeManager nodeManager, 
        IDAMPanelsVisibilityManager panelsVisibilityManager,
        IInstallerSettings installerSettings,
        FenteNo.DAM.Core.Settings.IDAMSettings settings,
        IApplicationInfo applicationInfo)
    {
        _installerSettings = installerSettings;
        _settings = settings;
        _applicationInfo = applicationInfo;
        // Only these two dependencies are checked here; installer settings, DAM settings and
        // application info are stored as passed and reach the preferences view model unchecked.
        _nodeManager = nodeManager.OrThrowIfNull(nameof(nodeManager));
        _panelsVisibilityManager = panelsVisibilityManager.OrThrowIfNull(nameof(panelsVisibilityManager));
        // The command objects are shared through the container instance; this class only assigns
        // their execute and can-execute delegates.
        _damMediatorContainer = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
        _damMediatorContainer.NodeCommands.ImportImages.ActionExecute = ImportImagesExecute;
        _damMediatorContainer.NodeCommands.ImportImages.FunctionCanExecute = ImportImagesCanExecute;

        _damMediatorContainer.DamFilesCommands.ShowPreferences.ActionExecute = ShowPreferencesExecute;
        _damMediatorContainer.DamFilesCommands.ShowPreferences.FunctionCanExecute = ShowPreferencesCanExecute;

        // Root folder events are subscribed later, in the handler for this event, because that
        // handler dereferences RootFolder as non-null.
        _nodeManager.RootNodesInitialized += NodeManagerOnRootNodesInitialized;
    }

    private void ImportImagesExecute(FolderNodeModel folderModel)
    {
        var importImagesViewModel = CreateImportImagesViewModelForSingleFolder(folderModel);
        var importImagesView = new ImportImagesView
        {
            DataContext = importImagesViewModel,
            Owner = Application.Current.MainWindow,
        };
        // ShowDialog blocks until the user closes the import window.
        importImagesView.ShowDialog();
    }

    private void ShowPreferencesExecute()
    {
        var prefsViewModel = new PreferencesViewModel(_installerSettings, _settings, _applicationInfo);
        var prefsView = new PreferencesView()
        {
            DataContext = prefsViewModel,
            Owner = Application.Current.MainWindow,
        };
        prefsView.ShowDialog();
    }

    private bool ShowPreferencesCanExecute()
    {
        var viewEnum = NavigationManager.Instance.GetCurrentModule();

        // Preferences is disabled in the four listed modules and enabled in any other, including
        // enum values not named here.
        return viewEnum switch
        {
            NavigationToViewEnum.MainTabShiftAltW => false,
            NavigationToViewEnum.DamWelcome => false,
            NavigationToViewEnum.Dam => false,
            NavigationToViewEnum.TeachingCenter => false,
            _ => true
        };
    }

    private bool ImportImagesCanExecute()
    {
        var viewEnum = NavigationManager.Instance.GetCurrentModule();

        // For example, in WebResults the command is off even when the root folder has children and
        // search is hidden.
        var excludeCommandFromViews =
            viewEnum == NavigationToViewEnum.OpenFilesTab ||
            viewEnum == NavigationToViewEnum.WebResults ||
            viewEnum == NavigationToViewEnum.TeachingCenter;

        // A null root folder or null children list makes the comparison false, so the command
        // stays disabled rather than throwing.
        return _nodeManager.RootFolder?.Children?.HasItems() == true && !_panelsVisibilityManager.IsSearchVisible &&
               !excludeCommandFromViews;
    }

    private ImportImagesViewModel? CreateImportImagesViewModelForSingleFolder(FolderNodeModel folderModel)
    {
        return new ImportImagesViewModel(new NodeItemViewModel(folderModel, 1), _nodeManager);
    }

    private void NodeManagerOnRootNodesInitialized()
    {
        _nodeManager.RootFolder!.FolderAdded += OnRootFolderFolderAdded;
        _nodeManager.RootFolder!.ChildRemoved += OnRootFolderChildRemoved;
    }

    private void OnRootFolderChildRemoved(FenteNo.DAM.Core.Models.Nodes.CatalogNodeModel catalogNode)
    {
        // A removed child can leave the root folder empty, changing ImportImagesCanExecute's
        // result, so bound controls must re-query it.
        _damMediatorContainer.NodeCommands.ImportImages.RaiseCanExecuteChanged();
    }

    private void OnRootFolderFolderAdded(FolderNodeModel folderNode)
    {
        // An added folder can make a previously empty root folder populated, enabling the command.
        _damMediatorContainer.NodeCommands.ImportImages.RaiseCanExecuteChanged();
    }
}
