using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Config;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 充电配置: api/config/charge
    /// </summary>
    [ApiController]
    [Route("api/config/charge")]
    public class ChargeConfigController : ControllerBase
    {
        private readonly IChargeConfigService _chargeConfigService;

        public ChargeConfigController(IChargeConfigService chargeConfigService)
        {
            _chargeConfigService = chargeConfigService;
        }

        [HttpGet]
        public Task<IResponseDto<ChargeConfigDto>> Get() => _chargeConfigService.GetChargeConfigAsync();

        [HttpPut]
        public Task<IResponseDto> Update([FromBody] ChargeConfigDto chargeConfig) => _chargeConfigService.UpdateChargeConfigAsync(chargeConfig);
    }
}
