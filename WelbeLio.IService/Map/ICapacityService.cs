/*
 * Declares capacity-area management scoped by map name, with single capacities named by capacity
 * name and batch add, delete and update taking DTO sequences. Every member is asynchronous.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WelbeLio.Dto.Map;
using WelbeLio.Dto.ResponseDto;

namespace WelbeLio.IService.Map
{
    /// <summary>
    /// 能力区域服务
    /// </summary>
    public interface ICapacityService
    {
        Task<IResponseDto> AddCapacityAsync(string mapName, CapacityDto capacity);
        Task<IResponseDto> DeleteCapacityAsync(string mapName, string capacityName);
        /// <summary>
        /// This overload of DeleteCapacityAsync takes only the map name, with no capacity name.
        /// </summary>
        Task<IResponseDto> DeleteCapacityAsync(string mapName);
        Task<IResponseDto> UpdateCapacityAsync(string mapName, string capacityName, CapacityDto capacity);
        Task<IResponseDto<CapacityDto>> GetCapacityAsync(string mapName, string capacityName);
        Task<IResponseDto<IEnumerable<CapacityDto>>> GetCapacitysAsync(string mapName);
        Task<IResponseDto> BatchAddCapacityAsync(string mapName, IEnumerable<CapacityDto> capacitys);
        /// <summary>
        /// Batch delete takes full DTOs rather than capacity names.
        /// </summary>
        Task<IResponseDto> BatchDeleteCapacityAsync(string mapName, IEnumerable<CapacityDto> capacitys);
        Task<IResponseDto> BatchUpdateCapacityAsync(string mapName, IEnumerable<CapacityDto> capacitys);
    }
}
