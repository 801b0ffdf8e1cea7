using System.Threading.Tasks;
using FenteNo.DAM.AppBase.ViewModels;
using FenteNo.DAM.Infrastructure.ViewModels.Locators;
using Unity;

namespace Aperty
{
    /// <summary>
    /// Starts the photo manager's container and catalog, then its view models.
    /// </summary>
    public class MainWindowViewModel : MainWindowViewModelBase
    {
        public override async Task InitializeAsync(IUnityContainer unityContainer)
        {
            GetContainer();
            await InitDBManagerAsync();
            unityContainer.Resolve<IViewModelsLocator>().InitViewModels();
            SetMainWindowSetting();
        }
    }
}
