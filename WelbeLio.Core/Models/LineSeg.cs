using WelbeLio.Common.BaseElement;

namespace WelbeLio.Core.Models
{
    /// <summary>
    /// 线段
    /// </summary>
    public struct LineSeg
    {
        #region 字段
        /// <summary>
        /// 起点
        /// </summary>
        public Point sPoint;
        /// <summary>
        /// 终点
        /// </summary>
        public Point ePoint;


        #endregion
        /// <summary>
        /// As a struct it is copied by value; default(LineSeg) leaves both endpoints at Point's
        /// default.
        /// </summary>
        public LineSeg(Point a, Point b)
        {
            sPoint = a;
            ePoint = b;
        }



    }
}
