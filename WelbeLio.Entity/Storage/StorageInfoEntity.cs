using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.Storage
{
    /// <summary>
    /// 货位实体
    /// </summary>
    [SugarTable("storage_Info")]
    public class StorageInfoEntity : EntityAudit
    {
        /// <summary>
        /// /名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 层数
        /// </summary>
        public int Layer { get; set; }

        /// <summary>
        /// 车辆
        /// </summary>
        public int CarId { get; set; }

        /// <summary>
        /// 货位状态
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 锁定状态
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// 取货高度
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// 取货点高度差，与上次叉货点高度差值，静态叉齿不用
        /// </summary>
        public int TineHeightDifference { get; set; }

        /// <summary>
        /// 取货前插距离
        /// </summary>
        public int PickTineForward { get; set; }

        /// <summary>
        /// 取货后拨距离
        /// </summary>
        public int PickTineBack { get; set; }

        /// <summary>
        /// 卸货前插距离
        /// </summary>
        public int DropTineForward { get; set; }

        /// <summary>
        /// 卸货后拨距离
        /// </summary>
        public int DropTineBack { get; set; }

        /// <summary>
        /// 回退距离,静态叉齿叉货回退距离,动态叉齿叉货之后在节点停止后额外退一段距离
        /// </summary>
        public int DropBackDistance { get; set; }

        /// <summary>
        /// //相对位置x轴偏移
        /// </summary>
        public double XOffSet { get; set; }

        /// <summary>
        /// 相对位置y轴偏移
        /// </summary>
        public double YOffSet { get; set; }

        /// <summary>
        /// 货架支持的取货点方向(1：左，2，右，3：所有方向)
        /// </summary>
        public int ForkDirection { get; set; }
    }
}
