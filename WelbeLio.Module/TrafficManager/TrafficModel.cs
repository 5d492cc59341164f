namespace WelbeLio.Module.TrafficManager
{
    /// <summary>
    /// 交通管制类
    /// </summary>
    public enum TrfficMode
    {
        /// <summary>
        /// 不做任何处理
        /// </summary>
        None,
        /// <summary>
        /// 停止
        /// </summary>
        Stop,
        /// <summary>
        /// 撤销停止
        /// </summary>
        RecoverStop
    }
}
