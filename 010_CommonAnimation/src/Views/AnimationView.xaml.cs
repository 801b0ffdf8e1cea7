/*
 * Code-behind that creates a new AnimationViewModel for each view instance from the image view and
 * the masking flag, then sets it as the DataContext for the XAML bindings.
 */
using System.Windows.Controls;
using Common.Animation.ViewModels;
using Common.Core.Interfaces.ImageView;

namespace Common.Animation.Views
{
    public partial class AnimationView : UserControl
    {
        public AnimationView(IImageView imageView, bool isMaskingAnimation)
        {
            InitializeComponent();
            LoadDataContext(imageView, isMaskingAnimation);
        }

        private void LoadDataContext(IImageView imageView, bool isMaskingAnimation)
        {
            AnimationViewModel animationViewModel = new AnimationViewModel(imageView, isMaskingAnimation);
            DataContext = animationViewModel;
        }
    }
}
