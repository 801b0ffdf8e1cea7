using System;

namespace Common.Infrastructure.Extensions
{
    public static class FloatExtensions
    {
        private const float DefaultTolerance = 1e-5f;

        /// <summary>
        /// True when the two values differ by no more than the tolerance.
        /// </summary>
        public static bool IsCloseTo(this float value, float other, float tolerance = DefaultTolerance) => Math.Abs(value - other) <= tolerance;
    }
}
