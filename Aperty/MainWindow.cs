using Common.UI.Helpers;
using FenteNo.DAM.AppBase.Models;

namespace Aperty
{
    /// <summary>
    /// The main window: it shows its view model's content.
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
        }
    }
}
