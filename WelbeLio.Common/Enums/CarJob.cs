namespace WelbeLio.Common.Enums
{
    /// <summary>
    /// 小车任务行计数 (NetClientObject.TaskRowIndex) 的复位值
    /// </summary>
    public enum CarJob
    {
        /// <summary>无任务</summary>
        IDLE = 0,
    }
}
