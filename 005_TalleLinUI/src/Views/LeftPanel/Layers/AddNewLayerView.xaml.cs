/*
 * Code-behind for a page that only loads its XAML layout through InitializeComponent and adds no
 * behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using TalleLin.Core.Templates.Navigation;
using TalleLin.UI.ViewModels.LeftPanel.Layers;

namespace TalleLin.UI.Views.LeftPanel.Layers
{
    /// <summary>
    /// Interaction logic for AddNewLayerView.xaml
    /// </summary>
    public partial class AddNewLayerView : Page
    {
        public AddNewLayerView()
        {
            InitializeComponent();
        }
    }
}
