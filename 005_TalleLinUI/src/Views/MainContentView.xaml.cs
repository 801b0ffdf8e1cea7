using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Interfaces;
using FenteNo.UI.ViewModels.MainContent;

namespace TalleLin.UI.Views
{
    /// <summary>
    /// The main window's content; its data context is the MainContentViewModel: the toolbar, the
    /// side panels, the current view (the module navigated to), the bottom bar and what lies over
    /// them.
    /// </summary>
    public partial class MainContentView : UserControl
    {
        public MainContentView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Files dropped on the window are handed to the view model; a view inside that takes
        /// the drop itself marks it handled.
        /// </summary>
        private void OnDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetData(DataFormats.FileDrop) is not string[] files || DataContext is not BaseMainContentViewModel viewModel)
                return;

            e.Handled = true;
            viewModel.AddDraggedImagesCommand.Execute(files.ToList());
        }

        /// <summary>
        /// A panel shown by a flag (the presets) is told when it is shown and when it is left.
        /// </summary>
        private void OnPanelVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (((Decorator)sender).Child is not IView view)
                return;

            if ((bool)e.NewValue)
                view.OnNavigateToAsync().DontAwaitLogError();
            else
                view.OnNavigateFrom();
        }
    }
}
