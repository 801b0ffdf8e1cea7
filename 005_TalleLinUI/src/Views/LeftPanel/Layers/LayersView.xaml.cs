using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TalleLin.UI.Events.ArrangePanel;
using TalleLin.UI.ViewModels.LeftPanel.Layers;

namespace TalleLin.UI.Views.LeftPanel.Layers
{
    /// <summary>
    /// Interaction logic for LayersView.xaml
    /// </summary>
    public partial class LayersView : Page
    {
        /// <summary>
        /// Builds the page from its XAML.
        /// </summary>
        public LayersView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A layer dragged to another place in the list is moved there in the image.
        /// </summary>
        private void OnLayersOrderChanged(object sender, RoutedEventArgs e)
        {
            if (e is ItemMovedEventArgs moved && DataContext is LayersViewModel layers)
            {
                layers.OrderChangedCommand.Execute(moved.Parameters);
            }
        }

        /// <summary>
        /// A double click on a layer starts renaming it.
        /// </summary>
        private void OnLayerMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2 && ((FrameworkElement)sender).DataContext is LayerViewModel layer)
            {
                layer.OnDoubleClickRenameLayerCommand.Execute(e);
            }
        }
    }
}
