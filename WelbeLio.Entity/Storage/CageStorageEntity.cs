using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.Storage
{
    /// <summary>
    /// 货架实体
    /// </summary>
    [SugarTable("storage_cage")]
    public class CageStorageEntity : EntityAudit
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string Type { get; set; }

        /// <summary>
        /// 总层数
        /// </summary>
        public int TotalLayer { get; set; } = 1;

        /// <summary>
        /// 绑定车辆
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string BindCarIDs { get; set; }

        /// <summary>
        /// 取货点高度不一致是否开启,针对动态叉齿
        /// </summary>
        public bool EnableTineHeight { get; set; }

        /// <summary>
        /// 取货是否需要停止,针对动态叉齿
        /// </summary>
        public bool PickNeedStop { get; set; }

        /// <summary>
        /// 卸货是否需要停止,针对动态叉齿
        /// </summary>
        public bool DropNeedStop { get; set; }

        /// <summary>
        /// 回退距离启用,针对动态叉齿
        /// </summary>
        public bool ArcBackEnable { get; set; }
    }
}
