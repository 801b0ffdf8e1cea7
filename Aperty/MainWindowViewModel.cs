using System.Threading.Tasks;
using Common.Infrastructure.Interfaces.Migration;
using FenteNo.DAM.AppBase.ViewModels;
using FenteNo.DAM.Infrastructure.ViewModels.Locators;
using TalleLin.Core.Overlays.Serialization;
using TalleLin.Core.Templates.Interfaces;
using TalleLin.UI.ViewModels;
using TalleLin.UI.Views;
using Unity;

namespace Aperty
{
    /// <summary>
    /// Starts the photo manager's container and catalog, takes over the older version's settings
    /// and presets, loads the presets and overlays, starts the view models, shows the main
    /// content and goes through the licence gate to the first view.
    /// </summary>
    public class MainWindowViewModel : MainWindowViewModelBase
    {
        public override async Task InitializeAsync(IUnityContainer unityContainer)
        {
            GetContainer();
            await InitDBManagerAsync();
            var migrator = unityContainer.Resolve<IMigrator>();
            migrator.MigrateSettings();
            migrator.MigrateResources();
            await unityContainer.Resolve<IPresetsProvider>().InitAsync();
            await unityContainer.Resolve<IOverlaysDeserializer>().DeserializeAsync();
            unityContainer.Resolve<IViewModelsLocator>().InitViewModels();
            var mainContent = unityContainer.Resolve<MainContentViewModel>();
            await mainContent.Init();
            MainWindowContent = new MainContentView { DataContext = mainContent };
            SetMainWindowSetting();
            // The licence gate: the first view follows the licence server's answer.
            await mainContent.SetFirstViewLicenseAsync();
        }
    }
}
