namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// A pixel position in an image.
    /// </summary>
    public readonly struct IntPoint
    {
        public IntPoint(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; }

        public int Y { get; }
    }
}
