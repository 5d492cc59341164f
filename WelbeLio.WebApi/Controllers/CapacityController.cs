/*
 * Exposes the capacity areas of one map over HTTP, with every route nested under the map name so
 * each call names the map it acts on. Each action binds its inputs from the route or the JSON body
 * and hands them to the ICapacityService, returning that service's task as the response. The
 * controller keeps no state of its own. Single-item routes pick a capacity by name, the batch
 * routes take a list in the body, and DeleteAll clears a whole map through the one-argument
 * service overload.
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
    /// 能力区域接口: api/map/{mapName}/capacity
    /// </summary>
    [ApiController]
    [Route("api/map/{mapName}/capacity")]
    public class CapacityController : ControllerBase
    {
        /// <summary>
        /// Set once in the constructor and shared by every action; all work goes through this
        /// service.
        /// </summary>
        private readonly ICapacityService _capacityService;

        /// <summary>
        /// ASP.NET Core resolves the service from dependency injection each time it creates the
        /// controller for a request.
        /// </summary>
        public CapacityController(ICapacityService capacityService)
        {
            _capacityService = capacityService;
        }

        /// <summary>
        /// 根据地图名获取能力
        /// </summary>
        [HttpGet]
        public Task<IResponseDto<IEnumerable<CapacityDto>>> GetAll([FromRoute] string mapName)
        {
            // The map name is the only filter here, so the result covers every capacity stored
            // under that map.
            return _capacityService.GetCapacitysAsync(mapName);
        }

        /// <summary>
        /// 获取能力
        /// </summary>
        [HttpGet("{capacityName}")]
        public Task<IResponseDto<CapacityDto>> Get([FromRoute] string mapName, [FromRoute] string capacityName)
        {
            return _capacityService.GetCapacityAsync(mapName, capacityName);
        }

        /// <summary>
        /// 添加能力
        /// </summary>
        [HttpPost]
        public Task<IResponseDto> Add([FromRoute] string mapName, [FromBody] CapacityDto capacity)
        {
            return _capacityService.AddCapacityAsync(mapName, capacity);
        }

        /// <summary>
        /// 更新能力
        /// </summary>
        [HttpPut("{capacityName}")]
        public Task<IResponseDto> Update([FromRoute] string mapName, [FromRoute] string capacityName, [FromBody] CapacityDto capacity)
        {
            // Both the route name and the body are passed on, so the service decides which one
            // identifies the stored record.
            return _capacityService.UpdateCapacityAsync(mapName, capacityName, capacity);
        }

        /// <summary>
        /// 删除能力
        /// </summary>
        [HttpDelete("{capacityName}")]
        public Task<IResponseDto> Delete([FromRoute] string mapName, [FromRoute] string capacityName)
        {
            return _capacityService.DeleteCapacityAsync(mapName, capacityName);
        }

        /// <summary>
        /// 删除地图下所有能力
        /// </summary>
        [HttpDelete]
        public Task<IResponseDto> DeleteAll([FromRoute] string mapName)
        {
            // This calls the same service method name as Delete but uses the overload without a
            // capacity name, so nothing narrows the deletion below the whole map.
            return _capacityService.DeleteCapacityAsync(mapName);
        }

        /// <summary>
        /// 批量添加能力
        /// </summary>
        [HttpPost("batch")]
        public Task<IResponseDto> BatchAdd([FromRoute] string mapName, [FromBody] IEnumerable<CapacityDto> capacitys)
        {
            return _capacityService.BatchAddCapacityAsync(mapName, capacitys);
        }

        /// <summary>
        /// 批量更新能力
        /// </summary>
        [HttpPut("batch")]
        public Task<IResponseDto> BatchUpdate([FromRoute] string mapName, [FromBody] IEnumerable<CapacityDto> capacitys)
        {
            return _capacityService.BatchUpdateCapacityAsync(mapName, capacitys);
        }

        /// <summary>
        /// 批量删除能力
        /// </summary>
        [HttpDelete("batch")]
        public Task<IResponseDto> BatchDelete([FromRoute] string mapName, [FromBody] IEnumerable<CapacityDto> capacitys)
        {
            // The list is read from the body of a DELETE, so clients must send JSON with it. The
            // literal segment batch outranks {capacityName} in routing, so DELETE
            // .../capacity/batch lands here and never in Delete.
            return _capacityService.BatchDeleteCapacityAsync(mapName, capacitys);
        }
    }
}
