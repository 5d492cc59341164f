namespace WelbeLio.Common.Enums
{
    /// <summary>
    /// 任务规划模式
    /// </summary>
    public enum PlanMode
    {
        /// <summary>非标准 (按步骤逐个规划)</summary>
        NonStandard,
        /// <summary>移动</summary>
        Move,
        /// <summary>单取货</summary>
        Pick,
        SinglePick,
        /// <summary>单取单放</summary>
        PickToDrop,
        SingleGeneral,
        /// <summary>多取多放</summary>
        MutiPickToDrop,
        MutiGeneral,
        /// <summary>充电</summary>
        Charge,
        MoveToCharge,
        /// <summary>待命</summary>
        StandBy,
    }
}
