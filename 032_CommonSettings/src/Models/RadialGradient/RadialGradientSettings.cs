using Common.Settings.Models.BrushSettings;

namespace Common.Settings.Models.RadialGradient
{
    /// <summary>
    /// The settings of a radial gradient mask, in percent: the inner and outer circles, rotation,
    /// offset and the gradient's intensity, with the layer it blends onto. Instance holds the
    /// shared settings; a layer's gradient may have its own.
    /// </summary>
    public class RadialGradientSettings : BlenderInfo
    {
        private int _innerCirclePercentage = 50;
        private int _outerCirclePercentage = 100;
        private int _rotationPercentage;
        private int _offsetPercentage;
        private int _gradientIntensityPercentage = 100;

        public static RadialGradientSettings Instance { get; } = new RadialGradientSettings();

        public int InnerCirclePercentage
        {
            get => _innerCirclePercentage;
            set => SetProperty(ref _innerCirclePercentage, value);
        }

        public int OuterCirclePercentage
        {
            get => _outerCirclePercentage;
            set => SetProperty(ref _outerCirclePercentage, value);
        }

        public int RotationPercentage
        {
            get => _rotationPercentage;
            set => SetProperty(ref _rotationPercentage, value);
        }

        public int OffsetPercentage
        {
            get => _offsetPercentage;
            set => SetProperty(ref _offsetPercentage, value);
        }

        public int GradientIntensityPercentage
        {
            get => _gradientIntensityPercentage;
            set => SetProperty(ref _gradientIntensityPercentage, value);
        }

        /// <summary>
        /// Called once the panel has written its values: tells every listener to read all the
        /// settings again (an empty property name means all of them).
        /// </summary>
        public void OnGetValuesFromUi()
        {
            RaisePropertyChanged(string.Empty);
        }
    }
}
