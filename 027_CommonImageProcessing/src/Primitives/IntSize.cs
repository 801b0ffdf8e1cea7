using System;

namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// A size in whole pixels. Two sizes are equal when both sides are equal.
    /// </summary>
    public readonly struct IntSize : IEquatable<IntSize>
    {
        public static readonly IntSize Empty = new IntSize(0, 0);

        public IntSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        /// <summary>
        /// True when the size covers no pixel, so callers can skip dividing by a side.
        /// </summary>
        public bool IsEmpty => Width <= 0 || Height <= 0;

        public bool Equals(IntSize other) => Width == other.Width && Height == other.Height;

        public override bool Equals(object obj) => obj is IntSize other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(Width, Height);

        public static bool operator ==(IntSize left, IntSize right) => left.Equals(right);

        public static bool operator !=(IntSize left, IntSize right) => !left.Equals(right);
    }
}
