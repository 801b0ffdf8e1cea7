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
        /// Drags the data from the source element until it is dropped or the drag is cancelled.
        /// </summary>
        public static DragDropEffects BeginDragDrop(DependencyObject source, DataObject data)
        {
            IsDragging = true;
            try
            {
                return System.Windows.DragDrop.DoDragDrop(source, data, DragDropEffects.Move | DragDropEffects.Copy);
            }
            finally
            {
                IsDragging = false;
            }
        }
    }
}
