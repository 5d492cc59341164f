namespace WelbeLio.Core.Models.Config.Car
{
    /// <summary>
    /// 小车调度状态 (CarModel.CarStatus)
    /// </summary>
    public enum CarStatus
    {
        /// <summary>
        /// -1 stays distinct from Free, which equals an int's default.
        /// </summary>
        Undefined = -1,
        /// <summary>空闲</summary>
        Free = 0,
    }
}
