/*
 * Builds the points that draw a tone curve in the unit square. PowerFunction's result is the
 * exponent that CreatePreparedSplineCurve takes. The knots' x positions are bent by that exponent,
 * and a monotone cubic Hermite spline is fitted in the bent axis through GetMonotoneSlopes and
 * Interpolate. Evenly spaced samples are then mapped back to the original x. Flat ends stretch the
 * curve to x = 0 and x = 1 when the knots stop short, and each y is clamped to [0, 1].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Common.Filters.Helpers
{
    /// <summary>
    /// Tone-curve math in the unit square: the power that a grey-point position stands for (0.5
    /// raised to it gives the position), and the smooth, non-overshooting curve through a curve's
    /// knots with that power applied, sampled for drawing.
    /// </summary>
    public static class SplineHelper
    {
        /// <summary>
        /// The bounds keep the logarithm finite and nonzero, so powers run from about 0.0014 to
        /// 9.97.
        /// </summary>
        private const double MinBend = 0.001;
        private const double MaxBend = 0.999;

        public static double PowerFunction(double bend)
        {
            // NaN counts as 0.5, which gives power 1; 0.25 gives 2 and 0.75 about 0.415.
            double clamped = Math.Clamp(double.IsNaN(bend) ? 0.5 : bend, MinBend, MaxBend);
            return Math.Log(clamped) / Math.Log(0.5);
        }

        public static List<Point> CreatePreparedSplineCurve(List<Point> points, int pointsCount, double power)
        {
            ArgumentNullException.ThrowIfNull(points);
            if (pointsCount < 2)
                throw new ArgumentOutOfRangeException(nameof(pointsCount), pointsCount, "A curve needs at least two points.");
            if (points.Count == 0)
                throw new ArgumentException("A curve needs at least one knot.", nameof(points));

            // 1 / power and t ^ power below need a finite positive power; 1 leaves the axis
            // unbent.
            if (double.IsNaN(power) || double.IsInfinity(power) || power <= 0)
                power = 1;

            List<Point> knots = points.OrderBy(point => point.X).ToList();
            double minX = knots[0].X;
            double maxX = knots[knots.Count - 1].X;
            double span = maxX - minX;
            var curve = new List<Point>(pointsCount + 2);

            if (minX > 0)
                curve.Add(new Point(0, Clamp(knots[0].Y)));

            // There is no width to fit a spline, so one knot (0.3, 0.6) gives (0, 0.6), (0.3, 0.6)
            // twice and (1, 0.6).
            if (knots.Count == 1 || span <= double.Epsilon)
            {
                curve.Add(new Point(minX, Clamp(knots[0].Y)));
                curve.Add(new Point(maxX, Clamp(knots[knots.Count - 1].Y)));
            }
            else
            {
                var xs = new List<double>(knots.Count);
                var ys = new List<double>(knots.Count);
                foreach (Point knot in knots)
                {
                    // With power 2, a knot a quarter of the way along lands at 0.5; the ends map
                    // to 0 and 1, leaving at least two points.
                    double x = Math.Pow(Math.Clamp((knot.X - minX) / span, 0, 1), 1 / power);
                    // Equal X would give a zero-width segment and a division by zero in the
                    // secants, so only the first of such knots is kept.
                    if (xs.Count > 0 && x <= xs[xs.Count - 1])
                        continue;

                    xs.Add(x);
                    ys.Add(knot.Y);
                }

                // A dropped last knot still sets the end value, so the curve ends at the last
                // knot's Y.
                ys[ys.Count - 1] = knots[knots.Count - 1].Y;

                double[] slopes = GetMonotoneSlopes(xs, ys);
                int segment = 0;
                for (int i = 0; i < pointsCount; i++)
                {
                    double t = (double)i / (pointsCount - 1);
                    while (segment < xs.Count - 2 && t > xs[segment + 1])
                        segment++;

                    double y = Interpolate(xs, ys, slopes, segment, t);
                    // t ^ power undoes the bend, so with power 2 the sample t = 0.5 is drawn a
                    // quarter of the way along the span.
                    curve.Add(new Point(minX + span * Math.Pow(t, power), Clamp(y)));
                }
            }

            if (maxX < 1)
                curve.Add(new Point(1, Clamp(knots[knots.Count - 1].Y)));

            return curve;
        }

        /// <summary>
        /// The slope is 0 where neighbouring secants change sign or one is flat; otherwise it is
        /// their weighted harmonic mean, which lies between them, so equal widths and secants 1 and
        /// 3 give 1.5. With two points, both ends take the one secant.
        /// </summary>
        private static double[] GetMonotoneSlopes(IReadOnlyList<double> xs, IReadOnlyList<double> ys)
        {
            int count = xs.Count;
            var secants = new double[count - 1];
            for (int i = 0; i < count - 1; i++)
                secants[i] = (ys[i + 1] - ys[i]) / (xs[i + 1] - xs[i]);

            var slopes = new double[count];
            slopes[0] = secants[0];
            slopes[count - 1] = secants[count - 2];
            for (int i = 1; i < count - 1; i++)
            {
                if (secants[i - 1] * secants[i] <= 0)
                {
                    slopes[i] = 0;
                    continue;
                }

                double before = xs[i] - xs[i - 1];
                double after = xs[i + 1] - xs[i];
                double weightBefore = 2 * after + before;
                double weightAfter = after + 2 * before;
                slopes[i] = (weightBefore + weightAfter) / (weightBefore / secants[i - 1] + weightAfter / secants[i]);
            }

            if (count > 2)
            {
                slopes[0] = GetEndSlope(xs[1] - xs[0], xs[2] - xs[1], secants[0], secants[1]);
                slopes[count - 1] = GetEndSlope(xs[count - 1] - xs[count - 2], xs[count - 2] - xs[count - 3], secants[count - 2], secants[count - 3]);
            }

            return slopes;
        }

        /// <summary>
        /// Widths 0.5 and 0.5 with secants 1 and 2 give (1.5 - 1) / 1 = 0.5. A slope against the
        /// near secant becomes 0, and a slope over three times the near secant is capped there when
        /// the secants change sign.
        /// </summary>
        private static double GetEndSlope(double nearWidth, double farWidth, double nearSecant, double farSecant)
        {
            double slope = ((2 * nearWidth + farWidth) * nearSecant - nearWidth * farSecant) / (nearWidth + farWidth);
            if (Math.Sign(slope) != Math.Sign(nearSecant))
                return 0;
            if (Math.Sign(nearSecant) != Math.Sign(farSecant) && Math.Abs(slope) > Math.Abs(3 * nearSecant))
                return 3 * nearSecant;

            return slope;
        }

        private static double Interpolate(IReadOnlyList<double> xs, IReadOnlyList<double> ys, IReadOnlyList<double> slopes, int segment, double x)
        {
            double width = xs[segment + 1] - xs[segment];
            double s = Math.Clamp((x - xs[segment]) / width, 0, 1);
            double s2 = s * s;
            double s3 = s2 * s;

            return (2 * s3 - 3 * s2 + 1) * ys[segment]
                + (s3 - 2 * s2 + s) * width * slopes[segment]
                + (-2 * s3 + 3 * s2) * ys[segment + 1]
                + (s3 - s2) * width * slopes[segment + 1];
        }

        private static double Clamp(double value)
        {
            return Math.Clamp(value, 0, 1);
        }
    }
}
