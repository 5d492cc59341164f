using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.Config
{
    /// <summary>
    /// 充电配置
    /// </summary>
    [SugarTable("sysconfig_charge")]
    public class ChargeConfigEntity:EntityAudit
    {
        /// <summary>
        /// 工作电量阀值
        /// </summary>
        public double MinWorkElectricity { get; set; } = 30.0;

        /// <summary>
        /// 允许工作电量阀值
        /// </summary>
        public double AllowWorkPowerThreshold { get; set; } = 70.0;

        /// <summary>
        /// 自由充电阀值
        /// </summary>
        public double FreeAutoChargeThreshold { get; set; } = 50.0;

        /// <summary>
        /// 是否启用自由充电
        /// </summary>
        public bool FreeAutoChargeEnable { get; set; }

        /// <summary>
        /// 共享充电地址
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string ShareChargeNode { get; set; }

        /// <summary>
        /// 共享充电车辆
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string ShareCarIds { get; set; }

    }
}
