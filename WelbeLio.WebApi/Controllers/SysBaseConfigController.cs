using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Config;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 系统基本配置: api/config/sysbase
    /// </summary>
    [ApiController]
    [Route("api/config/sysbase")]
    public class SysBaseConfigController : ControllerBase
    {
        private readonly ISysBaseConfigService _sysBaseConfigService;

        public SysBaseConfigController(ISysBaseConfigService sysBaseConfigService)
        {
            _sysBaseConfigService = sysBaseConfigService;
        }

        [HttpGet]
        public Task<IResponseDto<SysBaseConfigDto>> Get() => _sysBaseConfigService.GetSysBaseConfigAsync();

        [HttpPut]
        public Task<IResponseDto> Update([FromBody] SysBaseConfigDto sysBaseConfig) => _sysBaseConfigService.UpdateSysBaseConfigAsync(sysBaseConfig);
    }
}
