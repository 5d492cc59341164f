/*
 * Manages the nodes of a named map and returns IResponseDto codes instead of throwing. Most
 * operations first check for a blank map name and confirm through the map repository that the map
 * exists, then read or write node rows keyed by the pair of map name and node name. Adding a node
 * also creates a storage record through the storage service, and deleting a single node removes
 * that record; deleting all of a map's nodes leaves storage alone. The batch methods call the
 * single-node methods in turn and gather every failure message into one 5011 response.
 */
using AutoMapper;
using WelbeLio.Common.Auth;
using WelbeLio.Dto.Map;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.Entity.Map;
using WelbeLio.IRepository.Map;
using WelbeLio.IService.Map;
using WelbeLio.IService.Storage;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelbeLio.Service.Map
{
    public class NodeService : INodeService
    {
        /// <summary>
        /// Supplies the Name stamped as creator on add and as modifier on update.
        /// </summary>
        private readonly IUser _user;
        private readonly IMapper _mapper;
        private readonly INodeRepository _nodeRepository;
        private readonly IMapRepository _mapRepository;
        /// <summary>
        /// Keeps storage records in step with nodes on single add and single delete only.
        /// </summary>
        private readonly IStorageService _storageService;

        public NodeService(IUser user, IMapper mapper, INodeRepository nodeRepository, IMapRepository mapRepository, IStorageService storageService)
        {
            _user = user;
            _mapper = mapper;
            _nodeRepository = nodeRepository;
            _mapRepository = mapRepository;
            _storageService = storageService;
        }

        /// <summary>
        /// Checks run in a fixed order (blank map name, missing map, existing node with the same
        /// map and node name), and the first one that fails decides the response, so nothing is
        /// written until all pass.
        /// </summary>
        public async Task<IResponseDto> AddNodeAsync(string mapName, NodeDto node)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }

            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);
            }

            //detect if exists
            if (await _nodeRepository.IsAnyAsync(x => x.MapName == mapName && x.NodeName == node.NodeName))
            {
                return ResponseDto.ResourceExisted("Node", nameof(node.NodeName), node.NodeName);
            }

            // Creation time, creator and map name are set after mapping, so whatever the mapper
            // copied from the DTO for them is replaced.
            var nodeEntity = _mapper.Map<NodeEntity>(node);
            nodeEntity.CreationTime = DateTime.Now;
            nodeEntity.CreatorUserName = _user.Name;
            nodeEntity.MapName = mapName; //所属地图以路径中的地图为准

            //If floor is 0, set default floor value to 1
            if (nodeEntity.Floor == 0) nodeEntity.Floor = 1;

            // The node row is written before the storage record so that a storage failure can be
            // answered by removing this row.
            if (!await _nodeRepository.InsertAsync(nodeEntity))
            {
                return ResponseDto.DbInsertFailed();
            }

            //Create a record in storage tabel base on node name
            var result = await _storageService.AddStorageAsync(node);
            // A node is kept when storage answers 4004, yet that 4004 response is still returned,
            // so a caller treating only 200 as success, such as BatchAddNodeAsync, counts the add
            // as failed even though the node exists.
            if (result.Code != 200)
            {
                //货位写入失败时撤回刚插入的节点, 以便重试; 货位已存在(4004)时节点沿用它
                if (result.Code != 4004)
                {
                    // The storage result is returned whatever this delete returns.
                    await _nodeRepository.DeleteAsync(x => x.MapName == mapName && x.NodeName == node.NodeName);
                }
                return result;
            }

            return ResponseDto.Success();
        }

        /// <summary>
        /// The map is validated before the node name, so a blank node name on a missing map is
        /// reported as a missing map.
        /// </summary>
        public async Task<IResponseDto> DeleteNodeAsync(string mapName, string nodeName)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }

            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);
            }

            if (string.IsNullOrWhiteSpace(nodeName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(nodeName));
            }

            //detect if exists
            if (!await _nodeRepository.IsAnyAsync(x => x.MapName == mapName && x.NodeName == nodeName))
            {
                return ResponseDto.NoResourceExisted("Node", nameof(nodeName), nodeName);
            }

            // The node row goes first; if the storage delete then fails, the node is already gone
            // and only the storage error code reaches the caller.
            if (!await _nodeRepository.DeleteAsync(x => x.MapName == mapName && x.NodeName == nodeName))
            {
                return ResponseDto.DbDeleteFailed();
            }

            //Delete a record in storage tabel base on node name
            var result = await _storageService.DeleteStorageAsync(nodeName);
            if (result.Code != 200)
            {
                return result;
            }

            return ResponseDto.Success();
        }

        /// <summary>
        /// Existence is tested against the node repository, not the map repository: a map that
        /// exists but has no nodes gets a "Map" not-found response. No storage records are removed
        /// here.
        /// </summary>
        public async Task<IResponseDto> DeleteNodeAsync(string mapName)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }

            //detect if exists
            if (!await _nodeRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);
            }

            if (!await _nodeRepository.DeleteAsync(x => x.MapName == mapName))
            {
                return ResponseDto.DbDeleteFailed();
            }

            return ResponseDto.Success();
        }

        /// <summary>
        /// Unlike the other methods, a blank node name is reported as FieldIsNullOrEmpty rather
        /// than ArgumentIsNullOrEmpty.
        /// </summary>
        public async Task<IResponseDto> UpdateNodeAsync(string mapName, string nodeName, NodeDto node)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }

            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);
            }

            if (string.IsNullOrWhiteSpace(nodeName))
            {
                return ResponseDto.FieldIsNullOrEmpty(nameof(nodeName));
            }

            //detect if exists
            if (!await _nodeRepository.IsAnyAsync(x => x.MapName == mapName && x.NodeName == nodeName))
            {
                return ResponseDto.NoResourceExisted("Node", nameof(nodeName), nodeName);
            }

            // The entity is built from the DTO alone, so creation time and creator are not filled
            // in at this point.
            var nodeEntity = _mapper.Map<NodeEntity>(node);
            nodeEntity.ModifiedUserName = _user.Name;
            nodeEntity.LastModificationTime = DateTime.Now;
            nodeEntity.MapName = mapName; //所属地图以路径中的地图为准

            //If floor is 0, set default floor value to 1
            if (nodeEntity.Floor == 0) nodeEntity.Floor = 1;

            // The row is found by the mapName and nodeName arguments, not by the DTO's NodeName;
            // the storage service is not called during an update.
            if (!await _nodeRepository.UpdateNodeAsync(mapName, nodeName, nodeEntity))
            {
                return ResponseDto.DbUpdateFailed();
            }

            return ResponseDto.Success();
        }

        public async Task<IResponseDto<NodeDto>> GetNodeAsync(string mapName, string nodeName)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto<NodeDto>.ArgumentIsNullOrEmpty(nameof(mapName));
            }

            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto<NodeDto>.NoResourceExisted("Map", nameof(mapName), mapName);
            }

            if (string.IsNullOrWhiteSpace(nodeName))
            {
                return ResponseDto<NodeDto>.ArgumentIsNullOrEmpty(nameof(nodeName));
            }

            // A null result means no node matches the pair and becomes the not-found response.
            var node = await _nodeRepository.QuerySingleAsync(x => x.MapName == mapName && x.NodeName == nodeName);
            if (node == null)
            {
                return ResponseDto<NodeDto>.NoResourceExisted("Node", nameof(nodeName), nodeName);
            }

            return ResponseDto<NodeDto>.Success(_mapper.Map<NodeDto>(node));
        }

        public async Task<IResponseDto<IEnumerable<NodeDto>>> GetNodesAsync(string mapName)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto<IEnumerable<NodeDto>>.ArgumentIsNullOrEmpty(nameof(mapName));
            }

            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto<IEnumerable<NodeDto>>.NoResourceExisted("Map", nameof(mapName), mapName);
            }

            var nodes = await _nodeRepository.QueryAsync(x => x.MapName == mapName);
            // An existing map with zero nodes yields a "Node" not-found response, not a success
            // with an empty list.
            if (nodes == null || nodes.Count == 0)
            {
                return ResponseDto<IEnumerable<NodeDto>>.NoResourceExisted("Node");
            }

            return ResponseDto<IEnumerable<NodeDto>>.Success(_mapper.Map<IEnumerable<NodeDto>>(nodes));
        }
        
        /// <summary>
        /// Nodes are added one at a time in order, and a failure neither stops the loop nor undoes
        /// earlier inserts. For three nodes where the second already exists, the first and third
        /// are stored and the call returns 5011 with the second's message. An empty sequence
        /// returns Success.
        /// </summary>
        public async Task<IResponseDto> BatchAddNodeAsync(string mapName, IEnumerable<NodeDto> nodes)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }

            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);
            }

            if (nodes == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty("nodes");
            }

            string errorMsg = string.Empty;
            bool isAllSuccess = true;
            foreach (var node in nodes)
            {
                // Each call repeats the map-name and map-existence checks, one map query per node.
                var result = await AddNodeAsync(mapName, node);
                if (result.Code != 200)
                {
                    // Messages are appended with a trailing comma, so failures with messages A and
                    // B give "A,B,".
                    errorMsg += result.Message + ",";
                    isAllSuccess = false;
                }
            }

            if (!isAllSuccess)
            {
                // Every mix of failures collapses to 5011; only the joined messages tell which
                // items failed and why.
                return ResponseDto.Fail(5011, errorMsg);
            }

            return ResponseDto.Success();
        }

        /// <summary>
        /// Only each DTO's NodeName is used, so the other fields of the elements are ignored.
        /// </summary>
        public async Task<IResponseDto> BatchDeleteNodeAsync(string mapName, IEnumerable<NodeDto> nodes)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }

            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);
            }

            if (nodes == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty("nodes");
            }

            string errorMsg = string.Empty;
            bool isAllSuccess = true;
            foreach (var node in nodes)
            {
                // A null element passes a null name, which the single delete rejects as a blank
                // argument, so the loop carries on to the next element.
                var result = await DeleteNodeAsync(mapName, node?.NodeName);
                if (result.Code != 200)
                {
                    errorMsg += result.Message + ",";
                    isAllSuccess = false;
                }
            }

            if (!isAllSuccess)
            {
                return ResponseDto.Fail(5011, errorMsg);
            }

            return ResponseDto.Success();
        }

        /// <summary>
        /// Each element's own NodeName selects the row to update, so the name used for the lookup
        /// and the name in the DTO are always the same here.
        /// </summary>
        public async Task<IResponseDto> BatchUpdateNodeAsync(string mapName, IEnumerable<NodeDto> nodes)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }

            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);
            }

            if (nodes == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty("nodes");
            }

            string errorMsg = string.Empty;
            bool isAllSuccess = true;
            foreach (var node in nodes)
            {
                // For a null element the null name is rejected by the blank-name check before any
                // mapping, and the loop continues.
                var result = await UpdateNodeAsync(mapName, node?.NodeName, node);
                if (result.Code != 200)
                {
                    errorMsg += result.Message + ",";
                    isAllSuccess = false;
                }
            }

            if (!isAllSuccess)
            {
                return ResponseDto.Fail(5011, errorMsg);
            }

            return ResponseDto.Success();
        }
    }
}
