using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TalleLin.UI.ViewModels;

namespace TalleLin.UI.Views
{
    /// <summary>
    /// Interaction logic for DragDropPhotosView.xaml
    /// </summary>
    public partial class DragDropPhotosView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML holding the import buttons.
        /// </summary>
        public DragDropPhotosView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Files dropped on the empty project are added to it (a project is made first when there
        /// is none); the main screen does not take them again.
        /// </summary>
        private void OnDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetData(DataFormats.FileDrop) is string[] files && DataContext is DragDropPhotosViewModel viewModel)
            {
                e.Handled = true;
                viewModel.AddDraggedImagesCommand.Execute(files.ToList());
            }
        }
    }
}
