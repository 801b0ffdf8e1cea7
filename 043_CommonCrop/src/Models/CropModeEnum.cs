namespace Common.Crop.Models
{
    /// <summary>
    /// The crop frame's aspect: free, the image's own, a fixed ratio, or one the user enters.
    /// </summary>
    public enum CropModeEnum
    {
        Free,
        Original,
        Square,
        FourToThree,
        ThreeToTwo,
        SixteenToTen,
        SixteenToNine,
        Custom
    }
}
