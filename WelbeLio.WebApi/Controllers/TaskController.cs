/*
 * Front end for AGV task operations. It creates tasks singly, in batches or as a charge task for
 * one car, deletes them, and lists undone and finished tasks in pages. It also drives a task
 * through pause, restore, reset, forced completion and reassignment, and reads or switches the
 * dispatch status. Each action passes its input to ITaskService and returns the result. Task ids
 * are strings with no route constraint, while the car id for charging must be an integer.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.AgvTask;
using WelbeLio.Dto.RequestDto;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.AgvTask;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 任务接口: api/task
    /// </summary>
    [ApiController]
    [Route("api/task")]
    public class TaskController : ControllerBase
    {
        /// <summary>
        /// This is the only dependency and is shared by all actions.
        /// </summary>
        private readonly ITaskService _taskService;

        public TaskController(ITaskService taskService)
        {
            _taskService = taskService;
        }

        /// <summary>
        /// 发送单个任务
        /// </summary>
        [HttpPost]
        public Task<IResponseDto> Create([FromBody] TaskCreateDto task)
        {
            return _taskService.CreateTaskAsync(task);
        }

        /// <summary>
        /// 批量发送任务
        /// </summary>
        [HttpPost("batch")]
        public Task<IResponseDto> BatchCreate([FromBody] IEnumerable<TaskCreateDto> tasks)
        {
            // Batch create and batch delete both carry lists of TaskCreateDto in the body.
            return _taskService.BatchCreateTaskAsync(tasks);
        }

        /// <summary>
        /// 删除任务
        /// </summary>
        [HttpDelete("{taskId}")]
        public Task<IResponseDto> Delete([FromRoute] string taskId)
        {
            return _taskService.DeleteTaskAsync(taskId);
        }

        /// <summary>
        /// 批量删除任务
        /// </summary>
        [HttpDelete("batch")]
        public Task<IResponseDto> BatchDelete([FromBody] IEnumerable<TaskCreateDto> tasks)
        {
            // batch is a literal segment, so it outranks {taskId}, and DELETE api/task/batch
            // arrives here instead of at Delete.
            return _taskService.BatchDeleteTaskAsync(tasks);
        }

        /// <summary>
        /// 获取未完成任务列表
        /// </summary>
        [HttpGet("undone")]
        public Task<PageResponseDto<TaskResponseDto>> GetUnDone([FromQuery] PageRequestDto pageRequest)
        {
            // Both list endpoints bind PageRequestDto from the query and return the service's page
            // wrapper as is.
            return _taskService.GetUnDoneTaskListAsync(pageRequest);
        }

        /// <summary>
        /// 获取完成任务列表
        /// </summary>
        [HttpGet("history")]
        public Task<PageResponseDto<TaskResponseDto>> GetHistory([FromQuery] PageRequestDto pageRequest)
        {
            return _taskService.GetTaskHistoryListAsync(pageRequest);
        }

        /// <summary>
        /// 删除任务历史记录
        /// </summary>
        [HttpDelete("history/{taskId}")]
        public Task<IResponseDto> DeleteHistory([FromRoute] string taskId)
        {
            // history/{taskId} has two segments, so it does not clash with the one-segment DELETE
            // {taskId}.
            return _taskService.DeleteTaskHistoryAsync(taskId);
        }

        /// <summary>
        /// 下发充电任务
        /// </summary>
        [HttpPost("charge/{carId:int}")]
        public Task<IResponseDto> CreateCharge([FromRoute] int carId)
        {
            // A car id that is not an integer fails the :int constraint and matches no route.
            return _taskService.CreateChargeTaskAsync(carId);
        }

        /// <summary>
        /// 暂停任务
        /// </summary>
        [HttpPost("{taskId}/pause")]
        public Task<IResponseDto> Pause([FromRoute] string taskId)
        {
            // Pause, restore, reset and complete are POSTs to sub-routes of the task id. The
            // service decides whether a given change is allowed from the task's current state.
            return _taskService.PauseTaskAsync(taskId);
        }

        /// <summary>
        /// 从暂停中恢复任务
        /// </summary>
        [HttpPost("{taskId}/restore")]
        public Task<IResponseDto> Restore([FromRoute] string taskId)
        {
            return _taskService.RestoreTaskAsync(taskId);
        }

        /// <summary>
        /// 任务重置
        /// </summary>
        [HttpPost("{taskId}/reset")]
        public Task<IResponseDto> Reset([FromRoute] string taskId)
        {
            return _taskService.ResetTaskAsync(taskId);
        }

        /// <summary>
        /// 强制完成任务
        /// </summary>
        [HttpPost("{taskId}/complete")]
        public Task<IResponseDto> ForceComplete([FromRoute] string taskId)
        {
            return _taskService.ForceCompleteTaskAsync(taskId);
        }

        /// <summary>
        /// 任务重新分配
        /// </summary>
        [HttpPost("reassign")]
        public Task<IResponseDto> ReAssign([FromBody] TaskIdForceDto task)
        {
            // Reassignment names the task in the body as TaskIdForceDto, not in the route.
            return _taskService.ReAssignTaskAsync(task);
        }

        /// <summary>
        /// 获取任务下发状态
        /// </summary>
        [HttpGet("dispatcher")]
        public IResponseDto<bool> GetDispatcherStatus()
        {
            // This is the only synchronous action: the service returns the status directly, so
            // nothing is awaited.
            return _taskService.GetSwitchDispatcherStatus();
        }

        /// <summary>
        /// 切换任务下发状态
        /// </summary>
        [HttpPut("dispatcher")]
        public Task<IResponseDto> SwitchDispatcher([FromBody] TaskSwitchDto taskSwitch)
        {
            // Shares the dispatcher route with the GET above; the requested state comes from the
            // body as TaskSwitchDto.
            return _taskService.SwitchDispatcherStatus(taskSwitch);
        }
    }
}
