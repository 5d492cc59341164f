/*
 * SqlSugar maps each record to a controlNode_interface row, tying a node name and task ID to a
 * flag address with write and read flags.
 */
using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.ControlNode
{
    [SugarTable("controlNode_interface")]
    public class ControlNodeInterfaceEntity : EntityAudit
    {
        [SugarColumn(IsNullable = true)]
        public string NodeName { get; set; }
        [SugarColumn(IsNullable = true)]
        public string TaskID { get; set; }
        /// <summary>
        /// The column accepts NULL, though the C# property is a plain int.
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public int WriteFlag { get; set; }
        [SugarColumn(IsNullable = true)]
        public int ReadFlag { get; set; }
        [SugarColumn(IsNullable = true)]
        public string FlagAddress { get; set; }
    }
}
