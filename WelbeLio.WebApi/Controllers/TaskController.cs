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
    /// 任务: api/task
    /// </summary>
    [ApiController]
    [Route("api/task")]
    public class TaskController : ControllerBase
    {
        private readonly ITaskService _taskService;

        public TaskController(ITaskService taskService)
        {
            _taskService = taskService;
        }

        [HttpPost]
        public Task<IResponseDto> Create([FromBody] TaskCreateDto task) => _taskService.CreateTaskAsync(task);

        [HttpPost("batch")]
        public Task<IResponseDto> BatchCreate([FromBody] IEnumerable<TaskCreateDto> tasks) => _taskService.BatchCreateTaskAsync(tasks);

        [HttpDelete("{taskId}")]
        public Task<IResponseDto> Delete([FromRoute] string taskId) => _taskService.DeleteTaskAsync(taskId);

        [HttpDelete("batch")]
        public Task<IResponseDto> BatchDelete([FromBody] IEnumerable<TaskCreateDto> tasks) => _taskService.BatchDeleteTaskAsync(tasks);

        [HttpGet("undone")]
        public Task<PageResponseDto<TaskResponseDto>> GetUnDone([FromQuery] PageRequestDto pageRequest) => _taskService.GetUnDoneTaskListAsync(pageRequest);

        [HttpGet("history")]
        public Task<PageResponseDto<TaskResponseDto>> GetHistory([FromQuery] PageRequestDto pageRequest) => _taskService.GetTaskHistoryListAsync(pageRequest);

        [HttpDelete("history/{taskId}")]
        public Task<IResponseDto> DeleteHistory([FromRoute] string taskId) => _taskService.DeleteTaskHistoryAsync(taskId);

        [HttpPost("charge/{carId:int}")]
        public Task<IResponseDto> CreateCharge([FromRoute] int carId) => _taskService.CreateChargeTaskAsync(carId);

        [HttpPost("{taskId}/pause")]
        public Task<IResponseDto> Pause([FromRoute] string taskId) => _taskService.PauseTaskAsync(taskId);

        [HttpPost("{taskId}/restore")]
        public Task<IResponseDto> Restore([FromRoute] string taskId) => _taskService.RestoreTaskAsync(taskId);

        [HttpPost("{taskId}/reset")]
        public Task<IResponseDto> Reset([FromRoute] string taskId) => _taskService.ResetTaskAsync(taskId);

        [HttpPost("{taskId}/complete")]
        public Task<IResponseDto> ForceComplete([FromRoute] string taskId) => _taskService.ForceCompleteTaskAsync(taskId);

        [HttpPost("reassign")]
        public Task<IResponseDto> ReAssign([FromBody] TaskIdForceDto task) => _taskService.ReAssignTaskAsync(task);

        [HttpGet("dispatcher")]
        public IResponseDto<bool> GetDispatcherStatus() => _taskService.GetSwitchDispatcherStatus();

        [HttpPut("dispatcher")]
        public Task<IResponseDto> SwitchDispatcher([FromBody] TaskSwitchDto taskSwitch) => _taskService.SwitchDispatcherStatus(taskSwitch);
    }
}
