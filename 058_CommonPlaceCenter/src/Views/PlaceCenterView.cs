using Common.Core.Interfaces.ImageView;
using Common.UI.Controls;

namespace Common.PlaceCenter.Views
{
    /// <summary>
    /// The screen of the tool that places a centre on the image.
    /// </summary>
    public class PlaceCenterView : ImageToolView
    {
        public PlaceCenterView(IImageView imageView)
            : base(imageView)
        {
        }
    }
}
