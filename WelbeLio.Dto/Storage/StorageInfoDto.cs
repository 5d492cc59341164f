/*
 * One storage slot: a required name, a layer, an owning vehicle, status and lock flags, fork
 * travel lengths and X and Y offsets.
 */
using System.ComponentModel.DataAnnotations;

namespace WelbeLio.Dto.Storage
{
    public class StorageInfoDto
    {
        [Required]
        public string Name { get; set; }
        /// <summary>
        /// Falls back to 1 when not supplied.
        /// </summary>
        public int Layer { get; set; } = 1; // 所属层
        public int CarId { get; set; }
        public int Status { get; set; }
        public bool IsLocked { get; set; }
        /// <summary>
        /// Height and the fork lengths are ints, while XOffSet and YOffSet are doubles, so only the
        /// offsets hold fractions.
        /// </summary>
        public int Height { get; set; }
        public int TineHeightDifference { get; set; }   // 货叉高度差
        public int PickTineForward { get; set; }    // 取货时货叉前伸长度
        public int PickTineBack { get; set; }   // 取货时货叉后撤长度
        public int DropTineForward { get; set; }    // 放货时货叉前伸长度
        public int DropTineBack { get; set; }   // 放货时货叉后撤长度
        public int DropBackDistance { get; set; }   // 行进中放料退货距离
        public double XOffSet { get; set; }
        public double YOffSet { get; set; }
        public int ForkDirection { get; set; }
    }
}
