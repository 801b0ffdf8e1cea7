namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// A layer's affine transform in image pixels: the 2x2 part and the offset, in the order of
    /// a WPF Matrix.
    /// </summary>
    public readonly struct MatrixData
    {
        public static readonly MatrixData Identity = new MatrixData(1, 0, 0, 1, 0, 0);

        public MatrixData(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
        {
            M11 = m11;
            M12 = m12;
            M21 = m21;
            M22 = m22;
            OffsetX = offsetX;
            OffsetY = offsetY;
        }

        public double M11 { get; }

        public double M12 { get; }

        public double M21 { get; }

        public double M22 { get; }

        public double OffsetX { get; }

        public double OffsetY { get; }
    }
}
