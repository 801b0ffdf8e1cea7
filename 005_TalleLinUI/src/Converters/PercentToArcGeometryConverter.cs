/*
 * Draws a progress ring segment for a percentage. It starts at the top of a fixed circle and
 * sweeps clockwise. Zero, negative or unreadable input gives an empty geometry, and 100 or more
 * gives a full circle.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace TalleLin.UI.Converters
{
    public class PercentToArcGeometryConverter : IValueConverter
    {
        /// <summary>
        /// The centre and radius are in the geometry's own coordinates; a radius of 60 around (67,
        /// 67) keeps the stroke inside a 134-unit square.
        /// </summary>
        private static readonly Point Center = new(67, 67);
        private const double Radius = 60;
        private const double StartAngleDeg = -90;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!TryGetPercent(value, out var percent) || percent <= 0)
                return Geometry.Empty;

            // For 100%: return a full circle, not a line
            if (percent >= 100)
            {
                // At 100% the arc's end point would equal its start, and an arc between identical
                // points draws nothing, so an ellipse is used instead.
                return new EllipseGeometry(Center, Radius, Radius);
            }

            // For example, 25% sweeps 90° from -90° to 0°, ending at (127, 67). Over 50% the sweep
            // passes 180°, so IsLargeArc is set.
            var sweepDeg = 360.0 * percent / 100.0;

            var start = PointOnCircle(StartAngleDeg);
            var end = PointOnCircle(StartAngleDeg + sweepDeg);

            var figure = new PathFigure
            {
                StartPoint = start,
                IsClosed = false,
                IsFilled = false
            };

            figure.Segments.Add(new ArcSegment
            {
                Point = end,
                Size = new Size(Radius, Radius),
                IsLargeArc = sweepDeg > 180.0,
                SweepDirection = SweepDirection.Clockwise
            });

            var geom = new PathGeometry(new[] { figure });

            return geom;
        }

        private static bool TryGetPercent(object value, out double percent)
        {
            percent = 0;
            if (value == null) return false;

            if (value is int i) { percent = i; return true; }
            if (value is double d) { percent = d; return true; }

            // Any other type is parsed from its text with the invariant culture, so "12.5" works
            // and "12,5" fails.
            var s = value as string ?? value.ToString();
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out percent);
        }

        private static Point PointOnCircle(double angleDeg)
        {
            var rad = angleDeg * Math.PI / 180.0;
            return new Point(Center.X + Radius * Math.Cos(rad),
                Center.Y + Radius * Math.Sin(rad));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
