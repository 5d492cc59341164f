using System;
using WelbeLio.Common.BaseElement;

namespace WelbeLio.Common.Helpers
{
    /// <summary>
    /// 平面几何计算 (角度单位: 度)
    /// </summary>
    public static class MathHelper
    {
        /// <summary>
        /// 两点距离
        /// </summary>
        public static double GetDistance(double x1, double y1, double x2, double y2)
        {
            return Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
        }

        /// <summary>
        /// 两点距离
        /// </summary>
        public static double GetDistanceOfTwoPoints(Point p1, Point p2)
        {
            return GetDistance(p1.X, p1.Y, p2.X, p2.Y);
        }

        /// <summary>
        /// 线段 (x1,y1)-(x2,y2) 上距一端 distance 的点:
        /// type 1 从终点向起点退回 distance (转弯缓存后的新终点), 否则从起点向终点前进 distance
        /// </summary>
        public static Point GetPoint(double x1, double y1, double x2, double y2, double distance, int type)
        {
            var length = GetDistance(x1, y1, x2, y2);
            if (length == 0)
            {
                return new Point(x2, y2);
            }
            var rate = distance / length;
            return type == 1
                ? new Point(x2 - (x2 - x1) * rate, y2 - (y2 - y1) * rate)
                : new Point(x1 + (x2 - x1) * rate, y1 + (y2 - y1) * rate);
        }

        /// <summary>
        /// 从 point 沿 angle 方向前进 distance 的点
        /// </summary>
        public static Point GetPointByAngleDis(Point point, double distance, double angle)
        {
            var arc = angle * Math.PI / 180;
            return new Point(point.X + distance * Math.Cos(arc), point.Y + distance * Math.Sin(arc));
        }

        /// <summary>
        /// 向量 p1->p2 的方向角 [0, 360)
        /// </summary>
        public static double GetAngleByTwoPoints(Point p1, Point p2)
        {
            var angle = GetAngleByYX(p2.Y - p1.Y, p2.X - p1.X);
            return angle < 0 ? angle + 360 : angle;
        }

        /// <summary>
        /// 向量 (x, y) 的方向角 (-180, 180]
        /// </summary>
        public static double GetAngleByYX(double y, double x)
        {
            return Math.Atan2(y, x) * 180 / Math.PI;
        }

        /// <summary>
        /// 两个方向角之差 angle1 - angle2, 归到 (-180, 180]
        /// </summary>
        public static double GetAngleBy(double angle1, double angle2)
        {
            var angle = (angle1 - angle2) % 360;
            if (angle > 180)
            {
                angle -= 360;
            }
            else if (angle <= -180)
            {
                angle += 360;
            }
            return angle;
        }
    }
}
