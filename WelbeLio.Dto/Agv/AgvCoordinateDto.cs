/*
 * Plain pair of X and Y doubles that gives a vehicle coordinate.
 */
namespace WelbeLio.Dto.Agv
{
    public class AgvCoordinateDto
    {
        public double X { get; set; }
        public double Y { get; set; }
    }
}
