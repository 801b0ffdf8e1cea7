using Common.Core.Interfaces.ImageView;
using Common.UI.Controls;

namespace Common.SmartObjectBrush.Views
{
    /// <summary>
    /// The screen of the smart object masking tool.
    /// </summary>
    public class SmartObjectMaskingView : ImageToolView
    {
        public SmartObjectMaskingView(IImageView imageView)
            : base(imageView)
        {
        }
    }
}
