using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.MVVM;
using Prism.Events;

namespace Common.Hand.ViewModels
{
    /// <summary>
    /// A module that shows the image view with the hand (pan) tool: while it is shown, the image
    /// view works by the module's settings, and goes back to its own when it is left.
    /// </summary>
    public class HandViewModel : ObservableItem, INavigateAware
    {
        public HandViewModel(IImageView imageView, IEventAggregator eventAggregator, ControlSettings settings)
        {
            ImageView = imageView;
            Settings = settings;
        }

        public IImageView ImageView { get; }

        public ControlSettings Settings { get; }

        public void OnNavigateTo()
        {
            ImageView.ViewModel.LoadControlSettings(Settings);
        }

        public void OnNavigateFrom()
        {
            ImageView.ViewModel.ResetControlSettings();
        }
    }
}
