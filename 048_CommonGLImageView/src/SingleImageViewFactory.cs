using Common.Core.Images.Base;
using Common.Core.Interfaces.ImageView;
using Common.GLImageView.Views;

namespace Common.GLImageView
{
    /// <summary>
    /// The one image view that the single-image and picker modules share.
    /// </summary>
    public class SingleImageViewFactory : ISingleImageViewFactory
    {
        private readonly IImageViewModel _viewModel;
        private SingleImageView _view;

        public SingleImageViewFactory(IImageViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public IImageView GetSingleImageView() => _view ??= new SingleImageView(_viewModel);
    }
}
