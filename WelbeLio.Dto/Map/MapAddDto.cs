/*
 * Request body naming, by a required map name, a map to add.
 */
using System.ComponentModel.DataAnnotations;
using WelbeLio.Common.Interface.Map;

namespace WelbeLio.Dto.Map
{
    public class MapAddDto : IMap
    {
        [Required]
        public string MapName { get; set; }
    }
}
