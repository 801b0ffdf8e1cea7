using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Plugin;
using Common.Settings.Application;
using Common.Settings.Trace;
using Common.Web.Interfaces;
using FenteNo.Core.Documents;
using FenteNo.DAM.AppBase.Models;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Interfaces.Printing;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Models.Projects;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Gallery.Helpers;
using FenteNo.DAM.Gallery.Interfaces;
using FenteNo.DAM.Gallery.MenuItems.GalleryHeader.Filtering;
using FenteNo.DAM.Infrastructure.Interfaces;
using Prism.Events;
using System.IO.Abstractions;
using TalleLin.Core.Providers;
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

        Assert.True(container.IsRegistered<IDAMSettings>());
        Assert.True(container.IsRegistered<IInstallerSettings>());
        Assert.True(container.IsRegistered<IDialogCreator>());
        Assert.True(container.IsRegistered<IPrivacyDialog>());
        Assert.True(container.IsRegistered<IUpdateDialog>());
        Assert.True(container.IsRegistered<IPluginManager>());
        Assert.True(container.IsRegistered<FenteNoNotification>());
        Assert.True(container.IsRegistered<IUIController>());
        Assert.True(container.IsRegistered<IImageWriterWrapper>());
        Assert.True(container.IsRegistered<IPluginSaver>());
        Assert.True(container.IsRegistered<IRenderManager>());
        Assert.NotNull(container.Resolve<LuminarDeserializeSpecific>());
        Assert.Same(paths, container.Resolve<IDAMPathsProvider>());
        Assert.Same(context.EventAggregator, container.Resolve<IEventAggregator>());
        Assert.IsType<FenteNoNotification>(container.Resolve<FenteNoNotification>());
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
    }
}
