/*
 * Exposes AGV operations over HTTP under api/agv and passes each request straight to IAgvService,
 * returning its task unchanged. Actions for one car take the car number from the route, limited to
 * integers, and batch actions read a JSON array of car numbers from the body. Auto charge and auto
 * standby each use one path, read with GET and switched with PUT. The controller holds no state of
 * its own beyond the injected service.
 */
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
    /// 车辆接口: api/agv
    /// </summary>
    [ApiController]
    [Route("api/agv")]
    public class AgvController : ControllerBase
    {
        /// <summary>
        /// Injected by ASP.NET Core; every action forwards to it.
        /// </summary>
        private readonly IAgvService _agvService;

        public AgvController(IAgvService agvService)
        {
            _agvService = agvService;
        }

        /// <summary>
        /// 获取Agv列表
        /// </summary>
        [HttpGet]
        public Task<PageResponseDto<AgvHeartbeatDto>> GetPage([FromQuery] PageRequestDto pageRequest)
        {
            // Paging values come from the query string, e.g. GET api/agv?…, and are bound into a
            // PageRequestDto.
            return _agvService.GetAgvListAsync(pageRequest);
        }

        /// <summary>
        /// 获取Agv坐标
        /// </summary>
        [HttpGet("{carId:int}/coordinate")]
        public Task<IResponseDto<AgvCoordinateDto>> GetCoordinate([FromRoute] int carId)
        {
            // The :int constraint means a non-integer segment does not match this route at all.
            return _agvService.GetAgvCoordinateAsync(carId);
        }

        /// <summary>
        /// 连接Agv
        /// </summary>
        [HttpPost("{carId:int}/connect")]
        public Task<IResponseDto> Connect([FromRoute] int carId)
        {
            // POST api/agv/5/connect connects car 5; the result of the attempt comes back in the
            // response DTO.
            return _agvService.ConnectAgvAsync(carId);
        }

        /// <summary>
        /// 暂停Agv
        /// </summary>
        [HttpPost("{carId:int}/pause")]
        public Task<IResponseDto> Pause([FromRoute] int carId)
        {
            return _agvService.PauseAgvAsync(carId);
        }

        /// <summary>
        /// 批量暂停Agv
        /// </summary>
        [HttpPost("pause")]
        public Task<IResponseDto> PauseMany([FromBody] IEnumerable<int> carIds)
        {
            // POST api/agv/pause with the body [1, 2] pauses cars 1 and 2; the path has no car
            // segment, so it does not clash with the single-car route.
            return _agvService.PauseAgvsAsync(carIds);
        }

        /// <summary>
        /// 恢复Agv
        /// </summary>
        [HttpPost("{carId:int}/restore")]
        public Task<IResponseDto> Restore([FromRoute] int carId)
        {
            // Reverses a pause for one car, e.g. POST api/agv/5/restore.
            return _agvService.RestoreAgvAsync(carId);
        }

        /// <summary>
        /// 批量恢复Agv
        /// </summary>
        [HttpPost("restore")]
        public Task<IResponseDto> RestoreMany([FromBody] IEnumerable<int> carIds)
        {
            // Takes the same JSON array of car numbers as PauseMany.
            return _agvService.RestoreAgvsAsync(carIds);
        }

        /// <summary>
        /// 加入调度
        /// </summary>
        [HttpPost("{carId:int}/join")]
        public Task<IResponseDto> JoinDispatcher([FromRoute] int carId)
        {
            return _agvService.JoinDispatcherAsync(carId);
        }

        /// <summary>
        /// 脱离调度
        /// </summary>
        [HttpPost("{carId:int}/leave")]
        public Task<IResponseDto> LeaveDispatcher([FromRoute] int carId)
        {
            // The leave path maps to LostDispatcherAsync.
            return _agvService.LostDispatcherAsync(carId);
        }

        /// <summary>
        /// 指派小车
        /// </summary>
        [HttpPost("assign")]
        public Task<IResponseDto> Assign([FromBody] AgvCarIdForceDto car)
        {
            // The body is an AgvCarIdForceDto, the only car-related action here that binds a DTO
            // from the body instead of a bare id.
            return _agvService.AssignCarAsync(car);
        }

        /// <summary>
        /// 获取自动充电状态
        /// </summary>
        [HttpGet("autocharge")]
        public Task<IResponseDto<AutoChargeDto>> GetAutoCharge()
        {
            // GET on the same path that SwitchAutoCharge changes with PUT.
            return _agvService.GetAutoChargeStatus();
        }

        /// <summary>
        /// 开关自动充电
        /// </summary>
        [HttpPut("autocharge")]
        public Task<IResponseDto> SwitchAutoCharge([FromBody] AutoChargeDto autoCharge)
        {
            // The body carries the requested auto charge state.
            return _agvService.SwithAutoChargeAsync(autoCharge);
        }

        /// <summary>
        /// 获取自动备用状态
        /// </summary>
        [HttpGet("autostandby")]
        public Task<IResponseDto<AutoStandbyDto>> GetAutoStandby()
        {
            // GET on the same path that SwitchAutoStandby changes with PUT.
            return _agvService.GetAutoStandbyStatus();
        }

        /// <summary>
        /// 开关自动备用
        /// </summary>
        [HttpPut("autostandby")]
        public Task<IResponseDto> SwitchAutoStandby([FromBody] AutoStandbyDto autoStandby)
        {
            // The body carries the requested auto standby state.
            return _agvService.SwithAutoStandbyAsync(autoStandby);
        }
    }
}
