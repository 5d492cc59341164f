using WelbeLio.Common.Interface.Map;
using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.Map
{
    /// <summary>
    /// 线路实体
    /// </summary>
    [SugarTable("map_lines")]
    public class LineEntity : EntityAudit , IMap, IFloor
    {
        /// <summary>
        /// 线路名称
        /// </summary>
        public string LineName { get; set; }

        /// <summary>
        /// 所在地图
        /// </summary>
        public string MapName { get; set; }

        /// <summary>
        /// 起始点
        /// </summary>
        public string StartPoint { get; set; }

        /// <summary>
        /// 起始点
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string StartNodeName { get; set; }

        /// <summary>
        /// 结束点
        /// </summary>
        public string EndPoint { get; set; }

        /// <summary>
        /// 结束点
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string EndNodeName { get; set; }

        /// <summary>
        /// 线路类型(0:直线,1:折线(预留)，2：曲线)
        /// </summary>
        public int LineType { get; set; }

        /// <summary>
        /// 通行类型(0:双向,1:单向)
        /// </summary>
        public int TrafficType { get; set; }

        /// <summary>
        /// 允许方向(0:无限制,1:正向,2:反向)
        /// </summary>
        public int Direction { get; set; }

        /// <summary>
        /// 所在楼层
        /// </summary>
        public int Floor { get; set; } = 1;

        /// <summary>
        /// 颜色
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string LineColor { get; set; }

        /// <summary>
        /// 线宽 
        /// </summary>
        public double LineThick { get; set; }

        /// <summary>
        /// 速度限制
        /// </summary>
        public double MaxSpeed { get; set; }

        /// <summary>
        /// 速度限制
        /// </summary>
        public double MinSpeed { get; set; }

        /// <summary>
        /// 防碰撞类型
        /// </summary>
        public int AnticollisionType { get; set; }

        /// <summary>
        /// 需要停止 
        /// </summary>
        public int NeedStop { get; set; }

        /// <summary>
        /// 只能换向路线
        /// </summary>
        public int Rotation { get; set; }

        /// <summary>
        /// SD切换 
        /// </summary>
        public int SD { get; set; } = 1;

        /// <summary>
        /// 距离防碰撞车辆ID 
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string CarIds { get; set; }

        /// <summary>
        /// 地图线路序号 
        /// </summary>
        public int MapNum { get; set; }

        /// <summary>
        /// 精度 
        /// </summary>
        public int TargetAccuracy { get; set; } = 2;

        /// <summary>
        /// 二级切割的路径 
        /// </summary>
        [SugarColumn(IsNullable = true, ColumnDataType = "text")]
        public string Difference { get; set; }

    }
}
