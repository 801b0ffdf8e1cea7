/*
 * Horizontally scrolling strip: the constructor wires the XAML's scroll viewer, items control and
 * right button into a HorizontalItemsViewNavigator, and both click handlers delegate to it.
 */
using System.Windows;
using System.Windows.Controls;
using TalleLin.UI.RightPanel;

namespace TalleLin.UI.Views.RightPanel.Overlays.Resources;

/// <summary>
/// Interaction logic for OverlaysTextureCollectionView.xaml
/// </summary>
public partial class OverlaysTextureCollectionView : UserControl
{
    private readonly HorizontalItemsViewNavigator _itemsNavigator;
    private const double ItemMargin = 8;

    public OverlaysTextureCollectionView()
    {
        InitializeComponent();

        // Must come after InitializeComponent, because the named element fields stay null until
        // the XAML is loaded.
        _itemsNavigator = new HorizontalItemsViewNavigator(FadedScrollViewer, ItemsControl, LineRightButton, ItemMargin);
    }

    private void OnButtonNextClick(object sender, RoutedEventArgs e)
    {
        _itemsNavigator.ScrollToNextItem();
    }

    private void OnButtonPreviousClick(object sender, RoutedEventArgs e)
    {
        _itemsNavigator.ScrollToPreviousItem();
    }
}
