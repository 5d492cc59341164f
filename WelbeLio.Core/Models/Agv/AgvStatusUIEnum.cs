/*
 * Car and task status codes shown in the interface, numbered 0 to 4.
 */
namespace WelbeLio.Core.Models.Agv
{
    /// <summary>
    /// 界面显示的小车/任务状态
    /// </summary>
    public enum AgvStatusUIEnum
    {
        normal = 0,
        exception = 1,
        crash = 2,
        puase = 3,
        offline = 4,
    }
}
