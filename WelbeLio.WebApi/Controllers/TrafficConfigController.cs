/*
 * Serves the traffic control configuration at api/config/traffic: GET reads it and PUT writes it.
 * Each action hands the call straight to ITrafficConfigService and returns that service's response
 * object as the result.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Config;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 交通管制配置接口: api/config/traffic
    /// </summary>
    [ApiController]
    [Route("api/config/traffic")]
    public class TrafficConfigController : ControllerBase
    {
        private readonly ITrafficConfigService _trafficConfigService;

        public TrafficConfigController(ITrafficConfigService trafficConfigService)
        {
            _trafficConfigService = trafficConfigService;
        }

        /// <summary>
        /// 获取交通管制配置
        /// </summary>
        [HttpGet]
        public Task<IResponseDto<TrafficConfigDto>> Get()
        {
            return _trafficConfigService.GetTrafficConfigAsync();
        }

        /// <summary>
        /// 修改交通管制配置
        /// </summary>
        [HttpPut]
        public Task<IResponseDto> Update([FromBody] TrafficConfigDto trafficConfig)
        {
            // The body is bound as JSON into TrafficConfigDto, and what is checked and stored is
            // left to the service.
            return _trafficConfigService.UpdateTrafficConfigAsync(trafficConfig);
        }
    }
}
