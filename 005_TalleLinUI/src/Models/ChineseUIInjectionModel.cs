/*
 * Builds the UI's dependency graph by registering its services, view models, factories, navigators
 * and dialogs in a Unity container when the base model calls InitIOC. Most registrations are
 * singletons: an interface bound to an implementing class, or a concrete class registered as
 * itself, so every resolve of that type within the container returns one shared instance. The
 * RegisterSingletons extension binds two interfaces to one implementing class in a single call.
 * Only the two migration dialogs depend on state: they are registered, under names, only when the
 * injection context says the app is not running as a plugin.
 */
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Models;
using Common.Core.Interfaces;
using Common.Core.Models.Picker;
using Common.Settings.Application;
using Common.UI.Interfaces.MenuItems;
using FenteNo.UI.ViewModels.BottomPanel;
using TalleLin.UI.Helpers;
using TalleLin.UI.Interfaces;
using TalleLin.UI.RightPanel;
using TalleLin.UI.RightPanel.Filters;
using TalleLin.UI.RightPanel.Templates;
using TalleLin.UI.Models.TopToolbar;
using TalleLin.UI.ViewModels.Checklist;
using TalleLin.UI.Dialogs.Overlays;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Factories;
using TalleLin.UI.ViewModels.RightPanel.Overlays.ImageMenuItems;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Navigation;
using TalleLin.UI.ViewModels.RightPanel.Masking;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Web.Interfaces;
using Unity;
using FenteNo.DAM.Core.Containers;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Onboarding;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Onboarding;
using FenteNo.DAM.Gallery.Interfaces;
using FenteNo.DAM.Infrastructure.ViewModels.Locators;
using FenteNo.DAM.TopMenu.ViewModels;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Tabs;
using BravoRix.MainContent.Mediators;
using TalleLin.UI.Models.Factories;
using TalleLin.UI.Models.Modes;
using TalleLin.UI.MenuItems.Image;
using TalleLin.UI.Models.Modes.CloneStamp;
using TalleLin.UI.Models.Modes.Erase;
using TalleLin.UI.Models.Tutorial;
using TalleLin.UI.ViewModels;
using TalleLin.UI.ViewModels.RightPanel;
using TalleLin.UI.ViewModels.RightPanel.Templates;
using TalleLin.UI.ViewModels.RightPanel.Templates.ContextMenu;
using TalleLin.UI.ViewModels.RightPanel.Templates.Navigation;
using TalleLin.UI.ViewModels.RightPanel.Tabs;
using TalleLin.UI.ViewModels.RightPanel.Tabs.Factories;
using TalleLin.UI.ViewModels.Locators;
using TalleLin.UI.ViewModels.TopMenu;
using TalleLin.UI.ViewModels.TopToolBar;

namespace TalleLin.UI.Models;

public class ChineseUIInjectionModel : BaseInjectionModel
{
    /// <summary>
    /// Kept for InitIOC, which reads IsPlugin to decide whether the migration dialogs are
    /// registered.
    /// </summary>
    private readonly InjectionModelContext _context;

    /// <summary>
    /// The context goes to the base model and is also stored here, because InitIOC needs it after
    /// construction.
    /// </summary>
    public ChineseUIInjectionModel(InjectionModelContext context, IUnityContainer container)
        : base(context, container)
    {
        _context = context;
    }

