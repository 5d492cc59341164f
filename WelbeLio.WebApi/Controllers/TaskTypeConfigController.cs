/*
 * Keeps the task type configurations, each addressed by an integer id, with list, get, add, update
 * and delete actions that forward to ITaskTypeConfigService. Unlike the paged AGV configurations,
 * the list comes back whole in one response.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Config;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 任务类型配置接口: api/config/tasktype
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

        /// <summary>
        /// 获取任务类型配置列表
        /// </summary>
        [HttpGet]
        public Task<IResponseDto<IEnumerable<TaskTypeConfigDto>>> GetAll()
        {
            // There is no paging here: every task type configuration is returned in one
            // IResponseDto.
            return _taskTypeConfigService.GetTaskTypeConfigsAsync();
        }

        /// <summary>
        /// 获取任务类型配置
        /// </summary>
        [HttpGet("{id:int}")]
        public Task<IResponseDto<TaskTypeConfigDto>> Get([FromRoute] int id)
        {
            // Because of the :int constraint, GET api/config/tasktype/abc matches no route and
            // never reaches the service.
            return _taskTypeConfigService.GetTaskTypeConfigAsync(id);
        }

        /// <summary>
        /// 添加任务类型配置
        /// </summary>
        [HttpPost]
        public Task<IResponseDto> Add([FromBody] TaskTypeConfigDto taskTypeConfig)
        {
            return _taskTypeConfigService.AddTaskTypeConfigAsync(taskTypeConfig);
        }

        /// <summary>
        /// 修改任务类型配置
        /// </summary>
        [HttpPut]
        public Task<IResponseDto> Update([FromBody] TaskTypeConfigDto taskTypeConfig)
        {
            // PUT has no id segment, so the id of the record to change travels in the body.
            return _taskTypeConfigService.UpdateTaskTypeConfigAsync(taskTypeConfig);
        }

        /// <summary>
        /// 删除任务类型配置
        /// </summary>
        [HttpDelete("{id:int}")]
        public Task<IResponseDto> Delete([FromRoute] int id)
        {
            // Deletion needs only the route id; no body is read.
            return _taskTypeConfigService.DeleteTaskTypeConfigAsync(id);
        }
    }
}
