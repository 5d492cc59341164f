/*
 * Manages the AGVs held in the in-memory vehicle data. Connect, pause, resume and slow-down
 * requests are passed on to the communication module. Each car's dispatch flag is toggled in
 * memory. Once CacheAgvHeartbeatDataThreadInit is called, a background thread saves every client's
 * heartbeat to the repository about once a second. ReAssignCarAsync frees a car from its task: it
 * may delete the task on the vehicle, rewrites the stored task as unexecuted with no car, then
 * resets the car's in-memory task state to idle, reporting each failure as an error with code
 * "6015" and returning false.
 */
using System;
using AutoMapper;
using WelbeLio.Core.Models;
using WelbeLio.Core.Models.Task;
using WelbeLio.Dto.System;
using WelbeLio.Entity.Agv;
using WelbeLio.Entity.AgvTask;
using WelbeLio.Entity.Enums;
using WelbeLio.IData.Agv;
using WelbeLio.IData.AgvTask;
using WelbeLio.IModule.AgvManager;
using WelbeLio.IModule.Communication;
using WelbeLio.IModule.TrafficManager;
using WelbeLio.IRepository.Agv;
using WelbeLio.IRepository.AgvTask;
using WelbeLio.Module.TaskManager;
using System.Threading;
using System.Threading.Tasks;
using WelbeLio.Common.Enums;

namespace WelbeLio.Module.AgvManager
{
    /// <summary>
    /// 车辆管理模块
    /// </summary>
    public class AgvManagerModule : IAgvManagerModule
    {
        /// <summary>
        /// Converts the in-memory heartbeat model into an AgvHeartbeatEntity before it is saved.
        /// </summary>
        private readonly IMapper _mapper;

        /// <summary>
        /// 车辆数据
        /// </summary>
        private readonly IAgvData _agvData;

        /// <summary>
        /// 通讯模块
        /// </summary>
        private readonly ICommunicationModule _communicationModule;

        /// <summary>
        /// Checked for an existing row by CarId, then written by insert or update.
        /// </summary>
        private readonly IAgvHeartbeatRepository _agvHeartbeatRepository;
        
        /// <summary>
        /// Receives an error record for every failed reassignment step.
        /// </summary>
        private readonly IAgvTaskData _agvTaskData;

        /// <summary>
        /// Read and rewritten during reassignment.
        /// </summary>
        private readonly ITaskRepository _taskRepository;

        /// <summary>
        /// 车辆管理
        /// </summary>
        /// <param name="mapper">映射</param>
        /// <param name="agvData">车辆数据</param>
        /// <param name="communicationModule">通讯模块</param>
        /// <param name="agvHeartbeatRepository">心跳数据</param>
        /// <param name="agvTaskData">车辆任务数据</param>
        /// <param name="taskRepository">任务数据</param>
        public AgvManagerModule(IMapper mapper, IAgvData agvData, ICommunicationModule communicationModule, IAgvHeartbeatRepository agvHeartbeatRepository,
            IAgvTaskData agvTaskData, ITaskRepository taskRepository)
        {
            _mapper = mapper;
            _agvData = agvData;
            _communicationModule = communicationModule;
            _agvHeartbeatRepository = agvHeartbeatRepository;
            _agvTaskData = agvTaskData;
            _taskRepository = taskRepository;
        }

