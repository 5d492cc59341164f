/*
 * Runs a background loop that, about every two seconds, checks each connected vehicle and gives
 * idle ones either a charge task or a standby task. A car qualifies only if it is
 * dispatcher-controlled, Free, not charging, has no task ID, has a nonzero position and has been
 * idle for at least the configured free interval. For such a car, AutoCharge is tried first and
 * AutoStandBy only if no charge task was made. Both methods look up existing tasks in the task
 * repository before asking the task manager module to create one. They swallow their own
 * exceptions and report them as false.
 */
using WelbeLio.Common.BaseElement;
using WelbeLio.Common.Enums;
using WelbeLio.Common.Helpers;
using WelbeLio.Core.Models;
using WelbeLio.Core.Models.Agv;
using WelbeLio.Core.Models.Config.Car;
using WelbeLio.Entity.AgvTask;
using WelbeLio.IData.Agv;
using WelbeLio.IData.Config;
using WelbeLio.IModule.TaskManager;
using WelbeLio.IRepository.AgvTask;
using WelbeLio.IRepository.Map;
using System;
using System.Threading;

namespace WelbeLio.Module.TaskManager
{
    public class ChargeStandbyModule : IChargeStandbyModule
    {
        private readonly IAgvData _agvData;
        private readonly IChargeConfig _chargeConfig;
        private readonly ITaskBaseConfig _taskBaseConfig;
        private readonly ICarBaseConfig _carBaseConfig;
        private readonly ITaskRepository _taskRepository;
        private readonly INodeRepository _nodeRepository;
        private readonly ITaskManagerModule _taskManagerModule;

        public ChargeStandbyModule(IAgvData agvData, IChargeConfig chargeConfig, ITaskBaseConfig taskBaseConfig, ICarBaseConfig carBaseConfig, ITaskRepository taskRepository, INodeRepository nodeRepository, ITaskManagerModule taskManagerModule)
        {
            _agvData = agvData;
            _chargeConfig = chargeConfig;
            _taskBaseConfig = taskBaseConfig;
            _carBaseConfig = carBaseConfig;
            _taskRepository = taskRepository;
            _nodeRepository = nodeRepository;
            _taskManagerModule = taskManagerModule;
        }
        /// <summary>
        /// Read on every pass of the loop, so a change takes effect on the next scan; both flags
        /// start false, so nothing is dispatched until a caller sets them.
        /// </summary>
        public bool AutoChargeEnable { set; get; }
        public bool AutoStandbyEnable { set; get; }

