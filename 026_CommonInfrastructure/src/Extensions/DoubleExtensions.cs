using System;

namespace Common.Infrastructure.Extensions
{
    public static class DoubleExtensions
    {
        private const double DefaultTolerance = 1e-5;

        /// <summary>
        /// True when the two values differ by no more than the tolerance.
        /// </summary>
        public static bool IsCloseTo(this double value, double other, double tolerance = DefaultTolerance) => Math.Abs(value - other) <= tolerance;

        /// <summary>
        /// Two missing values are close; a missing and a present one are not.
        /// </summary>
        public static bool IsCloseTo(this double? value, double? other, double tolerance = DefaultTolerance) =>
            value.HasValue && other.HasValue ? value.Value.IsCloseTo(other.Value, tolerance) : value.HasValue == other.HasValue;

        public static bool IsNotCloseTo(this double value, double other, double tolerance = DefaultTolerance) => !value.IsCloseTo(other, tolerance);

        /// <summary>
        /// An on/off effect's value as a switch: anything but zero is on.
        /// </summary>
        public static bool ToBool(this double value) => !value.IsCloseTo(0);
    }
}
