/*
 * Fills the Unity container for the photo manager in one pass of InitIOC. Objects that exist
 * before the container, taken from the start context or from static properties, go in with
 * RegisterInstance. Services go in as singletons mapped from interface to class, so Unity builds
 * each on its first resolve and hands out that object afterwards. Where several interfaces must
 * reach one object, a factory resolves the concrete singleton again instead of registering a
 * second one. The only branch on runtime state picks the tutorial service by whether the session
 * is a plugin.
 */
using BravoRix.Core.DTO;
using BravoRix.Core.Filters;
using BravoRix.Core.Presets;
using BravoRix.Core.Providers;
using BravoRix.Filters.Factories;
using Common.Core.Document;
using Common.Core.Images.Base;
using Common.Core.Images.Bitmap;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.Instruments;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Core.Storages;
using Common.Core.Tasks;
using Common.Core;
using Common.Files.FileSystem;
using Common.ImageProcessing.Base;
using Common.Filters.Interfaces;
using Common.ImageProcessing;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Images;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Luminosity.Models;
using Common.Plugin;
using Common.PresetsList.Models.Interfaces;
using Common.PresetsList.Models.PresetPreview.Cache;
using Common.PresetsList.Models;
using Common.Settings.Application;
using Common.Settings.Trace;
using Common.Settings;
using Common.UI.Helpers;
using Common.Web.Helpers;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using CyraTo;
using FenteNo.Core.Documents;
using FenteNo.Core.Managers;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Interfaces.Onboarding;
using FenteNo.DAM.Core.Interfaces.Printing;
using FenteNo.DAM.Core.Interfaces.Projects;
using FenteNo.DAM.Core.Interfaces.Tutorial;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Models.Projects;
using FenteNo.DAM.Core.Onboarding;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Core.Storages;
using FenteNo.DAM.Dialogs.Printing;
using FenteNo.DAM.Gallery.Helpers;
using FenteNo.DAM.Gallery.Interfaces;
using FenteNo.DAM.Gallery.MenuItems.GalleryHeader.Filtering;
using FenteNo.DAM.Gallery.MenuItems.Image;
using FenteNo.DAM.Gallery.MenuItems.Providers;
using FenteNo.DAM.Gallery.MenuItems;
using FenteNo.DAM.History.Manager;
using FenteNo.DAM.Infrastructure.Common;
using FenteNo.DAM.Infrastructure.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.RightPanel.Filters;
using FenteNo.UI.Dialogs;
using FenteNo.UI.Helpers;
using FenteNo.UI.Models;
using FenteNo.UI.Plugin;
using TalleLin.EducationCenter.Interfaces;
using TalleLin.EducationCenter.Services;
using Prism.Events;
using Unity;
using System.IO.Abstractions;
using Common.Brush.Models;
using Common.Core.Interfaces.Brush;
using Common.Settings.FeaturesDiscoverability;

namespace FenteNo.DAM.AppBase.Models
{
    /// <summary>
    /// Registers the objects of the start's context and the photo manager's services that the
    /// application, its main window and their view models resolve.
    /// </summary>
    public class DAMInjectionModel : BaseInjectionModel
    {
        /// <summary>
        /// Adds nothing to the base constructor; every registration of this type is made in
        /// InitIOC.
        /// </summary>
        public DAMInjectionModel(InjectionModelContext context, IUnityContainer container)
            : base(context, container)
        {
        }

