/*
 * Decides which main view the window shows and drives startup licensing and shutdown. Navigation
 * requests from the synchronizer pass through NavigateToModuleAsync. That method awaits
 * NavigationStarted, leaves the current view's data context, gets the target view from the
 * factory, enters it, raises CurrentViewChanged and stores the mode in settings. Startup can be
 * held by _activationCompletion: ShowActivationViewAsync awaits it, and RaiseTrialChanged
 * completes it once SetFirstActivatedView runs. Init subscribes UI-thread handlers for shop, web,
 * export and selection events and wires the Close and sign-out commands. Closing waits for pending
 * image work, then saves and disposes the container before the application closes.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Events.LicenseEvents;
using Common.Infrastructure.Events.WebEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.CommandManagers;
using Common.ImageProcessing.Primitives;
using Common.MVVM.Helper;
using Common.Settings;
using Common.Web;
using Common.Web.Interfaces;
using FenteNo.DAM.Core;
using FenteNo.DAM.Core.Interfaces.Projects;
using FenteNo.DAM.Core.Containers;
using FenteNo.DAM.Core.DataModels;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.Helpers;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Models.Projects;
using FenteNo.DAM.Infrastructure.Interfaces;
using FenteNo.WebView.Helpers;
using TalleLin.UI.Models.Factories;
using System.Reflection;
using Common.Localizer.Helpers;
using System.Windows;
using Common.Infrastructure.Common.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Threading;
using Common.Web.Helpers;
using Common.Web.Licensing;
using Common.Web.Enums;
using FenteNo.DAM.Core.Logics;
using Prism.Events;

namespace TalleLin.UI.Models;

/// <summary>
/// Serves both as the navigation model, raising view-change events for the shell, and as the
/// account manager that applies activation results.
/// </summary>
public class L5NavigationModel: INavigationModel, IAccountManager
{
    private readonly IImageReaderWrapper _imageReader;
    private readonly IEventAggregator _eventAggregator;
    private readonly WebHelper _webHelper;
    private readonly ILicenseChecker _licenseChecker;
    private readonly INodeManager _nodeManager;
    private readonly IDispatcher _dispatcher;
    private readonly IUIController _uiController;
    private readonly L5NavigationFactory _navigationFactory;
    private readonly IImageComposerStorage _imageComposerStorage;
    private readonly IDAMPanelsVisibilityManager _panelsVisibilityManager;
    private readonly IInstrumentCollapser _instrumentCollapser;
    private readonly EvderiaAPIHelper _evderiaAPIHelper;
    private readonly IApplicationInfo _applicationInfo;
    private readonly INavigationManager _navigationManager;
    private readonly IDialogCreator _dialogCreator;
    private readonly DAMContainer _container;
    private readonly IPluginHelper _pluginHelper;
    private readonly IProjectsService _projectsService;
    private readonly FilesCommandManager _commonFileCommands;
    private readonly ICommonSettings _commonSettings;
    private readonly IProjectStateManager _projectStateManager;
    /// <summary>
    /// The view entered last. Its DataContext receives the leave call at the next navigation, and
    /// it is set to null when the factory has no view for a mode.
    /// </summary>
    private FrameworkElement? _currentView;
    /// <summary>
    /// The stripe view model raised last, compared by reference so the same instance is not
    /// announced twice.
    /// </summary>
    private object? _currentStripeViewModel;
    /// <summary>
    /// Set by CloseApp once the last expanded instrument is collapsed; later CloseApp calls then
    /// return at once.
    /// </summary>
    private bool _isAppClosing;
    /// <summary>
    /// Non-null once a screen that blocks startup has been opened. ShowActivationViewAsync and
    /// ShowSubscriptionOverdueViewAsync await its Task, and RaiseTrialChanged sets its result.
    /// </summary>
    private TaskCompletionSource<bool>? _activationCompletion;

    /// <summary>
    /// Raised with the newly entered view, after its data context has handled OnNavigateTo.
    /// </summary>
    public event Action<object>? CurrentViewChanged;
    public event Action<object?>? CurrentStripeViewModelChanged;
    /// <summary>
    /// Raised with null at the start of every navigation, which clears any web screen, and with a
    /// page view by OnShowWebScreen.
    /// </summary>
    public event Action<IView?>? WebViewChanged;

    /// <summary>
    /// Awaited before anything else in NavigateToModuleAsync, so a handler can hold a navigation
    /// back until its task ends.
    /// </summary>
    public event Func<NavigationToViewEnum, Task>? NavigationStarted; 


    public L5NavigationModel(IImageReaderWrapper imageReader,
                           IDispatcher dispatcher,
                           IUIController uiController,
                           INodeManager nodeManager,
                           ICommonSettings commonSettings,
                           IDAMPathsProvider pathsProvider,
                           IHardwareHelper hardwareHelper,
                           L5NavigationFactory navigationFactory,
                           IDAMPanelsVisibilityManager panelsVisibilityManager,
                           INavigationSynchronizer navigationSynchronizer,
                           EvderiaAPIHelper evderiaAPIHelper,
                           DAMContainer container,
                           IOnlineUrls onlineUrls,
                           IPluginHelper pluginHelper,
                           ISpecialWebHelper specialWebHelper,
                           IApplicationInfo applicationInfo,
                           IImageComposerStorage imageComposerStorage,
                           ISurveyWebClient surveyWebClient,
                           INewsScreenWebClient newsScreenWebClient,
                           IExtensionsShopWebClient extensionsShopWebClient,
                           INavigationManager navigationManager,
                           IExtensionsManager extensionsManager,
                           IAssetsLoader assetsLoader,
                           IInstrumentCollapser instrumentCollapser,
                           IDialogCreator dialogCreator,
                           ILicenseChecker licenseChecker,
                           IProjectsService projectsService,
                           IProjectStateManager projectStateManager
    )
    {
        // Taken from the global mediator container; Init uses the same FilesCommands to attach the
        // close and sign-out actions.
        _commonFileCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands;
        _commonSettings = commonSettings;
        _imageReader          = imageReader;
        // Taken from the global EventContainer rather than injected; CloseApp publishes its
        // progress event through the same aggregator.
        _eventAggregator      = EventContainer.EventInstance.EventAggregator;
        _dispatcher           = dispatcher;
        _uiController         = uiController;
        _evderiaAPIHelper      = evderiaAPIHelper;
        _container            = container;
        _pluginHelper         = pluginHelper;
        _navigationFactory    = navigationFactory;
        _imageComposerStorage = imageComposerStorage;
        _applicationInfo      = applicationInfo;
        _navigationManager    = navigationManager;
        _dialogCreator        = dialogCreator;
        _projectsService      = projectsService;
        _projectStateManager = projectStateManager;

        var     appDataFolderName     = pathsProvider.GetApplicationDataFolderName();
        _panelsVisibilityManager      = panelsVisibilityManager;
        _instrumentCollapser          = instrumentCollapser;

        // Each navigation request raised by the synchronizer ends in NavigateToModuleAsync, whose
        // task is handed back to the synchronizer.
        navigationSynchronizer.NavigationStarted += OnNavigationStarted;

        // OnClosePopup is passed as the popup callback, so closing a popup page closes the
        // helper's web window.
        _webHelper = new WebHelper(hardwareHelper, specialWebHelper, appDataFolderName, OnClosePopup, onlineUrls, applicationInfo, surveyWebClient, newsScreenWebClient, extensionsShopWebClient, extensionsManager, assetsLoader, evderiaAPIHelper, dialogCreator, licenseChecker);

        _licenseChecker = licenseChecker;
        _nodeManager    = nodeManager;

        // Runs last, after every field is assigned, because the subscribed handlers and command
        // actions read these fields.
        Init();
    }

    public void InitViewModels()
    {
        _navigationFactory.InitViewModels();
    }

    /// <summary>
    /// Checks the license first. A user without a license gets the window shown and a navigation
    /// chosen by the license mode, and the method then waits until RaiseTrialChanged completes
    /// _activationCompletion. A licensed user may still be held by the overdue view. On reaching
    /// the end, the method returns true.
    /// </summary>
    public async Task<bool> ShowActivationViewAsync()
    {
        // The callback runs when the online re-check fails and sends the user to the sign-in view.
        var userMode = await _licenseChecker.CheckAsync(OnOnlineReCheckFailed).KeepContext();

        if (!_licenseChecker.IsUserHasLicense())
        {
            DisplayApplicationHelper.ShowApplication();

            // Created before navigating, so that a later SetFirstActivatedView sees activation in
            // progress and completes this source instead of choosing a first view.
            _activationCompletion = new TaskCompletionSource<bool>();

            switch (userMode)
            {
                case LicenseTypeEnum.SignedInDeactivated:
                    await _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.LicenseManagementDeActivatedView);
                    break;

                // A signed-out user with no pending password reset gets sign-in. A signed-out user
                // who needs a reset falls through to the next case.
                case LicenseTypeEnum.SignedOut when !_licenseChecker.PasswordResetNeeded:
                    await _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.SignInView);
                    break;

                case LicenseTypeEnum.SignedOut:
                    NavigateToPasswordChangeNotificationView();
                    break;
            }
            // Startup stays here until RaiseTrialChanged sets the result. That happens, for
            // example, when UpdateActivation finds the user activated on the sign-in view.
            await _activationCompletion.Task;
        }
        else if(_licenseChecker.IsExistOverdueSubscription)
        {
            await ShowSubscriptionOverdueViewAsync();
        }
        else if (_licenseChecker.PasswordResetNeeded)
        {
            // This navigation is not awaited, and startup is not blocked for it.
            NavigateToPasswordChangeNotificationView();
        }

        return true;
    }

    /// <summary>
    /// Shows the overdue view only when the launch counter stored in settings is 0 or 5. Otherwise
    /// the counter is only increased.
    /// </summary>
    public async Task ShowSubscriptionOverdueViewAsync()
    {
        var isActivationInProgress = _activationCompletion is not null;
        // For example, 0 shows the view and stores 1. The following calls store 2, 3, 4 and 5
        // without showing it. The call after that reads 5, shows the view again and stores 1.
        var launchNumber =  SettingsProvider.DAMSettings.LaunchNumberAfterOverdueShowed;

        if (launchNumber == 0 || launchNumber == 5)
        {
            // If an activation screen already created the completion source, that source is
            // reused, so a single result releases both waits.
            if (!isActivationInProgress)
            {
                DisplayApplicationHelper.ShowApplication();
                _activationCompletion = new TaskCompletionSource<bool>();
            }

            SettingsProvider.DAMSettings.LaunchNumberAfterOverdueShowed = 1;
            await _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.SubscriptionOverdueView).FreeContext();
            // Waits until RaiseTrialChanged sets the result, the same as in the activation flow.
            await _activationCompletion!.Task.FreeContext();
        }
        else
        {
            SettingsProvider.DAMSettings.LaunchNumberAfterOverdueShowed = launchNumber + 1;

            // When the overdue view is skipped while startup is blocked, the first-view logic
            // runs, and that completes the pending source.
            if (isActivationInProgress)
                SetFirstActivatedView();
        }
    }

    /// <summary>
    /// ThreadOption.UIThread makes every handler below run on the UI thread, so each of them can
    /// navigate or open windows directly.
    /// </summary>
    private void Init()
    {
        _eventAggregator.GetEvent<ShowPurchase>().Subscribe(OnShowPurchase, ThreadOption.UIThread);
        _eventAggregator.GetEvent<ShowUpgrade>().Subscribe(OnShowUpgrade, ThreadOption.UIThread);
        _eventAggregator.GetEvent<ShowListLicenses>().Subscribe(OnShowListLicenses, ThreadOption.UIThread);
        _eventAggregator.GetEvent<ShowEvderiaNews>().Subscribe(OnShowEvderiaNews, ThreadOption.UIThread);
        _eventAggregator.GetEvent<ShowSurvey>().Subscribe(OnShowSurvey, ThreadOption.UIThread);
        _eventAggregator.GetEvent<ShowExtensionsShop>().Subscribe(OnShowExtensionsShop, ThreadOption.UIThread);
        _eventAggregator.GetEvent<ShowExtensionsShopWithCheckout>().Subscribe(OnShowExtensionsShopWithCheckout, ThreadOption.UIThread);
        _eventAggregator.GetEvent<ShowMarketplaceShop>().Subscribe(OnShowMarketplaceShop, ThreadOption.UIThread);
        _eventAggregator.GetEvent<ShowUpgradeShop>().Subscribe(OnShowUpgradeShop, ThreadOption.UIThread);
        _eventAggregator.GetEvent<ShowWebScreen>().Subscribe(OnShowWebScreen, ThreadOption.UIThread);
        _eventAggregator.GetEvent<ExportFinished>().Subscribe(OnExportFinished, ThreadOption.UIThread);
        _eventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged, ThreadOption.UIThread);
        // A composer change can enable editing again after OnSelectedImageModelChanged disabled
        // it.
        _imageComposerStorage.ComposerChanged                                       += OnComposerChanged;
        // The Close command runs CloseApplication, which picks the shutdown path for standalone or
        // plugin mode.
        CommandMediatorContainer.
            Instance.
            GetMediator<ICommonCommandMediatorContainer>().
            FilesCommands.
            Close.
            ActionExecute                   = CloseApplication;
        // Signing out of the account is told and goes back to the sign-in view.
        _commonFileCommands.AccountSignOut.ActionExecute = () =>
        {
            _eventAggregator.GetEvent<EvderiaAccountLogout>().Publish();
            _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.SignInView).FreeContext();
        };
    }

    /// <summary>
    /// Outside the gallery, selecting another image turns editing off. RaiseEditingEnabled turns it
    /// on again when a composer for that image arrives.
    /// </summary>
    private void OnSelectedImageModelChanged(SelectedImageChangedParameters parameters)
    {
        if (!_navigationManager.IsCurrentModule(NavigationToViewEnum.Gallery))
        {
            _uiController.RaiseEditingEnabledChanged(false);
        }
    }

    private void OnComposerChanged(IImageComposer composer)
    {
        RaiseEditingEnabled();
    }

    private void RaiseEditingEnabled()
    {
        // Editing is enabled only when the composer's ImageGuid matches the selected model's Guid.
        // If both are null, the comparison is also true.
        if (IsCurrentImageComposer() && !_navigationManager.IsCurrentModule(NavigationToViewEnum.Gallery))
        {
            _uiController.RaiseEditingEnabledChanged(true);
        }
    }

    /// <summary>
    /// This is async void because it runs as a command action. Standalone mode takes the full
    /// CloseApp path. In plugin mode, a finished export closes at once; otherwise unsaved changes
    /// trigger a confirmation.
    /// </summary>
    private async void CloseApplication()
    {
        if (NeedToShowSurvey())
        {
            OnShowSurvey();
        }

        if (!_pluginHelper.IsPluginMode)
        {
            await CloseApp();
        }
        else if (_pluginHelper.IsExportCompleted)
        {
            CloseAsync().FreeContext();
        }
        else
        {
            if (IsAnyUnsavedChanges())
            {
                // The confirmation box is shown through the dispatcher, and only an Ok answer
                // closes the application.
                _dispatcher.Invoke(ShowFileSaveDialog);
            }
            else
            {
                CloseAsync().FreeContext();
            }
        }
    }

    /// <summary>
    /// True only on launch 2 or 3, and only when the survey was neither skipped nor completed. For
    /// example, launch 3 with the survey skipped gives false.
    /// </summary>
    private bool NeedToShowSurvey()
    {
        if (SettingsProvider.DAMSettings.LaunchNumber == 2 || SettingsProvider.DAMSettings.LaunchNumber == 3)
        {
            if (!SettingsProvider.DAMSettings.IsSurveySkipped && !SettingsProvider.DAMSettings.IsSurveyCompleted)
            {
                return true;
            }
        }
        return false;
    }

    private void OnShowSurvey()
    {
    }

    /// <summary>
    /// A user who is not signed in is not shown the shop. The sign-out command runs instead, which
    /// publishes the logout and opens the sign-in view.
    /// </summary>
    private void OnShowExtensionsShop(bool isAssetTab)
    {
        if (IsUserLoggedIn())
        {
            _webHelper.ShowExtensionsShop(false, isAssetTab);
        }
        else
        {
            _commonFileCommands.AccountSignOut.Execute();
        }
    }

    private void OnShowExtensionsShopWithCheckout(bool isAssetsTab)
    {
        if (IsUserLoggedIn())
        {
            // The first argument true opens the shop with checkout. Otherwise this behaves the
            // same as OnShowExtensionsShop.
            _webHelper.ShowExtensionsShop(true, isAssetsTab);
        }
        else
        {
            _commonFileCommands.AccountSignOut.Execute();
        }
    }

    private void OnShowMarketplaceShop(MarketplaceShopEventArgs marketplaceArgs)
    {
        if (IsUserLoggedIn())
        {
            _webHelper.ShowMarketplaceShop(marketplaceArgs);
        }
        else
        {
            _commonFileCommands.AccountSignOut.Execute();
        }
    }

    private void OnShowUpgradeShop()
    {
        if (IsUserLoggedIn())
        {
            _webHelper.ShowUpgradeShop();
        }
        else
        {
            _commonFileCommands.AccountSignOut.Execute();
        }
    }

    private bool IsUserLoggedIn()
    {
        // "Logged in" here means only that the license checker reports an existing user.
        return _licenseChecker.IsUserExist;
    }

    /// <summary>
    /// Determines whether current instant composer is related to current storage selected model.
    /// </summary>
    private bool IsCurrentImageComposer()
    {
        // Every step is null-propagated, so a missing container, storage, model or composer gives
        // null instead of throwing.
        return _container?.Storage?.SelectedModel?.Guid == _imageComposerStorage?.CurrentImageComposer?.ImageGuid;
    }

    private void ShowFileSaveDialog()
    {
        var message = TranslatorExtension.Translate("Are you sure to Cancel your changes?");
        var caption = _applicationInfo.AppName;

        if (_dialogCreator.MessageBox.Show(caption, message, CustomMessageBoxButton.OkCancel) == DialogResult.Ok)
        {
            CloseAsync().FreeContext();
        }
    }

    /// <summary>
    /// Collapses the open instrument, shows blocking progress and, in an editor, waits for the
    /// composer to finish updating. It then stops loads, saves the blacklist hash, disposes the
    /// container, cancels the composer, hides progress, sends analytics and closes.
    /// </summary>
    private async Task CloseApp()
    {
        if (_isAppClosing)
            return;

        // Read before CollapseLastExpandedAsync runs, so the wait below depends on the drawing
        // state from before the collapse.
        bool wasDrawingActive = _imageComposerStorage.CurrentImageComposer?.IsDrawingActive ?? false;

        await _instrumentCollapser.CollapseLastExpandedAsync();

        _isAppClosing = true;
        // Blocking progress covers the wait for image operations; HideProgress removes it after
        // the composer is cancelled.
        var progressInfo = new BlockingProgressInfo(TranslatorExtension.Translate("Finishing Image Operations..."));
        EventContainer.EventInstance.EventAggregator.GetEvent<ShowProgress>().Publish(progressInfo);

        if (!_navigationManager.IsCurrentModule(NavigationToViewEnum.Gallery))
        {
            // In the gallery no composer wait is made. In an editor the wait happens when there
            // are new changes or drawing was active.
            if ((_imageComposerStorage.CurrentImageComposer?.HasNewChanges ?? false) || wasDrawingActive)
                await _imageComposerStorage.CurrentImageComposer!.WaitUpdateStateAsync();
        }

        // Loads are cancelled and the blacklist hash is saved before Dispose, because both use the
        // container's services.
        _imageReader.CancelAllLoads();
        _container.BlackListManager.SaveHash();
        _container.Dispose();

        await _imageComposerStorage.CancelCurrentComposerAsync();

        _eventAggregator.GetEvent<HideProgress>().Publish();

        Analytics.Send(AnalyticsEventsEnum.CLOSE_PRESENT,
                       null);

        CloseApplicationInstance();
    }

    private static void CloseApplicationInstance()
    {
        DisplayApplicationHelper.CloseApplication();
    }

    /// <summary>
    /// In plugin mode, first resets the cache, closes the catalog and deletes the cache folder.
    /// Both modes then run the same tail as CloseApp, without the progress display or the composer
    /// wait.
    /// </summary>
    public async Task CloseAsync()
    {
        if (_pluginHelper.IsPluginMode)
        {
            _container.CacheManager?.Reset();
            await _container.DBManager?.CloseCatalogAsync()!;
            _container.CacheManager.DeleteCacheFolder();
        }

        _imageReader.CancelAllLoads();
        _container.BlackListManager.SaveHash();
        _container.Dispose();

        Analytics.Send(AnalyticsEventsEnum.CLOSE_PRESENT,
                       null);

        CloseApplicationInstance();
    }

    private void OnOnlineReCheckFailed()
    {
        // The navigation is not awaited; the license checker only needs the call to start.
        _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.SignInView).FreeContext();
    }

    /// <summary>
    /// Used after license checking.
    /// </summary>
    public void SetFirstActivatedView()
    {
        _navigationManager.InitManager();

        if (IsActivationInProgress())
        {
            RaiseTrialChanged();
        }
        else
        {
            SetFirstView();
        }
    }

    private async Task ShowPluginOnlyVersionHomePageAsync()
    {
        await _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.PluginOnlyVersionHomePage).FreeContext();
    }

    private bool IsActivationInProgress()
    {
        // A null source gives null, which is not equal to false, so the result is false. A
        // completed source also gives false.
        return _activationCompletion?.Task.IsCompleted == false;
    }

    private void RaiseTrialChanged()
    {
        _eventAggregator.GetEvent<TrialChanged>().Publish();
        // TrySetResult does not throw when the source is already completed, so repeated calls are
        // harmless.
        _activationCompletion?.TrySetResult(true);
    }

    /// <summary>
    /// Shows the qualification view for a user who has not answered it, or else the normal first
    /// view. TrialChanged is published in both cases.
    /// </summary>
    private void SetFirstView()
    {
        if (ShouldShowUserQualification())
        {
            _ = _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.UserQualificationView);
        }
        else
        {
            ShowFirstViewAfterQualification();
        }

        RaiseTrialChanged();
    }

    /// <summary>
    /// Outside plugin mode, a plugin-only license opens its home page, and any other license opens
    /// the view chosen from settings. Batch plugin mode opens batch export, and other plugin modes
    /// open the adjust view.
    /// </summary>
    public void ShowFirstViewAfterQualification()
    {
        if (_pluginHelper.IsPluginMode is false)
        {
            if(_licenseChecker.IsPluginOnlyVersion)
            {
                ShowPluginOnlyVersionHomePageAsync().DontAwait();
            }
            else
            {
                SetViewFromSettings();
            }
        }
        else if (_pluginHelper.IsBatchPluginMode)
        {
            _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.PluginOnlyBatchExport);
        }
        else
        {
            _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.AdjustView).DontAwait();
        }
    }

    private bool ShouldShowUserQualification()
    {
        var userId = _licenseChecker.GetUserId();
        
        // True only when there is a user id and it is not already in QualificationShownUserIds. An
        // empty id gives false, so the qualification is skipped.
        return !string.IsNullOrEmpty(userId) && !_commonSettings.OnboardingSettings! //Checks whether the user has already answered the qualification.
                   .QualificationShownUserIds!
                   .Contains(userId);
    }

    private void SetViewFromSettings()
    {
        var view = GetNavigationViewMode();

        _navigationManager.NavigateToModuleAsync(view);
    }

    /// <summary>
    /// The checks run in this order and the first match wins. With no project at all the result is
    /// NewProject. With a project but an empty LastCatalogPath it is Gallery. A stored GalleryView
    /// gives Gallery, and a stored PluginExport gives PluginOnlyBatchExport.
    /// </summary>
    private NavigationToViewEnum GetNavigationViewMode()
    {
        if (!_projectsService.AnyProjectExists())
        {
            return NavigationToViewEnum.NewProject;
        }

        if (string.IsNullOrEmpty(SettingsProvider.DAMSettings.LastCatalogPath))
        {
            return NavigationToViewEnum.Gallery;
        }

        if (SettingsProvider.DAMSettings.SelectedViewMode == ViewModesEnum.GalleryView)
        {
            return NavigationToViewEnum.Gallery;
        }

        if (SettingsProvider.DAMSettings.SelectedViewMode == ViewModesEnum.PluginExport)
        {
            return NavigationToViewEnum.PluginOnlyBatchExport;
        }

        if (string.IsNullOrEmpty(SettingsProvider.DAMSettings.SelectedDocumentGuid))
        {
            // With no stored document, a current node with 3 images gives Gallery. A node with 0
            // images, or a missing node manager or node, gives 0 and so NewProject.
            var imagesCount = _nodeManager?.CurrentNode?.GetImagesCount();
            return imagesCount.GetValueOrDefault() != 0 ? NavigationToViewEnum.Gallery : NavigationToViewEnum.NewProject;
        }
        // A stored document guid, with any other view mode, reopens the adjust view.
        return NavigationToViewEnum.AdjustView;
    }

    private FrameworkElement GetView(NavigationToViewEnum navigationToViewMode)
    {
        return _navigationFactory.GetImageModeView(navigationToViewMode);
    }

    private Task OnNavigationStarted(NavigationToViewEnum mode)
    {
        return NavigateToModuleAsync(mode);
    }

    /// <summary>
    /// The order is: await NavigationStarted, publish the start event, switch the view on the
    /// dispatcher, then publish the finished event. With several NavigationStarted subscribers, all
    /// run, but only the task returned by the last one is awaited.
    /// </summary>
    private async Task NavigateToModuleAsync(NavigationToViewEnum navigationToViewMode)
    {
        if (NavigationStarted is not null)
            await NavigationStarted.Invoke(navigationToViewMode).FreeContext();

        _eventAggregator.GetEvent<NavigationToModuleEvent>().Publish(navigationToViewMode);

        await _dispatcher.InvokeAsync(() => OnNavigationToModuleAsync(navigationToViewMode), DispatcherPriority.Normal).FreeContext();

        _eventAggregator.GetEvent<NavigationToModuleFinishedEvent>().Publish(navigationToViewMode);
    }

    private void RaiseEditingEnabledChanged(NavigationToViewEnum navigationToViewMode)
    {
        // Only the gallery turns editing off here. Editing is turned back on through
        // RaiseEditingEnabled when a composer changes.
        if (navigationToViewMode == NavigationToViewEnum.Gallery)
            _uiController.RaiseEditingEnabledChanged(false);
    }

    /// <summary>
    /// The leave checks run in order, async first, then plain, then extended. A data context that
    /// implements more than one of these interfaces is left only through the first that matches.
    /// </summary>
    private async Task OnNavigationToModuleAsync(NavigationToViewEnum navigationToViewMode)
    {
        WebViewChanged?.Invoke(null);

        if (_currentView?.DataContext is INavigateAwareAsync prevAsync)
        {
            await prevAsync.OnNavigateFromAsync().KeepContext();
        }
        else if (_currentView?.DataContext is INavigateAware prev)
        {
            prev.OnNavigateFrom();
        }
        else if (_currentView?.DataContext is INavigateAwareExtended prevExtended)
        {
            prevExtended.OnNavigateFrom(navigationToViewMode);
        }

        // Modes that the factory has no view for (the right panel's tabs and tools) keep the
        // current view shown, though it is left: it is not left again by the next navigation.
        var requiredView = GetView(navigationToViewMode);
        if (requiredView == null)
        {
            _currentView = null;
            return;
        }

        // Crop is not entered at once. The composer generates data without the crop, and
        // OnDataWithoutCropUpdated switches the view when that data is ready.
        if (navigationToViewMode != NavigationToViewEnum.Crop)
        {
            // Any other navigation drops the crop subscription first, so a late crop result cannot
            // pull the view back to crop.
            UnsubscribeFromCropEvent();

            // Entering happens before UpdateViewMode. If the data context implements none of the
            // navigate interfaces, this throws, and the current view and the saved mode stay as
            // they were.
            await CallOnNavigateToAsync(requiredView).KeepContext();
            UpdateViewMode(navigationToViewMode, requiredView);
        }
        else
        {
            var currentImageComposer = _imageComposerStorage.CurrentImageComposer;
            currentImageComposer?.GenerateDataWithoutCrop();
            if (currentImageComposer != null)
            {
                currentImageComposer.DataWithoutCropUpdated += OnDataWithoutCropUpdated;
            }
        }
    }

    private void UnsubscribeFromCropEvent()
    {
        var currentImageComposer = _imageComposerStorage.CurrentImageComposer;
        if (currentImageComposer != null)
        {
            currentImageComposer.DataWithoutCropUpdated -= OnDataWithoutCropUpdated;
        }
    }

    /// <summary>
    /// The order is: store the view, raise CurrentViewChanged, update editing, save the mode to
    /// settings, then let the panels react.
    /// </summary>
    private void UpdateViewMode(NavigationToViewEnum navigationToViewMode, FrameworkElement requiredView)
    {
        _currentView = requiredView;

        UpdateMainContentViewModel(requiredView);
        RaiseEditingEnabledChanged(navigationToViewMode);
        SaveSelectedMode(navigationToViewMode);

        _panelsVisibilityManager.OnNavigateToModule(navigationToViewMode);
    }

    /// <summary>
    /// Handles the composer's crop-data event. Nothing happens when the crop view is already
    /// current, so repeated updates do not switch the view again.
    /// </summary>
    private void OnDataWithoutCropUpdated(ICommonImageInfo obj)
    {
        var mode = NavigationToViewEnum.Crop;

        var requiredView = GetView(mode);

        if (!ReferenceEquals(_currentView, requiredView))
        {
            // Entering the crop view is queued on the dispatcher and not awaited. The view switch
            // and panel update below therefore run without waiting for OnNavigateToAsync.
            _dispatcher.InvokeAsync(async () =>
            {
                await CallOnNavigateToAsync(requiredView).KeepContext();
            });
            
            UpdateViewMode(mode, requiredView);
        }
    }

    private static bool IsDocumentModule(NavigationToViewEnum navigationToViewMode)
    {
        return navigationToViewMode != NavigationToViewEnum.Gallery;
    }

    private void UpdateMainContentViewModel(FrameworkElement currentView)
    {
        RaiseCurrentViewIsChanged(currentView);
    }

    /// <summary>
    /// Stores the mode that GetNavigationViewMode reads at the next start. NewProject and
    /// ProjectsList are stored as AdjustView, and those modes, like batch export, also refresh the
    /// project state. Modes without a case, such as Crop or SignIn, leave the stored mode
    /// unchanged.
    /// </summary>
    private void SaveSelectedMode(NavigationToViewEnum navigationToViewMode)
    {
        switch (navigationToViewMode)
        {
            case NavigationToViewEnum.AdjustView:
            case NavigationToViewEnum.NewProject:
            case NavigationToViewEnum.ProjectsList:
                SettingsProvider.DAMSettings.SelectedViewMode = ViewModesEnum.AdjustView;
                _projectStateManager.UpdateProjectState();
                break;
            case NavigationToViewEnum.Gallery:
                SettingsProvider.DAMSettings.SelectedViewMode = ViewModesEnum.GalleryView;
                break;
            case NavigationToViewEnum.PluginOnlyBatchExport:
                SettingsProvider.DAMSettings.SelectedViewMode = ViewModesEnum.PluginExport;
                _projectStateManager.UpdateProjectState();
                break;
            case NavigationToViewEnum.PluginOnlyVersionHomePage:
            case NavigationToViewEnum.PluginOnlyExportView:
                //NO - OP
                break;
        }
    }

    private void OnShowPurchase()
    {
        string token = _licenseChecker.GetUserToken();
        // The purchase URL is built from the user's token and the plugin-only flag, then opened
        // with an empty list.
        string purchaseUrl = _evderiaAPIHelper.GetPurchaseUrl(token, _licenseChecker.IsPluginOnlyVersion);

        _webHelper.ShowPurchase(purchaseUrl, new List<string>());
    }

    private void OnShowUpgrade()
    {
        string token = _licenseChecker.GetUserToken();
        string upgradeUrl = _evderiaAPIHelper.GetUpgradeUrl(token);

        _webHelper.ShowPurchase(upgradeUrl, new List<string>());
    }

    private void OnShowListLicenses(string token)
    {
        // The token comes from the event payload, not from the license checker.
        string licensesListUrl = _evderiaAPIHelper.GetLicensesListUrl(token);

        _webHelper.ShowListLicenses(licensesListUrl, new List<string>());
    }

    private void OnShowEvderiaNews(int launchNumber)
    {
        // The news page task is not awaited; the handler returns at once.
        _webHelper.ShowEvderiaNewsAsync(launchNumber).DontAwait();
    }

    private void OnShowWebScreen(WebScreenType type)
    {
        // None gives null, which clears the web screen. Any value without an arm throws
        // ArgumentOutOfRangeException.
        IView? view = type switch
        {
            WebScreenType.Membership => _navigationFactory.GetMembershipPageView(),
            WebScreenType.Referral => _navigationFactory.GetReferralPageView(),
            WebScreenType.Feedback => _navigationFactory.GetFeedbackPageView(),
            WebScreenType.Shortcuts => _navigationFactory.GetShortcutsPageView(),
            WebScreenType.Onboarding => _navigationFactory.GetOnboardingPageView(),
            WebScreenType.None => null,
            _ => throw new ArgumentOutOfRangeException(nameof(type))
        };


        WebViewChanged?.Invoke(view);
    }


    private void OnExportFinished(ExportResultEnum exportResult)
    {
        // After any export that was not cancelled, a trial user is sent to sign-in through the
        // static NavigationManager.Instance.
        if (exportResult != ExportResultEnum.Cancelled && _licenseChecker.IsTrial)
        {
            NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.SignInView);
        }
    }

    /// <summary>
    /// The popup's string argument is ignored; any close request closes the web window.
    /// </summary>
    private void OnClosePopup(String s)
    {
        _webHelper.CloseWebWindow();
    }

    /// <summary>
    /// Applies the activation result, then publishes TrialChanged and the lite-version change. When
    /// the user is now activated on the sign-in view, SetFirstActivatedView runs on the dispatcher,
    /// which may complete a pending startup wait.
    /// </summary>
    public async Task UpdateActivation(string userDataJson)
    {
        await _licenseChecker.OnActivationResultAsync(userDataJson).FreeContext();
        _eventAggregator.GetEvent<TrialChanged>().Publish();
        _licenseChecker.NotifyIsLiteVersionChanged();

        await _instrumentCollapser.CollapseLastExpandedAsync();

        if (_navigationManager.IsCurrentModule(NavigationToViewEnum.SignInView) && _licenseChecker.IsActivated)
        {
            _dispatcher.Invoke(SetFirstActivatedView);
        }
    }

    /// <summary>
    /// Calls the enter method of the first navigate interface the data context implements. A null
    /// view, or a data context without any of them, throws ArgumentException.
    /// </summary>
    private async Task CallOnNavigateToAsync(FrameworkElement? currentView)
    {
        if (currentView?.DataContext is INavigateAwareAsync navigateAwareAsync)
        {
            await navigateAwareAsync.OnNavigateToAsync().KeepContext();
        }
        else if (currentView?.DataContext is INavigateAware navigateAware)
        {
            navigateAware.OnNavigateTo();
        }
        else if (currentView?.DataContext is INavigateAwareExtended navigateAwareExtended)
        {
            navigateAwareExtended.OnNavigateTo();
        }
        else
        {
            throw new ArgumentException("Cannot navigate to the item that does not implement INavigateAware!");
        }
    }

    private void RaiseCurrentViewIsChanged(object? currentView)
    {
        CurrentViewChanged?.Invoke(currentView);
    }

    private void RaiseStripeViewModelIsChanged(INotifyPropertyChanged? currentStripeViewModel)
    {
        // Reference comparison: raising the same view model twice fires the event only once.
        if (_currentStripeViewModel != currentStripeViewModel)
        {
            _currentStripeViewModel = currentStripeViewModel;
            CurrentStripeViewModelChanged?.Invoke(_currentStripeViewModel);
        }
    }

    /// <summary>
    /// Asks the factory for the current stripe view model and announces it only when it differs
    /// from the last one.
    /// </summary>
    public void ChangePanelVisibilityOnModuleChanged()
    {
        INotifyPropertyChanged? vm = _navigationFactory.GetStripeViewModel();
        RaiseStripeViewModelIsChanged(vm);
    }

    private bool IsAnyUnsavedChanges()
    {
        // A missing storage or composer counts as no changes, so a plugin-mode close then goes
        // ahead without a confirmation.
        return _imageComposerStorage?.CurrentImageComposer?.IsAnyChangesExist() ?? false;
    }

    private void NavigateToPasswordChangeNotificationView()
    {
        // The navigation is not awaited, so callers continue before the view appears.
        _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.PasswordChangedView);
    }
}
