/*
 * Task response that adds a PathFlg flag (false by default) and a line colour to the fields of
 * TaskResponseDto.
 */
namespace WelbeLio.Dto.AgvTask
{
    public class TaskCarResponseDto:TaskResponseDto
    {
        public bool PathFlg { get; set; } = false;
        public string LineColor { get; set; }
    }
}
