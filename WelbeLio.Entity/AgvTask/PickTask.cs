namespace WelbeLio.Entity.AgvTask
{
    /// <summary>
    /// 取货任务
    /// </summary>
    public class PickTask : TaskMesBase
    {
        /// <summary>
        /// 预备叉齿高度
        /// </summary>
        public int PrepareTineHeight { get; set; }

        /// <summary>
        /// 叉齿上升高度
        /// </summary>
        public int PickTineHeight { get; set; }

        /// <summary>
        /// 叉齿间距
        /// </summary>
        public int SpaceBetween { get; set; }

        /// <summary>
        /// 叉齿位置偏差
        /// </summary>
        public int Offset { get; set; }

        /// <summary>
        /// 偏移角度=偏移操作码
        /// </summary>
        public double OffsetAngle { get; set; }

        /// <summary>
        /// 物料宽度
        /// </summary>
        public int MaterialWidth { get; set; }

        /// <summary>
        /// 切停距离
        /// </summary>
        public int StopDistance { get; set; }

        /// <summary>
        /// 挡板高度
        /// </summary>
        public int BaffleHeight { get; set; }

        /// <summary>
        /// 热封厚度
        /// </summary>
        public int HotThickness { get; set; }

        /// <summary>
        /// RFID内容
        /// </summary>
        public string RFID { get; set; }

        /// <summary>
        /// 叉齿向前移动距离 
        /// </summary>
        public int ForkMoveToForwardDis { get; set; }

        /// <summary>
        /// 叉齿向后移动距离
        /// </summary>
        public int ForkBackMoveDis { get; set; }

        /// <summary>
        /// 是否读取rfid
        /// </summary>
        public int ReadRFID { get; set; }
    }
}
