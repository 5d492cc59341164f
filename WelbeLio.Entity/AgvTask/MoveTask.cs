using System;

namespace WelbeLio.Entity.AgvTask
{
    /// <summary>
    /// 每一个Move的信息
    /// </summary>
    public class MoveTask
    {
        /// <summary>
        /// 移动类型
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 终点节点
        /// </summary>
        public string EndNode { get; set; }

        /// <summary>
        /// x坐标
        /// </summary>
        public int TargetX { get; set; }

        /// <summary>
        /// y坐标
        /// </summary>
        public int TargetY { get; set; }

        /// <summary>
        /// 偏移角度
        /// </summary>
        public double OffsetAngle { get; set; }

        /// <summary>
        /// 叉齿高度
        /// </summary>
        public int TineHeight { get; set; }

        /// <summary>
        /// 行驶方向
        /// </summary>
        public int Direction { get; set; }
    }
}
