using Common.MVVM;
using Common.Settings.Interfaces.RadialGradient;

namespace Common.Settings.Models.BrushSettings
{
    /// <summary>
    /// The layer that a brush or a gradient blends onto: the layer's id and its colour type.
    /// </summary>
    public class BlenderInfo : ObservableItem, IBlenderInfo
    {
        private string _layerId;
        private string _layerColorType;

        public string LayerId
        {
            get => _layerId;
            set => SetProperty(ref _layerId, value);
        }

        public string LayerColorType
        {
            get => _layerColorType;
            set => SetProperty(ref _layerColorType, value);
        }
    }
}
