using Common.Infrastructure.ImageProcessing.Layers;

namespace Common.Core.DataModels.Layers
{
    /// <summary>
    /// The two kinds of layer the effect panels tell apart: one over a raw image and one over a
    /// developed (JPG-like) image.
    /// </summary>
    public static class DefaultLayerInfo
    {
        public static LayerInfo RawLayerInfo { get; } = new(true);

        public static LayerInfo JpgLayerInfo { get; } = new(false);
    }
}
