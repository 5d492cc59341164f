using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Config;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 交通管制配置: api/config/traffic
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

        [HttpGet]
        public Task<IResponseDto<TrafficConfigDto>> Get() => _trafficConfigService.GetTrafficConfigAsync();

        [HttpPut]
        public Task<IResponseDto> Update([FromBody] TrafficConfigDto trafficConfig) => _trafficConfigService.UpdateTrafficConfigAsync(trafficConfig);
    }
}
