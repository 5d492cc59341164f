/*
 * Request body that carries one vehicle id for task operations, checked by the PositiveInteger
 * attribute.
 */
using WelbeLio.Common.Attributes;

namespace WelbeLio.Dto.AgvTask
{
   public class  CarIdDto
    {
        [PositiveInteger]
        public int CarId { get; set; }
    }
}
