using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.Config
{
    /// <summary>
    /// 任务基本配置
    /// </summary>
    [SugarTable("sysconfig_taskbase")]
    public class TaskBaseConfigEntity:EntityAudit
    {
        /// <summary>
        /// 自由任务间隔时间 
        /// </summary>
        public double FreeIntervalTime { get; set; } = 5;

        /// <summary>
        /// 前道放货回退是否放下叉齿
        /// </summary>
        public bool PickBackTineDownEnable { get; set; }

        /// <summary>
        /// 充电点半径
        /// </summary>
        public double ChargeNodeRadius { get; set; } = 500;

        /// <summary>
        /// 待机点半径
        /// </summary>
        public double StandByNodeRadius { get; set; } = 500;

        /// <summary>
        /// 待机完成自动删除
        /// </summary>
        public bool StandByDeleteEnable { get; set; }

        /// <summary>
        /// 是否启用线路脱离检测
        /// </summary>
        public bool CheakleaveEnable { get; set; }

        /// <summary>
        /// 任务完成放下叉齿
        /// </summary>
        public bool TineDownEnable { get; set; }

        /// <summary>
        /// 启用全局转弯偏移
        /// </summary>
        public bool GlobalTurnAheadEnable { get; set; }

        /// <summary>
        /// 全局转弯偏移半径
        /// </summary>
        public double GlobalTurnAheadRadius { get; set; }
    }
}
