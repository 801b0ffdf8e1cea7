using Common.Core.Interfaces.ImageView;
using Common.MVVM;

namespace Common.GLImageView.ViewModels
{
    /// <summary>
    /// The image view's state: the settings of the tool whose view is shown (cursor, compare
    /// modes, clicks, start zoom), whether the mask is drawn, and the zoom of the part shown.
    /// </summary>
    public class GLImageViewModel : ObservableItem, IImageViewModel
    {
        private bool _isMaskVisible;
        private object _partImageZoom;
        private IControlSettings _controlSettings;

        public bool IsMaskVisible
        {
            get => _isMaskVisible;
            set => SetProperty(ref _isMaskVisible, value);
        }

        public object PartImageZoom
        {
            get => _partImageZoom;
            set => SetProperty(ref _partImageZoom, value);
        }

        /// <summary>
        /// Null while no tool's settings are loaded: the view's own behaviour applies.
        /// </summary>
        public IControlSettings ControlSettings
        {
            get => _controlSettings;
            private set => SetProperty(ref _controlSettings, value);
        }

        public void LoadControlSettings(IControlSettings controlSettings)
        {
            ControlSettings = controlSettings;
        }

        public void ResetControlSettings()
        {
            ControlSettings = null;
        }
    }
}
