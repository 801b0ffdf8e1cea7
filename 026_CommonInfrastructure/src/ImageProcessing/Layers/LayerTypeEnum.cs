namespace Common.Infrastructure.ImageProcessing.Layers
{
    /// <summary>
    /// What a layer develops: a raw image, or any other (None).
    /// </summary>
    public enum LayerTypeEnum
    {
        None,
        Raw
    }
}
