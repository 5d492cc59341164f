using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Agv;
using WelbeLio.Dto.RequestDto;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IService.Agv;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// Agv: api/agv
    /// </summary>
    [ApiController]
    [Route("api/agv")]
    public class AgvController : ControllerBase
    {
        private readonly IAgvService _agvService;

        public AgvController(IAgvService agvService)
        {
            _agvService = agvService;
        }

        [HttpGet]
        public Task<PageResponseDto<AgvHeartbeatDto>> GetPage([FromQuery] PageRequestDto pageRequest) => _agvService.GetAgvListAsync(pageRequest);

        [HttpGet("{carId:int}/coordinate")]
        public Task<IResponseDto<AgvCoordinateDto>> GetCoordinate([FromRoute] int carId) => _agvService.GetAgvCoordinateAsync(carId);

        [HttpPost("{carId:int}/connect")]
        public Task<IResponseDto> Connect([FromRoute] int carId) => _agvService.ConnectAgvAsync(carId);

        [HttpPost("{carId:int}/pause")]
        public Task<IResponseDto> Pause([FromRoute] int carId) => _agvService.PauseAgvAsync(carId);

        [HttpPost("pause")]
        public Task<IResponseDto> PauseMany([FromBody] IEnumerable<int> carIds) => _agvService.PauseAgvsAsync(carIds);

        [HttpPost("{carId:int}/restore")]
        public Task<IResponseDto> Restore([FromRoute] int carId) => _agvService.RestoreAgvAsync(carId);

        [HttpPost("restore")]
        public Task<IResponseDto> RestoreMany([FromBody] IEnumerable<int> carIds) => _agvService.RestoreAgvsAsync(carIds);

        [HttpPost("{carId:int}/join")]
        public Task<IResponseDto> JoinDispatcher([FromRoute] int carId) => _agvService.JoinDispatcherAsync(carId);

        [HttpPost("{carId:int}/leave")]
        public Task<IResponseDto> LeaveDispatcher([FromRoute] int carId) => _agvService.LostDispatcherAsync(carId);

        [HttpPost("assign")]
        public Task<IResponseDto> Assign([FromBody] AgvCarIdForceDto car) => _agvService.AssignCarAsync(car);

        [HttpGet("autocharge")]
        public Task<IResponseDto<AutoChargeDto>> GetAutoCharge() => _agvService.GetAutoChargeStatus();

        [HttpPut("autocharge")]
        public Task<IResponseDto> SwitchAutoCharge([FromBody] AutoChargeDto autoCharge) => _agvService.SwithAutoChargeAsync(autoCharge);

        [HttpGet("autostandby")]
        public Task<IResponseDto<AutoStandbyDto>> GetAutoStandby() => _agvService.GetAutoStandbyStatus();

        [HttpPut("autostandby")]
        public Task<IResponseDto> SwitchAutoStandby([FromBody] AutoStandbyDto autoStandby) => _agvService.SwithAutoStandbyAsync(autoStandby);
    }
}
