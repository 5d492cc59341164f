/*
 * Read and update pair for the system base configuration. The read returns the DTO, and the update
 * returns only a status response.
 */
using System.Threading.Tasks;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;

namespace WelbeLio.IService.Config
{
    /// <summary>
    /// 系统基本配置服务
    /// </summary>
    public interface ISysBaseConfigService
    {
        Task<IResponseDto<SysBaseConfigDto>> GetSysBaseConfigAsync();
        Task<IResponseDto> UpdateSysBaseConfigAsync(SysBaseConfigDto sysBaseConfig);
    }
}
