namespace WelbeLio.Core.Models.Task
{
    /// <summary>
    /// 门架移动值
    /// </summary>
    public class TineMoveInfo
    {
        /// <summary>
        /// 行走高度
        /// </summary>
        public int WalkTineHeight { get; set; }
        /// <summary>
        /// 准备取料开高度(不下降)
        /// </summary>
        public int PreparePickTineHeight { get; set; }
        /// <summary>
        /// 取料开高度(下降)
        /// </summary>
        public int PickTineHeight { get; set; }
        /// <summary>
        /// 准备放料高度(放料高度-挡板高度-热片厚度-50)
        /// </summary>
        public int PrepareDropTineHeight { get; set; }
        /// <summary>
        /// 放料高度(传感器测出来的高度)
        /// </summary>
        public int DropTineHeight { get; set; }
        /// <summary>
        /// 取料前移距离
        /// </summary>
        public int PickTineForward { get; set; }
        /// <summary>
        /// 取料后退距离
        /// </summary>
        public int PickTineBack { get; set; }
        /// <summary>
        /// 放料前移距离
        /// </summary>
        public int DropTineForward { get; set; }
        /// <summary>
        /// 放料后退距离
        /// </summary>
        public int DropTineBack { get; set; }

    }
}
