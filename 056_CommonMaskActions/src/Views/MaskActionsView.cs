using Common.Core.Interfaces.ImageView;
using Common.UI.Controls;

namespace Common.MaskActions.Views
{
    /// <summary>
    /// The screen of the mask actions.
    /// </summary>
    public class MaskActionsView : ImageToolView
    {
        public MaskActionsView(IImageView imageView)
            : base(imageView)
        {
        }
    }
}
