using System;

namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// A rectangle in whole pixels: the top-left corner and the size. Two rectangles are equal
    /// when all four values are equal.
    /// </summary>
    public readonly struct IntRect : IEquatable<IntRect>
    {
        public IntRect(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int X { get; }

        public int Y { get; }

        public int Width { get; }

        public int Height { get; }

        public IntSize Size => new IntSize(Width, Height);

        public bool Equals(IntRect other) => X == other.X && Y == other.Y && Width == other.Width && Height == other.Height;

        public override bool Equals(object obj) => obj is IntRect other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(X, Y, Width, Height);

        public static bool operator ==(IntRect left, IntRect right) => left.Equals(right);

        public static bool operator !=(IntRect left, IntRect right) => !left.Equals(right);
    }
}
