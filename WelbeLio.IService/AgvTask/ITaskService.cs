/*
 * Declares task management: creating, deleting, pausing, restoring, resetting, reassigning and
 * force-completing tasks, creating a charge task per car, paged lists of unfinished and historical
 * tasks, and the dispatcher switch. All members except GetSwitchDispatcherStatus are asynchronous.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WelbeLio.Dto.AgvTask;
using WelbeLio.Dto.RequestDto;
using WelbeLio.Dto.ResponseDto;

namespace WelbeLio.IService.AgvTask
{
    /// <summary>
    /// 任务管理服务
    /// </summary>
    public interface ITaskService
    {
        Task<IResponseDto> CreateTaskAsync(TaskCreateDto task);
        Task<IResponseDto> BatchCreateTaskAsync(IEnumerable<TaskCreateDto> tasks);
        Task<IResponseDto> DeleteTaskAsync(string taskId);
        /// <summary>
        /// Batch delete takes TaskCreateDto items rather than task ids, the same input type as
        /// batch create.
        /// </summary>
        Task<IResponseDto> BatchDeleteTaskAsync(IEnumerable<TaskCreateDto> tasks);
        Task<PageResponseDto<TaskResponseDto>> GetUnDoneTaskListAsync(PageRequestDto pageRequest);
        Task<PageResponseDto<TaskResponseDto>> GetTaskHistoryListAsync(PageRequestDto pageRequest);
        Task<IResponseDto> DeleteTaskHistoryAsync(string taskId);
        Task<IResponseDto> CreateChargeTaskAsync(int carId);
        Task<IResponseDto> PauseTaskAsync(string taskId);
        Task<IResponseDto> ReAssignTaskAsync(TaskIdForceDto task);
        Task<IResponseDto> ResetTaskAsync(string taskId);
        Task<IResponseDto> ForceCompleteTaskAsync(string taskId);
        Task<IResponseDto> RestoreTaskAsync(string taskId);
        Task<IResponseDto> SwitchDispatcherStatus(TaskSwitchDto taskSwitch);
        /// <summary>
        /// Synchronous read paired with SwitchDispatcherStatus, returning the switch state as a
        /// bool response.
        /// </summary>
        IResponseDto<bool> GetSwitchDispatcherStatus();
    }
}
