using Common.Core.Interfaces.ImageView;
using Common.UI.Controls;

namespace Common.PlaceCenter.Views
{
    /// <summary>
    /// The screen of the tool that places the blur's centre on the image.
    /// </summary>
    public class PlaceBlurCenterView : ImageToolView
    {
        public PlaceBlurCenterView(IImageView imageView)
            : base(imageView)
        {
        }
    }
}
