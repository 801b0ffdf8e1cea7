namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// A point in image pixels that may fall between pixels, as a brush or a gradient centre
    /// does.
    /// </summary>
    public readonly struct Offset
    {
        public Offset(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }
    }
}
