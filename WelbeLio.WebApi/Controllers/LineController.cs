/*
 * Gives HTTP access to the lines of one map, with the map name always taken from the route prefix
 * and each call forwarded to ILineService. A single line is addressed by name. Batch add, update
 * and delete take a list of LineDto in the body, and DeleteAll removes every line of the map.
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
    /// 线路接口: api/map/{mapName}/line
    /// </summary>
    [ApiController]
    [Route("api/map/{mapName}/line")]
    public class LineController : ControllerBase
    {
        /// <summary>
        /// This is the only dependency, assigned in the constructor and read by every action.
        /// </summary>
        private readonly ILineService _lineService;

        public LineController(ILineService lineService)
        {
            _lineService = lineService;
        }

        /// <summary>
        /// 根据地图名获取线路
        /// </summary>
        [HttpGet]
        public Task<IResponseDto<IEnumerable<LineDto>>> GetAll([FromRoute] string mapName)
        {
            // The map name alone selects the result, so every line of that map is returned in one
            // response with no paging.
            return _lineService.GetLinesAsync(mapName);
        }

        /// <summary>
        /// 获取线路
        /// </summary>
        [HttpGet("{lineName}")]
        public Task<IResponseDto<LineDto>> Get([FromRoute] string mapName, [FromRoute] string lineName)
        {
            // A line is looked up by the pair of map name and line name, so the same line name can
            // be reached under different maps.
            return _lineService.GetLineAsync(mapName, lineName);
        }

        /// <summary>
        /// 添加线路
        /// </summary>
        [HttpPost]
        public Task<IResponseDto> Add([FromRoute] string mapName, [FromBody] LineDto line)
        {
            return _lineService.AddLineAsync(mapName, line);
        }

        /// <summary>
        /// 更新线路
        /// </summary>
        [HttpPut("{lineName}")]
        public Task<IResponseDto> Update([FromRoute] string mapName, [FromRoute] string lineName, [FromBody] LineDto line)
        {
            // The route name and the body DTO both go to the service, which decides which of them
            // picks the stored line.
            return _lineService.UpdateLineAsync(mapName, lineName, line);
        }

        /// <summary>
        /// 删除线路
        /// </summary>
        [HttpDelete("{lineName}")]
        public Task<IResponseDto> Delete([FromRoute] string mapName, [FromRoute] string lineName)
        {
            return _lineService.DeleteLineAsync(mapName, lineName);
        }

        /// <summary>
        /// 删除地图下所有线路
        /// </summary>
        [HttpDelete]
        public Task<IResponseDto> DeleteAll([FromRoute] string mapName)
        {
            // Uses the one-argument DeleteLineAsync overload, so the whole map's lines are
            // targeted rather than one name.
            return _lineService.DeleteLineAsync(mapName);
        }

        /// <summary>
        /// 批量添加线路
        /// </summary>
        [HttpPost("batch")]
        public Task<IResponseDto> BatchAdd([FromRoute] string mapName, [FromBody] IEnumerable<LineDto> lines)
        {
            return _lineService.BatchAddLineAsync(mapName, lines);
        }

        /// <summary>
        /// 批量更新线路
        /// </summary>
        [HttpPut("batch")]
        public Task<IResponseDto> BatchUpdate([FromRoute] string mapName, [FromBody] IEnumerable<LineDto> lines)
        {
            // The literal batch segment takes precedence over {lineName}, so PUT .../line/batch
            // comes here and never to Update.
            return _lineService.BatchUpdateLineAsync(mapName, lines);
        }

        /// <summary>
        /// 批量删除线路
        /// </summary>
        [HttpDelete("batch")]
        public Task<IResponseDto> BatchDelete([FromRoute] string mapName, [FromBody] IEnumerable<LineDto> lines)
        {
            // The lines to delete come in the body of a DELETE request, which clients must send
            // explicitly.
            return _lineService.BatchDeleteLineAsync(mapName, lines);
        }
    }
}
