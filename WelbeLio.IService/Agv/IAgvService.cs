/*
 * Declares the car operations offered to callers: pause and restore, singly or in batches, plus
 * connect, coordinate lookup, joining or leaving the dispatcher, a paged heartbeat list, the
 * auto-charge and auto-standby switches, and car assignment from an AgvCarIdForceDto. Every member
 * is asynchronous and answers with a response DTO, typed where it carries data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WelbeLio.Dto.Agv;
using WelbeLio.Dto.RequestDto;
using WelbeLio.Dto.ResponseDto;

namespace WelbeLio.IService.Agv
{
    /// <summary>
    /// Agv服务
    /// </summary>
    public interface IAgvService
    {
        Task<IResponseDto> PauseAgvAsync(int carId);
        Task<IResponseDto> PauseAgvsAsync(IEnumerable<int> carIds);
        Task<IResponseDto> RestoreAgvAsync(int carId);
        Task<IResponseDto> RestoreAgvsAsync(IEnumerable<int> carIds);
        Task<IResponseDto> ConnectAgvAsync(int carId);
        Task<IResponseDto<AgvCoordinateDto>> GetAgvCoordinateAsync(int carId);
        Task<IResponseDto> JoinDispatcherAsync(int carId);
        Task<IResponseDto> LostDispatcherAsync(int carId);
        Task<PageResponseDto<AgvHeartbeatDto>> GetAgvListAsync(PageRequestDto pageRequest);
        /// <summary>
        /// Sets the auto-charge switch; GetAutoChargeStatus reads it back as the same DTO type.
        /// </summary>
        Task<IResponseDto> SwithAutoChargeAsync(AutoChargeDto autoCharge);
        Task<IResponseDto<AutoChargeDto>> GetAutoChargeStatus();
        Task<IResponseDto> SwithAutoStandbyAsync(AutoStandbyDto autoStandby);
        Task<IResponseDto<AutoStandbyDto>> GetAutoStandbyStatus();
        Task<IResponseDto> AssignCarAsync(AgvCarIdForceDto car);
    }
}
