/*
 * Read and update pair for the task plan configuration. The read returns the DTO, and the update
 * returns only a status response.
 */
using System.Threading.Tasks;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;

namespace WelbeLio.IService.Config
{
    /// <summary>
    /// 任务规划配置服务
    /// </summary>
    public interface ITaskPlanConfigService
    {
        Task<IResponseDto<TaskPlanConfigDto>> GetTaskPlanConfigAsync();
        Task<IResponseDto> UpdateTaskPlanConfigAsync(TaskPlanConfigDto taskPlanConfig);
    }
}
