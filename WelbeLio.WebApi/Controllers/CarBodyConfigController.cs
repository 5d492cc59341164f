using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.RequestDto;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Config;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// Agv车体配置: api/config/carbody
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

        [HttpGet]
        public Task<PageResponseDto<CarBodyConfigDto>> GetPage([FromQuery] PageRequestDto pageRequest) => _carBodyConfigService.GetCarBodyConfigsAsync(pageRequest);

        [HttpGet("{carId:int}")]
        public Task<IResponseDto<CarBodyConfigDto>> Get([FromRoute] int carId) => _carBodyConfigService.GetCarBodyConfigAsync(carId);

        [HttpPost]
        public Task<IResponseDto> Add([FromBody] CarBodyConfigDto carBodyConfig) => _carBodyConfigService.AddCarBodyConfigAsync(carBodyConfig);

        [HttpPut]
        public Task<IResponseDto> Update([FromBody] CarBodyConfigDto carBodyConfig) => _carBodyConfigService.UpdateCarBodyConfigAsync(carBodyConfig);

        [HttpDelete("{carId:int}")]
        public Task<IResponseDto> Delete([FromRoute] int carId) => _carBodyConfigService.DeleteCarBodyConfigAsync(carId);
    }
}
