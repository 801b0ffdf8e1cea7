using Common.UI.Helpers;
using FenteNo.DAM.AppBase.Models;
using FenteNo.DAM.AppBase.ViewModels;

namespace Aperty
{
    /// <summary>
    /// The main window: it shows its view model's content and takes its shortcuts.
    /// </summary>
    public class MainWindow : MainWindowBase
    {
        public MainWindow(MainWindowViewModel viewModel, WindowBaseHelper windowHelper)
            : base(viewModel, windowHelper)
        {
            Title = "Aperty";
            Width = 1280;
            Height = 800;
            SetBinding(ContentProperty, nameof(MainWindowViewModel.MainWindowContent));

            // The shortcuts' keys are the window's bindings; each key down and up goes to the
            // shortcuts first, before the focused control takes it.
            var shortcuts = (ShortcutsViewModel)viewModel.ShortcutsViewModel;
            InputBindings.AddRange(shortcuts.KeyBindings);
            PreviewKeyDown += (_, e) => shortcuts.LastKeyDownChangedCommand.Execute(e);
            PreviewKeyUp += (_, e) => shortcuts.LastKeyUpChangedCommand.Execute(e);
        }
    }
}
