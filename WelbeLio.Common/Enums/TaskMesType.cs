namespace WelbeLio.Common.Enums
{
    /// <summary>
    /// 任务步骤 (TaskMesBase / MoveTask) 的 Type
    /// </summary>
    public enum TaskMesType
    {
        /// <summary>储位放货</summary>
        Drop_Node = 2,
        /// <summary>移动</summary>
        Move = 3,
        /// <summary>自定位放货</summary>
        Drop_Self = 4,
        /// <summary>自定位取货</summary>
        Pick_Self = 5,
    }
}
