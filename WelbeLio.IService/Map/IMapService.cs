/*
 * Asynchronous contract for whole maps: add one from a MapAddDto, delete or fetch one by name,
 * list all map names, and switch or read the current map, with each result wrapped in
 * IResponseDto.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WelbeLio.Dto.Map;
using WelbeLio.Dto.ResponseDto;

namespace WelbeLio.IService.Map
{
    /// <summary>
    /// 地图服务
    /// </summary>
    public interface IMapService
    {
        Task<IResponseDto> AddMapAsync(MapAddDto map);
        Task<IResponseDto> DeleteMapAsync(string mapName);
        Task<IResponseDto<MapDto>> GetMapAsync(string mapName);
        Task<IResponseDto<IEnumerable<string>>> GetMapNamesAsync();
        Task<IResponseDto> ChangeMapAsync(ChangeMapDto changeMap);
        Task<IResponseDto<string>> GetCurrentMapNameAsync();
    }
}
