using WelbeLio.Common.Attributes;
using System.ComponentModel.DataAnnotations;

namespace WelbeLio.Dto.Config
{
    /// <summary>
    /// Body dimensions of one vehicle, with integer defaults for width, length and the distances
    /// from the centre to the header and to the tail.
    /// </summary>
    public class CarBodyConfigDto
    {
        [PositiveInteger]
        public int CarId { get; set; }


        public int Width { get; set; } = 1000;

        public int Length { get; set; } = 2000;

        /// <summary>
        /// With the defaults, CenterToHeader 1500 plus CenterToTail 500 equals the default Length
        /// of 2000. Nothing here enforces this sum when other values are given.
        /// </summary>
        public int CenterToHeader { get; set; } = 1500;

        public int CenterToTail { get; set; } = 500;
    }
}
