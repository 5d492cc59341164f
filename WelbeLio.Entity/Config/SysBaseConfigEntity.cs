using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.Config
{
    /// <summary>
    /// 系统基本配置
    /// </summary>
    [SugarTable("sysconfig_base")]
    public class SysBaseConfigEntity:EntityAudit
    {
        /// <summary>
        /// 日志清除天数
        /// </summary>
        public int LogClearDays { get; set; } = 7;

        /// <summary>
        /// 是否启用自动获取IP
        /// </summary>
        public bool AutoGetIpEnable { get; set; }

        /// <summary>
        /// 是否启用485转换
        /// </summary>
        public bool DTUEnable { get; set; }

        /// <summary>
        /// DTU通讯口
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string DTUPort { get; set; }

    }
}
