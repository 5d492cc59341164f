/*
 * Serves per-AGV base configuration records, passing each request to ICarBaseConfigService and
 * returning its result unchanged. Reads are either paged or by car id. Add and update take the
 * whole record from the body, while get and delete take the car id from the route.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.RequestDto;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Config;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// Agv基本配置接口: api/config/carbase
    /// </summary>
    [ApiController]
    [Route("api/config/carbase")]
    public class CarBaseConfigController : ControllerBase
    {
        private readonly ICarBaseConfigService _carBaseConfigService;

        public CarBaseConfigController(ICarBaseConfigService carBaseConfigService)
        {
            _carBaseConfigService = carBaseConfigService;
        }

        /// <summary>
        /// 分页查询配置信息
        /// </summary>
        [HttpGet]
        public Task<PageResponseDto<CarBaseConfigDto>> GetPage([FromQuery] PageRequestDto pageRequest)
        {
            // The paging fields are bound from the query string into PageRequestDto, and the
            // service's page wrapper is returned directly instead of an IResponseDto.
            return _carBaseConfigService.GetCarBaseConfigsAsync(pageRequest);
        }

        /// <summary>
        /// 得到一个Agv的配置
        /// </summary>
        [HttpGet("{carId:int}")]
        public Task<IResponseDto<CarBaseConfigDto>> Get([FromRoute] int carId)
        {
            // Because of the :int constraint, a non-numeric segment matches no route and gets a
            // 404 before this action runs.
            return _carBaseConfigService.GetCarBaseConfigAsync(carId);
        }

        /// <summary>
        /// 添加Agv配置
        /// </summary>
        [HttpPost]
        public Task<IResponseDto> Add([FromBody] CarBaseConfigDto carBaseConfig)
        {
            return _carBaseConfigService.AddCarBaseConfigAsync(carBaseConfig);
        }

        /// <summary>
        /// 修改Agv配置
        /// </summary>
        [HttpPut]
        public Task<IResponseDto> Update([FromBody] CarBaseConfigDto carBaseConfig)
        {
            // No id appears in the route, so only what the body carries identifies the record to
            // update.
            return _carBaseConfigService.UpdateCarBaseConfigAsync(carBaseConfig);
        }

        /// <summary>
        /// 删除Agv配置
        /// </summary>
        [HttpDelete("{carId:int}")]
        public Task<IResponseDto> Delete([FromRoute] int carId)
        {
            return _carBaseConfigService.DeleteCarBaseConfigAsync(carId);
        }
    }
}
