/*
 * Read and update pair for the traffic configuration. The read returns the DTO, and the update
 * returns only a status response.
 */
using System.Threading.Tasks;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;

namespace WelbeLio.IService.Config
{
    /// <summary>
    /// 交通管制配置服务
    /// </summary>
    public interface ITrafficConfigService
    {
        Task<IResponseDto<TrafficConfigDto>> GetTrafficConfigAsync();
        Task<IResponseDto> UpdateTrafficConfigAsync(TrafficConfigDto traffiConfig);
    }
}
