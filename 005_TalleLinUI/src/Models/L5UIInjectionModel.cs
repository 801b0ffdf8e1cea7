/*
 * Registers the application's UI services, view models, navigators and factories with the Unity
 * container in its InitIOC override. Almost every entry uses RegisterSingleton, so each mapped
 * interface or concrete type resolves to one instance held by the container. A few entries use
 * RegisterSingletons to list one implementation under two interfaces. The constructor keeps the
 * injection context so that InitIOC can leave out the two named migration dialogs when the context
 * reports a plugin host.
 */
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Picker;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Migration;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Settings.Application;
using Common.UI.Interfaces.MenuItems;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.DAM.AppBase.Models;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Onboarding;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Onboarding;
using FenteNo.DAM.Infrastructure.ViewModels.Locators;
using FenteNo.DAM.TopMenu.ViewModels;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Tabs;
using FenteNo.UI.ViewModels.BottomPanel;
using Unity;
using FenteNo.DAM.Gallery.Interfaces;
using Common.Core.Interfaces;
using TalleLin.Core.Overlays.Dialogs;
using TalleLin.Core.Overlays.Menu;
using TalleLin.Core.Templates.Dialogs;
using TalleLin.Core.Templates.Interfaces;
using TalleLin.UI.Dialogs.Overlays;
using TalleLin.UI.Dialogs.Templates;
using TalleLin.UI.Helpers;
using TalleLin.UI.Interfaces;
using TalleLin.UI.MenuItems.Image;
using TalleLin.UI.Migration;
using TalleLin.UI.Models.Factories;
using TalleLin.UI.Models.Modes;
using TalleLin.UI.Models.Modes.CloneStamp;
using TalleLin.UI.Models.Modes.Erase;
using TalleLin.UI.Models.TopToolbar;
using TalleLin.UI.Models.Tutorial;
using TalleLin.UI.RightPanel;
using TalleLin.UI.RightPanel.Filters;
using TalleLin.UI.RightPanel.Templates;
using TalleLin.UI.ViewModels;
using TalleLin.UI.ViewModels.Checklist;
using TalleLin.UI.ViewModels.Locators;
using TalleLin.UI.ViewModels.RightPanel;
using TalleLin.UI.ViewModels.RightPanel.Masking;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Factories;
using TalleLin.UI.ViewModels.RightPanel.Overlays.ImageMenuItems;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Navigation;
using TalleLin.UI.ViewModels.RightPanel.Tabs;
using TalleLin.UI.ViewModels.RightPanel.Tabs.Factories;
using TalleLin.UI.ViewModels.RightPanel.Templates;
using TalleLin.UI.ViewModels.RightPanel.Templates.ContextMenu;
using TalleLin.UI.ViewModels.RightPanel.Templates.Navigation;
using TalleLin.UI.ViewModels.TopMenu;
using TalleLin.UI.ViewModels.TopToolBar;
using TalleLin.UI.Views.RightPanel;

namespace TalleLin.UI.Models
{
    /// <summary>
    /// Its only behaviour is the InitIOC override. The base class receives the same context and
    /// container that are passed to this constructor.
    /// </summary>
    public class L5UIInjectionModel : BaseInjectionModel
    {
        /// <summary>
        /// Read only by the IsPlugin check at the end of InitIOC.
        /// </summary>
        private readonly InjectionModelContext _context;

        public L5UIInjectionModel(InjectionModelContext context, IUnityContainer container) : base(context, container)
        {
            // This assignment runs after the base constructor has finished. InitIOC therefore sees
            // a non-null _context only if it is called once construction has completed.
            _context = context;
        }

