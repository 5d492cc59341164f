using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.Map
{
    /// <summary>
    /// 当前操作地图实体
    /// </summary>
    [SugarTable("map_current")]
    public class CurrentMapEntity : EntityAudit
    {
        /// <summary>
        /// 地图名称
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string MapName { get; set; }

    }
}
