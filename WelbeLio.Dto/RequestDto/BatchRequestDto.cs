/*
 * Generic batch request that pairs a required method string with a required collection of TData
 * items.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace WelbeLio.Dto.RequestDto
{
    public class BatchRequestDto<TData>
    {
        [Required] public string Method { get; set; }

        [Required] public IEnumerable<TData> Data { get; set; }
    }
}
