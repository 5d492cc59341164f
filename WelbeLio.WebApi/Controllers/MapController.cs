using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Map;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Map;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 地图: api/map
    /// </summary>
    [ApiController]
    [Route("api/map")]
    public class MapController : ControllerBase
    {
        private readonly IMapService _mapService;

        public MapController(IMapService mapService)
        {
            _mapService = mapService;
        }

        [HttpGet]
        public Task<IResponseDto<IEnumerable<string>>> GetNames() => _mapService.GetMapNamesAsync();

        [HttpGet("current")]
        public Task<IResponseDto<string>> GetCurrent() => _mapService.GetCurrentMapNameAsync();

        [HttpPut("current")]
        public Task<IResponseDto> Change([FromBody] ChangeMapDto changeMap) => _mapService.ChangeMapAsync(changeMap);

        [HttpGet("{mapName}")]
        public Task<IResponseDto<MapDto>> Get([FromRoute] string mapName) => _mapService.GetMapAsync(mapName);

        [HttpPost]
        public Task<IResponseDto> Add([FromBody] MapAddDto map) => _mapService.AddMapAsync(map);

        [HttpDelete("{mapName}")]
        public Task<IResponseDto> Delete([FromRoute] string mapName) => _mapService.DeleteMapAsync(mapName);
    }
}
