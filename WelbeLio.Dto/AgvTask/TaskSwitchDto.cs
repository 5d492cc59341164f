/*
 * Request body holding one on/off flag for task switching.
 */
namespace WelbeLio.Dto.AgvTask
{
    public class TaskSwitchDto
    {
        public bool IsSwitchOn { get; set; }
    }
}
