/*
 * Offers create, read, update and delete for the turn-ahead points of one map, and every action
 * takes the map name from the route. Single items are addressed by a second route segment, while
 * the batch actions take a list of DTOs in the body. Each action only forwards its arguments to
 * ITurnAheadService and returns its task unchanged, so all checks and storage happen in the
 * service.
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
    /// 转向点接口: api/map/{mapName}/turnahead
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

        /// <summary>
        /// 获取多个转向点
        /// </summary>
        [HttpGet]
        public Task<IResponseDto<IEnumerable<TurnAheadDto>>> GetAll([FromRoute] string mapName)
        {
            return _turnAheadService.GetTurnAheadsAsync(mapName);
        }

        /// <summary>
        /// 获取单个转向点
        /// </summary>
        [HttpGet("{turnAheadName}")]
        public Task<IResponseDto<TurnAheadDto>> Get([FromRoute] string mapName, [FromRoute] string turnAheadName)
        {
            return _turnAheadService.GetTurnAheadAsync(mapName, turnAheadName);
        }

        /// <summary>
        /// 添加转向点
        /// </summary>
        [HttpPost]
        public Task<IResponseDto> Add([FromRoute] string mapName, [FromBody] TurnAheadDto turnAhead)
        {
            return _turnAheadService.AddTurnAheadAsync(mapName, turnAhead);
        }

        /// <summary>
        /// 更新转向点
        /// </summary>
        [HttpPut("{turnAheadName}")]
        public Task<IResponseDto> Update([FromRoute] string mapName, [FromRoute] string turnAheadName, [FromBody] TurnAheadDto turnAhead)
        {
            // The name in the route and the DTO in the body reach the service as two separate
            // arguments, so the DTO may carry a different name than the one being updated.
            return _turnAheadService.UpdateTurnAheadAsync(mapName, turnAheadName, turnAhead);
        }

        /// <summary>
        /// 删除转向点
        /// </summary>
        [HttpDelete("{turnAheadName}")]
        public Task<IResponseDto> Delete([FromRoute] string mapName, [FromRoute] string turnAheadName)
        {
            return _turnAheadService.DeleteTurnAheadAsync(mapName, turnAheadName);
        }

        /// <summary>
        /// 删除地图下所有转向点
        /// </summary>
        [HttpDelete]
        public Task<IResponseDto> DeleteAll([FromRoute] string mapName)
        {
            // The same service method without a name is the map-wide delete: DELETE
            // api/map/{mapName}/turnahead removes every turn-ahead point of that map.
            return _turnAheadService.DeleteTurnAheadAsync(mapName);
        }

        /// <summary>
        /// 批量添加转向点
        /// </summary>
        [HttpPost("batch")]
        public Task<IResponseDto> BatchAdd([FromRoute] string mapName, [FromBody] IEnumerable<TurnAheadDto> turnAheads)
        {
            return _turnAheadService.BatchAddTurnAheadAsync(mapName, turnAheads);
        }

        /// <summary>
        /// 批量更新转向点
        /// </summary>
        [HttpPut("batch")]
        public Task<IResponseDto> BatchUpdate([FromRoute] string mapName, [FromBody] IEnumerable<TurnAheadDto> turnAheads)
        {
            // Routing ranks the literal segment batch above the {turnAheadName} parameter. PUT or
            // DELETE on .../turnahead/batch therefore lands here or in BatchDelete and never on
            // the single-item actions. A GET on the same path has no batch action, so it still
            // reaches Get with the name batch.
            return _turnAheadService.BatchUpdateTurnAheadAsync(mapName, turnAheads);
        }

        /// <summary>
        /// 批量删除转向点
        /// </summary>
        [HttpDelete("batch")]
        public Task<IResponseDto> BatchDelete([FromRoute] string mapName, [FromBody] IEnumerable<TurnAheadDto> turnAheads)
        {
            return _turnAheadService.BatchDeleteTurnAheadAsync(mapName, turnAheads);
        }
    }
}
