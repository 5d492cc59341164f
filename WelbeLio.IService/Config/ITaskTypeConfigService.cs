/*
 * Declares task-type configuration management keyed by an int id rather than a car id. The full
 * list comes back as an unpaged sequence, unlike the paged per-car config lists.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;

namespace WelbeLio.IService.Config
{
    /// <summary>
    /// 任务类型配置服务
    /// </summary>
    public interface ITaskTypeConfigService
    {
        Task<IResponseDto> AddTaskTypeConfigAsync(TaskTypeConfigDto taskTypeConfig);
        Task<IResponseDto> DeleteTaskTypeConfigAsync(int id);
        Task<IResponseDto> UpdateTaskTypeConfigAsync(TaskTypeConfigDto taskTypeConfig);
        Task<IResponseDto<TaskTypeConfigDto>> GetTaskTypeConfigAsync(int id);
        Task<IResponseDto<IEnumerable<TaskTypeConfigDto>>> GetTaskTypeConfigsAsync();
    }
}
