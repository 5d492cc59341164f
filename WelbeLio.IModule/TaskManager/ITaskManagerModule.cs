/*
 * Starts the task creation thread and the thread that refreshes unfinished tasks, and creates
 * charge and standby tasks for a car. By task id it pauses, restores, reassigns (optionally by
 * force), resets, deletes or force-completes a task. TaskExecuteDone takes a task id together with
 * the car's client.
 */
using System.Threading.Tasks;
using WelbeLio.Core.Models;

namespace WelbeLio.IModule.TaskManager
{
    /// <summary>
    /// 任务管理模块 (分配、下发、完成)
    /// </summary>
    public interface ITaskManagerModule
    {
        /// <summary>
        /// 调度开关
        /// </summary>
        bool DispatcherStatus { get; set; }

        void CreateTaskThreadInit();

        void UnDoneTasksRefreshThreadInit();

        bool CreateChargeTask(string taskId, int carId);

        bool CreateStandByTask(string taskId, int carId, string standNode = "");

        Task<bool> PauseTaskAsync(string taskId);

        Task<bool> RestoreTaskAsync(string taskId);

        Task<bool> ReAssignTaskAsync(string taskId, bool IsForce);

        Task<bool> ResetTaskAsync(string taskId);

        Task<bool> DeleteTaskAsync(string taskId);

        Task<bool> ForceCompleteTaskAsync(string taskId);

        Task TaskExecuteDone(string taskId, NetClientObject netClientObject);
    }
}
