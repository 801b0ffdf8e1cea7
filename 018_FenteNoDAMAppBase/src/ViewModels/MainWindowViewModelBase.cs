/*
 * Base for the main window's view model. The constructor resolves a shortcuts view model through a
 * factory, GetContainer lazily resolves a DAMContainer and initializes its managers, and
 * SetMainWindowSetting maximizes the application's main window. Derived classes implement
 * InitializeAsync and must make Container available before calling InitDBManagerAsync.
 */
using System.Threading.Tasks;
using System.Windows;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.MVVM;
using FenteNo.Core.Containers;
using FenteNo.DAM.AppBase.Factories;
using FenteNo.DAM.Core.Containers;
using FenteNo.DAM.AppBase.Interfaces;
using Unity;

namespace FenteNo.DAM.AppBase.ViewModels;

public abstract class MainWindowViewModelBase : ObservableItem, IMainWindowViewModelBase
{
    private FrameworkElement _mainWindowContent;

    public DAMContainer Container { get; protected set; }

    public abstract Task InitializeAsync(IUnityContainer unityContainer);

    public IShortcutsViewModel ShortcutsViewModel { get; }
    public FrameworkElement MainWindowContent
    {
        get => _mainWindowContent;
        set => SetProperty(ref _mainWindowContent, value);
    }

    protected MainWindowViewModelBase()
    {
        var shortcutsFactory = IOContainer.Instance.Resolve<ShortcutsViewModelFactory>();
        ShortcutsViewModel = shortcutsFactory.GetShortcutsViewModel();
    }

    /// <summary>
    /// Resolves the container and calls InitManagers only on the first call while Container is
    /// null; later calls return the same instance without reinitializing.
    /// </summary>
    protected DAMContainer GetContainer()
    {
        if (Container is null)
        {
            Container = IOContainer.Instance.Resolve<DAMContainer>();
            Container.InitManagers();
        }
        return Container;
    }

    protected async Task<bool> InitDBManagerAsync()
    {
        // Reads Container directly, so GetContainer or a derived class must have set it first.
        return await Container.InitDBManagerAsync().FreeContext();
    }

    protected void SetMainWindowSetting()
    {
        var window = Application.Current?.MainWindow;

        // With no running application or no main window, the window is left unchanged.
        if (window is not null)
        {
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.ResizeMode = ResizeMode.CanResize;
            window.SizeToContent = SizeToContent.Manual;
            window.WindowState = WindowState.Maximized;
        }
    }
}
