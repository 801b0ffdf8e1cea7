namespace Common.Infrastructure.ImageProcessing.Layers
{
    /// <summary>
    /// What the effect panels need to know of the current layer: whether it develops a raw image,
    /// which decides the set of effects and options shown.
    /// </summary>
    public readonly record struct LayerInfo(bool IsRaw)
    {
        public LayerInfo(LayerTypeEnum layerType)
            : this(layerType == LayerTypeEnum.Raw)
        {
        }
    }
}
