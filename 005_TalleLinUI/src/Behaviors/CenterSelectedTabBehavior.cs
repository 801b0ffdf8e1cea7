/*
 * Keeps a horizontally scrolling tab strip centered on the checked tab, and turns mouse-wheel
 * input into horizontal line scrolling. On Loaded it finds the first ItemsControl inside the
 * ScrollViewer. When that control's DataContext is a TabbedViewModel<ICollectionsTabViewModel>, it
 * subscribes to SelectedTabChanged; Unloaded and detaching drop that subscription. On each change
 * the checked tab's container is located and the widths of the containers before it are summed.
 * The horizontal offset is then set so the container's middle sits at the viewer's middle.
 */
using FenteNo.Filters.Tabs;
using TalleLin.UI.ViewModels.RightPanel.Templates;
using TalleLin.UI.ViewModels.RightPanel.Templates.Interfaces;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
using Common.MVVM.Helper;

namespace TalleLin.UI.Behaviors
{
    public class CenterSelectedTabBehavior : Behavior<ScrollViewer>
    {
        private ItemsControl _itemsControl;
        private TabbedViewModel<ICollectionsTabViewModel> _tabbedViewModel;

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.PreviewMouseWheel += OnPreviewMouseWheel;
            AssociatedObject.Loaded += OnLoaded;
            AssociatedObject.Unloaded += OnUnloaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.Loaded -= OnLoaded;
            AssociatedObject.Unloaded -= OnUnloaded;
            UnhookTabbedViewModel();
            AssociatedObject.PreviewMouseWheel -= OnPreviewMouseWheel;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is ScrollViewer scrollViewer)
            {
                _itemsControl = UIHelper.FindChild<ItemsControl>(scrollViewer);
                // Unhooking first keeps repeated Loaded events from stacking a second handler on
                // the same or a previous view model.
                UnhookTabbedViewModel();

                if (_itemsControl != null && _itemsControl.DataContext is TabbedViewModel<ICollectionsTabViewModel> tabbedViewModel)
                {
                    _tabbedViewModel = tabbedViewModel;
                    tabbedViewModel.SelectedTabChanged += OnSelectedTabChanged;
                }
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            UnhookTabbedViewModel();
        }

        private void UnhookTabbedViewModel()
        {
            if (_tabbedViewModel != null)
            {
                _tabbedViewModel.SelectedTabChanged -= OnSelectedTabChanged;
                _tabbedViewModel = null;
            }
        }

        private void OnSelectedTabChanged()
        {
            var selectedItem = GetSelectedItem();

            if (selectedItem is not null)
            {
                // Example: preceding width 300, viewer width 200 and item width 80 give 300 - 100
                // + 40 = 240, which puts the item's center (x = 340) at the viewport center.
                double widthOffset = GetWidthToSelectedItem(selectedItem) - AssociatedObject.ActualWidth / 2 + selectedItem.ActualWidth / 2;
                AssociatedObject.ScrollToHorizontalOffset(widthOffset);
            }
        }

        /// <summary>
        /// Returns the container of the first item that is a TabCollectionsViewModel with IsChecked
        /// set. It returns null when no item is checked or when that item's container has not been
        /// generated.
        /// </summary>
        private FrameworkElement GetSelectedItem()
        {
            for (int i = 0; i < _itemsControl.Items.Count; i++)
            {
                if (_itemsControl.Items[i] is TabCollectionsViewModel item && item.IsChecked)
                {
                    return _itemsControl.ItemContainerGenerator.ContainerFromIndex(i) as FrameworkElement;
                }
            }

            return null;
        }

        /// <summary>
        /// Sums ActualWidth plus the right margin of each generated container before the selected
        /// one. Left margins are not counted, and ungenerated containers are skipped. If the
        /// selected container is never reached, the total of all widths is returned.
        /// </summary>
        private double GetWidthToSelectedItem(FrameworkElement selectedItem)
        {
            double width = 0;

            for (int i = 0; i < _itemsControl.Items.Count; i++)
            {
                if (_itemsControl.ItemContainerGenerator.ContainerFromIndex(i) is FrameworkElement itemContainer)
                {
                    if (selectedItem == itemContainer)
                    {
                        return width;
                    }

                    width += (itemContainer.ActualWidth + itemContainer.Margin.Right);
                }
            }

            return width;
        }

        /// <summary>
        /// A positive wheel delta scrolls one line left; zero or a negative delta scrolls right.
        /// Marking the event handled stops the viewer's own vertical wheel handling.
        /// </summary>
        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (sender is ScrollViewer scrollViewer)
            {
                if(e.Delta > 0)
                {
                    scrollViewer.LineLeft();
                }
                else
                {
                    scrollViewer.LineRight();
                }

                e.Handled = true;
            }
        }
    }
}
