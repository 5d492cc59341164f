using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.Config
{
    /// <summary>
    /// 车辆基础配置
    /// </summary>
    [SugarTable("sysconfig_carbase")]
    public class CarBaseConfigEntity:EntityAudit
    {
        /// <summary>
        /// 车辆ID
        /// </summary>
        public int CarId { get; set; }

        /// <summary>
        /// 车辆IP
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// 车辆端口
        /// </summary>
        public int Port { get; set; } = 8182;

        /// <summary>
        /// 充电点
        /// </summary>
        public string ChargeNode { get; set; }

        /// <summary>
        /// 待机点
        /// </summary>
        public string StandByNode { get; set; }

        /// <summary>
        /// 充电角度
        /// </summary>
        public double ChargeAngle { get; set; }

        /// <summary>
        /// 行走时的叉齿高度
        /// </summary>
        public int WalkTineHeight { get; set; } = 300;

        /// <summary>
        /// 大于此距离时 走二级回退
        /// </summary>
        public int ArcBackLength { get; set; }

        /// <summary>
        /// 车辆轨迹颜色
        /// </summary>
        public string LineColor { get; set; } = "#FFFFFF";
    }
}
