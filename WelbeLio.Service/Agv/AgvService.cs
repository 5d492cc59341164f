/*
 * Exposes AGV operations as response DTOs. These cover pausing, resuming, connecting, reading
 * coordinates, joining or leaving dispatch, listing AGVs by page, switching the auto charge and
 * auto standby flags, and reassigning a car. Each single-car method first rejects a carId of 0 or
 * one with no matching client in the data layer's NetClientObjects, then hands the action to the
 * AGV manager module and turns its result into a response. Batch pause and restore call the
 * single-car methods one id at a time and merge any failures into one 5011 response. The charge
 * and standby flags live on the shared charge/standby module, so each getter returns whatever the
 * matching setter last wrote there.
 */
using WelbeLio.Core.Models;
using WelbeLio.Dto.Agv;
using WelbeLio.Dto.RequestDto;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.IData.Agv;
using WelbeLio.IModule.AgvManager;
using WelbeLio.IModule.TaskManager;
using WelbeLio.IService.Agv;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WelbeLio.Service.Agv
{
    /// <summary>
    ///  agv服务层实现
    /// </summary>
    public class AgvService : IAgvService
    {
        /// <summary>
        /// Supplies the client list used by every existence check, the lookup of a single client,
        /// and the heartbeat data for the list page.
        /// </summary>
        private readonly IAgvData _agvData;
        /// <summary>
        /// Performs the pause, restore, connect, dispatch and reassign actions; this class only
        /// validates the id first and wraps the result.
        /// </summary>
        private readonly IAgvManagerModule _agvManagerModule;
        /// <summary>
        /// Holds the two switches that the auto charge and auto standby methods read and write
        /// directly.
        /// </summary>
        private readonly IChargeStandbyModule _chargeStandbyModule;
        public AgvService(IAgvData agvData, IAgvManagerModule agvManagerModule, IChargeStandbyModule chargeStandbyModule)
        {
            this._agvData = agvData;
            this._agvManagerModule = agvManagerModule;
            this._chargeStandbyModule = chargeStandbyModule;
        }

        /// <summary>
        /// 暂停Agv
        /// </summary>
        /// <param name="carId"></param>
        /// <returns></returns>
        public async Task<IResponseDto> PauseAgvAsync(int carId)
        {
            // Id 0 is refused with the same not-found response as an id that has no client, so
            // callers cannot tell the two cases apart.
            if (carId == 0)
            {
                return ResponseDto.NoResourceExisted("Agv", "carId", carId.ToString());
            }
            // The client list is checked before the module is called, so the module is only asked
            // to act on ids that have a client.
            if (!_agvData.NetClientObjects.Any(x => x.CarId == carId))
            {
                return ResponseDto.NoResourceExisted("Agv", "carId", carId.ToString());
            }
            // The module reports a boolean; false becomes failure code 4011 with a message naming
            // the car.
            var pauseResult = await _agvManagerModule.HandPauseAGV(carId);
            if (!pauseResult)
            {
                return ResponseDto.Fail(4011, $"Agv:{carId} pause failed");
            }
            return ResponseDto.Success();
        }

        /// <summary>
        /// Pauses each id in order through PauseAgvAsync, and a failing id does not stop the rest.
        /// Example: for ids {1, 0, 7}, where 1 pauses and 7 has no client, the result is Fail(5011)
        /// whose message is the two not-found messages, each followed by a comma.
        /// </summary>
        public async Task<IResponseDto> PauseAgvsAsync(IEnumerable<int> carIds)
        {
            if (carIds == null || carIds.Count() == 0)
            {
                return ResponseDto.ArgumentIsNullOrEmpty("carIds");
            }
            bool isAllSuccess = true;
            string errorMsg = string.Empty;
            foreach (int carId in carIds)
            {
                IResponseDto responseDto = await PauseAgvAsync(carId);
                // Any code other than 200 counts as a failure, including the not-found responses
                // that PauseAgvAsync returns before reaching the module.
                if (responseDto.Code != 200)
                {
                    errorMsg +=  responseDto.Message + ",";
                    isAllSuccess = false;
                }
            }
            if (!isAllSuccess)
            {
                return ResponseDto.Fail(5011, errorMsg);
            }
            return ResponseDto.Success();
           
        }

        /// <summary>
        /// 恢复Agv
        /// </summary>
        /// <returns></returns>
        public async Task<IResponseDto> RestoreAgvAsync(int carId)
        {
            if (carId == 0)
            {
                return ResponseDto.NoResourceExisted("Agv", "carId", carId.ToString());
            }
            if (!_agvData.NetClientObjects.Any(x => x.CarId == carId))
            {
                return ResponseDto.NoResourceExisted("Agv", "carId", carId.ToString());
            }
            // Same flow as pausing: the module's boolean decides between success and failure code
            // 4011.
            var restoreResult = await _agvManagerModule.HandRestorePauseAGV(carId);
            if (!restoreResult)
            {
                return ResponseDto.Fail(4011, $"Agv:{carId} restore failed");
            }
            return ResponseDto.Success();
        }

        /// <summary>
        /// Same flow as PauseAgvsAsync, with each id sent through RestoreAgvAsync and failures
        /// joined into one 5011 message.
        /// </summary>
        public async Task<IResponseDto> RestoreAgvsAsync(IEnumerable<int> carIds)
        {
            if (carIds == null || carIds.Count() == 0)
            {
                return ResponseDto.ArgumentIsNullOrEmpty("carIds");
            }
            bool isAllSuccess = true;
            string errorMsg = string.Empty;
            foreach (int carId in carIds)
            {
                IResponseDto responseDto = await RestoreAgvAsync(carId);
                if (responseDto.Code != 200)
                {
                    errorMsg += responseDto.Message + ",";
                    isAllSuccess = false;
                }
            }
            if (!isAllSuccess)
            {
                return ResponseDto.Fail(5011, errorMsg);
            }
            return ResponseDto.Success();
        }

        /// <summary>
        /// 连接Agv
        /// </summary>
        /// <returns></returns>
        public async Task<IResponseDto> ConnectAgvAsync(int carId)
        {
            if (carId == 0)
            {
                return ResponseDto.NoResourceExisted("Agv", "carId", carId.ToString());
            }
            if (!_agvData.NetClientObjects.Any(x => x.CarId == carId))
            {
                return ResponseDto.NoResourceExisted("Agv", "carId", carId.ToString());
            }
            // This lookup runs only after the existence check, so it targets an id already known
            // to be in the list.
            var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
            // An AGV that already reports IsConn is refused with 4011 instead of being connected
            // again.
            if (netClientObject.IsConn)
            {
                return ResponseDto.Fail(4011, $"Agv:{carId} is connected");
            }
            // Connect is attempted only for a known, currently disconnected client; a false result
            // becomes a 4011 failure.
            var connectResult = await _agvManagerModule.Connect(carId);
            if (!connectResult)
            {
                return ResponseDto.Fail(4011, $"Agv:{carId} connect failed");
            }
            return ResponseDto.Success();
        }

        /// <summary>
        /// 获取坐标
        /// </summary>
        /// <returns></returns>
        public async Task<IResponseDto<AgvCoordinateDto>> GetAgvCoordinateAsync(int carId)
        {
            if (carId == 0)
            {
                return ResponseDto<AgvCoordinateDto>.NoResourceExisted("Agv", "carId", carId.ToString());
            }
            if (!_agvData.NetClientObjects.Any(x => x.CarId == carId))
            {
                return ResponseDto<AgvCoordinateDto>.NoResourceExisted("Agv", "carId", carId.ToString());
            }

            // Coordinates come from the client's stored CarObject fields CarX and CarY, not from a
            // new request to the AGV, so the method does no asynchronous work.
            var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
            await Task.CompletedTask;
            return ResponseDto<AgvCoordinateDto>.Success(new AgvCoordinateDto()
            {
                X = netClientObject.CarObject.CarX,
                Y = netClientObject.CarObject.CarY
            });

        }

        /// <summary>
        /// 加入调度
        /// </summary>
        /// <param name="carId"></param>
        /// <returns></returns>
        public async Task<IResponseDto> JoinDispatcherAsync(int carId)
        {
            if (carId == 0)
            {
                return ResponseDto.NoResourceExisted("Agv", "carId", carId.ToString());
            }
            if (!_agvData.NetClientObjects.Any(x => x.CarId == carId))
            {
                return ResponseDto.NoResourceExisted("Agv", "carId", carId.ToString());
            }
            // The module's result is not inspected, so success here means only that the id passed
            // both checks.
            _agvManagerModule.JoinDispatcher(carId);
            await Task.CompletedTask;
            return ResponseDto.Success();
        }

        /// <summary>
        /// 脱离调度
        /// </summary>
        /// <param name="carId"></param>
        /// <returns></returns>
        public async Task<IResponseDto> LostDispatcherAsync(int carId)
        {
            if (carId == 0)
            {
                return ResponseDto.NoResourceExisted("Agv", "carId", carId.ToString());
            }
            if (!_agvData.NetClientObjects.Any(x => x.CarId == carId))
            {
                return ResponseDto.NoResourceExisted("Agv", "carId", carId.ToString());
            }
            // As with joining, success reflects only the validation of the id, not the outcome
            // inside the module.
            _agvManagerModule.LostDispatcher(carId);
            await Task.CompletedTask;
            return ResponseDto.Success();
        }

        /// <summary>
        /// 获取Agv列表
        /// </summary>
        /// <returns></returns>
        public async Task<PageResponseDto<AgvHeartbeatDto>> GetAgvListAsync(PageRequestDto pageRequest)
        {
            var page = pageRequest.Page;
            var pageSize = pageRequest.PageSize;

            var netClientObjects = _agvData.NetClientObjects;
            var totalCounts = netClientObjects.Count;
            // Pages are counted by rounding up: 25 clients at a pageSize of 10 give 3 pages.
            var totalPages = (int)Math.Ceiling((double)totalCounts / (double)pageSize);

            // Page numbers start at 1: page 3 with pageSize 10 skips 20 clients and takes the last
            // 5 of 25.
            var pageNetClientObjects = netClientObjects.Skip((page - 1) * pageSize).Take(pageSize).ToList();

            var agvHeartbeatData = new List<AgvHeartbeatDto>();
            foreach (var netClientObject in pageNetClientObjects)
            {
                // A heartbeat DTO is built only for the clients on the requested page, not for the
                // whole list.
                var agvHeartbeat = _agvData.GetAgvHeartbeat(netClientObject);
                agvHeartbeatData.Add(agvHeartbeat);
            }
            await Task.CompletedTask;
            return PageResponseDto<AgvHeartbeatDto>.Success(page, pageSize, totalPages, totalCounts, agvHeartbeatData);
        }

        /// <summary>
        /// 开关自动充电
        /// </summary>
        /// <param name="autoCharge"></param>
        /// <returns></returns>
        public async Task<IResponseDto> SwithAutoChargeAsync(AutoChargeDto autoCharge)
        {
            // The flag is written straight to the shared module, so GetAutoChargeStatus returns
            // this value on its next call.
            this._chargeStandbyModule.AutoChargeEnable = autoCharge.AutoChargeEnable;
            await Task.CompletedTask;
            return ResponseDto.Success();
        }

        /// <summary>
        /// 获取自动充电状态
        /// </summary>
        /// <returns></returns>
        public async Task<IResponseDto<AutoChargeDto>> GetAutoChargeStatus()
        {
            // The DTO copies the module's current flag at the moment of the call.
            AutoChargeDto autoCharge = new AutoChargeDto()
            {
                AutoChargeEnable = this._chargeStandbyModule.AutoChargeEnable
            };
            await Task.CompletedTask;
            return ResponseDto<AutoChargeDto>.Success(autoCharge);
        }

        /// <summary>
        /// 开关自动备用
        /// </summary>
        /// <param name="autoStandby"></param>
        /// <returns></returns>
        public async Task<IResponseDto> SwithAutoStandbyAsync(AutoStandbyDto autoStandby)
        {
            // Like the charge switch, this writes the shared module flag that GetAutoStandbyStatus
            // reads back.
            this._chargeStandbyModule.AutoStandbyEnable = autoStandby.AutoStandbyEnable;
            await Task.CompletedTask;
            return ResponseDto.Success();
        }

        public async Task<IResponseDto<AutoStandbyDto>> GetAutoStandbyStatus()
        {
            // The DTO copies the module's current standby flag at the moment of the call.
            AutoStandbyDto autoStandby = new AutoStandbyDto()
            {
                AutoStandbyEnable = this._chargeStandbyModule.AutoStandbyEnable
            };
            await Task.CompletedTask;
            return ResponseDto<AutoStandbyDto>.Success(autoStandby);
        }


        /// <summary>
        /// 指派小车
        /// </summary>
        /// <param name="car"></param>
        /// <returns></returns>
        public async Task<IResponseDto> AssignCarAsync(AgvCarIdForceDto car)
        {
            // The car id is validated the same way as in the other single-car methods before any
            // reassignment.
            var carId= car.CarId;
            if (carId == 0)
            {
                return ResponseDto.NoResourceExisted("Agv", "carId", carId.ToString());
            }
            if (!_agvData.NetClientObjects.Any(x => x.CarId == carId))
            {
                return ResponseDto.NoResourceExisted("Agv", "carId", carId.ToString());
            }
            // CarId and IsForce are passed to the module unchanged; its outcome is not checked, so
            // success follows once the call completes.
            await _agvManagerModule.ReAssignCarAsync(car.CarId,car.IsForce);
            await Task.CompletedTask;
            return ResponseDto.Success();
        }
    }
}
