using System;
using System.Windows;

namespace Common.UI.DragDrop
{
    /// <summary>
    /// Starts the program's drag-and-drop operations and tells whether one is under way.
    /// </summary>
    public static class DragDropHelper
    {
        public static bool IsDragging { get; private set; }

        /// <summary>
        /// Raised while a drag started here goes on (each time the drag asks whether to continue).
        /// </summary>
        public static event EventHandler Drag;

        /// <summary>
        /// Raised when a drag started here ends, dropped or cancelled.
        /// </summary>
        public static event EventHandler DragCompleted;

        /// <summary>
        /// Drags the data from the source element until it is dropped or the drag is cancelled.
        /// </summary>
        public static DragDropEffects BeginDragDrop(DependencyObject source, DataObject data)
        {
            IsDragging = true;
            QueryContinueDragEventHandler onQueryContinueDrag = (sender, e) => Drag?.Invoke(sender, EventArgs.Empty);
            System.Windows.DragDrop.AddQueryContinueDragHandler(source, onQueryContinueDrag);
            try
            {
                return System.Windows.DragDrop.DoDragDrop(source, data, DragDropEffects.Move | DragDropEffects.Copy);
            }
            finally
            {
                System.Windows.DragDrop.RemoveQueryContinueDragHandler(source, onQueryContinueDrag);
                IsDragging = false;
                DragCompleted?.Invoke(source, EventArgs.Empty);
            }
        }
    }
}
