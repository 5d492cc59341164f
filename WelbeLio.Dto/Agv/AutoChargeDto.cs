/*
 * Request body holding one flag that switches automatic charging on or off.
 */
namespace WelbeLio.Dto.Agv
{
    public class AutoChargeDto
    {
        public bool AutoChargeEnable { get; set; }
    }
}
