namespace Common.ImageProcessing.Base
{
    /// <summary>
    /// A layer as the composer lists it: the layer and what the layer list shows of it.
    /// </summary>
    public class ExtendedLayerInfo
    {
        public ExtendedLayerInfo(ILayer layer, string name, string imagePath, bool isEnable, bool hasMask, bool isBaseLayer)
        {
            Layer = layer;
            Name = name;
            ImagePath = imagePath;
            IsEnable = isEnable;
            HasMask = hasMask;
            IsBaseLayer = isBaseLayer;
        }

        public ILayer Layer { get; }

        public string Name { get; }

        public string ImagePath { get; }

        public bool IsEnable { get; }

        public bool HasMask { get; }

        public bool IsBaseLayer { get; }
    }
}
