/*
 * Reads and replaces the task base configuration through ITaskBaseConfigService. Both routes share
 * one path with no id, so they address a single configuration record.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Config;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 任务基本配置接口: api/config/taskbase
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

        /// <summary>
        /// 获取任务基本配置
        /// </summary>
        [HttpGet]
        public Task<IResponseDto<TaskBaseConfigDto>> Get()
        {
            // The read takes no parameters, so the same configuration is returned on every call.
            return _taskBaseConfigService.GetTaskBaseConfigAsync();
        }

        /// <summary>
        /// 修改任务基本配置
        /// </summary>
        [HttpPut]
        public Task<IResponseDto> Update([FromBody] TaskBaseConfigDto taskBaseConfig)
        {
            // The full DTO from the body is handed over. A body that fails model validation gets a
            // 400 response from [ApiController] before this line runs.
            return _taskBaseConfigService.UpdateTaskBaseConfigAsync(taskBaseConfig);
        }
    }
}
