using Common.Core.Interfaces.ImageView;
using Common.UI.Controls;

namespace Common.LinearGradient.Views
{
    /// <summary>
    /// The screen of the linear gradient tool.
    /// </summary>
    public class LinearGradientView : ImageToolView
    {
        public LinearGradientView(IImageView imageView)
            : base(imageView)
        {
        }
    }
}
