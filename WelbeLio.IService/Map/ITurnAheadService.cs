/*
 * Declares the asynchronous contract for turn-ahead entries kept per map. Single calls address an
 * entry by map name and turn-ahead name, a map's entries can be listed, and entries can be added,
 * deleted or updated in batches. Every result is wrapped in IResponseDto.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WelbeLio.Dto.Map;
using WelbeLio.Dto.ResponseDto;

namespace WelbeLio.IService.Map
{
    /// <summary>
    /// 转弯提前量服务
    /// </summary>
    public interface ITurnAheadService
    {
        Task<IResponseDto> AddTurnAheadAsync(string mapName, TurnAheadDto turnAhead);
        Task<IResponseDto> DeleteTurnAheadAsync(string mapName, string turnAheadName);
        Task<IResponseDto> DeleteTurnAheadAsync(string mapName);
        /// <summary>
        /// The name argument picks the entry to change, and the DTO supplies its values.
        /// </summary>
        Task<IResponseDto> UpdateTurnAheadAsync(string mapName, string turnAheadName, TurnAheadDto turnAhead);
        Task<IResponseDto<TurnAheadDto>> GetTurnAheadAsync(string mapName, string turnAheadName);
        Task<IResponseDto<IEnumerable<TurnAheadDto>>> GetTurnAheadsAsync(string mapName);
        Task<IResponseDto> BatchAddTurnAheadAsync(string mapName, IEnumerable<TurnAheadDto> turnAheads);
        Task<IResponseDto> BatchDeleteTurnAheadAsync(string mapName, IEnumerable<TurnAheadDto> turnAheads);
        Task<IResponseDto> BatchUpdateTurnAheadAsync(string mapName, IEnumerable<TurnAheadDto> turnAheads);
    }
}
