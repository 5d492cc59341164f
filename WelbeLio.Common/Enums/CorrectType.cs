namespace WelbeLio.Common.Enums
{
    /// <summary>
    /// 任务行矫正方式 (TaskRow.CorrectType)
    /// </summary>
    public enum CorrectType
    {
        /// <summary>充电对接</summary>
        DockCharge = 6,
    }
}
