using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.Config
{
    /// <summary>
    /// 路径规划配置
    /// </summary>
    [SugarTable("sysconfig_taskplan")]
    public class TaskPlanConfigEntity:EntityAudit
    {
        /// <summary>
        /// 路径规划起始点死区
        /// </summary>
        public int StartToLerance { get; set; } = 500;

        /// <summary>
        /// 路径规划容错距离
        /// </summary>
        public double DistanceOffSet { get; set; } = 4000;

        /// <summary>
        /// 线路最大下降角度
        /// </summary>
        public double MaxAngleDrop { get; set; } = 100;

        /// <summary>
        /// 线路最小下降角度
        /// </summary>
        public double MinAngleDrop { get; set; } = 30;

        /// <summary>
        /// 最大回退速度(回退下降角大于最大下降角，速度固定为此速度)
        /// </summary>
        public double MaxBackSpeed { get; set; } = 30;

        /// <summary>
        /// 默认的最小速度
        /// </summary>
        public double MinBackSpeed { get; set; } = 3;
    }
}
