namespace Common.Settings.Models.BrushSettings
{
    /// <summary>
    /// The brush settings shared by the whole program, in percent: opacity, flow, diameter and
    /// the spacing between dabs, with the layer the brush paints on. Each change is announced.
    /// </summary>
    public class BrushSettings : BlenderInfo
    {
        private int _opacityPercentage = 100;
        private int _flowPercentage = 100;
        private int _diameterPercentage = 50;
        private int _spacingPercentage = 25;

        public static BrushSettings Instance { get; } = new BrushSettings();

        public int OpacityPercentage
        {
            get => _opacityPercentage;
            set => SetProperty(ref _opacityPercentage, value);
        }

        public int FlowPercentage
        {
            get => _flowPercentage;
            set => SetProperty(ref _flowPercentage, value);
        }

        public int DiameterPercentage
        {
            get => _diameterPercentage;
            set => SetProperty(ref _diameterPercentage, value);
        }

        public int SpacingPercentage
        {
            get => _spacingPercentage;
            set => SetProperty(ref _spacingPercentage, value);
        }

        /// <summary>
        /// Points the brush at the layer whose look it changes.
        /// </summary>
        public void SetVisual(string layerId, string layerColorType)
        {
            LayerId = layerId;
            LayerColorType = layerColorType;
        }
    }
}
