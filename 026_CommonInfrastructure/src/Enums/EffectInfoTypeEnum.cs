namespace Common.Infrastructure.Enums
{
    /// <summary>
    /// Which set of effect descriptions is meant: for ordinary images, for RAW images, for image
    /// layers, or the beautified set.
    /// </summary>
    public enum EffectInfoTypeEnum
    {
        Normal,
        Raw,
        Img,
        Beautified
    }
}
