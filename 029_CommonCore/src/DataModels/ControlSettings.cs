using System.Windows.Input;
using Common.Core.Interfaces.ImageView;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Cursors;

namespace Common.Core.DataModels
{
    /// <summary>
    /// How the image view behaves while a tool's view is shown: the tool, its cursor, which
    /// compare modes and clicks are allowed, and the zoom it starts with.
    /// </summary>
    public class ControlSettings : IControlSettings
    {
        /// <summary>
        /// A null cursor leaves the image view's own cursor.
        /// </summary>
        public ControlSettings(IDynamicCursor cursor)
        {
            Cursor = cursor;
        }

        public IDynamicCursor Cursor { get; }

        public NavigationToViewEnum ControlType { get; set; }

        public bool IsCanQuickCompare { get; set; }

        public bool IsCanSplitCompare { get; set; }

        public bool IsCanZoomOnClick { get; set; }

        /// <summary>
        /// Run on a double click on the image; null does nothing.
        /// </summary>
        public ICommand DoubleClickAction { get; set; }

        /// <summary>
        /// Null keeps the zoom the image view starts with by default.
        /// </summary>
        public ZoomModeEnum? StartZoomMode { get; set; }
    }
}
