using Common.Core.Images.Base;
using Common.Core.Interfaces.Instruments;
using FenteNo.DAM.Core.Models;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.ImageProcessing.Factories;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Models;
using Common.Plugin;
using Common.Settings.Application;
using Common.Settings.Trace;
using Common.Web.Interfaces;
using FenteNo.Core.Documents;
using FenteNo.DAM.AppBase.Models;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Interfaces.Printing;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Models.Projects;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Gallery.Helpers;
using FenteNo.DAM.Gallery.Interfaces;
using FenteNo.DAM.Gallery.MenuItems.GalleryHeader.Filtering;
using FenteNo.DAM.Infrastructure.Common;
using FenteNo.DAM.Infrastructure.Interfaces;
using FenteNo.Filters.Interfaces;
using ImageProcessing;
using TalleLin.Core.Overlays.Factories;
using TalleLin.Core.SWPhotoEditorContainer;
using Common.Infrastructure.Interfaces.Migration;
using TalleLin.Core.ImageProcessing;
using TalleLin.Core.Overlays.Dialogs;
using TalleLin.Core.Templates.Dialogs;
using Common.ImageProcessing.Base;
using Prism.Events;
using System.IO.Abstractions;
using TalleLin.Core.CustDev;
using TalleLin.Core.Extensions;
using TalleLin.Core.Providers;
using TalleLin.Core.Templates.Factories;
using TalleLin.Core.Templates.Interfaces;
using TalleLin.UI.Extensions;
using Common.Web.Extensions;
using Common.Update.Extensions;
using Common.GLImageView.Extensions;
using Unity;
using Xunit;

namespace Aperty.Tests;

public class StartTests
{
    [Fact]
    public void DamInjectionModelRegistersWhatTheStartResolves()
    {
        var paths = new L5PathsProvider("ApertyTests");
        var context = new InjectionModelContext(null, new EventAggregator(), null, paths, new DebugSettingsProvider(paths),
            new ArgumentsProvider(Array.Empty<string>()), new PluginHelper(), false, false);
        var container = new UnityContainer();

        new DAMInjectionModel(context, container).InitIOC();
        container.RegisterWeb();
        container.RegisterUpdate();

        Assert.True(container.IsRegistered<IDAMSettings>());
        Assert.True(container.IsRegistered<IInstallerSettings>());
        Assert.True(container.IsRegistered<IDialogCreator>());
        Assert.True(container.IsRegistered<IPrivacyDialog>());
        Assert.True(container.IsRegistered<IUpdateDialog>());
        Assert.True(container.IsRegistered<IPluginManager>());
        Assert.True(container.IsRegistered<IUIController>());
        Assert.True(container.IsRegistered<IImageWriterWrapper>());
        Assert.True(container.IsRegistered<IPluginSaver>());
        Assert.True(container.IsRegistered<IRenderManager>());
        Assert.NotNull(container.Resolve<LuminarDeserializeSpecific>());
        Assert.Same(paths, container.Resolve<IDAMPathsProvider>());
        Assert.Same(context.EventAggregator, container.Resolve<IEventAggregator>());
        Assert.False(container.Resolve<IPluginManager>().IsPluginMode);
        Assert.Same(container.Resolve<IInstrumentCollapser>(), container.Resolve<ICurrentInstrumentStorage>());

        // The photo manager's services that the gallery and the library resolve.
        Assert.True(container.IsRegistered<IContextMenuItemsFactory>());
        Assert.True(container.IsRegistered<IImageMenuItemsProvider>());
        Assert.True(container.IsRegistered<INonAccessibleImageMenuItems>());
        Assert.True(container.IsRegistered<IFilterMenuItemsCollection>());
        Assert.True(container.IsRegistered<FilterMenuItemsCreator>());
        Assert.True(container.IsRegistered<IImageResourcesProvider>());
        Assert.True(container.IsRegistered<IDateIntervalFormatter>());
        Assert.True(container.IsRegistered<GalleryManager>());
        Assert.True(container.IsRegistered<IPreviewManager>());
        Assert.True(container.IsRegistered<ProjectsStorage>());
        Assert.Same(container.Resolve<NodeManager>(), container.Resolve<INodeManager>());
        Assert.Same(container.Resolve<GalleryManager>(), container.Resolve<GalleryManager>());

        // What the dialogs and the top menu resolve.
        Assert.Same(container.Resolve<ImageImportingManager>(), container.Resolve<IImageImportingManager>());
        Assert.True(container.IsRegistered<IPrintModel>());
        Assert.True(container.IsRegistered<IExportNotificator>());
        Assert.True(container.IsRegistered<IFileSystem>());
        Assert.True(container.IsRegistered<IMSStoreHelper>());
        Assert.True(container.IsRegistered<ISpecialWebHelper>());

        // What the navigation model, the main content and the filter panels take.
        Assert.Same(container.Resolve<IImageLoader>(), container.Resolve<Common.Core.Interfaces.IImageReaderWrapper>());
        Assert.Same(paths.CatalogPathsProvider, container.Resolve<FenteNo.DAM.Infrastructure.Interfaces.IDAMCatalogPathsProvider>());
        Assert.NotNull(container.Resolve<Common.Settings.FeaturesDiscoverability.IFeaturesDiscoverabilityHelper>());
        Assert.True(container.IsRegistered<Common.Infrastructure.Interfaces.IAdjustmentStatesReporter>());
        Assert.True(container.IsRegistered<Common.Core.Interfaces.Brush.IBrushManager>());
        Assert.True(container.IsRegistered<Common.Core.Interfaces.Brush.IBrushModel>());
    }

