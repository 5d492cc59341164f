using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Config;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 任务类型配置: api/config/tasktype
    /// </summary>
    [ApiController]
    [Route("api/config/tasktype")]
    public class TaskTypeConfigController : ControllerBase
    {
        private readonly ITaskTypeConfigService _taskTypeConfigService;

        public TaskTypeConfigController(ITaskTypeConfigService taskTypeConfigService)
        {
            _taskTypeConfigService = taskTypeConfigService;
        }

        [HttpGet]
        public Task<IResponseDto<IEnumerable<TaskTypeConfigDto>>> GetAll() => _taskTypeConfigService.GetTaskTypeConfigsAsync();

        [HttpGet("{id:int}")]
        public Task<IResponseDto<TaskTypeConfigDto>> Get([FromRoute] int id) => _taskTypeConfigService.GetTaskTypeConfigAsync(id);

        [HttpPost]
        public Task<IResponseDto> Add([FromBody] TaskTypeConfigDto taskTypeConfig) => _taskTypeConfigService.AddTaskTypeConfigAsync(taskTypeConfig);

        [HttpPut]
        public Task<IResponseDto> Update([FromBody] TaskTypeConfigDto taskTypeConfig) => _taskTypeConfigService.UpdateTaskTypeConfigAsync(taskTypeConfig);

        [HttpDelete("{id:int}")]
        public Task<IResponseDto> Delete([FromRoute] int id) => _taskTypeConfigService.DeleteTaskTypeConfigAsync(id);
    }
}
