namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// The eight image orientations, named by where the first row and the first column of the
    /// stored image appear.
    /// </summary>
    public enum ImageOrientationEnum
    {
        TopLeftSide,
        TopRightSide,
        BottomRightSide,
        BottomLeftSide,
        LeftSideTop,
        RightSideTop,
        RightSideBottom,
        LeftSideBottom
    }
}
