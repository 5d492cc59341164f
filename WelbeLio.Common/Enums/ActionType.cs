namespace WelbeLio.Common.Enums
{
    /// <summary>
    /// 控制点动作 (ControlNodeEntity.Action); 4-7 为小车动作, 其余为外部接口交互
    /// </summary>
    public enum ActionType
    {
        外部接口写 = 1,
        外部接口读 = 2,
        定位上升 = 4,
        定位下降 = 5,
        小车直行 = 6,
        小车后退 = 7,
    }
}
