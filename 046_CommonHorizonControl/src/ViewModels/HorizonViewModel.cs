using Common.Core.Interfaces;
using Common.MVVM;

namespace Common.HorizonControl.ViewModels
{
    /// <summary>
    /// The horizon screen's view model: whether the screen is the one shown.
    /// </summary>
    public class HorizonViewModel : ObservableItem, INavigateAware
    {
        private bool _isActive;

        public bool IsActive
        {
            get => _isActive;
            private set => SetProperty(ref _isActive, value);
        }

        public void OnNavigateTo()
        {
            IsActive = true;
        }

        public void OnNavigateFrom()
        {
            IsActive = false;
        }
    }
}
