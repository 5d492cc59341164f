/*
 * Holds a mutable planar coordinate and converts it to and from "X,Y" text in the invariant
 * culture, so the separator and decimal point never depend on the server locale.
 */
using System;
using System.Globalization;

namespace WelbeLio.Common.BaseElement
{
    /// <summary>
    /// 平面坐标点, 文本形式 "X,Y"
    /// </summary>
    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        /// <summary>
        /// 解析 "X,Y"
        /// </summary>
        public static Point Parse(string text)
        {
            var parts = text.Split(',');
            // Throws when text is null, has no comma, or one of the first two parts is not a
            // number; any parts after the second are ignored.
            return new Point(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
        }

        public static bool TryParse(string text, out Point point)
        {
            point = new Point();
            // Null text fails. "1.5,-2" gives (1.5, -2), while "1" and "1,2,3" both fail the
            // exactly-two-parts check.
            var parts = text?.Split(',');
            if (parts == null || parts.Length != 2
                || !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
                || !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
            {
                return false;
            }
            point = new Point(x, y);
            return true;
        }

        public override string ToString()
        {
            return string.Concat(X.ToString(CultureInfo.InvariantCulture), ",", Y.ToString(CultureInfo.InvariantCulture));
        }
    }

    public static class PointExtension
    {
        /// <summary>
        /// 坐标相同
        /// </summary>
        public static bool EqualTo(this Point point, Point other)
        {
            // Uses exact == on both coordinates, with no tolerance.
            return point.X == other.X && point.Y == other.Y;
        }
    }
}
