/*
 * Declares the asynchronous contract for managing the nodes of a named map. Single calls address a
 * node by map name and node name, a map's nodes can be listed, and nodes can be added, deleted or
 * updated in batches. Every result comes back in an IResponseDto wrapper.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WelbeLio.Dto.Map;
using WelbeLio.Dto.ResponseDto;

namespace WelbeLio.IService.Map
{
    /// <summary>
    /// 节点服务
    /// </summary>
    public interface INodeService
    {
        Task<IResponseDto> AddNodeAsync(string mapName, NodeDto node);
        Task<IResponseDto> DeleteNodeAsync(string mapName, string nodeName);
        Task<IResponseDto> DeleteNodeAsync(string mapName);
        Task<IResponseDto> UpdateNodeAsync(string mapName, string nodeName, NodeDto node);
        Task<IResponseDto<NodeDto>> GetNodeAsync(string mapName, string nodeName);
        Task<IResponseDto<IEnumerable<NodeDto>>> GetNodesAsync(string mapName);
        Task<IResponseDto> BatchAddNodeAsync(string mapName, IEnumerable<NodeDto> nodes);
        /// <summary>
        /// Batch delete takes whole NodeDto items, where the single delete takes a node name.
        /// </summary>
        Task<IResponseDto> BatchDeleteNodeAsync(string mapName, IEnumerable<NodeDto> nodes);
        Task<IResponseDto> BatchUpdateNodeAsync(string mapName, IEnumerable<NodeDto> nodes);
    }
}
