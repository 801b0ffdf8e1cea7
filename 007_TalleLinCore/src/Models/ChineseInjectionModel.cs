/*
 * Builds this application's service graph in a Unity container. The constructor attaches Unity's
 * Diagnostic extension and keeps the container and an InjectionModelContext. InitIOC then maps
 * interfaces to implementations, all but two as singletons. The context decides two choices: which
 * edit-panel layout deserializer is registered and which ICustDev implementation is registered.
 * Nothing is registered until InitIOC runs, so callers must construct the model and call InitIOC
 * before resolving any of these interfaces from the container.
 */
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Managers;
using TalleLin.Core.CustDev;
using TalleLin.Core.Filters;
using TalleLin.Core.Filters.Factories;
using TalleLin.Core.Providers;
using TalleLin.Core.Templates;
using TalleLin.Core.Templates.Deserializing;
using TalleLin.Core.Templates.Deserializing.Configs;
using TalleLin.Core.Templates.Deserializing.ResourceImages;
using TalleLin.Core.Templates.Factories;
using TalleLin.Core.Templates.Interfaces;
using TalleLin.Core.Templates.Models;
using TalleLin.Core.Templates.PurchasedTemplates;
using TalleLin.Core.Templates.Serializing;
using TalleLin.Core.Templates.SuggestedItems;
using TalleLin.Core.Templates.Storages;
using TalleLin.Core.Templates.UserTemplates;
using TalleLin.Core.Effects.EffectsGroups;
using TalleLin.Core.Effects.EffectsDescription;
using TalleLin.Core.Effects.EffectsDescription.DataModels;
using TalleLin.Core.Layers;
using TalleLin.Core.Managers;
using TalleLin.Core.Migration;
using TalleLin.Core.Overlays;
using TalleLin.Core.Overlays.Factories;
using TalleLin.Core.Overlays.Loaders;
using TalleLin.Core.Overlays.Notifiers;
using TalleLin.Core.Overlays.Serialization;
using TalleLin.Core.Settings;
using TalleLin.Core.SWPhotoEditorContainer;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.History;
using Common.Core.Interfaces.Instruments;
using Common.Core.Models.History;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.CrashLogging;
using Common.Infrastructure.Enums.Plugin;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Migration;
using Common.Infrastructure.Interfaces.Models;
using Common.Settings.Application;
using Common.Web.ExtensionsShop;
using Common.Web.Helpers;
using Common.Web.Interfaces;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using Unity;
using Unity.Extension;

namespace TalleLin.Core.Models;

/// <summary>
/// The class's only state is the two fields set in the constructor. All of its work happens in
/// InitIOC, which writes into the caller's container and returns nothing.
/// </summary>
public class ChineseInjectionModel : IInjectionModel
{
    /// <summary>
    /// This is the caller's container, not a copy. Every registration below lands in it, so
    /// services are later resolved from the same container the caller already holds.
    /// </summary>
    private readonly IUnityContainer _unityContainer;

    /// <summary>
    /// The context is read only in InitIOC. Its IsPlugin, CurrentPlugin and IsCustDev values choose
    /// between alternative implementations of two interfaces.
    /// </summary>
    private readonly InjectionModelContext _context;

    public ChineseInjectionModel(IUnityContainer unityContainer, InjectionModelContext context)
    {
        // The diagnostic extension is added before any registration happens. Unity's Diagnostic
        // extension adds checks and fuller error details when resolving, so it covers every
        // mapping InitIOC makes.
        unityContainer.AddExtension(new Diagnostic());
        _unityContainer = unityContainer;
        _context = context;
    }

