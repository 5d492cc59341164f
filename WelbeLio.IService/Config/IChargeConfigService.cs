/*
 * Read and update pair for the charge configuration. The read returns the DTO, and the update
 * returns only a status response.
 */
using System.Threading.Tasks;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;

namespace WelbeLio.IService.Config
{
    /// <summary>
    /// 充电配置服务
    /// </summary>
    public interface IChargeConfigService
    {
        Task<IResponseDto<ChargeConfigDto>> GetChargeConfigAsync();
        Task<IResponseDto> UpdateChargeConfigAsync(ChargeConfigDto chargeConfig);
    }
}
