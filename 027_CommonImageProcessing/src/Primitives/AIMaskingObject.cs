namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// Objects the engine's AI masking can find in an image.
    /// </summary>
    public enum AIMaskingObject
    {
        MainObject,
        PEOPLE,
        SHADOW,
        REFLECTION,
        WATER,
        SKY,
        WINDOW,
        CAR,
        BUILDING,
        OBJECT,
        HAIR,
        ALL
    }
}
