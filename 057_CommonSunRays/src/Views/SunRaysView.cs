using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.UI.Controls;

namespace Common.SunRays.Views
{
    /// <summary>
    /// The screen of the sun rays tool.
    /// </summary>
    public class SunRaysView : ImageToolView
    {
        public SunRaysView(IImageView imageView, IRenderManager renderManager)
            : base(imageView)
        {
        }
    }
}
