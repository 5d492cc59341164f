using WelbeLio.Common.Interface.Map;
using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.Map
{
    /// <summary>
    /// 容量区实体
    /// </summary>
    [SugarTable("map_capacitys")]
    public class CapacityEntity : EntityAudit, IMap, IFloor
    {
        /// <summary>
        /// 节点名称
        /// </summary>
        public string CapacityName { get; set; }

        /// <summary>
        /// 所在地图
        /// </summary>
        public string MapName { get; set; }

        /// <summary>
        /// 容量区坐标数据
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string CapacityPoints { get; set; }

        /// <summary>
        /// 所在楼层
        /// </summary>
        public  int Floor { get; set; } = 1;

        /// <summary>
        /// 容量区颜色
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string CapacityColor { get; set; }

        /// <summary>
        /// 承载车辆数
        /// </summary>
        public  int CarCount { get; set; } = 1;
    }
}
