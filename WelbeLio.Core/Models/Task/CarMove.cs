namespace WelbeLio.Core.Models.Task
{
    /// <summary>
    /// All three members are raw numbers, with no range or enum checks.
    /// </summary>
    public class CarMove
    {
        /// <summary>
        /// 小车方向
        /// </summary>
        public int Direction { get; set; }
        /// <summary>
        /// 小车速度
        /// </summary>
        public double Speed { get; set; }
        /// <summary>
        /// 转弯类型
        /// </summary>
        public int TurnType { get; set; }
    }
}
