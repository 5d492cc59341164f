/*
 * Manages map records: adding, fetching, listing names, deleting a map with all of its dependent
 * data, and choosing which map is current. Deletion goes through the capacity, line, storage, node
 * and turn-ahead services in a fixed order before the map row itself is removed. The current map
 * is kept as a separate record, written by ChangeMapAsync and read by GetCurrentMapNameAsync.
 * Validation and database failures come back as ResponseDto values.
 */
using System;
using AutoMapper;
using WelbeLio.Common.Auth;
using WelbeLio.Dto.Map;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.Entity.Map;
using WelbeLio.IData.Map;
using WelbeLio.IRepository.Map;
using WelbeLio.IService.Map;
using System.Collections.Generic;
using System.Threading.Tasks;
using WelbeLio.IService.Storage;

namespace WelbeLio.Service.Map
{
    /// <summary>
    /// MapService
    /// </summary>
    public class MapService : IMapService
    {
        private readonly IUser _user;
        private readonly IMapper _mapper;
        private readonly IMapRepository _mapRepository;
        private readonly ICurrentMapRepository _currentMapRepository;
        private readonly ICapacityService _capacityService;
        private readonly ILineService _lineService;
        private readonly INodeService _nodeService;
        private readonly ITurnAheadService _turnAheadService;
        private readonly IStorageService _storageService;

        public MapService(IUser user, IMapper mapper, IMapRepository mapRepository, ICurrentMapRepository currentMapRepository,
            ICapacityService capacityService, ILineService lineService, INodeService nodeService, ITurnAheadService turnAheadService, IStorageService storageService)
        {
            _user = user;
            _mapper = mapper;
            _mapRepository = mapRepository;
            _currentMapRepository = currentMapRepository;
            _capacityService = capacityService;
            _lineService = lineService;
            _nodeService = nodeService;
            _turnAheadService = turnAheadService;
            _storageService = storageService;
        }

        /// <summary>
        /// 根据地图具体信息添加地图
        /// </summary>
        /// <param name="map">地图具体信息</param>
        /// <returns></returns>
        public async Task<IResponseDto> AddMapAsync(MapAddDto map)
        {
            if (map == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(map));
            }
            if (string.IsNullOrWhiteSpace(map.MapName))
            {
                return ResponseDto.FieldIsNullOrEmpty(nameof(map.MapName));
            }

            // Map names are unique; a name that already exists is rejected before anything is
            // written.
            if (await _mapRepository.IsAnyAsync(x => x.MapName == map.MapName))
            {
                return ResponseDto.ResourceExisted("Map", nameof(map.MapName), map.MapName);
            }

            // Creation time and creator are set after mapping, so they override any mapped values.
            var mapEntity = _mapper.Map<MapEntity>(map);
            mapEntity.CreationTime = DateTime.Now;
            mapEntity.CreatorUserName = _user.Name;

            if (!await _mapRepository.InsertAsync(mapEntity))
            {
                return ResponseDto.DbInsertFailed();
            }
            return ResponseDto.Success();
        }

        /// <summary>
        /// 删除地图
        /// </summary>
        /// <param name="mapName">地图名称</param>
        /// <returns></returns>
        public async Task<IResponseDto> DeleteMapAsync(string mapName)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }
            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);
            }
            // Each dependent delete runs whatever the result of the one before it, and nothing is
            // rolled back. Their responses are only inspected after the map row delete.
            var capacityResponse = await _capacityService.DeleteCapacityAsync(mapName);
            var lineResponse = await _lineService.DeleteLineAsync(mapName);
            //货位按地图的节点删除, 须在删除节点之前
            await _storageService.DeleteStorageByMapAsync(mapName);
            // Node deletion comes after the storage delete, whose result is not inspected.
            var nodeResponse = await _nodeService.DeleteNodeAsync(mapName);
            var turnAheadResponese = await _turnAheadService.DeleteTurnAheadAsync(mapName);
            // The map row delete is the first operand, so it always runs. Besides that delete
            // failing, only a sub-response whose Code equals 5002 fails the call; other codes from
            // the sub-services are ignored here.
            if (!await _mapRepository.DeleteAsync(x => x.MapName == mapName)
                || capacityResponse.Code == 5002
                || lineResponse.Code == 5002
                || nodeResponse.Code == 5002
                || turnAheadResponese.Code == 5002)
            {
                return ResponseDto.DbDeleteFailed();
            }

            return ResponseDto.Success();
        }

        /// <summary>
        /// 获取地图
        /// </summary>
        /// <param name="mapName">地图名称</param>
        /// <returns></returns>
        public async Task<IResponseDto<MapDto>> GetMapAsync(string mapName)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto<MapDto>.ArgumentIsNullOrEmpty(nameof(mapName));
            }
            var entity = await _mapRepository.QueryMultiMapperAsync(mapName);
            // A null result from QueryMultiMapperAsync is reported as not found.
            if (entity == null)
            {
                return ResponseDto<MapDto>.NoResourceExisted("Map", nameof(mapName), mapName);
            }
            return ResponseDto<MapDto>.Success(_mapper.Map<MapDto>(entity));
        }

        /// <summary>
        /// 获取地图名称列表
        /// </summary>
        public async Task<IResponseDto<IEnumerable<string>>> GetMapNamesAsync()
        {  
            // Always returns Success, wrapping whatever list the repository returns.
            return ResponseDto<IEnumerable<string>>.Success(await _mapRepository.GetMapNamesAsync());
        }

        public async Task<IResponseDto> ChangeMapAsync(ChangeMapDto changeMap)
        {
            if (changeMap == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(changeMap));
            }
            if (string.IsNullOrWhiteSpace(changeMap.MapName))
            {
                return ResponseDto.FieldIsNullOrEmpty(nameof(changeMap.MapName));
            }
            if (!await _mapRepository.IsAnyAsync(x => x.MapName == changeMap.MapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(changeMap.MapName), changeMap.MapName);
            }
            // The map must already exist, as checked above. A new entity holding only the name and
            // the modification audit fields is passed to UpdateCurrentMapAsync.
            var entity = new CurrentMapEntity()
            {
                MapName = changeMap.MapName,
                ModifiedUserName = _user.Name,
                LastModificationTime = DateTime.Now
            };
            if (!await _currentMapRepository.UpdateCurrentMapAsync(entity))
            {
                return ResponseDto.DbUpdateFailed();
            }
            return ResponseDto.Success();
        }

        public async Task<IResponseDto<string>> GetCurrentMapNameAsync()
        {
            // Wraps the stored name in Success without checking the value.
            return ResponseDto<string>.Success(await _currentMapRepository.GetCurrentMapName());
        }
    }
}
