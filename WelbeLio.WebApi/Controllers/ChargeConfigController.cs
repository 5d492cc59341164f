/*
 * Reads and replaces the charging configuration through IChargeConfigService. Neither route takes
 * an id, so both act on one configuration as a whole.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Config;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 充电配置接口: api/config/charge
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

        /// <summary>
        /// 获取充电配置
        /// </summary>
        [HttpGet]
        public Task<IResponseDto<ChargeConfigDto>> Get()
        {
            // The configuration is read with no arguments, so every caller gets the same record.
            return _chargeConfigService.GetChargeConfigAsync();
        }

        /// <summary>
        /// 修改充电配置
        /// </summary>
        [HttpPut]
        public Task<IResponseDto> Update([FromBody] ChargeConfigDto chargeConfig)
        {
            // With [ApiController], a body that fails model binding or validation gets a 400
            // response before this call is made.
            return _chargeConfigService.UpdateChargeConfigAsync(chargeConfig);
        }
    }
}
