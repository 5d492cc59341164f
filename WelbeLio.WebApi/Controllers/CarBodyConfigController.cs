/*
 * Manages the car body configuration of each AGV through ICarBodyConfigService, using the same
 * route shape as the base configuration. There is a paged list, lookup and delete by integer car
 * id, and add and update with the full record in the body.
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
    /// Agv车体配置接口: api/config/carbody
    /// </summary>
    [ApiController]
    [Route("api/config/carbody")]
    public class CarBodyConfigController : ControllerBase
    {
        private readonly ICarBodyConfigService _carBodyConfigService;

        public CarBodyConfigController(ICarBodyConfigService carBodyConfigService)
        {
            _carBodyConfigService = carBodyConfigService;
        }

        /// <summary>
        /// 分页查询车体配置
        /// </summary>
        [HttpGet]
        public Task<PageResponseDto<CarBodyConfigDto>> GetPage([FromQuery] PageRequestDto pageRequest)
        {
            // The page request comes from query parameters, and the response is the service's own
            // page type, not wrapped in IResponseDto.
            return _carBodyConfigService.GetCarBodyConfigsAsync(pageRequest);
        }

        /// <summary>
        /// 得到一个Agv的车体配置
        /// </summary>
        [HttpGet("{carId:int}")]
        public Task<IResponseDto<CarBodyConfigDto>> Get([FromRoute] int carId)
        {
            // A carId segment that is not an integer fails the route constraint, so the request
            // never reaches this method.
            return _carBodyConfigService.GetCarBodyConfigAsync(carId);
        }

        /// <summary>
        /// 添加Agv车体配置
        /// </summary>
        [HttpPost]
        public Task<IResponseDto> Add([FromBody] CarBodyConfigDto carBodyConfig)
        {
            return _carBodyConfigService.AddCarBodyConfigAsync(carBodyConfig);
        }

        /// <summary>
        /// 修改Agv车体配置
        /// </summary>
        [HttpPut]
        public Task<IResponseDto> Update([FromBody] CarBodyConfigDto carBodyConfig)
        {
            // The update route carries no car id, so the body must carry whatever identifies the
            // AGV whose body configuration changes.
            return _carBodyConfigService.UpdateCarBodyConfigAsync(carBodyConfig);
        }

        /// <summary>
        /// 删除Agv车体配置
        /// </summary>
        [HttpDelete("{carId:int}")]
        public Task<IResponseDto> Delete([FromRoute] int carId)
        {
            return _carBodyConfigService.DeleteCarBodyConfigAsync(carId);
        }
    }
}
