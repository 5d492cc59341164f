using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.Config
{
    /// <summary>
    /// 防碰撞配置
    /// </summary>
    [SugarTable("sysconfig_traffic")]
    public class TrafficConfigEntity : EntityAudit
    {
        /// <summary>
        /// 防碰撞距离
        /// </summary>
        public int CollisionDistance { get; set; } = 9000;

        /// <summary>
        /// 防碰撞车辆停止距离
        /// </summary>
        public int CapacityStopDistance { get; set; } = 3000;

        /// <summary>
        /// 减速系数
        /// </summary>
        public double StopRate { get; set; } = 0.8;

        /// <summary>
        /// 是否展示防碰撞区域
        /// </summary>
        public bool IsShowCollisionRegion { get; set; }

        /// <summary>
        /// 自由区优先规避主线
        /// </summary>
        public bool StorageAvoidMainRoad { get; set; }
    }
}
