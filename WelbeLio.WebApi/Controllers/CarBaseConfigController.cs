using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.RequestDto;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Config;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// Agv基本配置: api/config/carbase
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

        [HttpGet]
        public Task<PageResponseDto<CarBaseConfigDto>> GetPage([FromQuery] PageRequestDto pageRequest) => _carBaseConfigService.GetCarBaseConfigsAsync(pageRequest);

        [HttpGet("{carId:int}")]
        public Task<IResponseDto<CarBaseConfigDto>> Get([FromRoute] int carId) => _carBaseConfigService.GetCarBaseConfigAsync(carId);

        [HttpPost]
        public Task<IResponseDto> Add([FromBody] CarBaseConfigDto carBaseConfig) => _carBaseConfigService.AddCarBaseConfigAsync(carBaseConfig);

        [HttpPut]
        public Task<IResponseDto> Update([FromBody] CarBaseConfigDto carBaseConfig) => _carBaseConfigService.UpdateCarBaseConfigAsync(carBaseConfig);

        [HttpDelete("{carId:int}")]
        public Task<IResponseDto> Delete([FromRoute] int carId) => _carBaseConfigService.DeleteCarBaseConfigAsync(carId);
    }
}
