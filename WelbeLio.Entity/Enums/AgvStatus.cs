namespace WelbeLio.Entity.Enums
{
    /// <summary>
    /// 小车调度状态 (CarModel.CarStatus: 0 空闲, 1 任务中)
    /// </summary>
    public enum AgvStatus
    {
        /// <summary>
        /// Same value as CarStatus.Free; both are stored as 0.
        /// </summary>
        Idle = 0,
    }
}