        /// <summary>
        /// 缓存 AGV 心跳到数据库
        /// </summary>
        public void CacheAgvHeartbeatDataThreadInit()
        {
            // IsBackground means this endless loop does not keep the process alive on shutdown.
            var agvHeartbeatDataThread = new Thread(async () =>
            {
                while (true)
                {
                    // Any exception ends the current pass, so later clients in the list are
                    // skipped until the next pass a second later.
                    try
                    {
                        // Sleeping at the top means the first save happens about one second after
                        // start, and an empty client list just waits for another second.
                        Thread.Sleep(1000);
                        if (_agvData.NetClientObjects == null || _agvData.NetClientObjects.Count == 0)
                        {
                            continue;
                        }

                        // Count is re-read on every iteration rather than cached before the loop.
                        for (var i = 0; i < _agvData.NetClientObjects.Count; i++)
                        {
                            var netClientObject = _agvData.NetClientObjects[i];
                            var agvHeartbeat = _agvData.GetAgvHeartbeat(netClientObject);
                            var entity = _mapper.Map<AgvHeartbeatEntity>(agvHeartbeat);
                            // A car with no row is inserted whatever its connection state. An
                            // existing row is updated only while the car is connected. For
                            // example, a car that disconnects keeps its last stored heartbeat
                            // until it reconnects.
                            if (!await _agvHeartbeatRepository.IsAnyAsync(x => x.CarId == agvHeartbeat.CarId)) //保存
                            {
                                await _agvHeartbeatRepository.AddAgvHeartbeatAsync(entity);
                            }
                            else if (netClientObject.IsConn) //修改
                            {
                                await _agvHeartbeatRepository.UpdateAgvHeartbeatAsync(entity);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            })
            { IsBackground = true };
            agvHeartbeatDataThread.Start();

        }

        /// <summary>
        /// 连接 AGV Tcp
        /// </summary>
        /// <param name="carId">车辆Id</param>
        /// <returns>true 成功 false 失败</returns>
        public async Task<bool> Connect(int carId)
        {
            // The result is the communication module's own success flag.
            return await _communicationModule.Connect(carId);
        }

        /// <summary> 
        /// 连接
        /// </summary>
        public async Task<bool> Connect(NetClientObject netClientObject)
        {
            // Overload for callers that already hold the client object, so no lookup by car id is
            // needed.
            return await _communicationModule.Connect(netClientObject);
        }

        /// <summary>
        /// 加入调度
        /// </summary>
        /// <param name="carId">车辆Id</param>
        public void JoinDispatcher(int carId)
        {
            // An unknown carId is ignored silently. Only the in-memory car model changes, and
            // nothing is persisted here.
            var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
            if (netClientObject == null)
            {
                return;
            }

            netClientObject.CarModel.IsDispatcher = true;
        }

        /// <summary>
        /// 退出调度
        /// </summary>
        /// <param name="carId">车辆Id</param>
        public void LostDispatcher(int carId)
        {
            // Mirrors JoinDispatcher: unknown cars are ignored and only the in-memory flag is
            // cleared.
            var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
            if (netClientObject == null)
            {
                return;
            }

            netClientObject.CarModel.IsDispatcher = false;
        }

        /// <summary>
        /// 暂停AGV
        /// </summary>
        /// <param name="carId">车辆Id</param>
        public async Task<bool> PauseAGV(int carId)
        {
            return await _communicationModule.PauseAGV(carId);
        }

        /// <summary>
        /// 暂停AGV handle
        /// </summary>
        public async Task<bool> HandPauseAGV(int carId)
        {
            // Goes to a separate communication method from PauseAGV; this class makes no other
            // distinction between the two.
            return await _communicationModule.HandPauseAGV(carId);
        }

        /// <summary>
        /// 暂停AGV
        /// </summary>
        public async Task<bool> PauseAGV(NetClientObject netClientObject)
        {
            return await _communicationModule.PauseAGV(netClientObject);
        }

        /// <summary>
        /// 恢复AGV
        /// </summary>
        /// <param name="carId">车辆Id</param>
        public async Task<bool> RestorePauseAGV(int carId)
        {
            return await _communicationModule.RestorePauseAGV(carId);
        }

        /// <summary>
        /// 恢复AGV handle
        /// </summary>
        public async Task<bool> HandRestorePauseAGV(int carId)
        {
            // Goes to a separate communication method from RestorePauseAGV, matching the paired
            // pause call.
            return await _communicationModule.HandRestorePauseAGV(carId);
        }

        /// <summary>
        /// 恢复AGV
        /// </summary>
        public async Task<bool> RestorePauseAGV(NetClientObject netClientObject)
        {
            return await _communicationModule.RestorePauseAGV(netClientObject);
        }

        /// <summary>
        /// 减速AGV方法
        /// </summary>
        /// <param name="carId">车辆ID</param>
        public async Task<bool> SlowDownAGV(int carId)
        {
            return await _communicationModule.SlowDownAGV(carId);
        }

        /// <summary>
        /// 恢复AGV方法
        /// </summary>
        /// <param name="carId">车辆ID</param>
        public async Task<bool> RestoreSlowAGV(int carId)
        {
            return await _communicationModule.RestoreSlowAGV(carId);
        }

        /// <summary>
        /// 重新分配任务
        /// </summary>
        /// <param name="carId">车辆Id</param>
        /// <param name="IsForce">是否强制</param>
        /// <returns>true 成功 false 失败</returns>
        public async Task<bool> ReAssignCarAsync(int carId, bool IsForce)
        {
            var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
            var taskId = netClientObject?.CarModel?.TaskId;
            // A null task id becomes an empty string, so the error messages always have a value to
            // print and the later check treats both cases as "no task".
            if (string.IsNullOrEmpty(taskId))
            {
                taskId = "";
            }
            // A client object with no Client is treated the same as a car that does not exist.
            if (netClientObject == null || netClientObject.Client == null)
            {
                var messageError = $"释放分配的车辆失败,车辆不存在,任务编号: [{taskId}],车辆编号: [{carId}]";
                _agvTaskData.EnqueueErrs(new ErrorDto
                {
                    Code = "6015",
                    TaskId = taskId,
                    CarId = carId,
                    Message = messageError
                });
                return false;
            }

            //如果车辆分配任务，释放它
            if (!string.IsNullOrEmpty(taskId))
            {
                //非强制
                if (!IsForce)
                {
                    //先删除任务
                    if (!netClientObject.IsConn || !await _communicationModule.DeleteTask(taskId, netClientObject))
                    {
                        // This is the non-forced path. It fails if the car is offline or the
                        // vehicle refuses the delete. A forced release skips the vehicle entirely
                        // and goes straight to the database.
                        var messageError = $"释放分配的车辆失败,任务删除失败,任务编号: [{taskId}],车辆编号: [{carId}]";
                        _agvTaskData.EnqueueErrs(new ErrorDto
                        {
                            Code = "6015",
                            TaskId = taskId,
                            CarId = carId,
                            Message = messageError
                        });
                        return false;
                    }
                }

                var taskInDb = await _taskRepository.GetTask(taskId);
                var taskJson = TaskHelper.DealTaskJson(taskInDb.TaskJson);
                var taskJsonStr = "";
                // The rebuilt task JSON depends on the number of task steps. Three or more
                // TaskInfo entries use GetNewTaskJson; two or fewer use GetNewTaskJsonNoAction.
                if (taskJson.TaskInfo.Count > 2)
                {
                    taskJsonStr = TaskHelper.GetNewTaskJson(taskJson);
                }
                else
                {
                    taskJsonStr = TaskHelper.GetNewTaskJsonNoAction(taskJson);
                }
                // Unassigns the stored task by setting CarId to 0 and the status to UnExecute,
                // clearing PlanPath and saving the rebuilt JSON. Only rows matching this TaskId
                // are touched.
                var result = _taskRepository.Update(x =>
                    new TaskEntity
                    {
                        CarId = 0,
                        TaskStatus = AgvTaskStatus.UnExecute,
                        PlanPath = null,
                        TaskJson = taskJsonStr
                    }, x => x.TaskId == taskId);
                // Returning here leaves the car's in-memory state untouched. On the non-forced
                // path, the vehicle has already had its task deleted by this point.
                if (!result)
                {
                    var messageError = $"释放分配的车辆失败,更新任务状态为未执行状态失败,任务编号: [{taskId}],车辆编号: [{carId}]";
                    _agvTaskData.EnqueueErrs(new ErrorDto
                    {
                        Code = "6015",
                        TaskId = taskId,
                        CarId = carId,
                        Message = messageError
                    });
                    return false;
                }
            }

            //更新内存车辆数据和内存任务数据
            netClientObject.TrackTaskCts.Cancel();//取消流程检测任务运行
            netClientObject.TaskModel = new TaskModel();
            netClientObject.CarModel.TaskId = string.Empty;
            netClientObject.CarModel.CarStatus = (int)AgvStatus.Idle;
            // Restarts the idle-time clock from the moment of release.
            netClientObject.CarModel.LeisureTimeBegin = DateTime.Now;
            netClientObject.CarModel.PlanPath = string.Empty;
            if (netClientObject.AgvCollionModel != null)
            {
                // The collision list is cleared only when both the collision model and its list
                // exist.
                netClientObject.AgvCollionModel.CollionList?.Clear();
            }

            // Also reached when the car had no task: then only the in-memory reset above is done,
            // with no database or vehicle call.
            return true;
        }
    }
}
