namespace WelbeLio.Common.Enums
{
    /// <summary>
    /// 任务行停车标记 (TaskRow.NeedStop)
    /// </summary>
    public enum TaskRowNeedStop
    {
        /// <summary>到点停车, 等待恢复</summary>
        Stop = 1,
    }
}