    public void InitIOC()
    {
        // With RegisterSingleton, Unity creates one instance on the first resolve and hands that
        // same instance to every later resolve from this container.
        _unityContainer.RegisterSingleton<IGenOptionsLoader, GenOptionsLoader>();
        // RegisterType with no lifetime manager is transient in Unity. Each resolve of IOnlineUrls
        // or ISentryLoggerValidator builds a new object, unlike the singletons around them.
        _unityContainer.RegisterType<IOnlineUrls, ApertyOnlineUrls>();
        _unityContainer.RegisterType<ISentryLoggerValidator, SentryLoggerValidator>();
        // The three-type RegisterSingletons overload pairs two interfaces with one implementing
        // class. The same form is used again for resource images, the template notifier, the
        // overlays factory and storage, and the overlays notifier.
        _unityContainer.RegisterSingletons<IFiltersFactory, IOverlayFilterFactory, L5FiltersFactory>();
        _unityContainer.RegisterSingleton<IApplicationInfo, ChineseApplicationInfo>();

        _unityContainer.RegisterSingleton<IFiltersInfoProvider, L5FiltersInfoProvider>();
        _unityContainer.RegisterSingleton<IGroupPresetNamesCollection, TemplatesGroupNamesCollection>();

        // Регистрация десериализаторов
        _unityContainer.RegisterSingleton<ITemplatesDeserializer, TemplatesDeserializer>();
        _unityContainer.RegisterSingleton<ITemplateConfigDeserializer, TemplateConfigDeserializer>();

        _unityContainer.RegisterSingleton<IImageOperationManager, ImageOperationManager>();
        _unityContainer.RegisterSingleton<IHistoryNavigator, HistoryNavigator>();

        _unityContainer.RegisterSingletons<ITemplateResourceImagesProvider, ITemplateResourceImagesSaver, TemplateResourceImagesProvider>();
        _unityContainer.RegisterSingleton<ITemplateTypeResolver, TemplateTypeResolver>();
        _unityContainer.RegisterSingleton<INewTemplateModelFactory, NewTemplateModelFactory>();
        _unityContainer.RegisterSingleton<IDAMPanelsVisibilityManager, L5PanelsVisibilityManager>();
        _unityContainer.RegisterSingleton<ISuggestedItemsFinder<INewTemplateCollectionModel>, SuggestedTemplateCollectionsFinder>();
        _unityContainer.RegisterSingleton<IDAMStateSettings, L5StateSettings>();
        _unityContainer.RegisterSingletons<ITemplateNotifier, ITemplateReporter, TemplateNotifier>();

        _unityContainer.RegisterSingleton<IPresetsProvider, PresetsProvider>();
        _unityContainer.RegisterSingleton<ITemplateImageCreator, TemplateImageCreator>();
        _unityContainer.RegisterSingleton<IPresetSaver, PresetSaver>();
        _unityContainer.RegisterSingleton<IMigrator, L5Migrator>();
        _unityContainer.RegisterSingleton<INewTemplateStorage, NewTemplateStorage>();

        _unityContainer.RegisterSingleton<IExternalPresetsLoader, UserCollectionExternalPresetsLoader>();
        _unityContainer.RegisterSingleton<ITemplatesLoader, UserCollectionXMembershipTemplatesLoader>();

        // Регистрация провайдера групп эффектов
        _unityContainer.RegisterSingleton<IEffectsGroupsProvider, EffectsGroupsProvider>();

        _unityContainer.RegisterSingleton<IOfflineAnalytic, OfflineAnalytic>();

        _unityContainer.RegisterSingleton<IInstrumentsStorage, InstrumentsStorage>();
        _unityContainer.RegisterSingleton<IInstrumentExpander, InstrumentExpander>();

        _unityContainer.RegisterSingleton<IOverlaysDeserializer, OverlaysDeserializer>();
        _unityContainer.RegisterSingleton<IOverlaysLoader, OverlaysLoader>();
        _unityContainer.RegisterSingleton<ISWPhotoEditorZipArchiveLoader, SWPhotoEditorZipArchiveLoader>();
        _unityContainer.RegisterSingleton<IOverlaysManager, OverlaysManager>();

        // OverlaysCreator is named for both IOverlaysFactory and IOverlaysStorage. Code that
        // creates overlays and code that stores them are therefore mapped to the same class.
        _unityContainer.RegisterSingletons<IOverlaysFactory, IOverlaysStorage, OverlaysCreator>();
        _unityContainer.RegisterSingletons<IOverlaysNotifier, IOverlaysReporter, OverlaysNotifier>();
        _unityContainer.RegisterSingleton<IOverlaysCacheManager, OverlaysCacheManager>();

        _unityContainer.RegisterSingleton<ILayerManipulator, LayerManipulator>();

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

        // The plugin layout is used only when both conditions hold. For example, IsPlugin true
        // with CurrentPlugin equal to ABApertyPlugin gives PluginEditPanelLayoutDeserializer.
        // IsPlugin true with any other plugin value, or IsPlugin false, falls through to
        // PortraitLayoutDeserializer. Both branches register the same interface, so this method
        // maps exactly one layout deserializer.
        if (_context.IsPlugin && _context.CurrentPlugin == PluginEnum.ABApertyPlugin)
        {
            _unityContainer.RegisterSingleton<IEditPanelLayoutDeserializer, PluginEditPanelLayoutDeserializer>();
        }
        else
        {
            _unityContainer.RegisterSingleton<IEditPanelLayoutDeserializer, PortraitLayoutDeserializer>();
        }

        // IsCustDev picks CustDevBuild when true and NonCustDevBuild when false. Either way,
        // exactly one ICustDev singleton is registered, and it is the last registration InitIOC
        // makes.
        if (_context.IsCustDev)
        {
            _unityContainer.RegisterSingleton<ICustDev, CustDevBuild>();
        }
        else
        {
            _unityContainer.RegisterSingleton<ICustDev, NonCustDevBuild>();
        }
    }
}
