using System.Windows.Controls;

namespace FenteNo.DAM.Gallery.Views
{
    /// <summary>
    ///     Interaction logic for ProjectsView.xaml
    /// </summary>
    public partial class ProjectsView : UserControl
    {
        public ProjectsView()
        {
            InitializeComponent();
        }
    }
}
