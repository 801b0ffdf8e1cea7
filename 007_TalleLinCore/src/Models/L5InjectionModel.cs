/*
 * Sets up a Unity dependency-injection container with the services this application variant
 * resolves at runtime. The constructor attaches a Diagnostic extension and keeps the container and
 * an InjectionModelContext. InitIOC then maps interfaces to implementations, mostly as singletons,
 * so each resolve of such an interface returns one shared instance from that container. Two
 * registrations depend on the context: the edit panel layout deserializer and the ICustDev build
 * variant. InitIOC has to run before anything resolves these interfaces, because until then the
 * container holds none of these mappings.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Core.Interfaces.Instruments;
using Common.Core.Models.History;
using TalleLin.Core.Providers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.CrashLogging;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Migration;
using Common.Infrastructure.Interfaces.Models;
using Common.Settings.Application;
using Common.Web.ExtensionsShop;
using Common.Web.Helpers;
using Common.Web.Interfaces;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Managers;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using TalleLin.Core.Effects.EffectsDescription;
using TalleLin.Core.Effects.EffectsDescription.DataModels;
using TalleLin.Core.Effects.EffectsGroups;
using TalleLin.Core.Filters;
using TalleLin.Core.Filters.Factories;
using TalleLin.Core.Layers;
using TalleLin.Core.Managers;
using TalleLin.Core.Migration;
using TalleLin.Core.Overlays;
using TalleLin.Core.Overlays.Factories;
using TalleLin.Core.Overlays.Loaders;
using TalleLin.Core.Overlays.Notifiers;
using TalleLin.Core.Overlays.Serialization;
using TalleLin.Core.SWPhotoEditorContainer;
using TalleLin.Core.Templates;
using TalleLin.Core.Templates.Deserializing;
using TalleLin.Core.Templates.Deserializing.Configs;
using TalleLin.Core.Templates.Deserializing.ResourceImages;
using TalleLin.Core.Templates.Factories;
using TalleLin.Core.Templates.Interfaces;
using TalleLin.Core.Templates.Models;
using TalleLin.Core.Templates.PurchasedTemplates;
using TalleLin.Core.Templates.Serializing;
using TalleLin.Core.Templates.Storages;
using TalleLin.Core.Templates.SuggestedItems;
using TalleLin.Core.Templates.UserTemplates;
using TalleLin.Core.Settings;
using Unity;
using Unity.Extension;

namespace TalleLin.Core.Models;

/// <summary>
/// Holds no state of its own beyond the container and context; all of its work happens in InitIOC.
/// </summary>
internal class L5InjectionModel : IInjectionModel
{
    /// <summary>
    /// The container every registration goes into. It is passed in, so the caller keeps it and
    /// resolves services from it after InitIOC.
    /// </summary>
    private readonly IUnityContainer _unityContainer;
    /// <summary>
    /// Read only in InitIOC, to pick the plugin-specific layout deserializer and the CustDev build
    /// type.
    /// </summary>
    private readonly InjectionModelContext _context;

    public L5InjectionModel(
        IUnityContainer unityContainer,
        InjectionModelContext context)
    {
        // Unity's Diagnostic extension adds extra validation while resolving. It is added here, so
        // it is already in place before InitIOC registers anything.
        unityContainer.AddExtension(new Diagnostic());

        this._unityContainer = unityContainer;
        this._context = context;
    }

    public void InitIOC()
    {
        // RegisterSingleton keeps one instance per container, created on first resolve. The
        // RegisterType calls below have no lifetime manager, so Unity builds a new instance on
        // every resolve of IOnlineUrls or ISentryLoggerValidator.
        _unityContainer.RegisterSingleton<IGenOptionsLoader, GenOptionsLoader>();
        _unityContainer.RegisterType<IOnlineUrls, ApertyOnlineUrls>();
        _unityContainer.RegisterType<ISentryLoggerValidator, SentryLoggerValidator>();
        _unityContainer.RegisterSingleton<IApplicationInfo, L5ApplicationInfo>();

        // Overloads with three type arguments register the last type under the two interfaces
        // before it. Code that depends on either interface gets this implementation.
        _unityContainer.RegisterSingletons<IFiltersFactory, IOverlayFilterFactory, L5FiltersFactory>();
        _unityContainer.RegisterSingleton<IFiltersInfoProvider, L5FiltersInfoProvider>();

        _unityContainer.RegisterSingleton<IGroupPresetNamesCollection, TemplatesGroupNamesCollection>();
        _unityContainer.RegisterSingleton<ITemplatesDeserializer, TemplatesDeserializer>();
        _unityContainer.RegisterSingleton<ITemplateConfigDeserializer, TemplateConfigDeserializer>();
        _unityContainer.RegisterSingleton<IImageOperationManager, ImageOperationManager>();
        _unityContainer.RegisterSingleton<IHistoryNavigator, HistoryNavigator>();

        // The same implementation serves both providing and saving template resource images.
        // Whether the two share one instance depends on how the RegisterSingletons extension is
        // written.
        _unityContainer.RegisterSingletons<ITemplateResourceImagesProvider, ITemplateResourceImagesSaver, TemplateResourceImagesProvider>();
        _unityContainer.RegisterSingleton<ITemplateTypeResolver, TemplateTypeResolver>();
        _unityContainer.RegisterSingleton<INewTemplateModelFactory, NewTemplateModelFactory>();
        _unityContainer.RegisterSingleton<IDAMPanelsVisibilityManager, L5PanelsVisibilityManager>();

        _unityContainer.RegisterSingleton<ISuggestedItemsFinder<INewTemplateCollectionModel>, SuggestedTemplateCollectionsFinder>();
        _unityContainer.RegisterSingleton<IDAMStateSettings, L5StateSettings>();
        // Registered under both the notifier and the reporter interface, so the type serves both
        // roles.
        _unityContainer.RegisterSingletons<ITemplateNotifier, ITemplateReporter, TemplateNotifier>();
        _unityContainer.RegisterSingleton<IPresetsProvider, PresetsProvider>();
        _unityContainer.RegisterSingleton<ITemplateImageCreator, TemplateImageCreator>();
        _unityContainer.RegisterSingleton<IPresetSaver, PresetSaver>();

        _unityContainer.RegisterSingleton<IMigrator, L5Migrator>();
        _unityContainer.RegisterSingleton<INewTemplateStorage, NewTemplateStorage>();
        _unityContainer.RegisterSingleton<IExternalPresetsLoader, UserCollectionExternalPresetsLoader>();
        _unityContainer.RegisterSingleton<ITemplatesLoader, UserCollectionXMembershipTemplatesLoader>();
        _unityContainer.RegisterSingleton<IEffectsGroupsProvider, EffectsGroupsProvider>();

        _unityContainer.RegisterSingleton<IOfflineAnalytic, OfflineAnalytic>();
        _unityContainer.RegisterSingleton<IInstrumentsStorage, InstrumentsStorage>();
        _unityContainer.RegisterSingleton<IInstrumentExpander, InstrumentExpander>();

        _unityContainer.RegisterSingleton<IOverlaysDeserializer, OverlaysDeserializer>();
        _unityContainer.RegisterSingleton<IOverlaysLoader, OverlaysLoader>();
        _unityContainer.RegisterSingleton<ISWPhotoEditorZipArchiveLoader, SWPhotoEditorZipArchiveLoader>();
        _unityContainer.RegisterSingleton<IOverlaysManager, OverlaysManager>();
        // One creator type backs both creating overlays and storing them.
        _unityContainer.RegisterSingletons<IOverlaysFactory, IOverlaysStorage, OverlaysCreator>();
        _unityContainer.RegisterSingletons<IOverlaysNotifier, IOverlaysReporter, OverlaysNotifier>();

        _unityContainer.RegisterSingleton<IOverlaysCacheManager, OverlaysCacheManager>();

        // LayerManipulator also answers requests for ITextureLoader, so texture loading goes
        // through the layer manipulator type.
        _unityContainer.RegisterSingletons<ILayerManipulator, ITextureLoader, LayerManipulator>();

        _unityContainer.RegisterSingleton<ISurveyWebClient, SurveyWebClient>();
        _unityContainer.RegisterSingleton<INewsScreenWebClient, NewsScreenWebClient>();
        _unityContainer.RegisterSingleton<IExtensionsShopWebClient, ExtensionsShopWebClient>();
        _unityContainer.RegisterSingleton<IExtensionsManager, DummyExtensionsManager>();
        _unityContainer.RegisterSingleton<IAssetsLoader, AssetsLoader>();
        _unityContainer.RegisterSingleton<IFiltersAvailabilityProvider, FiltersAvailabilityProvider>();
        _unityContainer.RegisterSingleton<IToolDescriptionProvider, ToolDescriptionProvider>();
        _unityContainer.RegisterSingleton<IDescriptionInfo, DescriptionInfo>();
        _unityContainer.RegisterSingleton<IToolDescriptionDeserializer, ToolDescriptionDeserializer>();
        _unityContainer.RegisterSingleton<IDescriptionInfoProvider, DescriptionInfoProvider>();

        // Both conditions must hold. A plugin host other than Photoshop, or a non-plugin run,
        // falls through to the portrait layout deserializer.
        if (_context.IsPlugin && _context.CurrentPlugin == Common.Infrastructure.Enums.Plugin.PluginEnum.PhotoShop)
        {
            _unityContainer.RegisterSingleton<IEditPanelLayoutDeserializer, PluginEditPanelLayoutDeserializer>();
        }
        else
        {
            // The default for every case the condition above does not match. Exactly one
            // IEditPanelLayoutDeserializer mapping is made on each path.
            _unityContainer.RegisterSingleton<IEditPanelLayoutDeserializer, PortraitLayoutDeserializer>();
        }

        // Exactly one ICustDev implementation is registered on each path, so resolving ICustDev
        // gives CustDevBuild when IsCustDev is true and NonCustDevBuild otherwise.
        if (_context.IsCustDev)
        {
            _unityContainer.RegisterSingleton<ICustDev, CustDev.CustDevBuild>();
        }
        else
        {
            _unityContainer.RegisterSingleton<ICustDev, CustDev.NonCustDevBuild>();
        }
    }
}
