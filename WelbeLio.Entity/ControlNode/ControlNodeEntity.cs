using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.ControlNode
{
    /// <summary>
    /// 控制点配置信息
    /// </summary>
    [SugarTable("controlNode")]
    public class ControlNodeEntity: EntityAudit
    {
        /// <summary>
        /// 控制点名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 控制点坐标
        /// </summary>
        public string NodePoint { get; set; }

        /// <summary>
        /// 策略号
        /// </summary>
        public int StrategyNo { get; set; }

        /// <summary>
        /// 策略设置开关
        /// </summary>
        public int Enable { get; set; }

        /// <summary>
        /// 起始角度
        /// </summary>
        public double StartAngle { get; set; }

        /// <summary>
        /// 终止角度
        /// </summary>
        public double EndAngle { get; set; }

        /// <summary>
        /// 步骤序号
        /// </summary>
        public int MajorStepNo { get; set; }

        /// <summary>
        /// 下发策略码 1 顶升 2 下降 3 伸叉 4 叉回 5 就绪判断码
        /// </summary>
        public int StepNo { get; set; }

        /// <summary>
        /// 是否需要停止
        /// </summary>
        public int NeedStop { get; set; }

        /// <summary>
        /// 顶升长度
        /// </summary>
        public int TineInitial { get; set; }

        /// <summary>
        /// 顶升差异值
        /// </summary>
        public int TineDifference { get; set; }

        /// <summary>
        /// 控制点动作(1抬升 2 下降 3上料 4下料 5什么都不做)
        /// </summary>
        public int Action { get; set; }

        /// <summary>
        /// 标志地址(交互地址)
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string FlagAddress { get; set; }

        /// <summary>
        /// 走行距离(单位：MM)(叉回控制点为回退距离,其他控制点为取货或者卸货的 一个最小移动单位)
        /// </summary>
        public int MoveDistance { get; set; }
    }
}
