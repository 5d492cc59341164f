/*
 * Named map node with X and Y coordinates, a NodeType enum value and a floor that defaults to 1.
 */
using System.ComponentModel.DataAnnotations;
using WelbeLio.Common.Enums;
using WelbeLio.Common.Interface.Map;

namespace WelbeLio.Dto.Map
{
    public class NodeDto : IMap,IFloor
    {
        [Required]
        public string NodeName { get; set; }

        [Required]
        public string MapName { get; set; }

        public double X { get; set; }

        public double Y { get; set; }


        /// <summary>
        /// Bound to the NodeType enum, so the value is one of its members or an integer cast to it.
        /// </summary>
        public NodeType NodeType { get; set; }

        public int Floor { get; set; } = 1;
    }




}
