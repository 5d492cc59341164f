using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Map;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Map;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 线路: api/map/{mapName}/line
    /// </summary>
    [ApiController]
    [Route("api/map/{mapName}/line")]
    public class LineController : ControllerBase
    {
        private readonly ILineService _lineService;

        public LineController(ILineService lineService)
        {
            _lineService = lineService;
        }

        [HttpGet]
        public Task<IResponseDto<IEnumerable<LineDto>>> GetAll([FromRoute] string mapName) => _lineService.GetLinesAsync(mapName);

        [HttpGet("{lineName}")]
        public Task<IResponseDto<LineDto>> Get([FromRoute] string mapName, [FromRoute] string lineName) => _lineService.GetLineAsync(mapName, lineName);

        [HttpPost]
        public Task<IResponseDto> Add([FromRoute] string mapName, [FromBody] LineDto line) => _lineService.AddLineAsync(mapName, line);

        [HttpPut("{lineName}")]
        public Task<IResponseDto> Update([FromRoute] string mapName, [FromRoute] string lineName, [FromBody] LineDto line) => _lineService.UpdateLineAsync(mapName, lineName, line);

        [HttpDelete("{lineName}")]
        public Task<IResponseDto> Delete([FromRoute] string mapName, [FromRoute] string lineName) => _lineService.DeleteLineAsync(mapName, lineName);

        [HttpDelete]
        public Task<IResponseDto> DeleteAll([FromRoute] string mapName) => _lineService.DeleteLineAsync(mapName);

        [HttpPost("batch")]
        public Task<IResponseDto> BatchAdd([FromRoute] string mapName, [FromBody] IEnumerable<LineDto> lines) => _lineService.BatchAddLineAsync(mapName, lines);

        [HttpPut("batch")]
        public Task<IResponseDto> BatchUpdate([FromRoute] string mapName, [FromBody] IEnumerable<LineDto> lines) => _lineService.BatchUpdateLineAsync(mapName, lines);

        [HttpDelete("batch")]
        public Task<IResponseDto> BatchDelete([FromRoute] string mapName, [FromBody] IEnumerable<LineDto> lines) => _lineService.BatchDeleteLineAsync(mapName, lines);
    }
}
