namespace WelbeLio.Common.Enums
{
    /// <summary>
    /// 任务类型 (中文名与英文名为同一值; 下发给小车的 TaskModel.TaskType: 1搬运 3充电 5离开; 待命 6 见 CarModel.RealTaskType)
    /// </summary>
    public enum TaskType
    {
        Dispersed = 0,
        Move = 1,
        Charge = 3,
        充电 = Charge,
        Back = 5,
        StandBy = 6,
        待命 = StandBy,
        MoveToCharge = 7,
    }

    /// <summary>
    /// 任务状态 (中文名与英文名为同一值)
    /// </summary>
    public enum AgvTaskStatus
    {
        Pending = 0,
        UnExecute = Pending,
        未执行 = Pending,
        Going = 1,
        执行中 = Going,
        Completed = 2,
        已完成 = Completed,
        Deleted = 3,
        已删除 = Deleted,
    }

    /// <summary>
    /// 节点类型
    /// </summary>
    public enum NodeType
    {
    }
}
