/*
 * Map capacity region with a required name and map name, a points string, a colour, a floor and a
 * car count, exposed through the IMap and IFloor interfaces.
 */
using System.ComponentModel.DataAnnotations;
using WelbeLio.Common.Interface.Map;

namespace WelbeLio.Dto.Map
{
    public class CapacityDto : IMap,IFloor
    {
        [Required]
        public string CapacityName { get; set; }

        [Required]
        public string MapName { get; set; }

        public string CapacityPoints { get; set; }

        public string CapacityColor { get; set; }

        /// <summary>
        /// Floor and CarCount both fall back to 1 when not supplied.
        /// </summary>
        public int Floor { get; set; } = 1;

        public int CarCount { get; set; } = 1;
    }

    

}
