using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.Config
{
    /// <summary>
    /// 车辆外形属性配置
    /// </summary>
    [SugarTable("sysconfig_carbody")]
    public class CarBodyConfigEntity : EntityAudit
    {
        /// <summary>
        /// 车辆ID
        /// </summary>
        public int CarId { get; set; }

        /// <summary>
        /// 车辆宽度
        /// </summary>
        public int Width { get; set; } = 1000;

        /// <summary>
        /// 车辆长度
        /// </summary>
        public int Length { get; set; } = 2000;

        /// <summary>
        /// 车身中心至前端距离
        /// </summary>
        public int CenterToHeader { get; set; } = 1500;

        /// <summary>
        /// 车身中心至后端距离
        /// </summary>
        public int CenterToTail { get; set; } = 500;

    }
}
