using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Map;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Map;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 能力区域: api/map/{mapName}/capacity
    /// </summary>
    [ApiController]
    [Route("api/map/{mapName}/capacity")]
    public class CapacityController : ControllerBase
    {
        private readonly ICapacityService _capacityService;

        public CapacityController(ICapacityService capacityService)
        {
            _capacityService = capacityService;
        }

        [HttpGet]
        public Task<IResponseDto<IEnumerable<CapacityDto>>> GetAll([FromRoute] string mapName) => _capacityService.GetCapacitysAsync(mapName);

        [HttpGet("{capacityName}")]
        public Task<IResponseDto<CapacityDto>> Get([FromRoute] string mapName, [FromRoute] string capacityName) => _capacityService.GetCapacityAsync(mapName, capacityName);

        [HttpPost]
        public Task<IResponseDto> Add([FromRoute] string mapName, [FromBody] CapacityDto capacity) => _capacityService.AddCapacityAsync(mapName, capacity);

        [HttpPut("{capacityName}")]
        public Task<IResponseDto> Update([FromRoute] string mapName, [FromRoute] string capacityName, [FromBody] CapacityDto capacity) => _capacityService.UpdateCapacityAsync(mapName, capacityName, capacity);

        [HttpDelete("{capacityName}")]
        public Task<IResponseDto> Delete([FromRoute] string mapName, [FromRoute] string capacityName) => _capacityService.DeleteCapacityAsync(mapName, capacityName);

        [HttpDelete]
        public Task<IResponseDto> DeleteAll([FromRoute] string mapName) => _capacityService.DeleteCapacityAsync(mapName);

        [HttpPost("batch")]
        public Task<IResponseDto> BatchAdd([FromRoute] string mapName, [FromBody] IEnumerable<CapacityDto> capacitys) => _capacityService.BatchAddCapacityAsync(mapName, capacitys);

        [HttpPut("batch")]
        public Task<IResponseDto> BatchUpdate([FromRoute] string mapName, [FromBody] IEnumerable<CapacityDto> capacitys) => _capacityService.BatchUpdateCapacityAsync(mapName, capacitys);

        [HttpDelete("batch")]
        public Task<IResponseDto> BatchDelete([FromRoute] string mapName, [FromBody] IEnumerable<CapacityDto> capacitys) => _capacityService.BatchDeleteCapacityAsync(mapName, capacitys);
    }
}