    /// <summary>
    /// Registration order matters only for repeated keys: a later default registration of the same
    /// type replaces the earlier mapping. Constructor dependencies are resolved lazily, on first
    /// resolve, so a type may be registered before the types it needs.
    /// </summary>
    protected override void InitIOC(IUnityContainer container)
    {
        container
            .RegisterSingleton<IFiltersTabsFactory, L5FiltersTabsFactory>();
        container
            .RegisterSingleton<IFiltersTabsFactory, L5FiltersTabsFactory>();

        container
            .RegisterSingleton<IFilterViewFactory, L5FilterViewFactory>();

        // One call maps both the navigation model interface and the state reporter interface to
        // the same implementing class.
        container.RegisterSingletons<IRightPanelNavigationModel, IRightPanelStateReporter, L5RightPanelNavigationModel>();

        container.RegisterSingleton<IToolsStateReporter, ToolsStateReporter>();

        container
            .RegisterSingleton<ITopBarButtonsStateManager, L5TopBarButtonsStateManager>();

        container
            .RegisterSingleton<ISettingsButtonsStateManager, SettingsBarStateManager>();

        // The reporter and notifier interfaces share one implementing class, so the parts that
        // raise tab-state changes and the parts that report them are wired through the same
        // registration.
        container.RegisterSingletons<IToolsFiltersTabStateReporter, IToolsFiltersTabStateNotifier, ToolsFiltersTabStateReporter>();

        // Registered as its own concrete type, so consumers must depend on the class rather than
        // an interface.
        container
            .RegisterSingleton<L5NavigationFactory>();

        container
            .RegisterSingleton<IPanelsVisibilitySettings, L5PanelsVisibilitySettings>();

        container.RegisterSingleton<IViewModelsLocator, L5ViewModelsLocator>();

        container.RegisterSingleton<ITopToolbarViewModel, TopToolbarViewModel>();

        container.RegisterSingletons<IToolBarViewModel, ICompareSettingsViewModel, ImageSettingsViewModel>();
        container.RegisterSingleton<ITemplatesTabNavigator, TemplatesTabNavigator>();

        container
            .RegisterSingleton<IPresetsButtonsFactory, PresetsButtonsFactory>();

        container
            .RegisterSingleton<INavigationModel, L5NavigationModel>();

        container
            .RegisterSingleton<L5EraseModel>();

        container
            .RegisterSingleton<PickerModel>();

        container
            .RegisterSingleton<LayerInstrumentModel>();

        container
            .RegisterSingleton<IDevelopViewModelPanel, L5DevelopViewModel>();

        container
            .RegisterSingleton<L5CloneStampModel>();

        container.RegisterSingleton<ITemplateCommandValidator, TemplateCommandValidator>();

        container.RegisterSingleton<IAccessibleImageMenuItems, L5AccessibleImageMenuItems>();

        container.RegisterSingleton<Core.Templates.Dialogs.IPresetDialog, UI.Dialogs.Templates.TemplateDialog>();

        container.RegisterSingleton<Core.Overlays.Dialogs.IOverlayDialog, OverlayDialog>();

        container.RegisterSingleton<IUserTemplateContextMenuFactory, TemplateContextMenuFactory>();

        // Keyed on the base class, so anything that asks for FileMenuViewModel gets the single
        // derived instance instead.
        container.RegisterSingleton<FileMenuViewModel, L5FileMenuViewModel>();

        // Concrete registration; Unity builds it through its constructor, filling each parameter
        // from this container and then setting the [Dependency] property, so each of those
        // parameter types must be resolvable here.
        container.RegisterSingleton<L5MainContentModel>();

        container.RegisterSingleton<MainContentViewModel>();

        container.RegisterSingleton<Common.Core.Interfaces.Filters.IFilterIconsColorProvider, FilterIconsColorProvider>();

        container.RegisterSingleton<ISmartFilterNameConverter, Converters.SmartFilterNameConverter>();

        container.RegisterSingleton<IOverlaysImageMenuItemsProvider, OverlaysImageMenuItemsProvider>();

        container.RegisterSingleton<ILayersTabNavigator, LayersTabNavigator>();

        container.RegisterSingleton<OverlaysNavigator>();

        container.RegisterSingleton<MaskingTabNavigator>();
        container.RegisterSingleton<IMaskNavigator, MaskNavigator>();

        container.RegisterSingleton<OverlayViewModelsFactory>();

        container.RegisterSingleton<OverlayTabsFactory>();

        container.RegisterSingleton<OverlayCategoryViewModelsFactory>();

        container.RegisterSingleton<OverlayCategoryDetailsViewModelsFactory>();

        container.RegisterSingleton<OverlayDetailsFactory>();

        container.RegisterSingleton<Core.Overlays.Menu.IOverlayMenuItemsFactory, OverlayMenuItemsFactory>();

        container.RegisterSingleton<IVideoFilesHelper, VideoFilesHelper>();

        container.RegisterSingleton<IHintExecutor, HintExecutor>();

        container.RegisterSingleton<FenteNo.DAM.AppBase.Models.FenteNoNotification>();

        container.RegisterSingleton<Core.Templates.Interfaces.IPresetPreviewComposerCreator, Core.ImageProcessing.PresetPreviewComposerCreator>();

        container.RegisterSingleton<AdjustmentsProgressViewModel>();

        container.RegisterSingleton<PresetsTabsViewModel>();

        container.RegisterSingleton<BottomToastViewModel>();
        container.RegisterSingleton<ProcessingStatusViewModel>();

        // The onboarding service is shared; the main-content model receives this same instance
        // through its constructor.
        container.RegisterSingleton<IOnboardingService, OnboardingService>();
        container.RegisterSingleton<PreferredItemHeightManager>();

        container.RegisterSingleton<IChecklistProgressTracker, ChecklistProgressTracker>();
        container.RegisterSingleton<IChecklistService, ChecklistService>();

        // Migration dialogs are not registered in plugin mode, so resolving them there fails.
        if (!_context.IsPlugin)
        {
            // Registered under a name, not as the default, so it must be resolved with that name;
            // a plain resolve of IMigrationDialog finds neither dialog.
            container.RegisterSingleton<Common.Infrastructure.Interfaces.Migration.IMigrationDialog, UI.Migration.StartupMigrationDialog>(Common.Infrastructure.ApplicationEnvironment.UnityContainerTypeNames.StartupMigrationDialog);
            // Same interface as the line above but a different name, so the two dialogs coexist
            // without replacing each other.
            container.RegisterSingleton<Common.Infrastructure.Interfaces.Migration.IMigrationDialog, UI.Migration.OpenCatalogMigrationDialog>(Common.Infrastructure.ApplicationEnvironment.UnityContainerTypeNames.OpenCatalogMigrationDialog);
        }
    }
}
