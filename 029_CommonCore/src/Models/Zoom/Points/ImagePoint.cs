using System;
using System.Windows;

namespace Common.Core.Models.Zoom.Points
{
    /// <summary>
    /// A point on the image given relative to its size: (0, 0) is the top left corner and (1, 1)
    /// the bottom right one, whatever the zoom.
    /// </summary>
    public readonly struct ImagePoint
    {
        public ImagePoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }

        public Point ToPoint() => new Point(X, Y);

        public static bool operator ==(ImagePoint left, ImagePoint right) => left.X == right.X && left.Y == right.Y;

        public static bool operator !=(ImagePoint left, ImagePoint right) => !(left == right);

        public override bool Equals(object obj) => obj is ImagePoint other && this == other;

        public override int GetHashCode() => HashCode.Combine(X, Y);

        public static explicit operator ImagePoint(Point point) => new ImagePoint(point.X, point.Y);
    }
}
