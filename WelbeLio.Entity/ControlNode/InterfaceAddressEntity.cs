using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.ControlNode
{
    /// <summary>
    /// 交互地址实体
    /// </summary>
    [SugarTable("controlNode_interfaceAddress")]
    public class InterfaceAddressEntity : EntityAudit
    {
        /// <summary>
        /// 交互地址标志
        /// </summary>
        public string FlagAddress { get; set; }

        /// <summary>
        /// 交互地址描述
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string Description { get; set; }

        /// <summary>
        /// 交互地址类型(10载具，11货物,12料感,13载具高,14叉齿高)
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string InterfaceType { get; set; }

        /// <summary>
        /// 交互地址实际地址
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string RealAddress { get; set; }

        /// <summary>
        /// 交互地址实际数据
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string Message { get; set; }
    }
}
