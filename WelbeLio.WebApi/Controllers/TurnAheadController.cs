using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Map;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Map;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 转弯提前量: api/map/{mapName}/turnahead
    /// </summary>
    [ApiController]
    [Route("api/map/{mapName}/turnahead")]
    public class TurnAheadController : ControllerBase
    {
        private readonly ITurnAheadService _turnAheadService;

        public TurnAheadController(ITurnAheadService turnAheadService)
        {
            _turnAheadService = turnAheadService;
        }

        [HttpGet]
        public Task<IResponseDto<IEnumerable<TurnAheadDto>>> GetAll([FromRoute] string mapName) => _turnAheadService.GetTurnAheadsAsync(mapName);

        [HttpGet("{turnAheadName}")]
        public Task<IResponseDto<TurnAheadDto>> Get([FromRoute] string mapName, [FromRoute] string turnAheadName) => _turnAheadService.GetTurnAheadAsync(mapName, turnAheadName);

        [HttpPost]
        public Task<IResponseDto> Add([FromRoute] string mapName, [FromBody] TurnAheadDto turnAhead) => _turnAheadService.AddTurnAheadAsync(mapName, turnAhead);

        [HttpPut("{turnAheadName}")]
        public Task<IResponseDto> Update([FromRoute] string mapName, [FromRoute] string turnAheadName, [FromBody] TurnAheadDto turnAhead) => _turnAheadService.UpdateTurnAheadAsync(mapName, turnAheadName, turnAhead);

        [HttpDelete("{turnAheadName}")]
        public Task<IResponseDto> Delete([FromRoute] string mapName, [FromRoute] string turnAheadName) => _turnAheadService.DeleteTurnAheadAsync(mapName, turnAheadName);

        [HttpDelete]
        public Task<IResponseDto> DeleteAll([FromRoute] string mapName) => _turnAheadService.DeleteTurnAheadAsync(mapName);

        [HttpPost("batch")]
        public Task<IResponseDto> BatchAdd([FromRoute] string mapName, [FromBody] IEnumerable<TurnAheadDto> turnAheads) => _turnAheadService.BatchAddTurnAheadAsync(mapName, turnAheads);

        [HttpPut("batch")]
        public Task<IResponseDto> BatchUpdate([FromRoute] string mapName, [FromBody] IEnumerable<TurnAheadDto> turnAheads) => _turnAheadService.BatchUpdateTurnAheadAsync(mapName, turnAheads);

        [HttpDelete("batch")]
        public Task<IResponseDto> BatchDelete([FromRoute] string mapName, [FromBody] IEnumerable<TurnAheadDto> turnAheads) => _turnAheadService.BatchDeleteTurnAheadAsync(mapName, turnAheads);
    }
}
