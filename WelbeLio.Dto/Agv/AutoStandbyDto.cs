/*
 * Request body holding one flag that switches automatic standby on or off.
 */
namespace WelbeLio.Dto.Agv
{
    public class AutoStandbyDto
    {
        public bool AutoStandbyEnable { get; set; }
    }
}
