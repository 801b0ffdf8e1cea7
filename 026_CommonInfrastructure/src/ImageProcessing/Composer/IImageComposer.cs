using Common.Infrastructure.ImageProcessing.Layers;

namespace Common.Infrastructure.ImageProcessing.Composer
{
    public interface IImageComposer
    {
        ILayerModel CurrentLayer { get; }

        void RemoveLayer(string layerId, string layerName, bool isDiscardAction = false);
    }
}
