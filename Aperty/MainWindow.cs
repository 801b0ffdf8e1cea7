using System.Linq;
using System.Windows.Input;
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

            // Each key down and up goes to the shortcuts first, before the focused control takes it.
            var shortcuts = (ShortcutsViewModel)viewModel.ShortcutsViewModel;
            PreviewKeyDown += (_, e) => shortcuts.LastKeyDownChangedCommand.Execute(e);
            // A key that no control took runs the shortcut's binding as a window's binding would,
            // while shortcuts are on and no text box, menu item or web control has the focus.
            KeyDown += (_, e) =>
            {
                InputBinding binding = shortcuts.KeyBindings.OfType<InputBinding>().FirstOrDefault(x => x.Gesture.Matches(this, e));
                if (binding != null && shortcuts.IsShortcutsEnabled && !shortcuts.ShouldSkipKeyProcessing(e) && binding.Command.CanExecute(binding.CommandParameter))
                {
                    binding.Command.Execute(binding.CommandParameter);
                    e.Handled = true;
                }
            };
            PreviewKeyUp += (_, e) => shortcuts.LastKeyUpChangedCommand.Execute(e);
        }
    }
}
