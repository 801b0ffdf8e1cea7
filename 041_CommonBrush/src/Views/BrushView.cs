using Common.Core.Interfaces.ImageView;
using Common.UI.Controls;

namespace Common.Brush.Views
{
    /// <summary>
    /// The screen of the paint brush tool.
    /// </summary>
    public class BrushView : ImageToolView
    {
        public BrushView(IImageView imageView)
            : base(imageView)
        {
        }
    }
}
