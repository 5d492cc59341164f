/*
 * Provides a 2D vector struct and geometry helpers that work on System.Drawing points. PlaneVector
 * holds a pair of doubles and can be built as the difference of two points (destination minus
 * source). Commonee uses these vectors to measure angles with GetAngle, then uses GetAngle and
 * GetFarthestPointF to trace the outer border of a point set. The trace walks from one border
 * vertex to the next, always taking the point that makes the widest angle with the previous edge.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace WelbeLio.Module.TrafficManager
{
    /// <summary>
    /// 平面向量，二维向量，点
    /// 数学类公共方法
    /// </summary>
    public struct PlaneVector
    {
        /// <summary>
        /// Set to (0,0) by the static constructor, which equals the default value of the struct.
        /// </summary>
        public static readonly PlaneVector Empty;

        private double _X;
        private double _Y;

        /// <summary>
        /// X AXIS
        /// </summary>
        public double X
        {
            get
            {
                return this._X;
            }
            set
            {
                this._X = value;
            }
        }

        /// <summary>
        /// Y AXIS
        /// </summary>
        public double Y
        {
            get
            {
                return this._Y;
            }
            set
            {
                this._Y = value;
            }
        }

        public PlaneVector(double x, double y)
        {
            this._X = x;
            this._Y = y;
        }

        /// <summary>
        /// Each two-point constructor stores destination minus source, so the vector points from
        /// sourcePoint to destPoint.
        /// </summary>
        public PlaneVector(Point destPoint, Point sourcePoint)
        {
            this._X = destPoint.X - sourcePoint.X;
            this._Y = destPoint.Y - sourcePoint.Y;
        }

        public PlaneVector(PointF destPoint, PointF sourcePoint)
        {
            this._X = destPoint.X - sourcePoint.X;
            this._Y = destPoint.Y - sourcePoint.Y;
        }

        public PlaneVector(PlaneVector destPlaneVector, PlaneVector sourcePlaneVector)
        {
            this._X = destPlaneVector._X - sourcePlaneVector._X;
            this._Y = destPlaneVector._Y - sourcePlaneVector._Y;
        }

        /// <summary>
        /// Changes this instance in place; the static Add and the + operator return a new vector
        /// and leave their operands unchanged.
        /// </summary>
        public void Add(PlaneVector pv)
        {
            this._X += pv._X;
            this._Y += pv._Y;
        }

        public void Subtract(PlaneVector pv)
        {
            this._X -= pv._X;
            this._Y -= pv._Y;
        }

        /// <summary>
        /// Compares the doubles exactly, so two vectors that differ only by rounding are not equal;
        /// any object that is not a boxed PlaneVector gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is PlaneVector))
            {
                return false;
            }
            PlaneVector pv = (PlaneVector)obj;

            return pv.X == this.X
                    && pv.Y == this.Y
                    && pv.GetType().Equals(this.GetType());
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // For the vector (3,4) this gives "[3,4]".
            return string.Format("[{0},{1}]", this._X, this._Y);
        }

        static public PlaneVector operator +(PlaneVector left, PlaneVector right)
        {
            return PlaneVector.Add(left, right);
        }

        static PlaneVector()
        {
            PlaneVector.Empty = new PlaneVector(0, 0);
        }

        static public PlaneVector operator -(PlaneVector left, PlaneVector right)
        {
            return PlaneVector.Subtract(left, right);
        }

        /// <summary>
        /// Exact component comparison with no tolerance, the same test that Equals makes.
        /// </summary>
        static public bool operator ==(PlaneVector left, PlaneVector right)
        {
            return (left.X == right.X) && (left.Y == right.Y);
        }

        static public bool operator !=(PlaneVector left, PlaneVector right)
        {
            return !(left == right);
        }

        static public PlaneVector Add(PlaneVector left, PlaneVector right)
        {
            return new PlaneVector(left.X + right.X, left.Y + right.Y);
        }

        static public PlaneVector Subtract(PlaneVector left, PlaneVector right)
        {
            return new PlaneVector(left.X - right.X, left.Y - right.Y);
        }
    }

    public static class Commonee
    {
        /// <summary>
        /// 计算两向量夹角 弧度制
        /// </summary>
        /// <param name="sourcePlaneVector"></param>
        /// <param name="destPlaneVector"></param>
        /// <returns></returns>
        public static double GetAngle(PlaneVector sourcePlaneVector, PlaneVector destPlaneVector)
        {
            double result = 0;
            double sour = 0;
            double dest = 0;

            // Lengths of both vectors, needed to turn the dot product into the cosine of the angle
            // between them.
            sour = Math.Sqrt(sourcePlaneVector.X * sourcePlaneVector.X + sourcePlaneVector.Y * sourcePlaneVector.Y);
            dest = Math.Sqrt(destPlaneVector.X * destPlaneVector.X + destPlaneVector.Y * destPlaneVector.Y);

            result = sourcePlaneVector.X * destPlaneVector.X + sourcePlaneVector.Y * destPlaneVector.Y;
            // A zero-length vector has no direction, so the angle is reported as 0 instead of
            // dividing by zero.
            if (sour == 0 || dest == 0)
            {
                return 0;
            }

            result /= sour * dest;

            // Rounding can push the cosine a little past ±1, where Math.Acos returns NaN, so it is
            // clamped into [-1,1].
            if (result > 1)
            {
                result = 1;
            }
            else if (result < -1)
            {
                result = -1;
            }
            // The result is in radians from 0 to π; for (1,0) and (0,1) the dot product is 0, so
            // this returns π/2.
            return Math.Acos(result);
        }
        /// <summary>
        /// 获取规定点到点集中最远的点
        /// </summary>
        /// <param name="aPointF"></param>
        /// <param name="aPoints"></param>
        /// <returns></returns>
        public static PointF GetFarthestPointF(PointF aPointF, List<PointF> aPoints)
        {
            if (aPoints == null)
            {
                throw new ArgumentNullException("aPoints");
            }

            PointF result = PointF.Empty;
            double max = 0;
            double distance = 0;
            double xDistance = 0;
            double yDistance = 0;

            foreach (PointF itemPointF in aPoints)
            {
                xDistance = itemPointF.X - aPointF.X;
                yDistance = itemPointF.Y - aPointF.Y;

                // The comparison uses <=, so on equal distances the later point wins; an empty
                // list returns PointF.Empty.
                distance = Math.Sqrt(xDistance * xDistance + yDistance * yDistance);
                //点都重合时取点集中的点, 不是空点
                if (max <= distance)
                {
                    max = distance;
                    result = itemPointF;
                }
            }

            return result;
        }
        /// <summary>
        /// 快速凸包算法 获取 点集的凸包
        /// </summary>
        /// <param name="aPoints"></param>
        /// <returns></returns>
        public static List<PointF> GetBorderPointFs(List<PointF> aPoints)
        {
            List<PointF> result = new List<PointF>();

            if (aPoints == null)
            {
                throw new ArgumentNullException("aPoints");
            }
            // With fewer than three points every point is on the border, so a copy of the input is
            // returned unchanged.
            if (aPoints.Count < 3)
            {
                result.AddRange(aPoints);

                return result;
            }

            // A point at maximum distance from another point cannot lie strictly inside the hull,
            // so the walk begins on the border.
            PointF start = GetFarthestPointF(aPoints.First(), aPoints);
            PointF middle = start;

            // Seeding end with the first input point gives the first pass a reference direction to
            // measure angles against.
            PointF end = aPoints.First();
            PointF maxAnglePointF = PointF.Empty;
            //至少绕一圈: 起点可能就是原点(空点)
            do
            {
                // The reference edge points from the current vertex back to the previous one, so
                // the widest angle means the least turn away from the outside.
                PlaneVector baseLine = new PlaneVector(end, middle);

                double angle = 0;

                foreach (PointF itemPointF in aPoints)
                {
                    // A candidate that coincides with the current vertex gives a zero vector and
                    // scores 0; on equal angles the later point wins because of <=.
                    PlaneVector itemLine = new PlaneVector(itemPointF, middle);

                    double result1 = GetAngle(baseLine, itemLine);

                    if (angle <= result1)
                    {
                        angle = result1;
                        maxAnglePointF = itemPointF;
                    }
                }

                result.Add(maxAnglePointF);

                // Shifts the window by one step: the current vertex becomes the previous one, and
                // the chosen point becomes the current one.
                end = middle;
                middle = maxAnglePointF;
            }
            while (!start.Equals(maxAnglePointF));

            // The loop stops only after it picks start again, so start is the last element of the
            // result.
            return result;
        }
    }
}
