/*
 * Whole map: a required name with its nodes, lines, capacity regions and turn aheads.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using WelbeLio.Common.Interface.Map;

namespace WelbeLio.Dto.Map
{
    public class MapDto : IMap
    {
        [Required]

        public string MapName { get; set; }

        /// <summary>
        /// None of the four collections is Required, so any of them can be null when the client
        /// leaves it out.
        /// </summary>
        public IEnumerable<NodeDto> Nodes { get; set; }

        public IEnumerable<LineDto> Lines { get; set; }

        public IEnumerable<CapacityDto> Capacitys { get; set; }

        public IEnumerable<TurnAheadDto> TurnAheads { get; set; }
    }
}
