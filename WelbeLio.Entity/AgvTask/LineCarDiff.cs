namespace WelbeLio.Entity.AgvTask
{
    /// <summary>
    /// 一个被切割的线的各种车辆的差异值
    /// </summary>
    public class LineCarDiff
    {
        /// <summary>
        /// 车辆Id
        /// </summary>
        public int CarID { get; set; }

        /// <summary>
        /// 差异轨迹 
        /// </summary>
        public int Difference { get; set; }
    }
}
