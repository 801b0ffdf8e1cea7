using System;

namespace Common.Infrastructure.Modes
{
    /// <summary>
    /// Steps a brush size up or down and keeps it between the smallest and the largest size.
    /// </summary>
    public class BrushSizeHelper
    {
        /// <summary>
        /// The limits of the brush presets' size slider, taken when no others are given.
        /// </summary>
        private const int DefaultMinBrushSize = 1;
        private const int DefaultMaxBrushSize = 500;

        public BrushSizeHelper()
            : this(DefaultMinBrushSize, DefaultMaxBrushSize)
        {
        }

        public BrushSizeHelper(int minBrushSize, int maxBrushSize)
        {
            MinBrushSize = minBrushSize;
            MaxBrushSize = maxBrushSize;
        }

        public int MinBrushSize { get; }

        public int MaxBrushSize { get; }

        public int IncreaseBrushSize(int size, int step) => Clamp(size + step);

        public int DecreaseBrushSize(int size, int step) => Clamp(size - step);

        /// <summary>
        /// Applies a signed change, such as one from the mouse wheel.
        /// </summary>
        public int ChangeBrushSize(int size, int delta) => Clamp(size + delta);

        private int Clamp(int size) => Math.Clamp(size, MinBrushSize, MaxBrushSize);
    }
}
