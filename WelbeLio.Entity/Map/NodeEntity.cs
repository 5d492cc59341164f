using WelbeLio.Common.Enums;
using WelbeLio.Common.Interface.Map;
using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.Map
{
    /// <summary>
    /// 节点实体
    /// </summary>
    [SugarTable("map_nodes")]
    public class NodeEntity:EntityAudit, IMap, IFloor
    {
        /// <summary>
        /// 节点名称
        /// </summary>
        public string NodeName { get; set; }

        /// <summary>
        /// 所在地图
        /// </summary>
        public string MapName { get; set; }

        /// <summary>
        /// 坐标X
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// 坐标Y
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// 所在楼层
        /// </summary>
        public int Floor { get; set; } = 1;

        /// <summary>
        /// 节点类型
        /// </summary>
        public NodeType NodeType { get; set; }
    }
}
