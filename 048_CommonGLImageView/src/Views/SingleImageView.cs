// Stand-in for the image view that the engine renders into: its renderer is not rebuilt, so it
// draws nothing.
using System.Windows.Controls;
using Common.Core.Interfaces.ImageView;

namespace Common.GLImageView.Views
{
    /// <summary>
    /// Stand-in for the image view that the engine renders into (its renderer is not rebuilt):
    /// it draws nothing and carries the image view's model.
    /// </summary>
    public class SingleImageView : UserControl, IImageView
    {
        public SingleImageView(IImageViewModel viewModel)
        {
            DataContext = viewModel;
        }

        public IImageViewModel ViewModel => (IImageViewModel)DataContext;
    }
}
