/*
 * Manages maps as whole units: it lists map names, reads and switches the current map, and
 * fetches, adds or deletes a map by name, all through IMapService. Names are the only keys, the
 * same names that prefix the capacity, line and node routes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Map;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Map;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 地图接口: api/map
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

        /// <summary>
        /// 获取地图名称列表
        /// </summary>
        [HttpGet]
        public Task<IResponseDto<IEnumerable<string>>> GetNames()
        {
            return _mapService.GetMapNamesAsync();
        }

        /// <summary>
        /// 获取当前地图名
        /// </summary>
        [HttpGet("current")]
        public Task<IResponseDto<string>> GetCurrent()
        {
            // In routing, the literal segment current outranks {mapName}, so a map named current
            // cannot be fetched through Get.
            return _mapService.GetCurrentMapNameAsync();
        }

        /// <summary>
        /// 切换当前地图
        /// </summary>
        [HttpPut("current")]
        public Task<IResponseDto> Change([FromBody] ChangeMapDto changeMap)
        {
            // The target map comes from the body as ChangeMapDto, not from the route.
            return _mapService.ChangeMapAsync(changeMap);
        }

        /// <summary>
        /// 获取地图
        /// </summary>
        [HttpGet("{mapName}")]
        public Task<IResponseDto<MapDto>> Get([FromRoute] string mapName)
        {
            return _mapService.GetMapAsync(mapName);
        }

        /// <summary>
        /// 根据地图具体信息添加地图
        /// </summary>
        [HttpPost]
        public Task<IResponseDto> Add([FromBody] MapAddDto map)
        {
            // Adding takes MapAddDto, a different type from the MapDto that Get returns.
            return _mapService.AddMapAsync(map);
        }

        /// <summary>
        /// 删除地图
        /// </summary>
        [HttpDelete("{mapName}")]
        public Task<IResponseDto> Delete([FromRoute] string mapName)
        {
            // Only the map name is sent; the service decides what happens to the capacities, lines
            // and nodes stored under that map.
            return _mapService.DeleteMapAsync(mapName);
        }
    }
}
