using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Config;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 任务基本配置: api/config/taskbase
    /// </summary>
    [ApiController]
    [Route("api/config/taskbase")]
    public class TaskBaseConfigController : ControllerBase
    {
        private readonly ITaskBaseConfigService _taskBaseConfigService;

        public TaskBaseConfigController(ITaskBaseConfigService taskBaseConfigService)
        {
            _taskBaseConfigService = taskBaseConfigService;
        }

        [HttpGet]
        public Task<IResponseDto<TaskBaseConfigDto>> Get() => _taskBaseConfigService.GetTaskBaseConfigAsync();

        [HttpPut]
        public Task<IResponseDto> Update([FromBody] TaskBaseConfigDto taskBaseConfig) => _taskBaseConfigService.UpdateTaskBaseConfigAsync(taskBaseConfig);
    }
}
