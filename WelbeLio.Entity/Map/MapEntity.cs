using WelbeLio.Common.Interface.Map;
using WelbeLio.Entity.Base;
using SqlSugar;
using System.Collections.Generic;

namespace WelbeLio.Entity.Map
{
    /// <summary>
    /// 地图实体
    /// </summary>
    [SugarTable("map")]
    public class MapEntity : EntityCreate, IMap
    {
        /// <summary>
        /// 地图名称
        /// </summary>
        public string MapName { get; set; }

        /// <summary>
        /// 节点集合
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public List<NodeEntity> Nodes { get; set; }

        /// <summary>
        /// 线集合
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public List<LineEntity> Lines { get; set; }

        /// <summary>
        /// 容量区集合
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public List<CapacityEntity> Capacitys { get; set; }

        /// <summary>
        /// 转向点集合
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public List<TurnAheadEntity> TurnAheads { get; set; }

    }
}
