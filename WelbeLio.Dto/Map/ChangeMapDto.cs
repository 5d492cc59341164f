/*
 * Request body naming, by a required map name, the map to switch to.
 */
using System.ComponentModel.DataAnnotations;

namespace WelbeLio.Dto.Map
{
    public class ChangeMapDto
    {
        [Required]
        public string MapName { get; set; }
    }
}
