using WelbeLio.Common.Interface.Map;
using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.Map
{
    /// <summary>
    /// 转向点实体
    /// </summary>
    [SugarTable("map_turnAheads")]
    public class TurnAheadEntity:EntityAudit, IMap, IFloor
    {
        /// <summary>
        /// 节点名称
        /// </summary>
        public string TurnAheadName { get; set; }

        /// <summary>
        /// 所在地图
        /// </summary>
        public string MapName { get; set; }

        /// <summary>
        /// 所在线路
        /// </summary>
        public string TurnLineName { get; set; }

        /// <summary>
        /// 所在楼层
        /// </summary>
        public int Floor { get; set; } = 1;

        /// <summary>
        /// 转弯半径
        /// </summary>
        public double TurnRadius { get; set; }

        /// <summary>
        /// 转向类型
        /// </summary>
        public int TurnClass { get; set; }

        /// <summary>
        /// 转向速度
        /// </summary>
        public double TurnSpeed { get; set; }

    }
}