    /// <summary>
    /// A container filled as the start fills it, but for part 005's interface injection model.
    /// </summary>
    internal static UnityContainer CreateCoreContainer(L5PathsProvider paths)
    {
        var context = new InjectionModelContext(Dispatcher.Create(), new EventAggregator(), null, paths, new DebugSettingsProvider(paths),
            new ArgumentsProvider(Array.Empty<string>()), new PluginHelper(), false, false);
        var container = new UnityContainer();
        new DAMInjectionModel(context, container).InitIOC();
        container.RegisterInstance<IAppSettings>(new AppSettings(new Uri("https://aperty.example/logo.png")));
        container.RegisterMipl();
        container.RegisterWeb();
        container.RegisterUpdate();
        container.RegisterCore(context);
        container.RegisterSIV();
        // As part 005's interface injection model registers them (it names WPF types, which these
        // tests cannot load).
        container.RegisterInstance(SmallPartsTests.Fake<IPresetDialog>.Create().Object);
        container.RegisterInstance(SmallPartsTests.Fake<IRightPanelNavigationModel>.Create().Object);
        container.RegisterInstance(SmallPartsTests.Fake<IOverlayDialog>.Create().Object);
        container.RegisterSingleton<IPresetPreviewComposerCreator, PresetPreviewComposerCreator>();
        return container;
    }

    /// <summary>
    /// The interface thread's dispatcher, as far as the editor's events use it: here they are told
    /// at once, on the thread that raises them. Made with no WPF dispatcher behind it, which the
    /// tests cannot load.
    /// </summary>
    private sealed class Dispatcher : ApplicationDispatcher, IDispatcher
    {
        private Dispatcher()
            : base(null)
        {
        }

        public static IDispatcher Create() => (IDispatcher)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(Dispatcher));

        public new void Invoke(Action action) => action();