        /// <summary>
        /// The thread never exits; each call starts another loop over the same cars.
        /// </summary>
        public void AutoChargeAndStandByInit()
        {
            new Thread(() => {
                while (true)
                {
                    Thread.Sleep(1000);
                    // An exception anywhere in the scan ends the pass silently; cars later in the
                    // list wait for the next pass.
                    try
                    {
                        var clientCarList = _agvData.NetClientObjects;
                        for (int i = 0; i < clientCarList.Count; i++)
                        {
                            var item = clientCarList[i];
                            // Cars with a null or empty TaskID both pass this check.
                            if (item.IsConn && item.CarModel.IsDispatcher && item.CarModel.CarStatus == (int)CarStatus.Free && item.CarObject.IsCharging == CarConst.ChargeStatus_No && (string.IsNullOrEmpty(item.CarObject.TaskID)))
                            {
                                // A car reporting both coordinates as exactly zero is skipped.
                                if (item.CarObject.CarX != 0 || item.CarObject.CarY != 0)
                                {
                                    // Idle time runs from LeisureTimeBegin; with FreeIntervalTime
                                    // 30, a car free for 20 seconds is left alone until a pass at
                                    // or after 30 seconds.
                                    if ((DateTime.Now - item.CarModel.LeisureTimeBegin).TotalSeconds >= _taskBaseConfig.Config.FreeIntervalTime)
                                    {
                                        // Short-circuit evaluation means AutoCharge is not called
                                        // when charging is disabled; standby is tried whenever
                                        // charging is disabled or AutoCharge returns false.
                                        if (AutoChargeEnable && AutoCharge(item))
                                        {
                                            //可以充电
                                        }
                                        else if (AutoStandbyEnable)
                                        {
                                            AutoStandBy(item);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                    Thread.Sleep(1000);
                }
            })
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// Returns true only when a charge task was created. Below MinWorkElectricity the car must
        /// charge; otherwise an optional idle top-up may apply.
        /// </summary>
        bool AutoCharge(NetClientObject netClientObject)
        {
            int carId = 0;
            try
            {
                if (netClientObject == null) throw new ArgumentNullException(nameof(netClientObject));
                var carObject = netClientObject.CarObject;
                var carModel = netClientObject.CarModel;
                carId = carModel.CarId;

                if (carObject.IsCharging == CarConst.ChargeStatus_Yes)
                {
                    return false;
                }
                // A reading of exactly zero never leads to a charge task.
                if (carObject.Electricity == 0)
                {
                    return false;
                }
                if (carObject.Electricity < _chargeConfig.Config.MinWorkElectricity)
                {
                    // An unfinished charge task already queued for the car blocks a new one. If
                    // the car has an empty TaskID, an Undefined status and a standby flag, its
                    // status is reset to Free before returning false.
                    var unDoneChargeTasks = _taskRepository.GetUnDoneChargeTasks(carModel.CarId);
                    if (unDoneChargeTasks != null && unDoneChargeTasks.Count > 0)
                    {
                        if ((carObject.TaskID == "") && (carModel.CarStatus == (int)CarStatus.Undefined))
                        {
                            if (carModel.IsChargingStandby == 1 || carModel.IsStandby)
                            {
                                carModel.CarStatus = (int)CarStatus.Free;
                            }
                        }
                        return false;
                    }
                    var doingChargeTasks = _taskRepository.GetDoingChargeTasks(carModel.CarId);
                    if (doingChargeTasks != null && doingChargeTasks.Count > 0)
                    {
                        // In this low-battery branch, charge tasks stuck in Going are deleted so a
                        // new one can be created. The idle branch below returns false in that case
                        // instead.
                        _taskRepository.Delete(x => x.CarId == carModel.CarId && x.TaskType == TaskType.Charge && x.TaskStatus == AgvTaskStatus.Going);
                    }
                    // Checked again after the repository calls; a car that reports charging by now
                    // gets no task.
                    if (carObject.IsCharging == CarConst.ChargeStatus_Yes)
                    {
                        return false;
                    }
                    string chargeNode = _carBaseConfig.GetConfig(carId).ChargeNode;
                    // The ID is "TCG_" followed by 17 digits of local time down to milliseconds,
                    // so two IDs made in the same millisecond would be equal.
                    string taskID = "TCG_" + DateTime.Now.ToString("yyyyMMddHHmmssfff");

                    // A false result from the task manager is passed through, leaving the car free
                    // to be tried again on a later pass.
                    if (!_taskManagerModule.CreateChargeTask(taskID, carModel.CarId))
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    // Idle top-up applies only when enabled in config and the car is Free.
                    if (_chargeConfig.Config.FreeAutoChargeEnable)
                    {
                        if (carModel.CarStatus == (int)CarStatus.Free)
                        {
                            // This timer uses TaskDataTime, not LeisureTimeBegin, and a strict
                            // comparison; with FreeAutoChargeThreshold 60, a car at 55 qualifies
                            // and one at 60 does not.
                            if ((DateTime.Now - carModel.TaskDataTime).TotalSeconds > _taskBaseConfig.Config.FreeIntervalTime && carObject.Electricity < _chargeConfig.Config.FreeAutoChargeThreshold)
                            {
                                var unDoneChargeTasks = _taskRepository.GetUnDoneChargeTasks(carModel.CarId);
                                if (unDoneChargeTasks != null && unDoneChargeTasks.Count > 0)
                                {
                                    if ((carObject.TaskID == "") && (carModel.CarStatus == (int)CarStatus.Undefined))
                                    {
                                        if (carModel.IsChargingStandby == 1 || carModel.IsStandby)
                                        {
                                            carModel.CarStatus = (int)CarStatus.Free;
                                        }
                                    }
                                    return false;
                                }
                                // Unlike the low-battery branch, a Going charge task here blocks
                                // creation instead of being deleted.
                                var doingChargeTasks = _taskRepository.GetDoingChargeTasks(carModel.CarId);
                                if (doingChargeTasks != null && doingChargeTasks.Count > 0)
                                {
                                    return false;
                                }
                                if (carObject.IsCharging == CarConst.ChargeStatus_Yes)
                                {
                                    return false;
                                }
                                string chargeNode = _carBaseConfig.GetConfig(carId).ChargeNode;
                                string taskID = "TCG_" + DateTime.Now.ToString("yyyyMMddHHmmssfff");

                                if (!_taskManagerModule.CreateChargeTask(taskID, carModel.CarId))
                                {
                                    return false;
                                }
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true only when a standby task was created. Returns false if the car is already
        /// near its standby node, is flagged as charging-standby, already has a charge or standby
        /// task, or if any step throws.
        /// </summary>
        public bool AutoStandBy(NetClientObject netClientObject)
        {
            int carId = 0;
            try
            {
                if (netClientObject == null) throw new ArgumentNullException(nameof(netClientObject));
                var carObject = netClientObject.CarObject;
                var carModel = netClientObject.CarModel;
                carId = carModel.CarId;
                double x = carObject.CarX;
                double y = carObject.CarY;
                // With no standby node configured, the distance check is skipped and the car
                // always goes on to the task checks.
                string standByNodeStr = _carBaseConfig.GetConfig(carId).StandByNode;
                if (!string.IsNullOrEmpty(standByNodeStr))
                {
                    // A failure while reading or parsing the node point ends in the catch and
                    // returns false, so no standby task is created.
                    var standbyNodePoint = Point.Parse(_nodeRepository.GetNodePoint(standByNodeStr));
                    double distance = MathHelper.GetDistance(x, y, standbyNodePoint.X, standbyNodePoint.Y);
                    // With StandByNodeRadius 500, a car 300 away counts as already parked; it is
                    // marked as standing by and gets no task.
                    if (distance <= _taskBaseConfig.Config.StandByNodeRadius)
                    {
                        carModel.IsStandby = true;
                        return false;
                    }
                }

                if (carModel.IsChargingStandby == 1)
                {
                    return false;
                }
                if (_taskRepository.IsAnyChargeTask(carModel.CarId) || _taskRepository.IsAnyStandByTask(carModel.CarId))
                {
                    return false;
                }
                // Reaching this point means the car is not within the radius of its standby node,
                // so a stale standby flag is cleared before a new standby task is requested.
                if(carModel.IsStandby)
                {
                    carModel.IsStandby = false;
                }
                // The prefix is "AS", with no underscore, followed by the same millisecond
                // timestamp.
                string taskID = "AS" + DateTime.Now.ToString("yyyyMMddHHmmssfff");

                if (!_taskManagerModule.CreateStandByTask(taskID, carModel.CarId, ""))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
