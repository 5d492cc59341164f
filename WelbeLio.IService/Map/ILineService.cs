/*
 * Declares the asynchronous contract for managing the lines of a named map. One line can be added,
 * updated, read or deleted by map name and line name, a map's lines can be listed, and lines can
 * be added, deleted or updated in batches. Every result comes back in an IResponseDto wrapper.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WelbeLio.Dto.Map;
using WelbeLio.Dto.ResponseDto;

namespace WelbeLio.IService.Map
{
    /// <summary>
    /// 线路服务
    /// </summary>
    public interface ILineService
    {
        Task<IResponseDto> AddLineAsync(string mapName, LineDto line);
        Task<IResponseDto> DeleteLineAsync(string mapName, string lineName);
        Task<IResponseDto> DeleteLineAsync(string mapName);
        Task<IResponseDto> UpdateLineAsync(string mapName, string lineName, LineDto line);
        Task<IResponseDto<LineDto>> GetLineAsync(string mapName, string lineName);
        Task<IResponseDto<IEnumerable<LineDto>>> GetLinesAsync(string mapName);
        Task<IResponseDto> BatchAddLineAsync(string mapName, IEnumerable<LineDto> lines);
        /// <summary>
        /// Batch delete takes whole LineDto items, where the single delete takes a line name.
        /// </summary>
        Task<IResponseDto> BatchDeleteLineAsync(string mapName, IEnumerable<LineDto> lines);
        Task<IResponseDto> BatchUpdateLineAsync(string mapName, IEnumerable<LineDto> lines);
    }
}
