/*
 * Handles the nodes of one map over HTTP, nested under the map name like lines and capacities.
 * Every action hands its route values and body to INodeService and returns the result unchanged.
 * Single nodes are addressed by name, batch routes take a list of NodeDto, and DeleteAll empties
 * the map's nodes.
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
    /// 节点接口: api/map/{mapName}/node
    /// </summary>
    [ApiController]
    [Route("api/map/{mapName}/node")]
    public class NodeController : ControllerBase
    {
        /// <summary>
        /// Assigned once from the constructor and used by every action; the controller keeps no
        /// other state.
        /// </summary>
        private readonly INodeService _nodeService;

        public NodeController(INodeService nodeService)
        {
            _nodeService = nodeService;
        }

        /// <summary>
        /// 根据地图名获取节点
        /// </summary>
        [HttpGet]
        public Task<IResponseDto<IEnumerable<NodeDto>>> GetAll([FromRoute] string mapName)
        {
            // Every node of the named map comes back in one response, without paging.
            return _nodeService.GetNodesAsync(mapName);
        }

        /// <summary>
        /// 获取节点
        /// </summary>
        [HttpGet("{nodeName}")]
        public Task<IResponseDto<NodeDto>> Get([FromRoute] string mapName, [FromRoute] string nodeName)
        {
            // A node is found by its map name and node name together, not by name alone.
            return _nodeService.GetNodeAsync(mapName, nodeName);
        }

        /// <summary>
        /// 添加节点
        /// </summary>
        [HttpPost]
        public Task<IResponseDto> Add([FromRoute] string mapName, [FromBody] NodeDto node)
        {
            return _nodeService.AddNodeAsync(mapName, node);
        }

        /// <summary>
        /// 更新节点
        /// </summary>
        [HttpPut("{nodeName}")]
        public Task<IResponseDto> Update([FromRoute] string mapName, [FromRoute] string nodeName, [FromBody] NodeDto node)
        {
            // The node name from the route and the replacement DTO both go to the service, so it
            // decides which identifies the node.
            return _nodeService.UpdateNodeAsync(mapName, nodeName, node);
        }

        /// <summary>
        /// 删除节点
        /// </summary>
        [HttpDelete("{nodeName}")]
        public Task<IResponseDto> Delete([FromRoute] string mapName, [FromRoute] string nodeName)
        {
            return _nodeService.DeleteNodeAsync(mapName, nodeName);
        }

        /// <summary>
        /// 删除地图下所有节点
        /// </summary>
        [HttpDelete]
        public Task<IResponseDto> DeleteAll([FromRoute] string mapName)
        {
            // Same method name as Delete but the overload without a node name, so the request
            // targets every node in the map.
            return _nodeService.DeleteNodeAsync(mapName);
        }

        /// <summary>
        /// 批量添加节点
        /// </summary>
        [HttpPost("batch")]
        public Task<IResponseDto> BatchAdd([FromRoute] string mapName, [FromBody] IEnumerable<NodeDto> nodes)
        {
            return _nodeService.BatchAddNodeAsync(mapName, nodes);
        }

        /// <summary>
        /// 批量更新节点
        /// </summary>
        [HttpPut("batch")]
        public Task<IResponseDto> BatchUpdate([FromRoute] string mapName, [FromBody] IEnumerable<NodeDto> nodes)
        {
            // PUT .../node/batch matches this action because the literal batch segment outranks
            // {nodeName}.
            return _nodeService.BatchUpdateNodeAsync(mapName, nodes);
        }

        /// <summary>
        /// 批量删除节点
        /// </summary>
        [HttpDelete("batch")]
        public Task<IResponseDto> BatchDelete([FromRoute] string mapName, [FromBody] IEnumerable<NodeDto> nodes)
        {
            // The nodes to remove are read from the DELETE request body, so clients must send JSON
            // with it.
            return _nodeService.BatchDeleteNodeAsync(mapName, nodes);
        }
    }
}