        /// <summary>
        /// Only registers. Apart from the cast and the static properties read for RegisterInstance,
        /// nothing is constructed here; each mapped type is built later, when first resolved.
        /// </summary>
        protected override void InitIOC(IUnityContainer container)
        {
            // A hard cast: if the context's provider is of any other type, this throws
            // InvalidCastException before any registration is made.
            var pathsProvider = (DAMPathsProvider)Context.PathsProvider;
            // The one provider object is registered under its class and both interfaces, so
            // consumers of any of the three get the same instance.
            container.RegisterInstance(pathsProvider);
            container.RegisterInstance<IPathsProvider>(pathsProvider);
            container.RegisterInstance<IDAMPathsProvider>(pathsProvider);
            // The generic argument is inferred from the property's declared type at compile time,
            // not from the runtime object, so the instance is registered under that declared type
            // only.
            container.RegisterInstance(pathsProvider.CatalogPathsProvider);
            container.RegisterInstance(Context.Dispatcher);
            container.RegisterInstance(Context.EventAggregator);
            container.RegisterInstance(Context.WindowHelper);
            // A second registration of the same helper, so it resolves both by its declared type
            // and as IWindowHelper; both registrations hold one object.
            container.RegisterInstance<IWindowHelper>(Context.WindowHelper);
            container.RegisterInstance(Context.DebugSettingsProvider);
            container.RegisterInstance(Context.ArgumentsProvider);
            container.RegisterInstance<IArgumentsProvider>(Context.ArgumentsProvider);
            container.RegisterInstance(Context.PluginHelper);

            // DAMSettings is read once, here. Every consumer gets the object the property returns
            // at this moment, even if the property later returns another.
            container.RegisterInstance(SettingsProvider.DAMSettings);
            // From here on, each RegisterSingleton maps a type to a class that the container
            // builds on the first resolve and then reuses; its constructor arguments come from
            // this same container.
            container.RegisterSingleton<IInstallerSettings, InstallerSettings>();

            container.RegisterSingleton<IDialogCreator, DialogCreator>();
            container.RegisterSingleton<IPrivacyDialog, PrivacyDialog>();
            container.RegisterSingleton<IPluginManager, PluginManager>();
            container.RegisterSingleton<IPluginDialogCreator, PluginDialogCreator>();
            container.RegisterSingleton<IFileSystem, FileSystem>();
            container.RegisterSingletons<IInstrumentCollapser, ICurrentInstrumentStorage, InstrumentCollapser>();

            // One navigation manager serves the whole program: static callers reach it through
            // NavigationManager.Instance, and its synchronizer's subscribers switch the view.
            container.RegisterInstance(NavigationManager.Instance);
            // RegisterInstance means the container never constructs NavigationManager, so nothing
            // is injected into it; all three registrations return the same Instance object.
            container.RegisterInstance<INavigationManager>(NavigationManager.Instance);
            container.RegisterInstance<INavigationSynchronizer>(NavigationManager.Instance);
            container.RegisterSingleton<IModeManager, ModeManager>();
            container.RegisterSingleton<IMaskManager, MaskManager>();
            // One local history serves the effect models and the brush tools.
            container.RegisterSingletons<ILocalHistoriesManager, IBrushHistoryManager, LocalHistoriesManager>();
            // No lifetime is given, so the factory runs on every resolve of ILocalOperationManager
            // and returns whatever the container gives for LocalHistoriesManager itself.
            container.RegisterFactory<ILocalOperationManager>(c => c.Resolve<LocalHistoriesManager>());
            // The erase and clone tools' local histories, shared with the undo and redo handler.
            container.RegisterSingleton<EraseHistoryManager>();
            container.RegisterSingleton<CloneHistoryManager>();
            container.RegisterSingleton<IEffectsFactory, EffectsFactory>();
            // The editor's container (DAMContainer) loads the filters' effects description and runs
            // its work through the task manager.
            container.RegisterSingleton<IEffectParameterFactory, MiplEffectFactory>();
            container.RegisterSingleton<IEffectsInfoParser, EffectsInfoParser>();
            container.RegisterSingleton<IFiltersInfo, FiltersInfo>();
            container.RegisterSingleton<ITaskManager, TaskManager>();
            container.RegisterSingleton<IUIController, UIController>();
            // The engine's image writer makes no results through a factory.
            container.RegisterFactory<IImageWriter>(_ => new MiplImageWriter(null), FactoryLifetime.Singleton);
            container.RegisterSingleton<IImageWriterWrapper, ImageWriterWrapper>();
            // The managers that DAMContainer.InitManagers resolves.
            container.RegisterSingletons<IImageLoader, IImageReaderWrapper, MiplImageLoader>();
            container.RegisterSingleton<IRenderManager, RenderManager>();
            container.RegisterSingleton<IPluginSaver, PluginSaver>();
            // The generic interface is registered closed over ILuminarImageDocument only; a
            // request for ILoadManager of another document type finds no mapping here.
            container.RegisterSingletons<ILoadManager<ILuminarImageDocument>, IDocumentStateReporter, SWPhotoEditorLoadManager>();

            // What part 007's core takes and no injection model of the parts registers.
            container.RegisterSingleton<IImageFactory, ImageFactory>();
            container.RegisterSingleton<IArchiver, ZipArchiver>();
            container.RegisterSingleton<IPlistInfoProvider, PlistInfoProvider>();
            container.RegisterSingleton<INewPresetItemModelFactory, NewPresetItemModelFactory>();
            container.RegisterSingleton<IPresetPreviewManager, PresetPreviewManager>();
            container.RegisterSingleton<IStateManager, StateManager>();
            container.RegisterSingleton<IProcessingStatusReporter, ProcessingStatusReporter>();
            container.RegisterSingleton<IFiltersDTOFactory, FiltersDTOFactory>();
            container.RegisterSingleton<IMiplCoreMigrator, MiplMigrator>();
            // One tracker for every effect model, so that a tool's use is counted once.
            container.RegisterSingleton<EffectAnalyticsTracker>();
            container.RegisterSingleton<ILuminosityModel, LuminosityModel>();
            container.RegisterSingleton<IBrushManager, BrushManager>();
            container.RegisterSingleton<IBrushModel, BrushModel>();
            container.RegisterSingleton<IFeaturesDiscoverabilityHelper, FeaturesDiscoverabilityHelper>();
            // IFiltersGroupFactory resolves to the factory class closed over FiltersGroupDTO.
            container.RegisterSingleton<IFiltersGroupFactory, FiltersGroupFactory<FiltersGroupDTO>>();
            container.RegisterSingleton<IHistogramManager, HistogramManager>();
            // The cache of the files that edits use, and the tools locker (the engine's locked paid
            // tools handler).
            container.RegisterSingleton<ICacheManager, CacheManager>();
            // The cast runs on each resolve. LockedPaidToolsHandler implements both interfaces,
            // but an ILockedPaidToolsHandler that does not implement IToolsLocker throws
            // InvalidCastException here. Whether lockers are shared follows the lifetime under
            // which ILockedPaidToolsHandler resolves.
            container.RegisterFactory<IToolsLocker>(c => (IToolsLocker)c.Resolve<ILockedPaidToolsHandler>());
            // The licence: its server is a stand-in that always refuses.
            container.RegisterSingleton<ILicenseChecker, LicenseChecker>();
            container.RegisterSingleton<IPresetsStorage, PresetsStorage>();
            // The tutorials (part 012): a plugin session runs none.
            container.RegisterSingleton<IScenarioLoaderService, ScenarioLoader>();
            // IsPlugin is read once, while registering. The choice lasts for the container's life,
            // and a later change to the context does not switch the tutorial service.
            if (Context.IsPlugin)
            {
                container.RegisterSingleton<ITutorialService, PluginTutorialService>();
            }
            else
            {
                container.RegisterSingleton<ITutorialService, TutorialService>();
            }

            // The photo manager: its catalog, nodes, selection, previews and projects.
            container.RegisterInstance<ICommonSettings>(CommonSettings.Instance);
            container.RegisterSingleton<IEventMediatorContainer, EventMediatorContainer>();
            // These catalog classes are registered by concrete type. Unity builds them on demand,
            // so their registration order does not decide which is built first.
            container.RegisterSingleton<DBManager>();
            container.RegisterSingleton<CatalogBackupManager>();
            container.RegisterSingleton<DAMStorage>();
            container.RegisterSingleton<NodeManager>();
            // NodeManager is registered as a singleton just above, so INodeManager consumers get
            // that very object.
            container.RegisterFactory<INodeManager>(c => c.Resolve<NodeManager>());
            container.RegisterSingleton<IPreviewImageFactory, PreviewImageFactory>();
            container.RegisterSingleton<IPreviewLoader, PreviewLoader>();
            container.RegisterSingleton<IPreviewManager, PreviewManager>();
            container.RegisterSingleton<GalleryManager>();
            container.RegisterSingleton<AttributesManager>();
            container.RegisterSingleton<AdjustmentsManager>();
            // Resolves to the AdjustmentsManager singleton registered on the previous line, so
            // both keys share one instance.
            container.RegisterFactory<IAdjustmentStatesReporter>(c => c.Resolve<AdjustmentsManager>());
            container.RegisterSingleton<ImageImportingManager>();
            // Resolves to the ImageImportingManager singleton registered just above, so the
            // interface and the class share one instance.
            container.RegisterFactory<IImageImportingManager>(c => c.Resolve<ImageImportingManager>());
            container.RegisterSingleton<CatalogFilesManager>();
            container.RegisterSingleton<DAMHistoryManager>();
            container.RegisterSingleton<IVideoAttributesManager, VideoAttributesManager>();
            container.RegisterSingleton<IRawJpgPairManager, RawJpgPairManager>();
            container.RegisterSingleton<ProjectsStorage>();
            // The projects as the navigation model asks of them.
            container.RegisterSingleton<IProjectsService, ProjectsService>();
            container.RegisterSingleton<IProjectStateManager, ProjectStateManager>();
            container.RegisterSingleton<NavigationProjectsManager>();
            container.RegisterSingleton<CatalogOperationsManager>();
            // Asked at the start when the catalog used last is gone.
            container.RegisterSingleton<ICatalogDialog, CatalogDialog>();
            // A singleton like ICatalogDialog, so one object answers every request for it.
            container.RegisterSingleton<IRestoreFromBackupDialog, RestoreFromBackupDialog>();

            // The gallery's menus, collections and helpers.
            container.RegisterSingleton<IContextMenuItemsFactory, ContextMenuItemsFactory>();
            container.RegisterSingleton<IImageMenuItemsProvider, ImageMenuItemsProvider>();
            container.RegisterSingleton<INonAccessibleImageMenuItems, NonAccessibleImageMenuItems>();
            // The class type FilterMenuItemsCreator is used as the key, so anything asking for it
            // gets a SingleFilterMenuItemsCreator.
            container.RegisterSingleton<FilterMenuItemsCreator, SingleFilterMenuItemsCreator>();
            container.RegisterSingleton<IFilterMenuItemsCollection, SingleFilterSettingsMenuItemsCollection>();
            container.RegisterSingleton<IImageResourcesProvider, ImageResourcesProvider>();
            container.RegisterSingleton<IDateIntervalFormatter, DateIntervalFormatter>();

            // Printing the selected image; PrintModel renders it through the editor's composer.
            container.RegisterSingleton<IExportNotificator, ExportNotificator>();
            container.RegisterSingleton<IPrintModel, PrintModel>();

            // Exporting images: the dialog, straight to a folder, or back to the host.
            container.RegisterSingleton<IPathValidator, PathValidator>();
            container.RegisterSingleton<IExportDialog, ExportDialog>();
        }
    }
}
