/*
 * Creates, reads, updates and deletes the lines of a named map, singly or in batches, against the
 * line repository. Single-line adds, deletes and updates are copied into the ILineData cache when
 * that cache holds the same map. Each method checks its inputs in a fixed order and returns a
 * ResponseDto for the first check that fails. Add and update parse the point strings, look up the
 * start and end node names in the node repository, adjust SD and Floor on the incoming DTO, then
 * map it to a LineEntity. The batch methods loop over the single-line methods, so every item gets
 * the same checks and cache handling.
 */
using AutoMapper;
using WelbeLio.Common.Auth;
using WelbeLio.Common.BaseElement;
using WelbeLio.Dto.Map;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.Entity.Map;
using WelbeLio.IData.Map;
using WelbeLio.IRepository.Map;
using WelbeLio.IService.Map;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelbeLio.Service.Map
{
    /// <summary>
    /// LineService
    /// </summary>
    public class LineService : ILineService
    {
        private readonly IUser _user;
        private readonly IMapper _mapper;
        /// <summary>
        /// Cached lines for the map named by its MapName. The write methods below touch it only
        /// after the database write succeeds, and only when the map names match.
        /// </summary>
        private readonly ILineData _lineData;
        private readonly IMapRepository _mapRepository;
        private readonly ILineRepository _lineRepository;
        private readonly INodeRepository _nodeRepository;

        public LineService(IUser user, IMapper mapper, ILineData lineData, IMapRepository mapRepository, ILineRepository lineRepository, INodeRepository nodeRepository)
        {
            _user = user;
            _mapper = mapper;
            _lineData = lineData;
            _mapRepository = mapRepository;
            _lineRepository = lineRepository;
            _nodeRepository = nodeRepository;
        }

        /// <summary>
        /// Checks run in this order: blank map name, unknown map, duplicate line name in that map.
        /// The first failure is returned and nothing is written.
        /// </summary>
        public async Task<IResponseDto> AddLineAsync(string mapName, LineDto line)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }
            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);
            }
            // The duplicate check filters on both MapName and LineName, so the same line name may
            // exist in other maps.
            if (await _lineRepository.IsAnyAsync(x => x.MapName == mapName && x.LineName == line.LineName))
            {
                return ResponseDto.ResourceExisted("Line", "MapName", line.LineName);
            }
            //计算起终点nodeName
            var startPoint = Point.Parse(line.StartPoint);
            // Node names are whatever the node repository returns for the parsed coordinates
            // within this map.
            var startNodeName =await _nodeRepository.GetNodeNameAsync(mapName, startPoint.X, startPoint.Y);
            var endPoint =Point.Parse(line.EndPoint);
            var endNodeName = await _nodeRepository.GetNodeNameAsync(mapName, endPoint.X, endPoint.Y);
            //计算行走方向
            if (line.Direction == 1 || line.Direction == 2)
            {
                // Direction 1 or 2 gives SD 1, and any other value gives SD 2; for example,
                // Direction 3 sets SD to 2. The DTO itself is changed, so the caller's object and
                // the cache entry both carry the new SD.
                line.SD = 1;
            }
            else
            {
                line.SD = 2;
            }

            if (line.Floor == 0)
            {
                // A Floor of 0 is stored as 1; any other value passes through unchanged.
                line.Floor = 1;
            }
            //主体对象
            var lineEntity = _mapper.Map<LineEntity>(line);
            lineEntity.CreationTime = global::System.DateTime.Now;
            lineEntity.CreatorUserName = _user.Name;
            lineEntity.MapName = mapName; //所属地图以路径中的地图为准
            // Node names, creator and creation time are set on the entity after mapping, so they
            // override anything AutoMapper copied from the DTO.
            lineEntity.StartNodeName = startNodeName;
            lineEntity.EndNodeName = endNodeName;
            //执行
            if (!await _lineRepository.InsertAsync(lineEntity))
            {
                return ResponseDto.DbInsertFailed();
            }
            //更新缓存
            if (mapName == _lineData.MapName)
            {
                // The cache receives the adjusted DTO, not the entity, so this call does not copy
                // the node names and audit fields set above onto it.
                _lineData.AddLine(line);
            }
            return ResponseDto.Success();
        }

        /// <summary>
        /// The order of the checks decides the message: an unknown map is reported before a blank
        /// line name.
        /// </summary>
        public async Task<IResponseDto> DeleteLineAsync(string mapName, string lineName)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }
            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);
            }
            if (string.IsNullOrWhiteSpace(lineName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(lineName));
            }
            if (!await _lineRepository.IsAnyAsync(x => x.MapName == mapName && x.LineName == lineName))
            {
                return ResponseDto.NoResourceExisted("Line", nameof(lineName), lineName);
            }
            if (!await _lineRepository.DeleteAsync(x => x.MapName == mapName && x.LineName == lineName))
            {
                return ResponseDto.DbDeleteFailed();
            }
            if (mapName == _lineData.MapName)
            {
                // Only this single-line delete updates the cache; the whole-map overload below
                // does not.
                _lineData.DeleteLine(lineName);
            }
            return ResponseDto.Success();
        }
        /// <summary>
        /// Deletes every line of a map in one repository call. It does not check the map table, and
        /// it returns a not-found response when the map has no lines. MapService.DeleteMapAsync
        /// calls it while deleting a map.
        /// </summary>
        public async Task<IResponseDto> DeleteLineAsync(string mapName)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }            
            if (!await _lineRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Line", nameof(mapName), mapName);
            }
            if (!await _lineRepository.DeleteAsync(x => x.MapName == mapName))
            {
                return ResponseDto.DbDeleteFailed();
            }
            return ResponseDto.Success();
        }

        /// <summary>
        /// lineName selects the stored row and the DTO supplies the new values; both are passed to
        /// the repository's UpdateLineAsync.
        /// </summary>
        public async Task<IResponseDto> UpdateLineAsync(string mapName, string lineName, LineDto line)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }
            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);
            }
            if (string.IsNullOrWhiteSpace(lineName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(lineName));
            }
            if (!await _lineRepository.IsAnyAsync(x => x.MapName == mapName && x.LineName == lineName))
            {
                return ResponseDto.NoResourceExisted("Line", "MapName", lineName);
            }
            //计算起终点nodeName
            var startPoint = Point.Parse(line.StartPoint);
            var startNodeName = await _nodeRepository.GetNodeNameAsync(mapName, startPoint.X, startPoint.Y);
            var endPoint = Point.Parse(line.EndPoint);
            var endNodeName = await _nodeRepository.GetNodeNameAsync(mapName, endPoint.X, endPoint.Y);
            //计算行走方向
            if (line.Direction == 1 || line.Direction == 2)
            {
                line.SD = 1;
            }
            else
            {
                line.SD = 2;
            }
            if (line.Floor == 0)
            {
                line.Floor = 1;
            }

            //主体对象
            var lineEntity = _mapper.Map<LineEntity>(line);
            // Only the modifier and the modification time are stamped here; the creation fields
            // stay as AutoMapper produced them.
            lineEntity.ModifiedUserName = _user.Name;
            lineEntity.LastModificationTime = global::System.DateTime.Now;
            lineEntity.MapName = mapName; //所属地图以路径中的地图为准
            lineEntity.StartNodeName = startNodeName;
            lineEntity.EndNodeName = endNodeName;
            //执行
            if (!await _lineRepository.UpdateLineAsync(mapName, lineName, lineEntity))
            {
                return ResponseDto.DbUpdateFailed();
            }
            //更新缓存
            if (mapName == _lineData.MapName)
            {
                // The cache call receives the adjusted DTO but not lineName.
                _lineData.UpdateLine(line);
            }
            return ResponseDto.Success();
        }

        public async Task<IResponseDto<LineDto>> GetLineAsync(string mapName, string lineName)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto<LineDto>.ArgumentIsNullOrEmpty(nameof(mapName));
            }
            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto<LineDto>.NoResourceExisted("Map", nameof(mapName), mapName);
            }
            if (string.IsNullOrWhiteSpace(lineName))
            {
                return ResponseDto<LineDto>.ArgumentIsNullOrEmpty(nameof(lineName));
            }
            var line = await _lineRepository.QuerySingleAsync(x => x.MapName == mapName && x.LineName == lineName);
            // A null result from QuerySingleAsync is treated as not found.
            if (line == null)
            {
                return ResponseDto<LineDto>.NoResourceExisted("Line", nameof(lineName), lineName);
            }
            return ResponseDto<LineDto>.Success(_mapper.Map<LineDto>(line));
        }

        public async Task<IResponseDto<IEnumerable<LineDto>>> GetLinesAsync(string mapName)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto<IEnumerable<LineDto>>.ArgumentIsNullOrEmpty(nameof(mapName));
            }
            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto<IEnumerable<LineDto>>.NoResourceExisted("Map", nameof(mapName), mapName);
            }
            var line = await _lineRepository.QueryAsync(x =>
                mapName == x.MapName);

            // A map with no lines returns a not-found response rather than a success with an empty
            // list.
            if (line == null || line.Count == 0)
            {
                return ResponseDto<IEnumerable<LineDto>>.NoResourceExisted("Line");
            }
            return ResponseDto<IEnumerable<LineDto>>.Success(_mapper.Map<IEnumerable<LineDto>>(line));
        }

        /// <summary>
        /// Each item goes through AddLineAsync, which repeats the map checks and updates the cache
        /// for each line. A failing item neither stops the loop nor undoes earlier inserts.
        /// Messages are joined with a trailing comma, so two failures A and B give "A,B,", returned
        /// under code 5011. An empty sequence returns Success.
        /// </summary>
        public async Task<IResponseDto> BatchAddLineAsync(string mapName, IEnumerable<LineDto> lines)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }
            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);
            }
            if (lines == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(lines));
            }
            string errorMsg = string.Empty;
            bool isAllSuccess = true;
            foreach (var line in lines)
            {
                var response = await AddLineAsync(mapName, line);
                // Any Code other than 200 counts as a failure for this item.
                if (response.Code != 200)
                {
                    errorMsg += response.Message + ",";
                    isAllSuccess = false;
                }
            }
            if(!isAllSuccess)
            {
                return ResponseDto.Fail(5011, errorMsg);
            }               
            return ResponseDto.Success();
        }

        public async Task<IResponseDto> BatchDeleteLineAsync(string mapName, IEnumerable<LineDto> lines)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }
            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);
            }
            if (lines == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(lines));
            }
            string errorMsg = string.Empty;
            bool isAllSuccess = true;
            foreach (var line in lines)
            {
                // A null element passes a null line name, which DeleteLineAsync reports as an
                // empty argument, so it becomes one entry in the error message.
                var response = await DeleteLineAsync(mapName, line?.LineName);
                if (response.Code != 200)
                {
                    errorMsg += response.Message + ",";
                    isAllSuccess = false;
                }
            }
            if (!isAllSuccess)
            {
                return ResponseDto.Fail(5011, errorMsg);
            }
            return ResponseDto.Success();
        }

        public async Task<IResponseDto> BatchUpdateLineAsync(string mapName, IEnumerable<LineDto> lines)
        {
            if (string.IsNullOrWhiteSpace(mapName))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(mapName));
            }
            if (!await _mapRepository.IsAnyAsync(x => x.MapName == mapName))
            {
                return ResponseDto.NoResourceExisted("Map", nameof(mapName), mapName);
            }
            if (lines == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(lines));
            }
            string errorMsg = string.Empty;
            bool isAllSuccess = true;
            foreach (var line in lines)
            {
                // A null element gives a null lineName, which UpdateLineAsync rejects before the
                // DTO is read. It is recorded as a failure instead of throwing.
                var response = await UpdateLineAsync(mapName, line?.LineName, line);
                if (response.Code != 200)
                {
                    errorMsg += response.Message + ",";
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
