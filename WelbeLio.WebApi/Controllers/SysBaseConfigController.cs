/*
 * Reads and replaces the system base configuration through ISysBaseConfigService. Neither route
 * has an id, so both act on one configuration as a whole.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Config;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 系统基本配置接口: api/config/sysbase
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

        /// <summary>
        /// 获取系统基本配置
        /// </summary>
        [HttpGet]
        public Task<IResponseDto<SysBaseConfigDto>> Get()
        {
            // No arguments are passed, so every caller gets the same configuration.
            return _sysBaseConfigService.GetSysBaseConfigAsync();
        }

        /// <summary>
        /// 修改系统基本配置
        /// </summary>
        [HttpPut]
        public Task<IResponseDto> Update([FromBody] SysBaseConfigDto sysBaseConfig)
        {
            // The whole record arrives in the body and goes to the service as is. [ApiController]
            // rejects a body that fails binding with a 400 response first.
            return _sysBaseConfigService.UpdateSysBaseConfigAsync(sysBaseConfig);
        }
    }
}