        public new T Invoke<T>(Func<T> function) => function();
    }

    /// <summary>
    /// Opens a photo (a Netpbm file's bytes) in the editor as the program does: a catalog in the
    /// folder, the photo imported into it, selected in the gallery and opened by the DAM loader.
    /// </summary>
    internal static async Task<IDAMImageModel> OpenImageAsync(UnityContainer container, string folder, byte[] photo)
    {
        container.RegisterInstance<IDAMSettings>(new DAMSettings(Path.Combine(folder, "settings.json")));
        container.RegisterInstance<Common.Settings.ICommonSettings>(new Common.Settings.CommonSettings(Path.Combine(folder, "common.json")));
        container.RegisterInstance(SmallPartsTests.Fake<IApplicationInfo>.Create().Returns("AppName", "Aperty").Object);
        // The gallery's previews are decoded with WPF, which these tests cannot load.
        container.RegisterInstance(SmallPartsTests.Fake<IPreviewImageFactory>.Create().Object);
        IOContainer.Init(container);
        // As the start starts the engine, which then knows the described effects, and the main
        // window the editor's container (the tutorial's hints are part 005's).
        new AppInitializerModel().InitMipl((DAMPathsProvider)container.Resolve<IDAMPathsProvider>(), Common.Infrastructure.Enums.ApplicationIDEnum.L7, (_, _, _) => { });
        container.RegisterInstance(SmallPartsTests.Fake<FenteNo.Core.Interfaces.Tutorial.IHintExecutor>.Create().Object);
        container.Resolve<FenteNo.DAM.Core.Containers.DAMContainer>().InitManagers();
        string photos = Directory.CreateDirectory(Path.Combine(folder, "photos")).FullName;
        File.WriteAllBytes(Path.Combine(photos, "photo.ppm"), photo);
        await container.Resolve<DBManager>().OpenCatalogAsync(Path.Combine(folder, "catalog", "Catalog.json"));
        IDAMImageModel image = Assert.Single(await ((ImageImportingManager)container.Resolve<IImageImportingManager>()).ImportFolderAsync(photos));
        container.Resolve<GalleryManager>().SelectImage(image, null);
        await container.Resolve<FenteNo.DAM.Core.Documents.DAMLoader>().OpenCurrentImageAsync();
        return image;
    }

    [Fact]
    public void CoreInjectionModelRegistersTheEditorsCore()
    {
        var container = CreateCoreContainer(new L5PathsProvider("ApertyTests"));

        Assert.NotNull(container.Resolve<IPresetsProvider>());
        Assert.Same(container.Resolve<IImageComposerCreator>(), container.Resolve<IImageComposerStorage>());
        Assert.NotNull(container.Resolve<IMigrator>());
        Assert.NotNull(container.Resolve<ITemplatesLoader>());
        Assert.NotNull(container.Resolve<ISWPhotoEditorZipArchiveLoader>());
        Assert.Same(container.Resolve<IOverlaysFactory>(), container.Resolve<IOverlaysStorage>());
        Assert.Same(container.Resolve<TalleLin.Core.Layers.ILayerManipulator>(), container.Resolve<ITextureLoader>());
        // The filters factory takes the tool views and the licence checker of parts 005 and 024.
        Assert.True(container.IsRegistered<IFiltersFactory>());
        Assert.Same(container.Resolve<ITemplateNotifier>(), container.Resolve<TemplateNotifier>());
        Assert.IsType<NonCustDevBuild>(container.Resolve<ICustDev>());
    }
}

/// <summary>
/// A test on the start's container, with a folder of its own for a photo to open as the program
/// opens it.
/// </summary>
public abstract class EditorTestsBase : IAsyncLifetime
{
    protected readonly L5PathsProvider _paths = new("ApertyTests" + Guid.NewGuid().ToString("N"));
    protected readonly string _folder = Directory.CreateTempSubdirectory("aperty-editor-").FullName;
    protected readonly UnityContainer _container;

    protected EditorTestsBase()
    {
        _container = StartTests.CreateCoreContainer(_paths);
    }

    public abstract Task InitializeAsync();

    public Task DisposeAsync()
    {
        Directory.Delete(_folder, true);
        if (Directory.Exists(_paths.GetAppSettingsFolder()))
        {
            Directory.Delete(_paths.GetAppSettingsFolder(), true);
        }

        return Task.CompletedTask;
    }
}