        /// <summary>
        /// With Unity, a later unnamed registration of the same interface replaces an earlier one
        /// as the default. Moving a line relative to another mapping of the same interface can
        /// change which class gets resolved.
        /// </summary>
        protected override void InitIOC(IUnityContainer container)
        {
            // IOC containers startup registration
            container.RegisterSingleton<IFiltersTabsFactory, L5FiltersTabsFactory>();
            container.RegisterSingleton<IFiltersTabsFactory, L5FiltersTabsFactory>();
            container.RegisterSingleton<IFilterViewFactory, L5FilterViewFactory>();

            // RegisterSingletons, a helper from the imported extensions, takes two interface types
            // and one implementation. Here the L5 navigation model is listed both as the
            // right-panel navigation model and as the right-panel state reporter.
            container.RegisterSingletons<IRightPanelNavigationModel, IRightPanelStateReporter, L5RightPanelNavigationModel>();
            container.RegisterSingleton<IToolsStateReporter, ToolsStateReporter>();
            container.RegisterSingleton<ITopBarButtonsStateManager, L5TopBarButtonsStateManager>();
            container.RegisterSingleton<ISettingsButtonsStateManager, SettingsBarStateManager>();
            // The same two-interface form lets ToolsFiltersTabStateReporter answer both the
            // reporter contract and the notifier contract.
            container.RegisterSingletons<IToolsFiltersTabStateReporter, IToolsFiltersTabStateNotifier, ToolsFiltersTabStateReporter>();
            // This is registered by concrete type only, so a constructor must ask for
            // L5NavigationFactory itself rather than an interface to receive the container's
            // single instance.
            container.RegisterSingleton<L5NavigationFactory>();

            container.RegisterSingleton<IPanelsVisibilitySettings, L5PanelsVisibilitySettings>();

            container.RegisterSingleton<IViewModelsLocator, L5ViewModelsLocator>();
            container.RegisterSingleton<ITopToolbarViewModel, TopToolbarViewModel>();
            // ImageSettingsViewModel backs both the toolbar contract and the compare-settings
            // contract.
            container.RegisterSingletons<IToolBarViewModel, ICompareSettingsViewModel, ImageSettingsViewModel>();
            container.RegisterSingleton<ITemplatesTabNavigator, TemplatesTabNavigator>();
            container.RegisterSingleton<IPresetsButtonsFactory, PresetsButtonsFactory>();
            // L5NavigationModel answers both INavigationModel requests and IAccountManager
            // requests.
            container.RegisterSingletons<INavigationModel, IAccountManager, L5NavigationModel>();
            container.RegisterSingleton<L5EraseModel>();
            container.RegisterSingleton<PickerModel>();
            container.RegisterSingleton<LayerInstrumentModel>();
            container.RegisterSingleton<IDevelopViewModelPanel, L5DevelopViewModel>();
            container.RegisterSingleton<L5CloneStampModel>();
            container.RegisterSingleton<ITemplateCommandValidator, TemplateCommandValidator>();
            container.RegisterSingleton<IAccessibleImageMenuItems, L5AccessibleImageMenuItems>();
            container.RegisterSingleton<IPresetDialog, TemplateDialog>();
            container.RegisterSingleton<IOverlayDialog, OverlayDialog>();
            container.RegisterSingleton<IUserTemplateContextMenuFactory, TemplateContextMenuFactory>();

            // This maps a concrete base class to a subclass. Any request for FileMenuViewModel,
            // including a constructor parameter of that type, yields L5FileMenuViewModel.
            container.RegisterSingleton<FileMenuViewModel, L5FileMenuViewModel>();

            container.RegisterSingleton<L5MainContentModel>();
            // L5MainContentModel and MainContentViewModel are both registered by concrete type, so
            // everything that resolves either one shares a single instance.
            container.RegisterSingleton<MainContentViewModel>();
            container.RegisterSingleton<IFilterIconsColorProvider, FilterIconsColorProvider>();
            // The converter's namespace is not imported, which is why the full type name is
            // written here.
            container.RegisterSingleton<ISmartFilterNameConverter, TalleLin.UI.Converters.SmartFilterNameConverter>();
            container.RegisterSingleton<IOverlaysImageMenuItemsProvider, OverlaysImageMenuItemsProvider>();
            container.RegisterSingleton<ILayersTabNavigator, LayersTabNavigator>();
            container.RegisterSingleton<OverlaysNavigator>();
            container.RegisterSingleton<MaskingTabNavigator>();
            container.RegisterSingleton<IMaskNavigator, MaskNavigator>();
            // These overlay factories are singletons registered by concrete type. Each one
            // therefore keeps a single instance, along with any state it holds, for the lifetime
            // of the container.
            container.RegisterSingleton<OverlayViewModelsFactory>();
            container.RegisterSingleton<OverlayTabsFactory>();
            container.RegisterSingleton<OverlayCategoryViewModelsFactory>();
            container.RegisterSingleton<OverlayCategoryDetailsViewModelsFactory>();
            container.RegisterSingleton<OverlayDetailsFactory>();
            container.RegisterSingleton<IOverlayMenuItemsFactory, OverlayMenuItemsFactory>();
            container.RegisterSingleton<IVideoFilesHelper, VideoFilesHelper>();
            container.RegisterSingleton<IHintExecutor, HintExecutor>();
            container.RegisterSingleton<FenteNoNotification>();

            // The interface's namespace is imported but the implementation's is not, so at least
            // the implementation needs its full name.
            container.RegisterSingleton<TalleLin.Core.Templates.Interfaces.IPresetPreviewComposerCreator, TalleLin.Core.ImageProcessing.PresetPreviewComposerCreator>();
            container.RegisterSingleton<AdjustmentsProgressViewModel>();
            container.RegisterSingleton<PresetsTabsViewModel>();
            container.RegisterSingleton<BottomToastViewModel>();
            container.RegisterSingleton<ProcessingStatusViewModel>();
            container.RegisterSingleton<FenteNo.DAM.Core.Interfaces.Onboarding.IOnboardingService, FenteNo.DAM.Core.Onboarding.OnboardingService>();
            container.RegisterSingleton<FenteNo.DAM.Core.Managers.PreferredItemHeightManager>();
            container.RegisterSingleton<IChecklistProgressTracker, ChecklistProgressTracker>();
            container.RegisterSingleton<IChecklistService, ChecklistService>();


            // Each migration dialog is registered under a name from UnityContainerTypeNames, which
            // lets two IMigrationDialog implementations exist side by side; they must be resolved
            // by that name. When the context is a plugin, this method registers neither dialog.
            if (!_context.IsPlugin)
            {
                container.RegisterSingleton<IMigrationDialog, StartupMigrationDialog>(UnityContainerTypeNames.StartupMigrationDialog);
                container.RegisterSingleton<IMigrationDialog, OpenCatalogMigrationDialog>(UnityContainerTypeNames.OpenCatalogMigrationDialog);
            }
        }
    }
}
