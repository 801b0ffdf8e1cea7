/*
 * Main window view model contract: its container, shortcuts view model, settable window content,
 * and async initialization from a Unity container.
 */
using System.Threading.Tasks;
using System.Windows;
using Common.Infrastructure.Interfaces.ViewModels;
using FenteNo.DAM.Core.Containers;
using Unity;

namespace FenteNo.DAM.AppBase.Interfaces
{
    public interface IMainWindowViewModelBase
    {
        DAMContainer Container { get; }

        IShortcutsViewModel ShortcutsViewModel { get; }

        FrameworkElement MainWindowContent { get; set; }

        Task InitializeAsync(IUnityContainer unityContainer);
    }
}
