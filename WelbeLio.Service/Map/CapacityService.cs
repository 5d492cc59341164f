/*
 * Manages capacity records that belong to a named map: adding, deleting, updating and reading
 * them, one at a time or in batches. Most single-item methods first reject a blank map name, then
 * confirm the map exists through the map repository, and then look up the capacity by the pair of
 * map name and capacity name before acting. Every outcome, including a repository write that
 * reports failure, is returned as a response object. The batch methods call the single-item
 * methods once per item and merge their failure messages into one response. The only state the
 * class holds is its injected dependencies.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WelbeLio.Common.Auth;
using System;
using AutoMapper;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Map;
using WelbeLio.IRepository.Map;
using WelbeLio.Dto.Map;
using WelbeLio.Entity.Map;

namespace WelbeLio.Service.Map
{
    /// <summary>
    /// 能力服务实现类
    /// </summary>
    public class CapacityService : ICapacityService
    {
        /// <summary>
        /// Provides the user name that is stamped as creator on insert and as modifier on update.
        /// </summary>
        private readonly IUser _user;
        private readonly IMapper _mapper;
        /// <summary>
        /// The map repository is only asked whether a map exists; capacity rows are always found by
        /// MapName, and by CapacityName as well when a single capacity is meant.
        /// </summary>
        private readonly IMapRepository _mapRepository;
        private readonly ICapacityRepository _capacityRepository;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="user"></param>
        /// <param name="mapper"></param>
        /// <param name="mapRepository"></param>
        /// <param name="capacityRepository"></param>
        public CapacityService(
            IUser user,
            IMapper mapper,
            IMapRepository mapRepository,
            ICapacityRepository capacityRepository)
        {
            _user = user;
            _mapper = mapper;
            _mapRepository = mapRepository;
            _capacityRepository = capacityRepository;
        }

        /// <summary>
        /// 添加能力
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="capacity">能力</param>
        /// <returns></returns>
        public async Task<IResponseDto> AddCapacityAsync(string mapName, CapacityDto capacity)
        {
            // The checks run in a fixed order and the first one that fails decides the response,
            // so a blank name is reported without any repository call.
            if(string.IsNullOrWhiteSpace(mapName))
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));

            var mapExisted = await _mapRepository.IsAnyAsync(x => x.MapName == mapName);
            if (!mapExisted)
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);

            // Capacity names only have to be unique within one map, so the same name under a
            // different map does not block the insert.
            var capacityExisted = await _capacityRepository.IsAnyAsync(x => x.MapName == mapName &&
                x.CapacityName == capacity.CapacityName);
            if (capacityExisted)
                return ResponseDto.ResourceExisted("Capacity", "CapacityName", capacity.CapacityName);

            //楼层默认1层
            if (capacity.Floor == 0)
                capacity.Floor = 1;

            // Server-side fields are set after mapping, so any creation time or map name carried
            // in the DTO is overwritten. The DTO's Floor has just been changed from 0 to 1 if it
            // was 0, while a floor of 3 is kept as it is. The creation time is local DateTime.Now.
            var capacityEntity = _mapper.Map<CapacityEntity>(capacity);
            capacityEntity.CreationTime = DateTime.Now;
            capacityEntity.CreatorUserName = _user.Name;
            capacityEntity.MapName = mapName; //所属地图以路径中的地图为准

            // The existence check and the insert are separate repository calls. Only the boolean
            // returned by InsertAsync decides between DbInsertFailed and Success.
            var isSuccess = await _capacityRepository.InsertAsync(capacityEntity);
            if (!isSuccess)
                return ResponseDto.DbInsertFailed();

            return ResponseDto.Success();
        }

        /// <summary>
        /// 删除能力
        /// </summary>
        /// <param name="mapName">地图名称</param>
        /// <param name="capacityName">能力名</param>
        /// <returns></returns>
        public async Task<IResponseDto> DeleteCapacityAsync(string mapName, string capacityName)
        {
            // The map is checked before the capacity name, so a missing map is reported even when
            // the capacity name is also blank.
            if (string.IsNullOrWhiteSpace(mapName))
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));

            var mapExisted = await _mapRepository.IsAnyAsync(x=>x.MapName == mapName);
            if (!mapExisted)
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);

            if (string.IsNullOrWhiteSpace(capacityName))
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(capacityName));

            var capacityExisted = await _capacityRepository.IsAnyAsync(x => x.MapName == mapName &&
                x.CapacityName == capacityName);

            if (!capacityExisted)
                return ResponseDto.NoResourceExisted("Capacity", nameof(capacityName), capacityName);

            // The delete uses the same predicate as the existence check, so it targets exactly the
            // rows that check found.
            var isSuccess = await _capacityRepository.DeleteAsync(x => x.MapName == mapName &&
                x.CapacityName == capacityName);

            if (!isSuccess)
                return ResponseDto.DbDeleteFailed();

            return ResponseDto.Success();
        }

        /// <summary>
        /// 删除能力
        /// </summary>
        /// <param name="mapName">所处于的地图</param>
        /// <returns></returns>
        public async Task<IResponseDto> DeleteCapacityAsync(string mapName)
        {
            // This overload does not check that the map exists. It removes every capacity whose
            // MapName matches. When the map has no capacities it returns NoResourceExisted rather
            // than Success.
            if (string.IsNullOrWhiteSpace(mapName))
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));

            var capacityExisted = await _capacityRepository.IsAnyAsync(x => x.MapName == mapName);

            if (!capacityExisted)
                return ResponseDto.NoResourceExisted("Capacity", nameof(mapName), mapName);

            var isSuccess = await _capacityRepository.DeleteAsync(x => x.MapName == mapName);

            if (!isSuccess)
                return ResponseDto.DbDeleteFailed();

            return ResponseDto.Success();
        }

        /// <summary>
        /// 更新能力
        /// </summary>
        /// <param name="mapName">能力所在地图</param>
        /// <param name="capacityName">能力名</param>
        /// <param name="capacity">更新后的能力</param>
        /// <returns></returns>
        public async Task<IResponseDto> UpdateCapacityAsync(string mapName, string capacityName,
            CapacityDto capacity)
        {
            if (string.IsNullOrWhiteSpace(mapName))
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));

            var mapExisted = await _mapRepository.IsAnyAsync(x => x.MapName == mapName);
            if (!mapExisted)
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);

            // A blank capacity name is reported here as FieldIsNullOrEmpty, whereas the delete and
            // get methods report it as ArgumentIsNullOrEmpty. This return comes before
            // capacity.Floor is read, so a null capacity name never reaches the floor default.
            if (string.IsNullOrWhiteSpace(capacityName))
                return ResponseDto.FieldIsNullOrEmpty(nameof(capacityName));

            var capacityExisted = await _capacityRepository.IsAnyAsync(x => x.MapName == mapName &&
                x.CapacityName == capacityName);
            if (!capacityExisted)
                return ResponseDto.NoResourceExisted("Capacity", nameof(capacityName), capacityName);

            if (capacity.Floor == 0)
                capacity.Floor = 1;

            // The entity is built entirely from the DTO, and no creation fields are set here. The
            // repository receives the existing key (mapName, capacityName) separately from this
            // entity, whose CapacityName comes from the DTO.
            var capacityEntity = _mapper.Map<CapacityEntity>(capacity);
            capacityEntity.ModifiedUserName = _user.Name;
            capacityEntity.LastModificationTime = DateTime.Now;
            capacityEntity.MapName = mapName; //所属地图以路径中的地图为准

            // As with insert, the repository's boolean result is the only signal, and false
            // becomes DbUpdateFailed.
            var isSuccess = await _capacityRepository.UpdateCapacityAsync(mapName,capacityName, capacityEntity);
            if (!isSuccess)
                return ResponseDto.DbUpdateFailed();

            return ResponseDto.Success();
        }

        /// <summary>
        /// 获取能力
        /// </summary>
        /// <param name="mapName">能力所属地图</param>
        /// <param name="capacityName">能力名</param>
        /// <returns></returns>
        public async Task<IResponseDto<CapacityDto>> GetCapacityAsync(string mapName, string capacityName)
        {
            if(string.IsNullOrWhiteSpace(mapName))
                return ResponseDto<CapacityDto>.ArgumentIsNullOrEmpty(nameof(mapName));

            var mapExisted = await _mapRepository.IsAnyAsync(x => x.MapName == mapName);
            if (!mapExisted)
                return ResponseDto<CapacityDto>.NoResourceExisted("Map", nameof(mapName), mapName);

            if (string.IsNullOrWhiteSpace(capacityName))
                return ResponseDto<CapacityDto>.ArgumentIsNullOrEmpty(nameof(capacityName));

            // A single query does both jobs: a null result means the pair was not found, so no
            // separate existence call is needed here.
            var capacity = await _capacityRepository.QuerySingleAsync(x => x.MapName == mapName &&
                x.CapacityName == capacityName);

            if (capacity is null)
                return ResponseDto<CapacityDto>.NoResourceExisted("Capacity", nameof(capacityName), capacityName);

            // The entity is mapped back to a DTO, so callers never receive the stored entity type.
            return ResponseDto<CapacityDto>.Success(_mapper.Map<CapacityDto>(capacity));
        }

        /// <summary>
        /// 根据地图名获取能力
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <returns></returns>
        public async Task<IResponseDto<IEnumerable<CapacityDto>>> GetCapacitysAsync(string mapName)
        {
            if (string.IsNullOrWhiteSpace(mapName))
                return ResponseDto<IEnumerable<CapacityDto>>.ArgumentIsNullOrEmpty(nameof(mapName));

            var mapExisted = await _mapRepository.IsAnyAsync(x => x.MapName == mapName);
            if (!mapExisted)
                return ResponseDto<IEnumerable<CapacityDto>>.NoResourceExisted("Map", nameof(mapName), mapName);

            var capacitys = await _capacityRepository.QueryAsync(x => x.MapName == mapName);
            // An existing map with no capacities is reported as NoResourceExisted, not as Success
            // with an empty list. A null result from the repository is treated the same way.
            if (capacitys == null || capacitys.Count == 0)
                return ResponseDto<IEnumerable<CapacityDto>>.NoResourceExisted("Capacity");

            return ResponseDto<IEnumerable<CapacityDto>>.Success(_mapper.Map<IEnumerable<CapacityDto>>(capacitys));
        }

        /// <summary>
        /// 批量添加能力
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="capacitys">需要添加的能力</param>
        /// <returns></returns>
        public async Task<IResponseDto> BatchAddCapacityAsync(string mapName, IEnumerable<CapacityDto> capacitys)
        {
            if(string.IsNullOrWhiteSpace(mapName))
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));

            var mapExisted = await _mapRepository.IsAnyAsync(x => x.MapName == mapName);
            if (!mapExisted)
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);

            if (capacitys == null)
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(capacitys));

            // The map is checked once here and again inside each AddCapacityAsync call. An empty
            // collection skips the loop and returns Success.
            var errorMsg = string.Empty;
            var isAllSuccess = true;
            foreach (var capacity in capacitys)
            {
                var response = await AddCapacityAsync(mapName, capacity);
                // Any code other than 200 counts as a failure. The loop does not stop on a
                // failure, so items added before and after a failed one stay inserted. For
                // example, if two items fail with messages A and B, errorMsg ends up as "A,B,"
                // with a trailing comma.
                if (response.Code != 200)
                {
                    errorMsg += response.Message + ",";
                    isAllSuccess = false;
                }
            }

            // Partial failure is reported with code 5011 and the joined messages, even if some
            // items were written.
            if (!isAllSuccess)
                return ResponseDto.Fail(5011, errorMsg);

            return ResponseDto.Success();
        }

        /// <summary>
        /// 批量删除能力
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="capacitys">能力</param>
        /// <returns></returns>
        public async Task<IResponseDto> BatchDeleteCapacityAsync(string mapName, IEnumerable<CapacityDto> capacitys)
        {
            if(string.IsNullOrWhiteSpace(mapName))
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));

            var mapExisted = await _mapRepository.IsAnyAsync(x => x.MapName == mapName);
            if (!mapExisted)
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);

            if (capacitys == null)
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(capacitys));

            var errorMsg = string.Empty;
            var isAllSuccess = true;
            foreach(var capacity in capacitys)
            {
                // A null item gives a null name, and DeleteCapacityAsync answers that with
                // ArgumentIsNullOrEmpty. That answer is collected as one more failure message.
                var response = await DeleteCapacityAsync(mapName, capacity?.CapacityName);
                if(response.Code != 200)
                {
                    errorMsg += response.Message + ",";
                    isAllSuccess = false;
                }
            }

            // Deletions that succeeded before or after a failed item are not undone; the response
            // only lists the failures.
            if (!isAllSuccess)
                return ResponseDto.Fail(5011, errorMsg);

            return ResponseDto.Success();
        }

        /// <summary>
        /// 批量更新能力
        /// </summary>
        /// <param name="mapName">所述地图名</param>
        /// <param name="capacitys">更新后的能力</param>
        /// <returns></returns>
        public async Task<IResponseDto> BatchUpdateCapacityAsync(string mapName, IEnumerable<CapacityDto> capacitys)
        {
            if (string.IsNullOrWhiteSpace(mapName))
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));

            var mapExisted = await _mapRepository.IsAnyAsync(x => x.MapName == mapName);
            if (!mapExisted)
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);

            if (capacitys == null)
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(capacitys));

            var errorMsg = string.Empty;
            var isAllSuccess = true;
            foreach (var capacity in capacitys)
            {
                // The item's CapacityName serves as both the lookup key and the new value, so a
                // batch update can only change capacities whose names already exist. A null item
                // fails with FieldIsNullOrEmpty before its fields are read.
                var response = await UpdateCapacityAsync(mapName, capacity?.CapacityName, capacity);
                if (response.Code != 200)
                {
                    errorMsg += response.Message + ",";
                    isAllSuccess = false;
                }
            }

            // The same merging as in the other batch methods applies: code 5011 with comma-joined
            // messages, and updates that succeeded stay applied.
            if (!isAllSuccess)
                return ResponseDto.Fail(5011, errorMsg);

            return ResponseDto.Success();

        }

    }
}
