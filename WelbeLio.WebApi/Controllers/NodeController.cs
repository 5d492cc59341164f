using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Map;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Map;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 节点: api/map/{mapName}/node
    /// </summary>
    [ApiController]
    [Route("api/map/{mapName}/node")]
    public class NodeController : ControllerBase
    {
        private readonly INodeService _nodeService;

        public NodeController(INodeService nodeService)
        {
            _nodeService = nodeService;
        }

        [HttpGet]
        public Task<IResponseDto<IEnumerable<NodeDto>>> GetAll([FromRoute] string mapName) => _nodeService.GetNodesAsync(mapName);

        [HttpGet("{nodeName}")]
        public Task<IResponseDto<NodeDto>> Get([FromRoute] string mapName, [FromRoute] string nodeName) => _nodeService.GetNodeAsync(mapName, nodeName);

        [HttpPost]
        public Task<IResponseDto> Add([FromRoute] string mapName, [FromBody] NodeDto node) => _nodeService.AddNodeAsync(mapName, node);

        [HttpPut("{nodeName}")]
        public Task<IResponseDto> Update([FromRoute] string mapName, [FromRoute] string nodeName, [FromBody] NodeDto node) => _nodeService.UpdateNodeAsync(mapName, nodeName, node);

        [HttpDelete("{nodeName}")]
        public Task<IResponseDto> Delete([FromRoute] string mapName, [FromRoute] string nodeName) => _nodeService.DeleteNodeAsync(mapName, nodeName);

        [HttpDelete]
        public Task<IResponseDto> DeleteAll([FromRoute] string mapName) => _nodeService.DeleteNodeAsync(mapName);

        [HttpPost("batch")]
        public Task<IResponseDto> BatchAdd([FromRoute] string mapName, [FromBody] IEnumerable<NodeDto> nodes) => _nodeService.BatchAddNodeAsync(mapName, nodes);

        [HttpPut("batch")]
        public Task<IResponseDto> BatchUpdate([FromRoute] string mapName, [FromBody] IEnumerable<NodeDto> nodes) => _nodeService.BatchUpdateNodeAsync(mapName, nodes);

        [HttpDelete("batch")]
        public Task<IResponseDto> BatchDelete([FromRoute] string mapName, [FromBody] IEnumerable<NodeDto> nodes) => _nodeService.BatchDeleteNodeAsync(mapName, nodes);
    }
}
