using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Config;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 任务规划配置: api/config/taskplan
    /// </summary>
    [ApiController]
    [Route("api/config/taskplan")]
    public class TaskPlanConfigController : ControllerBase
    {
        private readonly ITaskPlanConfigService _taskPlanConfigService;

        public TaskPlanConfigController(ITaskPlanConfigService taskPlanConfigService)
        {
            _taskPlanConfigService = taskPlanConfigService;
        }

        [HttpGet]
        public Task<IResponseDto<TaskPlanConfigDto>> Get() => _taskPlanConfigService.GetTaskPlanConfigAsync();

        [HttpPut]
        public Task<IResponseDto> Update([FromBody] TaskPlanConfigDto taskPlanConfig) => _taskPlanConfigService.UpdateTaskPlanConfigAsync(taskPlanConfig);
    }
}
