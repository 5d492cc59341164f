/*
 * Request body carrying a required collection of vehicle ids for operations on several vehicles.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace WelbeLio.Dto.Agv
{
    public class AgvCarIdsDto
    {
        [Required]
        public IEnumerable<int> CarIds { get; set; }
    }
}
