/*
 * Manages turn-ahead points that belong to a named map, stored through the turn-ahead repository
 * and keyed by the pair of map name and point name. Single-item methods validate in a fixed order:
 * map name present, map exists, point name present, then point existence, returning a response
 * object at the first failure. The batch methods run the map checks once and then call the
 * matching single-item add, delete or update for each element, collecting failure messages instead
 * of stopping. Add and update replace a zero Floor with 1 and set the entity's MapName from the
 * mapName argument.
 */
using AutoMapper;
using WelbeLio.Common.Auth;
using WelbeLio.Dto.Map;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.Entity.Map;
using WelbeLio.IRepository.Map;
using WelbeLio.IService.Map;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelbeLio.Service.Map
{
    public class TurnAheadService : ITurnAheadService
    {
        private readonly IUser _user;
        private readonly IMapper _mapper;
        /// <summary>
        /// Used only to confirm that the target map exists before a turn-ahead point is read or
        /// written.
        /// </summary>
        private readonly IMapRepository _mapRepository;
        private readonly ITurnAheadRepository _turnAheadRepository;
        public TurnAheadService(IUser user, IMapper mapper, IMapRepository mapRepository, ITurnAheadRepository TurnAheadRepository)
        {
            _mapper = mapper;
            _user = user;
            _turnAheadRepository = TurnAheadRepository;
            _mapRepository = mapRepository;
        }
        /// <summary>
        /// 添加转向点
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="turnAhead">转向点信息</param>
        /// <returns>结果</returns>
        public async Task<IResponseDto> AddTurnAheadAsync(string mapName, TurnAheadDto turnAhead)
        {
            // The argument and map checks run before the duplicate check, so a blank or unknown
            // map is reported first.
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }
            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);
            }
            // Point names only have to be unique within one map; the same name under another map
            // passes this check.
            if (await _turnAheadRepository.IsAnyAsync(x => x.MapName == mapName && x.TurnAheadName == turnAhead.TurnAheadName))
            {
                return ResponseDto.ResourceExisted("TurnAhead", nameof(TurnAheadEntity.TurnAheadName), turnAhead.TurnAheadName);
            }
            // Floor 0 is treated as unset and replaced by 1 on the caller's DTO itself, so the
            // caller sees the changed value after the call.
            if (turnAhead.Floor == 0)
            {
                turnAhead.Floor = 1; //楼层默认为1
            }
            TurnAheadEntity turnAheadEntity = _mapper.Map<TurnAheadEntity>(turnAhead);
            turnAheadEntity.CreationTime = global::System.DateTime.Now;
            turnAheadEntity.CreatorUserName = _user.Name;
            // Overrides any MapName the mapper copied from the DTO, so a point cannot be filed
            // under a map other than the one addressed.
            turnAheadEntity.MapName = mapName; //所属地图以路径中的地图为准
            if (!await _turnAheadRepository.InsertAsync(turnAheadEntity))
            {
                return ResponseDto.DbInsertFailed();
            }
            return ResponseDto.Success();
        }

        /// <summary>
        /// 删除转向点
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="turnAheadName">转向点名</param>
        /// <returns>结果</returns>
        public async Task<IResponseDto> DeleteTurnAheadAsync(string mapName, string turnAheadName)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }
            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);
            }
            // The point name is checked only after the map lookup, so a missing map is reported
            // before an empty point name.
            if (string.IsNullOrWhiteSpace(turnAheadName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(turnAheadName));
            }
            if (!await _turnAheadRepository.IsAnyAsync(x => x.MapName == mapName && x.TurnAheadName == turnAheadName))
            {
                return ResponseDto.NoResourceExisted("TurnAhead", nameof(turnAheadName), turnAheadName);
            }
            // Checking existence first means a missing point is reported as not found, while a
            // false result from the delete itself is reported as a database failure.
            if (!await _turnAheadRepository.DeleteAsync(x => x.MapName == mapName && x.TurnAheadName == turnAheadName))
            {
                return ResponseDto.DbDeleteFailed();
            }
            return ResponseDto.Success();
        }
        /// <summary>
        /// 删除转向点
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <returns>结果</returns>
        public async Task<IResponseDto> DeleteTurnAheadAsync(string mapName)
        {
            // This overload removes every point of the map in one delete. It does not consult the
            // map repository, so an unknown map and a map with no points both give the same
            // TurnAhead not-found response.
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }
            if (!await _turnAheadRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("TurnAhead", nameof(mapName), mapName);
            }
            if (!await _turnAheadRepository.DeleteAsync(x => x.MapName == mapName))
            {
                return ResponseDto.DbDeleteFailed();
            }
            return ResponseDto.Success();
        }

        /// <summary>
        /// 更新转向点
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="turnAheadName">转向点名</param>
        /// <param name="turnAhead">转向点信息</param>
        /// <returns>结果</returns>
        public async Task<IResponseDto> UpdateTurnAheadAsync(string mapName, string turnAheadName, TurnAheadDto turnAhead)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }
            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);
            }
            if (string.IsNullOrWhiteSpace(turnAheadName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(turnAheadName));
            }
            if (!await _turnAheadRepository.IsAnyAsync(x => x.MapName == mapName && x.TurnAheadName == turnAheadName))
            {
                return ResponseDto.NoResourceExisted("TurnAhead", nameof(turnAheadName), turnAheadName);
            }
            // Same Floor default as on add; this also changes the caller's DTO.
            if (turnAhead.Floor == 0)
            {
                turnAhead.Floor = 1; //楼层默认为1
            }
            // The entity takes its point name from the DTO, which may differ from turnAheadName;
            // the old pair addressed above is passed separately as the key.
            TurnAheadEntity turnAheadEntity = _mapper.Map<TurnAheadEntity>(turnAhead);
            turnAheadEntity.LastModificationTime = global::System.DateTime.Now;
            turnAheadEntity.ModifiedUserName = _user.Name;
            turnAheadEntity.MapName = mapName; //所属地图以路径中的地图为准
            // The repository locates the row by the map and point name that were checked above,
            // not by the values inside the entity.
            if (!await _turnAheadRepository.UpdateTurnAheadAsync(mapName, turnAheadName, turnAheadEntity))
            {
                return ResponseDto.DbUpdateFailed();
            }
            return ResponseDto.Success();
        }
        /// <summary>
        /// 获取单个转向点
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="turnAheadName">转向点名</param>
        /// <returns>结果</returns>
        public async Task<IResponseDto<TurnAheadDto>> GetTurnAheadAsync(string mapName, string turnAheadName)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto<TurnAheadDto>.ArgumentIsNullOrEmpty(nameof(mapName));
            }
            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto<TurnAheadDto>.NoResourceExisted("Map", nameof(mapName), mapName);
            }
            if (string.IsNullOrWhiteSpace(turnAheadName))
            {
                return ResponseDto<TurnAheadDto>.ArgumentIsNullOrEmpty(nameof(turnAheadName));
            }
            // A single query here replaces the check-then-fetch pair used elsewhere; a null result
            // becomes the not-found response.
            TurnAheadEntity turnAheadEntity = await _turnAheadRepository.QuerySingleAsync(x => x.MapName == mapName &&
                                                                         x.TurnAheadName == turnAheadName);
            if (turnAheadEntity == null)
            {
                return ResponseDto<TurnAheadDto>.NoResourceExisted("TurnAhead", nameof(turnAheadName), turnAheadName);
            }
            return ResponseDto<TurnAheadDto>.Success(_mapper.Map<TurnAheadDto>(turnAheadEntity));
        }
        /// <summary>
        /// 获取多个转向点
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <returns>结果</returns>
        public async Task<IResponseDto<IEnumerable<TurnAheadDto>>> GetTurnAheadsAsync(string mapName)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto<IEnumerable<TurnAheadDto>>.ArgumentIsNullOrEmpty(nameof(mapName));
            }
            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto<IEnumerable<TurnAheadDto>>.NoResourceExisted("Map", nameof(mapName), mapName);
            }
            List<TurnAheadEntity> res = await _turnAheadRepository.QueryAsync(x => x.MapName == mapName);
            // An empty result is reported as not found rather than as an empty success, so callers
            // must read that response as a map with no points.
            if (res == null || res.Count == 0)
            {
                return ResponseDto<IEnumerable<TurnAheadDto>>.NoResourceExisted("TurnAhead");
            }
            return ResponseDto<IEnumerable<TurnAheadDto>>.Success(_mapper.Map<IEnumerable<TurnAheadDto>>(res));
        }
        /// <summary>
        /// 批量添加转向点
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="turnAheads">转向点信息</param>
        /// <returns>结果</returns>
        public async Task<IResponseDto> BatchAddTurnAheadAsync(string mapName, IEnumerable<TurnAheadDto> turnAheads)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }
            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);
            }
            if (turnAheads == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(turnAheads));
            }
            // Each failed item appends its message plus a comma, so two failures yield
            // "msgA,msgB," with a trailing comma.
            string errorMsg = string.Empty;
            bool isAllSuccess = true;
            foreach (var turnAhead in turnAheads)
            {
                // Each item goes through the full single-item add, which repeats the map checks
                // for every element; items added before a failure stay stored, since nothing is
                // rolled back.
                var res = await AddTurnAheadAsync(mapName, turnAhead);
                // Any code other than 200 counts as a failure for this item.
                if (res.Code != 200) //失败
                {
                    errorMsg += res.Message + ",";
                    isAllSuccess = false;
                }
            }
            if (!isAllSuccess) //至少有一条失败
            {
                // One failed item makes the whole batch return code 5011 with the joined messages,
                // even though the successful items were already saved.
                return ResponseDto.Fail(5011, errorMsg);
            }
            return ResponseDto.Success();
        }
        /// <summary>
        /// 批量删除转向点
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="turnAheads">转向点信息</param>
        /// <returns>结果</returns>
        public async Task<IResponseDto> BatchDeleteTurnAheadAsync(string mapName, IEnumerable<TurnAheadDto> turnAheads)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }
            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);
            }
            if (turnAheads == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(turnAheads));
            }
            string errorMsg = string.Empty;
            bool isAllSuccess = true;
            foreach (var turnAhead in turnAheads)
            {
                // A null element passes a null name, which the single-item delete turns into an
                // argument error recorded like any other failure.
                var res = await DeleteTurnAheadAsync(mapName, turnAhead?.TurnAheadName);
                if (res.Code != 200) //失败
                {
                    errorMsg += res.Message + ",";
                    isAllSuccess = false;
                }
            }
            if (!isAllSuccess) //至少有一条失败
            {
                return ResponseDto.Fail(5011, errorMsg);
            }
            return ResponseDto.Success();
        }
        /// <summary>
        /// 批量更新转向点
        /// </summary>
        /// <param name="mapName">地图名</param>
        /// <param name="turnAheads">转向点信息</param>
        /// <returns>结果</returns>
        public async Task<IResponseDto> BatchUpdateTurnAheadAsync(string mapName, IEnumerable<TurnAheadDto> turnAheads)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }
            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);
            }
            if (turnAheads == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(turnAheads));
            }
            string errorMsg = string.Empty;
            bool isAllSuccess = true;
            foreach (var turnAhead in turnAheads)
            {
                // The element's own name serves both as the lookup key and as the entity's name,
                // so this batch updates points in place and cannot rename them; a null element
                // passes a null name and gets an argument error before its Floor is read.
                var res = await UpdateTurnAheadAsync(mapName, turnAhead?.TurnAheadName, turnAhead);
                if (res.Code != 200) //失败
                {
                    errorMsg += res.Message + ",";
                    isAllSuccess = false;
                }
            }
            if (!isAllSuccess) //至少有一条失败
            {
                return ResponseDto.Fail(5011, errorMsg);
            }
            return ResponseDto.Success();
        }
    }
}
