/*
 * Request body that carries a single vehicle id, checked by the PositiveInteger attribute.
 */
using WelbeLio.Common.Attributes;

namespace WelbeLio.Dto.Agv
{
    public class AgvCarIdDto
    {
        [PositiveInteger]
        public int CarId { get; set; }
    }
}
