/*
 * Geometry helpers: a test for whether two segments intersect, and a point projected from a start
 * point along an angle for a given length.
 */
using System;
using System.Linq;
using WelbeLio.Common.BaseElement;

namespace WelbeLio.Core.Utility
{
    public class MethodsInterface
    {
        public static bool judgeCross(Point a, Point b, Point c, Point d)
        {
            // The bounding boxes are checked first. If the boxes of ab and cd do not overlap, the
            // segments cannot meet, and the cross products are skipped.
            if (Math.Min(a.X, b.X) <= Math.Max(c.X, d.X) &&
    Math.Min(c.X, d.X) <= Math.Max(a.X, b.X) &&
    Math.Min(a.Y, b.Y) <= Math.Max(c.Y, d.Y) &&
    Math.Min(c.Y, d.Y) <= Math.Max(a.Y, b.Y))
            {
                double da1X = (c.X - a.X) * (b.Y - a.Y) - (b.X - a.X) * (c.Y - a.Y);
                double da2X = (d.X - a.X) * (b.Y - a.Y) - (b.X - a.X) * (d.Y - a.Y);
                double db1x = (a.X - c.X) * (d.Y - c.Y) - (d.X - c.X) * (a.Y - c.Y);
                double db2x = (b.X - c.X) * (d.Y - c.Y) - (d.X - c.X) * (b.Y - c.Y);
                // The cross products require c and d to lie on opposite sides of line ab, or on
                // it, and likewise a and b relative to cd. The small tolerance lets touching
                // endpoints count as a crossing.
                if (da1X * da2X <= 1E-8 && db1x * db2x <= 1E-8)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// The angle is in degrees. For example, start (0,0), angle 90 and length 10 give (0,10),
        /// because the int cast truncates the tiny cosine term to 0.
        /// </summary>
        public static Point GetEndPoint(Point StartPoint, double angle, double length)
        {
            return new Point()
            {
                X = (int)(StartPoint.X + Math.Cos(angle * Math.PI / 180) * length),
                Y = (int)(StartPoint.Y + Math.Sin(angle * Math.PI / 180) * length),

            };
        }


    }
}
