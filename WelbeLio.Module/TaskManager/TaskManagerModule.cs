/*
 * Dispatches stored AGV tasks to connected cars and then manages each task until it ends.
 * CreateTaskThreadInit starts a loop that polls undone tasks every 500 ms and orders them with
 * TaskOrderByPrority. It keeps only tasks with an eligible car (AssignCars), picks one car per
 * task (GetMostSuitableCar), has the task plan module plan it, and hands it to SendTaskToAgvAsync.
 * That method marks the car busy, starts a control-node tracker and records the task as executing.
 * The reassign, delete, complete and pause methods use the same NetClientObject state (CarStatus,
 * TaskModel, TrackTaskCts); completion and deletion move the task row into history, and a second
 * loop mirrors the ordered undone tasks into the shared UnDoneTasks collection.
 */
using AutoMapper;
using EasyNetQ;
using WelbeLio.Common;
using WelbeLio.Common.BaseElement;
using WelbeLio.Common.Enums;
using WelbeLio.Common.Extension;
using WelbeLio.Core.Models;
using WelbeLio.Core.Models.Config.Car;
using WelbeLio.Core.Models.ControlNode;
using WelbeLio.Core.Models.Task;
using WelbeLio.Dto.AgvTask;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.System;
using WelbeLio.Entity.AgvTask;
using WelbeLio.Entity.Base;
using WelbeLio.Entity.Config;
using WelbeLio.Entity.Map;
using WelbeLio.Entity.Storage;
using WelbeLio.IData.Agv;
using WelbeLio.IData.AgvTask;
using WelbeLio.IData.Config;
using WelbeLio.IData.Map;
using WelbeLio.IData.SaeaClient;
using WelbeLio.IData.Storage;
using WelbeLio.IModule.Communication;
using WelbeLio.IModule.RoutePlan;
using WelbeLio.IModule.TaskManager;
using WelbeLio.IModule.TaskPlan;
using WelbeLio.IRepository.AgvTask;
using WelbeLio.IRepository.Config;
using WelbeLio.IRepository.Map;
using WelbeLio.IRepository.System;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace WelbeLio.Module.TaskManager
{
    public class TaskManagerModule : ITaskManagerModule
    {
        /// <summary>
        /// Only stores the injected services; no work starts until CreateTaskThreadInit or
        /// UnDoneTasksRefreshThreadInit is called.
        /// </summary>
        public TaskManagerModule(IMapper mapper, IAgvData agvData, IAgvTaskData agvTaskData,
            IStorageData storageData, ITaskBaseConfig taskBaseConfig, IChargeConfig chargeConfig,
            ICarBaseConfig carBaseConfig,
            ICommunicationModule communicationModule,
            ITaskPlanModule taskPlanModule, IRoutePlanModule routePlanModule,
            ITaskRepository taskRepository, ITaskHistoryRepository taskHistoryRepository, ILineData lineData,
            ITaskTypeConfigRepository taskTypeConfigRepository, INodeRepository nodeRepository,
             IErrorRepository errorRepository, ISaeaClientMessage saeaClientMessage,
             ITurnAheadRepository turnAheadRepository, IControlNodeModule controlNodeModule)
        {
            _mapper = mapper;
            _agvData = agvData;
            _agvTaskData = agvTaskData;
            _storageData = storageData;
            _taskBaseConfig = taskBaseConfig;
            _chargeConfig = chargeConfig;
            _carBaseConfig = carBaseConfig;
            _communicationModule = communicationModule;
            _taskPlanModule = taskPlanModule;
            _routePlanModule = routePlanModule;
            _taskRepository = taskRepository;
            _taskHistoryRepository = taskHistoryRepository;
            _taskTypeConfigRepository = taskTypeConfigRepository;
            _nodeRepository = nodeRepository;
            _errorRepository = errorRepository;
            _saeaClientMessage = saeaClientMessage;
            _lineData = lineData;
            _turnAheadRepository = turnAheadRepository;
            _controlNodeModule = controlNodeModule;
        }
        private readonly IMapper _mapper;
        private readonly IAgvData _agvData; private readonly IAgvTaskData _agvTaskData;
        private readonly IStorageData _storageData;

        private readonly ITaskBaseConfig _taskBaseConfig;
        private readonly IChargeConfig _chargeConfig;
        private readonly ICarBaseConfig _carBaseConfig;
        private readonly ICommunicationModule _communicationModule;
        private readonly ITaskPlanModule _taskPlanModule;
        private readonly IRoutePlanModule _routePlanModule;

        private readonly ITaskRepository _taskRepository;
        private readonly ITaskHistoryRepository _taskHistoryRepository;
        private readonly ITaskTypeConfigRepository _taskTypeConfigRepository;
        private readonly INodeRepository _nodeRepository;
        private readonly IErrorRepository _errorRepository;
        private readonly ISaeaClientMessage _saeaClientMessage;
        private readonly ITurnAheadRepository _turnAheadRepository;
        private readonly IControlNodeModule _controlNodeModule;
        /// <summary>
        /// Not readonly, unlike the other services; the dispatch loop reloads it through
        /// LineDataInit before every planning attempt.
        /// </summary>
        private ILineData _lineData;
        /// <summary>
        /// When set to false, the dispatch loop keeps sleeping and skipping rounds without reading
        /// tasks; the undone-task refresh loop does not check this flag.
        /// </summary>
        public bool DispatcherStatus { get; set; } = true;

        /// <summary>
        /// Every error in this class goes through the shared error queue on IAgvTaskData; the code
        /// strings 6001 to 6014 identify which step raised the error.
        /// </summary>
        private void EnqueueErrs(ErrorDto err)
        {
            _agvTaskData.EnqueueErrs(err);
        }

        /// <summary>
        /// Each call starts another endless dispatch loop, so it is meant to be called once. The
        /// delegate is async, so after its first await the loop runs on thread-pool continuations
        /// instead of this dedicated thread. Thread.Sleep still blocks whichever thread is running
        /// the loop at that point.
        /// </summary>
        public void CreateTaskThreadInit()
        {
            new Thread(async () =>
            {
                while (true)
                {
                    // The 500 ms pause comes first, so it also applies to rounds that are paused,
                    // empty or ended by an exception.
                    Thread.Sleep(500);

                    if (!DispatcherStatus)
                    {
                        continue;
                    }
                    // These are declared outside the try so the catch can report the task and car
                    // that were being handled when the exception was thrown.
                    var taskId = string.Empty;
                    var carId = 0;
                    try
                    {
                        var tasks = await _taskRepository.GetUnDoingTasks();
                        if (tasks == null || tasks.Count() == 0)
                        {
                            continue;
                        }
                        // Set before ordering, so a failure while ordering or filtering is
                        // reported against the first task as fetched.
                        taskId = tasks.First().TaskId;
                        tasks = TaskOrderByPrority(tasks);
                        tasks = GetCanBeAssignedTasks(tasks);
                        // Caps how many tasks are tried this round at the number of connected idle
                        // cars (CarStatus 0). For example, 5 assignable tasks and 2 idle cars
                        // means only the first 2 in priority order are attempted; the rest wait
                        // for a later round.
                        tasks = tasks.Take(_agvData.NetClientObjects.Count(x => x.IsConn && x.CarModel.CarStatus == 0)).ToList();
                        foreach (var task in tasks)
                        {
                            taskId = task.TaskId;
                            carId = task.CarId;
                            // If this round's batch has any charge task, every non-charge task in
                            // it is skipped. Only the charge tasks can be dispatched until none
                            // remain among the selected tasks.
                            if (tasks.Count(x => x.TaskType == TaskType.充电) > 0 && task.TaskType != TaskType.充电)
                            {
                                continue;
                            }
                            // The JSON is parsed again here even though GetCanBeAssignedTasks
                            // already parsed it; a failure is reported as 6001 and only this task
                            // is skipped.
                            var taskJson = TaskHelper.DealTaskJson(task.TaskJson);
                            if (taskJson == null)
                            {
                                var err = "任务Json解析异常,任务编号: [" + task.TaskId + "]";
                                EnqueueErrs(new ErrorDto { Code = "6001", TaskId = taskId, Message = err });
                                continue;
                            }

                            // Candidates are recomputed because tasks sent earlier in this same
                            // round set their car's CarStatus to 1, which removes that car from
                            // AssignCars results.
                            var netClientObjects = AssignCars(taskJson);
                            if (netClientObjects == null || netClientObjects.Count() == 0)
                            {
                                continue;
                            }

                            var netClientObject = netClientObjects.FirstOrDefault();
                            // With several candidates the best car is chosen by battery, position
                            // and route. A null result or a car at (0,0) skips the task silently.
                            // A single candidate is used without those battery and route checks.
                            if (netClientObjects.Count > 1)
                            {
                                netClientObject = GetMostSuitableCar(netClientObjects, task, taskJson);

                                if (netClientObject == null || (netClientObject.CarObject.CarX == 0 && netClientObject.CarObject.CarY == 0))
                                {
                                    continue;
                                }
                            }

                            // A lone candidate at (0,0) is reported as 6003. The car id logged
                            // here is the task's bound CarId, which can be 0 for an unbound task.
                            if (netClientObjects.Count == 1 && netClientObject.CarObject.CarX == 0 && netClientObject.CarObject.CarY == 0)
                            {
                                var errmessage = "任务编号: [" + task.TaskId + "] ,当前车辆坐标0，0";
                                EnqueueErrs(new ErrorDto { Code = "6003", TaskId = taskId, CarId = carId, Message = errmessage });
                                continue;
                            }

                            // When standby deletion is enabled and the chosen car is busy with a
                            // standby task, that task is removed from the car before the new one
                            // is planned. ForceDeleteStandByTask checks the same conditions again
                            // itself.
                            if (_taskBaseConfig.Config.StandByDeleteEnable)
                            {
                                if (netClientObject.CarModel.CarStatus == 1 && netClientObject.CarModel.RealTaskType == (int)TaskType.待命)
                                {
                                    await ForceDeleteStandByTask(netClientObject, task.TaskId);
                                }
                            }

                            var errorMes = "";

                            // Line and storage data are reloaded before each plan, so planning for
                            // one task sees any storage changes made by tasks sent earlier in the
                            // round.
                            await _lineData.LineDataInit();
                            await _storageData.DataInitAsync();

                            // SendTaskToAgvAsync serializes whatever TaskModel the car object
                            // holds after this call. A planning failure is logged with the
                            // planner's message and the task stays undone for a later round.
                            if (!_taskPlanModule.GetTaskPlan(netClientObject, task, taskJson, out errorMes))
                            {
                                EnqueueErrs(new ErrorDto { Code = "6003", TaskId = taskId, CarId = carId, Message = "任务规划失败;" + errorMes });
                                continue;
                            }

                            // The bool result is ignored. If sending fails before the database
                            // update, the task row is not marked executing, so the next round
                            // picks it up again.
                            await SendTaskToAgvAsync(netClientObject, task);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception ends the rest of this round's batch; the loop itself keeps
                        // running and starts a new round after the next pause.
                        var message = "任务下发逻辑异常! \r\n 异常描述: [" + ex.Message + "]";
                        EnqueueErrs(new ErrorDto { Code = "6010", TaskId = taskId, CarId = carId, Message = message });
                    }
                }
            })
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// Builds the dispatch order: charge tasks first, then standby tasks. Then, for each task
        /// Priority from highest to lowest and each configured type priority from highest to
        /// lowest, come the tasks whose CustomerTaskType is mapped to that type priority, ordered
        /// by Id. A non-charge, non-standby task whose CustomerTaskType has no config entry is left
        /// out of the result. Any exception returns the input unordered.
        /// </summary>
        public IEnumerable<TaskEntity> TaskOrderByPrority(IEnumerable<TaskEntity> taskLst)
        {
            try
            {
                var resultLst = new List<TaskEntity>();

                if (taskLst.Count(x => x.TaskType == TaskType.充电) > 0)
                {
                    var chargeTasks = taskLst.Where(x => x.TaskType == TaskType.充电).ToList();
                    resultLst.AddRange(chargeTasks);
                }
                if (taskLst.Count(x => x.TaskType == TaskType.待命) > 0)
                {
                    var standByTasks = taskLst.Where(x => x.TaskType == TaskType.待命).ToList();
                    resultLst.AddRange(standByTasks);
                }

                // Distinct task priorities, highest first; they form the outer level of the
                // ordering.
                var priorities = taskLst.Select(x => x.Priority).Distinct().OrderByDescending(x => x).ToList();
                int defaultPriority = 0;
                // If the configuration has no entries, or none with TaskPriority 0, an entry
                // mapping CustomerTaskType 0 to priority 0 is added to the queried list. This
                // keeps untyped tasks (CustomerTaskType 0) in the result.
                var typePrioritys = _taskTypeConfigRepository.Query();
                if (typePrioritys.Count == 0 || typePrioritys.Count(x => x.TaskPriority == defaultPriority) == 0)
                {
                    typePrioritys.Add(new TaskTypeConfigEntity { DispatcherTaskType = 2, Description = "默认", CustomerTaskType = 0, TaskPriority = 0 });
                }
                // Distinct configured type priorities, highest first, used as the inner level
                // within each task priority.
                var typePrioritysLst = typePrioritys.Select(x => x.TaskPriority).Distinct().ToList().OrderByDescending(x => x).ToList();
                foreach (var taskPriority in priorities)
                {
                    // Example: task C (Priority 2, type 0), task A (Priority 1, type 5) and task B
                    // (Priority 1, type 0), with type 5 mapped to priority 3 and type 0 to
                    // priority 0, come out as C, A, B.
                    var taskLstByPrioritys = taskLst.Where(x => x.Priority == taskPriority).ToList();
                    foreach (var priority in typePrioritysLst)
                    {
                        var taskTypePrioritys = typePrioritys.Where(x => x.TaskPriority == priority);
                        // A task matches a type priority when any config entry at that priority
                        // has the same CustomerTaskType. A type listed under several priorities
                        // adds the same task more than once.
                        var taskListByPrioritys = taskLstByPrioritys.Where(x => taskTypePrioritys.Count(c => c.CustomerTaskType == x.CustomerTaskType) > 0);
                        if (taskListByPrioritys.Count() > 0)
                        {
                            var tasks = taskListByPrioritys.OrderBy(x => x.Id).ToList();
                            resultLst.AddRange(tasks);
                        }
                    }
                }

                // Collapses duplicates by TaskId, including charge or standby tasks that were also
                // added again through the priority loops.
                return resultLst.Distinct(x => x.TaskId).ToList();
            }
            catch (Exception)
            {
                // The fallback keeps the caller working: on any failure the tasks are dispatched
                // in the order the repository returned them.
                return taskLst;
            }
        }

        /// <summary>
        /// 获取可分配的任务列表
        /// </summary>
        /// <param name="tasks"></param>
        /// <returns></returns>
        private IEnumerable<TaskEntity> GetCanBeAssignedTasks(IEnumerable<TaskEntity> tasks)
        {
            // Keeps a task only if AssignCars currently finds at least one candidate car. A null
            // result, which AssignCarWithSingleMode gives for an empty binding list or on error,
            // also drops the task.
            var resultLst = new List<TaskEntity>();
            foreach (var task in tasks)
            {
                var taskJson = TaskHelper.DealTaskJson(task.TaskJson);
                if (taskJson == null)
                {
                    //Json 无法解析的任务不分配车辆, 其余任务照常下发
                    EnqueueErrs(new ErrorDto { Code = "6001", TaskId = task.TaskId, Message = "任务Json解析异常,任务编号: [" + task.TaskId + "]" });
                    // Only the unparsable task is skipped (error 6001); the rest of the list is
                    // still checked.
                    continue;
                }
                var netClientObjects = AssignCars(taskJson);
                if (netClientObjects != null && netClientObjects.Count > 0)
                {
                    resultLst.Add(task);
                }
            }
            return resultLst;
        }

        /// <summary>
        /// Only the first TaskInfo entry is read, as a MoveTask, and its EndNode is the target for
        /// every route check. If the task type has a configured car priority list, the first car in
        /// that order that passes the checks is returned, with no comparison of route weight.
        /// Otherwise the passing car with the lowest route weight is returned. The result is null
        /// when no car passes.
        /// </summary>
        private NetClientObject GetMostSuitableCar(List<NetClientObject> netClientObjects, TaskEntity task, TaskJson taskJson)
        {
            try
            {
                var moveTask = JsonConvert.DeserializeObject<MoveTask>(taskJson.TaskInfo[0].TaskMes.ToString());
                Point endPoint = GetNodePoint(moveTask.EndNode);

                // A default Point from GetNodePoint means the node was not found. The error is
                // logged as 6004 and thrown, then logged again as 6007 by the catch below and
                // rethrown, which ends the caller's round.
                if (PointExtension.EqualTo(endPoint, new Point()))
                {
                    var err = "未找到储位信息,储位名: [" + moveTask.EndNode + "]!";
                    EnqueueErrs(new ErrorDto { Code = "6004", TaskId = task.TaskId, CarId = task.CarId, Message = err });
                    throw new ArgumentException(err);
                }
                var lookCars = new List<LookCar>();
                #region 根据任务对优先级排序小车
                // Car ids ranked for this CustomerTaskType; their order decides which car is tried
                // first.
                var carIDS = _taskTypeConfigRepository.GetCarPriority(task.CustomerTaskType);
                if (carIDS != null && carIDS.Count() > 0 && netClientObjects.Count > 1)
                {
                    var netClientObjectLst = new List<NetClientObject>();
                    // Candidates are reordered to follow the configured ids; configured cars that
                    // are not candidates are ignored, and candidates that are not configured are
                    // not considered in this branch.
                    foreach (var carId in carIDS)
                    {
                        var tempNetClient = netClientObjects.Find(x => x.CarModel.CarId == carId);
                        if (tempNetClient != null)
                        {
                            netClientObjectLst.Add(tempNetClient);
                        }
                    }

                    NetClientObject tempNetClientObject = null;
                    foreach (var tempNetClient in netClientObjectLst)
                    {
                        // Charge tasks skip the battery check. Otherwise a car at or below the
                        // minimum is rejected: with a minimum of 20, a car at 20 is rejected and a
                        // car at 21 passes.
                        if (tempNetClient.CarObject.Electricity <= _chargeConfig.Config.MinWorkElectricity && task.TaskType != TaskType.充电)
                        {
                            var errorMessage = $"任务编号: [{task.TaskId}] ,小车编号: [{tempNetClient.CarModel.CarId}] ,电量小于最小工作电量: [{_chargeConfig.Config.MinWorkElectricity}]";
                            EnqueueErrs(new ErrorDto { Code = "6005", TaskId = task.TaskId, CarId = task.CarId, Message = errorMessage });
                            continue;
                        }
                        var beginPoint = new Point
                        {
                            X = tempNetClient.CarObject.CarX,
                            Y = tempNetClient.CarObject.CarY
                        };

                        // A position of (0,0) is treated as unknown, and the car is passed over
                        // without an error entry.
                        if (beginPoint.X == 0 && beginPoint.Y == 0)
                        {
                            continue;
                        }

                        // Plans the first move from the car's position to the end node; a null
                        // path means no route and is logged as 6006 before the next ranked car is
                        // tried.
                        var xpath = _routePlanModule.GetFirstMovePath(beginPoint, endPoint, moveTask.EndNode, tempNetClient, 1);
                        if (xpath == null)
                        {
                            var errorMessage = $"任务编号: [{task.TaskId}] ,小车编号: [{tempNetClient.CarModel.CarId}] ,规划错误,取货路线不通,取货点: [{moveTask.EndNode}]";
                            EnqueueErrs(new ErrorDto { Code = "6006", TaskId = task.TaskId, CarId = task.CarId, Message = errorMessage });
                            continue; //下一辆优先车辆
                        }

                        tempNetClientObject = tempNetClient;
                        break;
                    }
                    // Returns without checking the car's current task, unlike the fallback loop
                    // below; null when no ranked car passed.
                    return tempNetClientObject;
                }
                #endregion

                foreach (var clientobject in netClientObjects)
                {
                    if (clientobject.CarObject.Electricity <= _chargeConfig.Config.MinWorkElectricity && task.TaskType != TaskType.充电)
                    {
                        var errorMessage = $"任务编号: [{task.TaskId}] ,小车编号: [{clientobject.CarModel.CarId}] ,电量小于最小工作电量: [{_chargeConfig.Config.MinWorkElectricity}]";
                        EnqueueErrs(new ErrorDto { Code = "6005", TaskId = task.TaskId, CarId = task.CarId, Message = errorMessage });
                        continue;
                    }
                    var beginPoint = new Point
                    {
                        X = clientobject.CarObject.CarX,
                        Y = clientobject.CarObject.CarY
                    };

                    if (beginPoint.X == 0 && beginPoint.Y == 0)
                    {
                        continue;
                    }

                    // Only in the fallback: a car that holds a task id is skipped unless the
                    // stored task exists and is a standby task, so cars on standby remain
                    // eligible.
                    if (clientobject.CarObject.TaskID != "" && clientobject.CarObject.TaskID != null)
                    {
                        var executingTask = _taskRepository.QuerySingle(x => x.TaskId == clientobject.CarObject.TaskID);
                        if (executingTask == null || executingTask.TaskType != TaskType.待命)
                        {
                            continue;
                        }
                    }

                    XPath xpath = null;
                    xpath = _routePlanModule.GetFirstMovePath(beginPoint, endPoint, moveTask.EndNode, clientobject, 1);
                    if (xpath == null)
                    {
                        var errorMessage = $"任务编号: [{task.TaskId}] ,小车编号: [{clientobject.CarModel.CarId}] ,规划错误,取货路线不通,取货点: [{moveTask.EndNode}]";
                        EnqueueErrs(new ErrorDto { Code = "6006", TaskId = task.TaskId, CarId = task.CarId, Message = errorMessage });
                        continue;
                    }

                    // Each passing car is kept together with its planned path so the cars can be
                    // compared by path weight below.
                    lookCars.Add(new LookCar { NetClientObject = clientobject, TaskPath = xpath });
                }
                if (lookCars.Count == 0)
                {
                    return null;
                }

                if (lookCars.Count == 1)
                {
                    return lookCars.First().NetClientObject;
                }
                // The lowest path weight wins, and ties keep candidate order because OrderBy is
                // stable. For example, weights 120 and 80 select the car with 80.
                var mostSuitableCar = lookCars.OrderBy(x => x.TaskPath.Weight).FirstOrDefault();
                if (mostSuitableCar == null)
                {
                    return null;
                }
                return mostSuitableCar.NetClientObject;
            }
            catch (Exception ex)
            {
                // Logged as 6007 and rethrown with the same text, so the dispatch loop's catch
                // also logs 6010 for this round.
                var message = "获取最合适的车辆异常! [" + ex.Message + "]";
                EnqueueErrs(new ErrorDto { Code = "6007", TaskId = task.TaskId, CarId = task.CarId, Message = message });
                throw new Exception(message);
            }
        }

        /// <summary>
        /// Standby and charge tasks can only go to the car bound in task.CarId, which must be
        /// connected, dispatchable and idle. A standby task also needs that car to not be in
        /// standby already. A charge task needs the car to not be charging, and either
        /// IsChargingStandby to be 0 or the car to be in standby. Every other task type goes
        /// through AssignCarWithSingleMode.
        /// </summary>
        public List<NetClientObject> AssignCars(TaskJson task)
        {
            if (task.TaskType == TaskType.待命)
            {
                return _agvData.NetClientObjects.Where(x => x.CarId == task.CarId && x.IsConn && x.CarModel.IsDispatcher && x.CarModel.CarStatus == 0).ToList().Where(x => !x.CarModel.IsStandby).ToList();
            }
            if (task.TaskType == TaskType.充电)
            {
                return _agvData.NetClientObjects.Where(x => x.CarId == task.CarId && x.IsConn && x.CarModel.IsDispatcher && x.CarModel.CarStatus == 0).ToList().Where(x => x.CarObject.IsCharging != CarConst.ChargeStatus_Yes && (x.CarModel.IsChargingStandby == 0 || x.CarModel.IsStandby)).ToList();
            }
            return AssignCarWithSingleMode(task);
        }

        /// <summary>
        /// Starts from connected, dispatchable, idle cars. A car that is charging stays eligible
        /// only if its charge is strictly above AllowWorkPowerThreshold: with a threshold of 60, a
        /// charging car at 61 stays and one at 60 is dropped.
        /// </summary>
        private List<NetClientObject> AssignCarWithSingleMode(TaskJson task)
        {
            try
            {
                var netClientObjects = _agvData.NetClientObjects
                    .Where(x => x.IsConn && x.CarModel.IsDispatcher && x.CarModel.CarStatus == 0).ToList();

                netClientObjects = netClientObjects
                    .Where(x => x.CarObject.IsCharging == CarConst.ChargeStatus_No || (x.CarObject.IsCharging == CarConst.ChargeStatus_Yes && x.CarObject.Electricity > _chargeConfig.Config.AllowWorkPowerThreshold))
                    .ToList();

                if (netClientObjects == null || netClientObjects.Count() == 0)
                {
                    return new List<NetClientObject>();
                }

                // A non-zero task.CarId binds the task to that one car and overrides any binding
                // from storage data.
                List<int> bindCarIDLst = null;
                if (task.CarId != 0)
                {
                    bindCarIDLst = new List<int> { task.CarId };
                }
                else
                {
                    bindCarIDLst = _storageData.GetBindCarIDs(task);
                }

                // A null binding list means no restriction, so all filtered cars are returned. An
                // empty list means no car may take the task and returns null. Otherwise only bound
                // cars are kept.
                if (bindCarIDLst == null) return netClientObjects;
                if (bindCarIDLst.Count == 0) return null;
                return netClientObjects.Where(c => bindCarIDLst.Contains(c.CarModel.CarId)).ToList();
            }
            catch (Exception)
            {
                // On any exception the error is logged as 6008 and null is returned, which callers
                // treat the same as no candidate.
                EnqueueErrs(new ErrorDto { Code = "6008", TaskId = task.TaskId, CarId = task.CarId, Message = "获取任务可分配的小车对象-(单车作业模式)异常! 任务ID: [" + task.TaskId + "]" });
                return null;
            }


        }

        /// <summary>
        /// Sends a delete for the car's current task id only when standby deletion is enabled and
        /// the car is busy on a standby task. The bool returned by DeleteTask is ignored, and the
        /// car's local state is not changed here. A failure is logged as 6009 and does not stop the
        /// dispatch.
        /// </summary>
        public async Task ForceDeleteStandByTask(NetClientObject netClientObject, string newTaskId)
        {
            try
            {
                if (_taskBaseConfig.Config.StandByDeleteEnable)
                {
                    if (netClientObject.CarModel.CarStatus == 1)
                    {
                        if (netClientObject.CarModel.RealTaskType == (int)TaskType.待命)
                        {
                            await _communicationModule.DeleteTask(netClientObject.CarModel.TaskId, netClientObject.CarId);
                        }
                    }
                }
            }
            catch (Exception)
            {
                var message = $"新任务: [{newTaskId}] 强顶待命任务: [{netClientObject.CarModel.TaskId}] ,待命任务删除异常! 车辆编号: [{netClientObject.CarId}]";
                EnqueueErrs(new ErrorDto { Code = "6009", TaskId = netClientObject.CarModel.TaskId, CarId = netClientObject.CarModel.CarId, Message = message });
            }
        }

        public async Task<bool> SendTaskToAgvAsync(NetClientObject netClientObject, TaskEntity task)
        {
            var taskId = string.Empty;
            var carId = 0;
            try
            {
                taskId = task.TaskId;
                carId = netClientObject.CarModel.CarId;
                // These values are copied into TaskModel before serialization so they are part of
                // both the payload sent to the car and the OrderString stored below.
                netClientObject.TaskModel.AwaitTime = task.AwaitTime;
                netClientObject.TaskModel.GoodsLength = task.GoodsLength;
                var taskData = JsonConvert.SerializeObject(netClientObject.TaskModel);
                var isOk = await _communicationModule.SendTask(task.TaskId, taskData, netClientObject);
                // A failed send returns before any car or database state changes, so the task
                // stays undone and can be dispatched again.
                if (!isOk)
                {
                    return false;
                }
                // CarStatus 1 takes the car out of the idle pool used by AssignCars and the
                // per-round task cap. RealTaskType is what the standby deletion check reads later.
                netClientObject.CarModel.CarStatus = 1;
                netClientObject.CarModel.TaskBeginTime = DateTime.Now;
                netClientObject.CarModel.BeginDate = DateTime.Now;
                netClientObject.CarModel.RealTaskType = (int)task.TaskType;
                //流程检测任务: 小车到达控制点时执行其配置的动作, 任务结束时取消
                netClientObject.TrackTaskCts = new CancellationTokenSource();
                var trackToken = netClientObject.TrackTaskCts.Token;
                // Not awaited: the tracker calls TrackControlNodeInfo every 200 ms until
                // cancelled, passing preStepNoModel by ref so the progress it records carries over
                // between calls.
                _ = Task.Run(async () =>
                {
                    var preStepNoModel = new PreStepNoModel();
                    while (!trackToken.IsCancellationRequested)
                    {
                        _controlNodeModule.TrackControlNodeInfo(netClientObject, ref preStepNoModel);
                        await Task.Delay(200);
                    }
                });
                // The first row with TineUpDown 2 gives the pick index and the first with 1 gives
                // the drop index; either is 0 when no such row exists.
                var pickIndex = netClientObject.TaskModel.TaskRows.FirstOrDefault(x => x.TineUpDown == 2);
                netClientObject.PickIndex = pickIndex == null ? 0 : pickIndex.Index;
                var dropIndex = netClientObject.TaskModel.TaskRows.FirstOrDefault(x => x.TineUpDown == 1);
                netClientObject.DropIndex = dropIndex == null ? 0 : dropIndex.Index;
                var lineNameS = new PlanPathNames();
                try
                {
                    lineNameS.data = new List<LineNamePath>();
                    // Only rows with at least one non-zero coordinate are taken into the path sent
                    // to the database.
                    var list = netClientObject.TaskModel.TaskRows.Where(c => c.X1 != 0 || c.Y1 != 0 || c.X2 != 0 || c.Y2 != 0).ToList();
                    for (var i = 0; i < list.Count; i++)
                    {
                        var taskRow = list[i];
                        var turnAheadName_W = "";
                        // The last row has no next row, so it gets no turn name.
                        if (i < list.Count - 1)
                        {
                            //转弯位置唯一值
                            var value = list[i].LineName + "," + list[i + 1].LineName;
                            // Turn entries may be stored in either order, so the reversed key is
                            // tried when the first key has no match. For example, rows L1 then L2
                            // look up "L1,L2" first and then "L2,L1".
                            var nextValmue = list[i + 1].LineName + "," + list[i].LineName;
                            //输出转弯位置名称
                            var turnAheadentity = _turnAheadRepository.GetTurnAhead(value);
                            if (turnAheadentity == null)
                            {
                                turnAheadentity = _turnAheadRepository.GetTurnAhead(nextValmue);
                                if (turnAheadentity != null)
                                {
                                    turnAheadName_W = turnAheadentity.TurnAheadName;
                                }
                            }
                            else
                            {
                                turnAheadName_W = turnAheadentity.TurnAheadName;
                            }
                        }
                        // Rows without a line name are recorded by their start and end coordinates
                        // instead, for example "100,200".
                        lineNameS.data.Add(new LineNamePath
                        {
                            LineName = taskRow.LineName != "" ? taskRow.LineName : "",
                            Start = taskRow.LineName == "" ? $"{taskRow.X1},{taskRow.Y1}" : "",
                            End = taskRow.LineName == "" ? $"{taskRow.X2},{taskRow.Y2}" : "",
                            TurnAheadName = turnAheadName_W
                        });
                    }
                }
                catch
                { }

                // Records the car, executing status, start time, planned path, the sent payload
                // and the pick/drop details on the task row.
                await _taskRepository.UpdateAsync(x => new TaskEntity
                {
                    CarId = netClientObject.CarModel.CarId,
                    TaskStatus = AgvTaskStatus.执行中,
                    StartTime = DateTime.Now,
                    PlanPath = netClientObject.CarModel.PlanPath,
                    OrderString = taskData,
                    PickIndex = netClientObject.PickIndex,
                    DropIndex = netClientObject.DropIndex,
                    NeedStopIndex = netClientObject.NeedStopIndex,
                    PickNode = netClientObject.TaskModel.PickNode,
                    DropNode = netClientObject.TaskModel.DropNode,
                    GoodsLength = netClientObject.TaskModel.GoodsLength,
                    PlanLinePath = JsonConvert.SerializeObject(lineNameS)
                }, x => x.TaskId == task.TaskId);
                return true;
            }
            catch (Exception)
            {
                // Logged as 6010 under the car's task id. The car has already been marked busy and
                // its tracker started by this point.
                EnqueueErrs(new ErrorDto { Code = "6010", TaskId = netClientObject.CarModel.TaskId, CarId = netClientObject.CarModel.CarId, Message = $"任务下发异常! 任务编号: [{taskId}] ,车辆编号: [{carId}]" });
                return false;
            }
        }

        /// <summary>
        /// 创建充电任务
        /// </summary>
        /// <param name="carId">车辆编号</param>
        /// <returns></returns>
        public bool CreateChargeTask(string taskId, int carId)
        {
            // Builds a one-step Move task to the car's configured ChargeNode. A missing config
            // throws, which is logged as 6011 and returns false.
            try
            {
                var chargeNode = _carBaseConfig.GetConfig(carId).ChargeNode;
                var moveTask = new MoveTask
                {
                    EndNode = chargeNode,
                    Type = (int)TaskType.充电,
                    Direction = 1
                };
                var taskInfoMeses = new TaskInfoMes
                {
                    Index = 0,
                    GeneralType = "Move",
                    TaskMes = JsonConvert.SerializeObject(moveTask)
                };

                var model = new TaskJson
                {
                    TaskId = taskId,
                    TaskType = TaskType.充电,
                    TaskInfo = new List<TaskInfoMes> { taskInfoMeses },
                    CarId = carId
                };
                var taskJsonStr = JsonConvert.SerializeObject(model);
                // The nested TaskMes is a JSON string, so serialization escapes its quotes with
                // backslashes; every backslash in the text is removed before it is stored.
                taskJsonStr = taskJsonStr.Replace("\\", "");

                var taskEntity = new TaskEntity
                {
                    TaskId = model.TaskId,
                    TaskType = model.TaskType,
                    CarId = carId,
                    MoveNode = moveTask.EndNode,
                    PickNode = string.Empty,
                    DropNode = chargeNode,
                    CreationTime = DateTime.Now,
                    TaskJson = taskJsonStr
                };
                // The inserted row has no Priority or CustomerTaskType set, but TaskOrderByPrority
                // places charge tasks first regardless.
                return _taskRepository.Insert(taskEntity);
            }
            catch (Exception)
            {
                EnqueueErrs(new ErrorDto { Code = "6011", TaskId = taskId, CarId = carId, Message = $"充电任务创建异常! 任务编号: [{taskId}] ,车辆编号: [{carId}]" });
                return false;
            }


        }
        /// <summary>
        /// An explicit standNode overrides the car's configured StandByNode. If neither yields a
        /// node, the method returns false and inserts nothing.
        /// </summary>
        public bool CreateStandByTask(string taskId, int carId, string standNode = "")
        {
            try
            {
                var chargeNode = "";
                if (standNode == "")
                {
                    chargeNode = _carBaseConfig.GetConfig(carId).StandByNode;
                }
                else
                {
                    chargeNode = standNode;
                }
                if (string.IsNullOrEmpty(chargeNode))
                {
                    return false;
                }
                var moveTask = new MoveTask
                {
                    EndNode = chargeNode,
                    Type = (int)TaskType.待命,
                    Direction = 1
                };
                var taskInfoMeses = new TaskInfoMes 
                { 
                    Index = 0, 
                    GeneralType = "Move", 
                    TaskMes = JsonConvert.SerializeObject(moveTask)
                };

                var taskJson = new TaskJson
                {
                    TaskId = taskId,
                    TaskType = TaskType.待命,
                    CarId = carId,
                    TaskInfo = new List<TaskInfoMes> { taskInfoMeses }
                };
                var taskJsonStr = JsonConvert.SerializeObject(taskJson);
                // Backslashes are removed the same way as in CreateChargeTask, so both task kinds
                // are stored in the same form.
                taskJsonStr = taskJsonStr.Replace("\\", "");

                var taskEntity = new TaskEntity
                {
                    TaskId = taskJson.TaskId,
                    TaskType = taskJson.TaskType,
                    CarId = carId,
                    MoveNode = moveTask.EndNode,
                    PickNode = string.Empty,
                    DropNode = chargeNode,
                    CreationTime = DateTime.Now,
                    TaskJson = taskJsonStr
                };
                return _taskRepository.Insert(taskEntity);
            }
            catch (Exception)
            {
                // Any exception, including a missing car config, is logged as 6012 and returns
                // false.
                EnqueueErrs(new ErrorDto { Code = "6012", TaskId = taskId, CarId = carId, Message = $"待命任务创建异常! 任务编号: [{taskId}] ,车辆编号: [{carId}] " });
                return false;
            }

        }

        /// <summary>
        /// 重新分配任务, 忽略车辆当前状态
        /// </summary>
        /// <param name="taskId"></param>
        public async Task<bool> ReAssignTaskAsync(string taskId, bool IsForce)
        {
            // Puts a task back into the not-executed state so the dispatch loop assigns it again.
            // Without IsForce, the car must be connected and confirm the delete. With IsForce, the
            // car is not contacted. Every failure is logged as 6014 and returns false.
            var taskInfo = await _taskRepository.GetTask(taskId);
            if (taskInfo == null)
            {
                var err = "任务重新分配,未找到当前任务编号数据,任务编号: [" + taskId + "]";
                EnqueueErrs(new ErrorDto { Code = "6014", TaskId = taskId, Message = err });
                return false;
            }
            var carId = taskInfo.CarId;
            var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
            // A missing car object or client means the task is not on any car, so there is nothing
            // to reassign.
            if (netClientObject == null || netClientObject.Client == null)
            {
                var err = $"任务重新分配失败,当前任务还未分配,任务编号: [{taskId}],车辆编号: [{carId}]";
                EnqueueErrs(new ErrorDto { Code = "6014", TaskId = taskId, CarId = carId, Message = err });
                return false;
            }
            if (!IsForce)
            {
                var isOk = netClientObject.IsConn;
                if (isOk)
                {
                    isOk = await _communicationModule.DeleteTask(taskId, netClientObject);
                }
                if (!isOk)
                {
                    var err = $"任务重新分配,任务删除失败,任务编号: [{taskId}],车辆编号: [{carId}]";
                    EnqueueErrs(new ErrorDto { Code = "6014", TaskId = taskId, CarId = carId, Message = err });
                    return false;
                }
            }

            // Rebuilds the stored task JSON; tasks with more than 2 steps use GetNewTaskJson and
            // the rest use GetNewTaskJsonNoAction.
            var taskJson = TaskHelper.DealTaskJson(taskInfo.TaskJson);
            string taskJsonStr = "";
            if (taskJson.TaskInfo.Count > 2)
            {
                taskJsonStr = TaskHelper.GetNewTaskJson(taskJson);
            }
            else
            {
                taskJsonStr = TaskHelper.GetNewTaskJsonNoAction(taskJson);
            }

            // Clearing CarId and PlanPath and setting the status back makes the task look
            // unassigned, so GetUnDoingTasks can return it again.
            var result = _taskRepository.Update(x =>
            new TaskEntity
            {
                CarId = 0,
                TaskStatus = AgvTaskStatus.未执行,
                PlanPath = null,
                TaskJson = taskJsonStr
            }, x => x.TaskId == taskId);

            if (!result)
            {
                var err = $"任务重新分配,更新任务状态为未执行状态失败,任务编号: [{taskId}],车辆编号: [{carId}]";
                EnqueueErrs(new ErrorDto { Code = "6014", TaskId = taskId, CarId = carId, Message = err });
                return false;
            }

            // Car state is reset only after the database update succeeds: the tracker is
            // cancelled, the model cleared and the car returned to idle, and its collision list is
            // cleared.
            netClientObject.TrackTaskCts.Cancel();
            netClientObject.TaskModel = new TaskModel();
            netClientObject.CarModel.TaskId = string.Empty;
            netClientObject.CarModel.CarStatus = 0;
            netClientObject.CarModel.LeisureTimeBegin = DateTime.Now;
            netClientObject.CarModel.PlanPath = string.Empty;
            if (netClientObject.AgvCollionModel != null)
            {
                netClientObject.AgvCollionModel.CollionList?.Clear();
            }
            return true;
        }

        /// <summary>
        /// 任务重置: 执行中的任务先从车上删除并回到未执行, 再清除任务的异常显示状态
        /// </summary>
        /// <param name="taskId">任务编号</param>
        public async Task<bool> ResetTaskAsync(string taskId)
        {
            // A task that is executing is first reassigned without force, which needs the car to
            // confirm the delete. Any other task only gets its StatusUI set back to normal.
            var taskInfo = await _taskRepository.GetTask(taskId);
            if (taskInfo == null)
            {
                return false;
            }
            if (taskInfo.TaskStatus == AgvTaskStatus.执行中 && !await ReAssignTaskAsync(taskId, false))
            {
                return false;
            }
            return _taskRepository.Update(x => new TaskEntity { StatusUI = (int)Core.Models.Agv.AgvStatusUIEnum.normal }, x => x.TaskId == taskId);
        }

        /// <summary>
        /// 暂停执行中的任务 (由 RestoreTaskAsync 恢复)
        /// </summary>
        /// <param name="taskId">任务编号</param>
        public async Task<bool> PauseTaskAsync(string taskId)
        {
            // Only an executing task can be paused; the pause command is addressed by the car id
            // stored on the task.
            var taskInfo = await _taskRepository.GetTask(taskId);
            if (taskInfo == null || taskInfo.TaskStatus != AgvTaskStatus.执行中)
            {
                return false;
            }
            return await _communicationModule.PauseTask(taskInfo.CarId);
        }

        public async Task<bool> RestoreTaskAsync(string taskId)
        {
            var taskInfo = await _taskRepository.GetTask(taskId);
            if (taskInfo == null)
            {
                return false;
            }
            if (taskInfo.TaskStatus != AgvTaskStatus.执行中)
            {
                return false;
            }

            // Like pausing, restoring requires an executing task and is addressed by the task's
            // stored car id.
            var isOk = await _communicationModule.RestoreTaskPause(taskInfo.CarId);
            if (!isOk)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 删除任务
        /// </summary>
        /// <param name="taskId">任务编号</param>
        /// <returns></returns>
        public async Task<bool> DeleteTaskAsync(string taskId)
        {
            var taskInfo = await _taskRepository.GetTask(taskId);
            if (taskInfo == null)
            {
                return false;
            }

            // Only tasks that are not executed yet or are executing can be deleted; any other
            // status returns false.
            if (taskInfo.TaskStatus != AgvTaskStatus.未执行 && taskInfo.TaskStatus != AgvTaskStatus.执行中)
            {
                return false;
            }

            if (taskInfo.TaskStatus == AgvTaskStatus.执行中)
            {
                var carId = taskInfo.CarId;
                var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
                // An executing task must first be deleted on the car; if the car refuses, the
                // error is logged as 6013 and the task and car are left unchanged.
                var isOk = await _communicationModule.DeleteTask(taskId, netClientObject);
                if (!isOk)
                {
                    var err = $"执行中任务删除失败!\r\n任务编号: [{taskId}] ,车辆编号: [{carId}]";
                    EnqueueErrs(new ErrorDto { Code = "6013", TaskId = taskId, CarId = carId, Message = err });
                    return false;
                }

                netClientObject.TrackTaskCts.Cancel();
                netClientObject.TaskModel = new TaskModel();
                netClientObject.CarModel.TaskId = string.Empty;
                netClientObject.CarModel.CarStatus = 0;
                netClientObject.CarModel.LeisureTimeBegin = DateTime.Now;
                netClientObject.CarModel.PlanPath = string.Empty;
                if (netClientObject.AgvCollionModel != null)
                {
                    netClientObject.AgvCollionModel.CollionList?.Clear();
                }
            }

            // The status and end time are set on taskInfo before mapping, so the history entity
            // records the deletion.
            taskInfo.TaskStatus = AgvTaskStatus.已删除;
            taskInfo.EndTime = DateTime.Now;

            // Pick and drop nodes missing from the row are recovered from the task JSON so the
            // history entry has them.
            taskInfo.PickNode = !string.IsNullOrEmpty(taskInfo.PickNode) ? taskInfo.PickNode : TaskHelper.GetPickNode(taskInfo.TaskJson);
            taskInfo.DropNode = !string.IsNullOrEmpty(taskInfo.DropNode) ? taskInfo.DropNode : TaskHelper.GetDropNode(taskInfo.TaskJson);

            // The task row is removed before the history copy is written.
            var do_r = await _taskRepository.DeleteAsync(x => x.TaskId == taskId);
            if (!do_r)
            {
                return false;
            }

            var taskHistoryEntity = _mapper.Map<TaskHistoryEntity>(taskInfo);
            var taskResult = await _taskHistoryRepository.InsertTaskHistory(taskHistoryEntity);
            if (!taskResult)
            {
                return false;
            }

            return true;
        }

        public async Task<bool> ForceCompleteTaskAsync(string taskId)
        {
            var taskInfo = await _taskRepository.GetTask(taskId);
            if (taskInfo == null)
            {
                return false;
            }

            if (taskInfo.TaskStatus != AgvTaskStatus.执行中)
            {
                return false;
            }

            // Only executing tasks can be force completed; the command is addressed by task id and
            // the task's stored car id.
            return await _communicationModule.ForceCompleteTask(taskId, taskInfo.CarId);
        }

        /// <summary>
        /// Called with a task that has ended on a car. It hands the task back, waits
        /// FreeIntervalTime seconds, and then acts only if the car still holds that task id. It
        /// then frees the car and moves the task row into history as completed. Every exception is
        /// swallowed.
        /// </summary>
        public async Task TaskExecuteDone(string taskId, NetClientObject netClientObject)
        {
            var carId = 0;
            try
            {
                carId = netClientObject.CarModel.CarId;
                await _communicationModule.TaskDoneHandBack(taskId, carId);
                // Blocks the calling thread; with FreeIntervalTime 2 the wait is 2000 ms.
                Thread.Sleep((int)_taskBaseConfig.Config.FreeIntervalTime * 1000);
                // If the car has taken another task during the wait, the car state and the task
                // row are left as they are.
                if (taskId != netClientObject.CarModel.TaskId)
                {
                    return;
                }
                netClientObject.CarModel.TaskId = string.Empty;
                netClientObject.CarModel.CarStatus = 0;
                netClientObject.CarModel.LeisureTimeBegin = DateTime.Now;
                netClientObject.CarModel.PlanPath = string.Empty;
                netClientObject.TrackTaskCts.Cancel();
                netClientObject.TaskModel = new TaskModel();
                var taskInfo = await _taskRepository.GetTask(taskId);
                if (taskInfo == null)
                {
                    return;
                }
                // The completed status and end time go into the history entry through the mapper
                // below.
                taskInfo.TaskStatus = AgvTaskStatus.已完成;
                taskInfo.EndTime = DateTime.Now;

                taskInfo.PickNode = !string.IsNullOrEmpty(taskInfo.PickNode) ? taskInfo.PickNode : TaskHelper.GetPickNode(taskInfo.TaskJson);
                taskInfo.DropNode = !string.IsNullOrEmpty(taskInfo.DropNode) ? taskInfo.DropNode : TaskHelper.GetDropNode(taskInfo.TaskJson);
                await _taskRepository.DeleteAsync(x => x.TaskId == taskId);
                var taskHistoryEntity = _mapper.Map<TaskHistoryEntity>(taskInfo);
                await _taskHistoryRepository.InsertTaskHistory(taskHistoryEntity);
                // Only tasks other than charge and standby can be followed by a new standby task.
                if (taskInfo.TaskType != TaskType.充电 && taskInfo.TaskType != TaskType.待命)
                {
                    var turnAheadNodeLst = TaskHelper.GetLanguage();
                    // A standby task is created only when the lookup for the drop node gives a
                    // non-empty node that differs from the drop node itself. The new id is "AS"
                    // followed by the current time down to milliseconds.
                    var CreateNode = TaskHelper.GetLanguageText(taskInfo.DropNode, 1, turnAheadNodeLst);
                    var newTaskId = "AS" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
                    if (CreateNode != taskInfo.DropNode && CreateNode != "")
                    {
                        CreateStandByTask(newTaskId, netClientObject.CarModel.CarId, CreateNode);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Every 500 ms reloads the undone tasks, orders them like the dispatcher does, and syncs
        /// them into the shared UnDoneTasks collection. The sync happens in place: the collection
        /// object is kept, existing items get their properties overwritten, and only the surplus is
        /// added or removed.
        /// </summary>
        public void UnDoneTasksRefreshThreadInit()
        {
            new Thread(() =>
            {
                while (true)
                {
                    //数据库一时出错时不结束刷新线程, 下一轮继续
                    try
                    {
                        var unDoneTasks = _taskRepository.GetUnDoneTasks();
                        unDoneTasks = TaskOrderByPrority(unDoneTasks).ToList();
                        var unDoneTaskDtos = new AsyncObservableCollection<TaskResponseDto>();
                        unDoneTasks.ForEach(x => unDoneTaskDtos.Add(new TaskResponseDto
                        {
                            TaskId = x.TaskId,
                            CarId = x.CarId,
                            Priority = x.Priority,
                            TaskStatus = x.TaskStatus,
                            TaskType = x.TaskType,
                            StatusUI = x.StatusUI,
                            PickNode = TaskHelper.GetPickNode(x.TaskJson),
                            DropNode = TaskHelper.GetDropNode(x.TaskJson)
                        }));

                        if (_agvTaskData.UnDoneTasks.Count == 0)
                        {
                            for (var i = 0; i < unDoneTaskDtos.Count; i++)
                            {
                                var unDoneTaskDto = unDoneTaskDtos[i];
                                _agvTaskData.UnDoneTasks.Add(unDoneTaskDto);
                            }
                        }
                        else if (_agvTaskData.UnDoneTasks.Count > unDoneTaskDtos.Count)
                        {
                            for (var i = 0; i < unDoneTaskDtos.Count; i++)
                            {
                                var unDoneTaskDto = unDoneTaskDtos[i];
                                _agvTaskData.UnDoneTasks[i].TaskId = unDoneTaskDto.TaskId;
                                _agvTaskData.UnDoneTasks[i].CarId = unDoneTaskDto.CarId;
                                _agvTaskData.UnDoneTasks[i].TaskStatus = unDoneTaskDto.TaskStatus;
                                _agvTaskData.UnDoneTasks[i].TaskType = unDoneTaskDto.TaskType;
                                _agvTaskData.UnDoneTasks[i].Priority = unDoneTaskDto.Priority;
                                _agvTaskData.UnDoneTasks[i].PickNode = unDoneTaskDto.PickNode;
                                _agvTaskData.UnDoneTasks[i].DropNode = unDoneTaskDto.DropNode;
                                _agvTaskData.UnDoneTasks[i].StatusUI = unDoneTaskDto.StatusUI;
                            }
                            for (var i = _agvTaskData.UnDoneTasks.Count - 1; i >= unDoneTaskDtos.Count; i--)
                            {
                                _agvTaskData.UnDoneTasks.RemoveAt(i);
                            }
                        }
                        else
                        {
                            // Equal or growing case: overlapping positions are overwritten and any
                            // new positions beyond the current count are appended.
                            for (var i = 0; i < unDoneTaskDtos.Count; i++)
                            {
                                var unDoneTaskDto = unDoneTaskDtos[i];
                                if (i < _agvTaskData.UnDoneTasks.Count)
                                {
                                    _agvTaskData.UnDoneTasks[i].TaskId = unDoneTaskDto.TaskId;
                                    _agvTaskData.UnDoneTasks[i].CarId = unDoneTaskDto.CarId;
                                    _agvTaskData.UnDoneTasks[i].TaskStatus = unDoneTaskDto.TaskStatus;
                                    _agvTaskData.UnDoneTasks[i].TaskType = unDoneTaskDto.TaskType;
                                    _agvTaskData.UnDoneTasks[i].Priority = unDoneTaskDto.Priority;
                                    _agvTaskData.UnDoneTasks[i].PickNode = unDoneTaskDto.PickNode;
                                    _agvTaskData.UnDoneTasks[i].DropNode = unDoneTaskDto.DropNode;
                                    _agvTaskData.UnDoneTasks[i].StatusUI = unDoneTaskDto.StatusUI;
                                }
                                else
                                {
                                    _agvTaskData.UnDoneTasks.Add(unDoneTaskDto);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    Thread.Sleep(500);
                }
            })
            {
                IsBackground = true
            }.Start();
        }

        /// <summary>
        /// Reads the node's stored point text and parses it; GetMostSuitableCar treats a default
        /// Point as a node that was not found.
        /// </summary>
        private Point GetNodePoint(string nodeName)
        {
            return Point.Parse((_nodeRepository.GetNodePoint(nodeName)));
        }

        /// <summary>
        /// Pairs a candidate car with its planned first-move path, so the candidates can be ranked
        /// by path weight in GetMostSuitableCar.
        /// </summary>
        public class LookCar
        {
            public NetClientObject NetClientObject { get; set; }
            public XPath TaskPath { get; set; }
        }
    }
}
