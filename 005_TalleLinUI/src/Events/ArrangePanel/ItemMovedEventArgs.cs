/*
 * Routed event arguments that carry a moved item with its source and destination indexes, grouped
 * in a separate mutable parameters object.
 */
using System.Windows;

namespace TalleLin.UI.Events.ArrangePanel
{
    public class ItemMovedEventArgs : RoutedEventArgs
    {
        public ItemMoveParameters Parameters { get; set; }
    }

    public class ItemMoveParameters
    {
        public int FromIndex { get; set; }
        public int ToIndex { get; set; }
        public object Item { get; set; }
    }
}
