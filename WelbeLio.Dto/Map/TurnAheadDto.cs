/*
 * Turn-ahead entry tied to a map and to a line by required names, with radius, class, speed and a
 * floor that defaults to 1.
 */
using System.ComponentModel.DataAnnotations;
using WelbeLio.Common.Interface.Map;

namespace WelbeLio.Dto.Map
{
    public class TurnAheadDto : IMap,IFloor
    {
        [Required]
        public string TurnAheadName { get; set; }

        [Required]
        public string MapName { get; set; }

        [Required]
        public string TurnLineName { get; set; }

        public double TurnRadius { get; set; }

        public int TurnClass { get; set; }

        public double TurnSpeed { get; set; }

        public int Floor { get; set; } = 1;
    }
}
