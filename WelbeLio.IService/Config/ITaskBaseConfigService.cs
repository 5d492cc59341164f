/*
 * Read and update pair for the task base configuration. The read returns the DTO, and the update
 * returns only a status response.
 */
using System.Threading.Tasks;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;

namespace WelbeLio.IService.Config
{
    /// <summary>
    /// 任务基本配置服务
    /// </summary>
    public interface ITaskBaseConfigService
    {
        Task<IResponseDto<TaskBaseConfigDto>> GetTaskBaseConfigAsync();
        Task<IResponseDto> UpdateTaskBaseConfigAsync(TaskBaseConfigDto taskBaseConfig);
    }
}
