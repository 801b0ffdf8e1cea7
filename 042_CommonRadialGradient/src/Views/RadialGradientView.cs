using Common.Core.Interfaces.ImageView;
using Common.UI.Controls;

namespace Common.RadialGradient.Views
{
    /// <summary>
    /// The screen of the radial gradient tool.
    /// </summary>
    public class RadialGradientView : ImageToolView
    {
        public RadialGradientView(IImageView imageView)
            : base(imageView)
        {
        }
    }
}
