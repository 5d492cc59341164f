/*
 * One stop in a task's node list: a required node name and node type, a layer that defaults to 1,
 * and an optional barcode.
 */
using WelbeLio.Common.Attributes;
using WelbeLio.Common.Enums;
using System.ComponentModel.DataAnnotations;

namespace WelbeLio.Dto.AgvTask
{
    public class TaskNodeDto
    {
        [Required]
        public string Node { get; set; }

        /// <summary>
        /// Stays 1 when the client leaves the layer out.
        /// </summary>
        public int Layer { get; set; } = 1;

        [Required]
        public int NodeType { get; set; }

        public string BarCode { get; set; }

    }
}
