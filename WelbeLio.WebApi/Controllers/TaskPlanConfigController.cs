/*
 * Reads and replaces the task planning configuration through ITaskPlanConfigService. There is no
 * id in either route, so a single configuration is read and written as a whole.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Config;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 任务规划配置接口: api/config/taskplan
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

        /// <summary>
        /// 获取任务规划配置
        /// </summary>
        [HttpGet]
        public Task<IResponseDto<TaskPlanConfigDto>> Get()
        {
            // Nothing from the request is used, so every caller receives the same planning
            // configuration.
            return _taskPlanConfigService.GetTaskPlanConfigAsync();
        }

        /// <summary>
        /// 修改任务规划配置
        /// </summary>
        [HttpPut]
        public Task<IResponseDto> Update([FromBody] TaskPlanConfigDto taskPlanConfig)
        {
            // The replacement comes entirely from the body. With [ApiController], a request that
            // fails model validation gets a 400 response before this forwarding call.
            return _taskPlanConfigService.UpdateTaskPlanConfigAsync(taskPlanConfig);
        }
    }
}
