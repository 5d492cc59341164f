/*
 * Turns a car's task into the ordered list of TaskRow commands kept on NetClientObject.TaskModel,
 * one route leg at a time. TaskPlanInitial resets the car's PlanPath, row counter and TaskModel
 * and has to run first, because the leg, pick and drop planners all append to TaskModel.TaskRows,
 * number rows with TaskRowIndex++ and extend CarModel.PlanPath. Leg planners ask the route module
 * for an XPath of "x,y" node strings and walk its segments. They fill each row from line settings,
 * turn data and tine heights, and call the control-node module after each row. Pick and drop
 * planners add the entry, tine and exit rows at a storage node, and helper methods split TaskJson
 * into GeneralTask steps and choose a PlanMode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelbeLio.Common.BaseElement;
using WelbeLio.Common.Enums;
using WelbeLio.Common.Helpers;
using WelbeLio.Core.Models;
using WelbeLio.Core.Models.ControlNode;
using WelbeLio.Core.Models.Task;
using WelbeLio.Core.Utility;
using WelbeLio.Dto.Config;
using WelbeLio.Entity.AgvTask;
using WelbeLio.Entity.Map;
using WelbeLio.IData.Config;
using WelbeLio.IData.Map;
using WelbeLio.IData.Storage;
using WelbeLio.IModule.RoutePlan;
using WelbeLio.IModule.TaskManager;
using WelbeLio.IModule.TaskPlan;
using WelbeLio.IRepository.Map;
using WelbeLio.Module.TaskManager;
using Newtonsoft.Json;

namespace WelbeLio.Module.TaskPlan
{
    /// <summary>
    /// Abstract planner built on RoutePlanBase, which supplies GetLineNameByNode, the lookup used
    /// for every segment below. The two public flags TineSameTime and TineBack are instance state.
    /// They change which tine rows the first-move, pick and drop planners emit, and which row
    /// ArcBackCar adjusts.
    /// </summary>
    public abstract class TaskPlanBase : Module.RoutePlan.RoutePlanBase
    {
        private readonly ILineData _lineData;

        /// <summary>
        /// Storage lookups by node, layer and car: fork direction, X/Y offsets, drop back distance
        /// and tine heights. Also gives the cage storage flags PickNeedStop, DropNeedStop and
        /// ArcBackEnable.
        /// </summary>
        private readonly IStorageData _storageData;

        /// <summary>
        /// Per-car settings read by car id; WalkTineHeight is the travelling tine height inserted
        /// by the legs, and ArcBackLength drives ArcBackCar.
        /// </summary>
        private readonly ICarBaseConfig _carBaseConfig;

        /// <summary>
        /// Global switches read here: PickBackTineDownEnable, GlobalTurnAheadEnable with
        /// GlobalTurnAheadRadius, TineDownEnable and CheakleaveEnable.
        /// </summary>
        private readonly ITaskBaseConfig _taskBaseConfig;

        /// <summary>
        /// Planning constants copied into rows: MaxAngleDrop for inner segments, MinAngleDrop for a
        /// leg's last segment, back speeds for rows with Direction -1, and DistanceOffSet on
        /// movement rows. The same object is also given to the base constructor.
        /// </summary>
        private readonly ITaskPlanConfig _taskPlanConfig;

        /// <summary>
        /// Produces the XPath for each leg type and for the pick and drop approach; a null result
        /// makes the calling planner throw with the target node in the message.
        /// </summary>
        private readonly IRoutePlanModule _routePlanModule;

        /// <summary>
        /// Called after each movement row with the segment's start, end and look-ahead points and a
        /// RunAction passed by ref; a RunAction with IsRunAction set moves the start of the next
        /// segment.
        /// </summary>
        private readonly IControlNodeModule _controlNodeModule;

        /// <summary>
        /// Gives the floor number and the "x,y" coordinate string for a node name.
        /// </summary>
        private readonly INodeRepository _nodeRepository;

        /// <summary>
        /// Line entities by name, the line a node lies on, and line types used by the global turn
        /// radius rule.
        /// </summary>
        private readonly ILineRepository _lineRepository;

        /// <summary>
        /// Turn parameters stored under a "currentLine,nextLine" key; GetTurnAheadInfo also tries
        /// the reversed key.
        /// </summary>
        private readonly ITurnAheadRepository _turnAheadRepository;

        /// <summary>
        /// Default true. When set, GetTaskRowPick adds a row with TineUpDown 2 and the pick height
        /// after the entry row. With TineBack off, GetFirstMoveTaskRow gives the last approach row
        /// the prepare-pick height. ArcBackCar then takes the very last row as its reference.
        /// </summary>
        public bool TineSameTime { get; set; } = true;

        /// <summary>
        /// Default true. When set and CarType is not 3, the pick and drop entry rows carry the
        /// prepare height; when both flags are off, GetTaskRowPick adds a separate prepare-height
        /// row before the entry row.
        /// </summary>
        public bool TineBack { get; set; } = true;

        /// <summary>
        /// Stores the collaborators; lineData and taskPlanConfig are also handed to RoutePlanBase.
        /// </summary>
        public TaskPlanBase(ILineData lineData, IStorageData storageData,
                            ICarBaseConfig carBaseConfig,
                            ITaskBaseConfig taskBaseConfig,
                            ITaskPlanConfig taskPlanConfig,
                            IRoutePlanModule routePlanModule,
                            IControlNodeModule controlNodeModule,
                            INodeRepository nodeRepository,
                            ILineRepository lineRepository,
                            ITurnAheadRepository turnAheadRepository) : base(lineData, taskPlanConfig)
        {
            _carBaseConfig = carBaseConfig;
            _storageData = storageData;
            _taskBaseConfig = taskBaseConfig;
            _taskPlanConfig = taskPlanConfig;
            _routePlanModule = routePlanModule;
            _controlNodeModule = controlNodeModule;
            _nodeRepository = nodeRepository;
            _lineRepository = lineRepository;
            _turnAheadRepository = turnAheadRepository;
        }

        /// <summary>
        /// 任务规划初始化
        /// </summary>
        /// <param name="taskEntity"></param>
        /// <param name="netClientObject"></param>
        public void TaskPlanInitial(TaskEntity taskEntity, NetClientObject netClientObject)
        {
            // 初始化小车任务规划路径
            netClientObject.CarModel.PlanPath = string.Empty;
            // PlanPath is cleared just above because the planners append to it with a '_'
            // separator only when it is already non-empty.
            netClientObject.CarModel.TaskId = taskEntity.TaskId;
            // Row indices restart at 1 for each task; each row added in this class takes
            // TaskRowIndex++, so rows are numbered in the order they are added and a skipped
            // segment uses no index.
            netClientObject.TaskRowIndex = 1;
            // 初始化小车任务对象
            string pickNode = TaskHelper.GetPickNode(taskEntity.TaskJson);
            // Pick and drop node names are read from the task JSON only to label the model; the
            // leg planners take their end nodes from the GeneralTask steps instead.
            string dropNode = TaskHelper.GetDropNode(taskEntity.TaskJson);
            // A fresh TaskModel with an empty row list replaces any earlier one, so rows from a
            // previous task are dropped; the planners add to TaskRows without creating it, so this
            // call comes first.
            netClientObject.TaskModel = new TaskModel()
            {
                TaskRows = new List<TaskRow>(),
                TaskID = taskEntity.TaskId,
                TaskType = (int)taskEntity.TaskType,
                CarId = netClientObject.CarId,
                PickNode = pickNode,
                DropNode = dropNode,
                AwaitTime = taskEntity.AwaitTime
            };
        }

        #region [任务行规划模块]

        /// <summary>
        /// 获取起点到取货点的任务行
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="generalTask"></param>
        /// <param name="taskEntity"></param>
        /// <param name="netClientObject"></param>
        public void GetFirstMoveTaskRow(Point startPoint, GeneralTask generalTask, TaskEntity taskEntity, NetClientObject netClientObject)
        {
            // The whole leg, argument checks included, runs in a try whose catch rethrows any
            // failure with a leg-specific prefix.
            try
            {
                if (generalTask == null)
                {
                    throw new ArgumentNullException("generalTask");
                }
                if (generalTask.MoveTask_A == null)
                {
                    throw new ArgumentNullException("MoveTask_A");
                }
                // 起点到第一段的终点
                Point endPoint = GetCagePoint(generalTask.MoveTask_A.EndNode);
                // The route is planned on the floor of the first move step's end node.
                int floor = _nodeRepository.GetFloor(generalTask.MoveTask_A.EndNode);
                // Asks the route module for the node list from the car's start point to the first
                // move step's end node.
                XPath firstMovePath = _routePlanModule.GetFirstMovePath(startPoint, endPoint, generalTask.MoveTask_A.EndNode, netClientObject, floor);
                if (firstMovePath == null)
                {
                    throw new Exception("路线规划异常,目标点:" + generalTask.MoveTask_A.EndNode);
                }
                // When the path ends exactly on the end node, matched by its "X,Y" text such as
                // "1500,2300", that node is removed so the move rows stop at the node before it; a
                // path ending elsewhere is kept whole.
                if (firstMovePath != null && firstMovePath.PathNodeList.Count > 0 &&
                    firstMovePath.PathNodeList.Last() == string.Format("{0},{1}", endPoint.X, endPoint.Y))
                {
                    firstMovePath.PathNodeList.RemoveAt(firstMovePath.PathNodeList.Count - 1);
                }
                // 车辆开到取货点,不为停点任务末端        
                if (firstMovePath.PathNodeList.Count > 1)
                {
                    // At least two nodes must remain to form a segment; with one or none no rows
                    // are added and PlanPath is unchanged.
                    GetFirstMoveTaskRow(firstMovePath, generalTask, taskEntity, netClientObject);
                }
            }
            catch (Exception ex)
            {
                // Only the inner message is kept, so nested planners build chained prefixes, here
                // this prefix followed by the first-move row prefix.
                throw new Exception("起点到取货点任务行规划异常! " + ex.Message);
            }
        }

        /// <summary>
        /// 设定起始点到取货点的任务行
        /// </summary>
        /// <param name="xPath"></param>
        /// <param name="generalTask"></param>
        /// <param name="taskEntity"></param>
        /// <param name="netObject"></param>
        public void GetFirstMoveTaskRow(XPath xPath, GeneralTask generalTask, TaskEntity taskEntity, NetClientObject netObject)
        {
            try
            {
                // Path and task are both required; a null value is rethrown by the catch below
                // with the first-move prefix.
                if (xPath == null)
                {
                    throw new ArgumentNullException("xPath");
                }
                if (generalTask == null)
                {
                    throw new ArgumentNullException("generalTask");
                }
                // Guards the walking tine height so it is set at most once per call, either as a
                // separate tine-only row or as the landing height of the first movement row.
                bool isJudgeTineHeight = false;
                string pathInfo = string.Empty;
                TaskType taskType = taskEntity.TaskType;
                // MoveTask_A gives the default direction and the end node; pickTask may be null,
                // which turns off the landing-height and prepare-height rules below.
                MoveTask moveTask = generalTask.MoveTask_A;
                PickTask pickTask = generalTask.PickTask;
                RunAction runAction = null;
                var carConfig = this._carBaseConfig.GetConfig(netObject.CarId);
                // The car's walking tine height, used for the tine-only rows this leg inserts.
                int tineHeight = carConfig.WalkTineHeight;

                // Each pass handles the segment from node i to node i+1, so a path of n nodes
                // gives n-1 segments.
                for (int i = 0; i < xPath.PathNodeList.Count - 1; i++)
                {
                    double x1 = Convert.ToDouble(xPath.PathNodeList[i].Split(',')[0]);
                    double y1 = Convert.ToDouble(xPath.PathNodeList[i].Split(',')[1]);
                    double x2 = Convert.ToDouble(xPath.PathNodeList[i + 1].Split(',')[0]);
                    double y2 = Convert.ToDouble(xPath.PathNodeList[i + 1].Split(',')[1]);
                    string lineName = GetLineNameByNode(x1, y1, x2, y2, xPath.Floor);
                    // PlanPath records the raw node coordinates before any RunAction shift,
                    // including segments that are later dropped as too short.
                    pathInfo += $"{x1},{y1}_{x2},{y2}_";
                    // runAction survives between passes: when the control-node call for the
                    // previous segment set IsRunAction, this segment starts at its NextPoint
                    // instead of the path node.
                    if (runAction != null && runAction.IsRunAction)
                    {
                        x1 = runAction.NextPoint.X;
                        y1 = runAction.NextPoint.Y;
                    }
                    var prePoint = new Point(x1, y1);
                    var nowPoint = new Point(x2, y2);
                    // An all-zero Point stands for no look-ahead point yet; the last segment fills
                    // it further down.
                    var nexPoint = new Point();
                    double landingHeight = 0;
                    // tineDown is never changed in this leg, so PickTineDown is 0 on every row it
                    // builds.
                    int tineDown = 0;
                    double car_r = 0;
                    int turnClass = 0;
                    // 规划第一段路
                    if (i == 0)
                    {
                        // 执行充电任务
                        if (taskType == TaskType.Charge || taskType == TaskType.MoveToCharge)
                        {
                            // For charge tasks, a row that only sets the walking tine height is
                            // added before the first movement row, unless CarType is 3.
                            if (netObject.CarObject.CarType != 3 && !isJudgeTineHeight)
                            {
                                netObject.TaskModel.TaskRows.Add(new TaskRow()
                                {
                                    Index = netObject.TaskRowIndex++,
                                    TineHeight = tineHeight,
                                    LineName = lineName,
                                    MapNum = GetLineParameter(lineName).MapNum,
                                    Floor = xPath.Floor
                                });
                                isJudgeTineHeight = true;
                            }
                        }
                        // Otherwise, when there is a pick step, the first movement row itself
                        // carries the walking height; for charge tasks the flag is already set, so
                        // this is skipped.
                        if (pickTask != null && netObject.CarObject.CarType != 3 && !isJudgeTineHeight)
                        {
                            landingHeight = tineHeight;
                            isJudgeTineHeight = true;
                        }
                    }
                    // 获取任务行
                    TaskRow taskRow = new TaskRow();
                    // True when node i+2 exists, so this is not the leg's last segment. With four
                    // nodes, segments 0 and 1 take this branch and segment 2 takes the else
                    // branch.
                    if (i + 2 <= xPath.PathNodeList.Count - 1)
                    {
                        // Inner segments shorter than 300, measured from the possibly shifted
                        // start, are dropped: no row, no index and no control-node call. The next
                        // pass then starts from node i+1 and runAction keeps its earlier value.
                        if (MathHelper.GetDistanceOfTwoPoints(prePoint, nowPoint) < 300)
                        {
                            continue;
                        }
                        // The node after this segment gives the next line name for the turn lookup
                        // and the look-ahead point for the control-node call.
                        double nexX = Convert.ToDouble(xPath.PathNodeList[i + 2].Split(',')[0]);
                        double nexY = Convert.ToDouble(xPath.PathNodeList[i + 2].Split(',')[1]);
                        string nexLineName = GetLineNameByNode(x2, y2, nexX, nexY, xPath.Floor);
                        nexPoint = new Point(nexX, nexY);
                        // The bool result is not checked; when no turn entry exists, car_r stays 0
                        // or the global radius and turnClass stays 0.
                        GetTurnAheadInfo(lineName, nexLineName, out car_r, out turnClass);
                        var firstPoint = new Point(x1, y1);
                        // The row ends at MathHelper.GetPoint of the segment and car_r rather than
                        // at (x2,y2).
                        var secondPoint = MathHelper.GetPoint(x1, y1, x2, y2, car_r, 1);
                        var lineInfo = GetLineParameter(lineName);
                        int taskRow_Direction = moveTask.Direction;
                        // The move step's Direction is the default; UpdateDirection has an empty
                        // body, so the value passes through unchanged.
                        UpdateDirection(lineInfo, prePoint, nowPoint, ref taskRow_Direction);
                        // Inner rows use MaxAngleDrop, the line's TargetAccuracy or 2 when the
                        // line has 0, and the turn radius and class. Coordinates are cast to int,
                        // so 1234.9 becomes 1234.
                        taskRow = new TaskRow()
                        {
                            Index = netObject.TaskRowIndex++,
                            X1 = (int)firstPoint.X,
                            Y1 = (int)firstPoint.Y,
                            X2 = (int)secondPoint.X,
                            Y2 = (int)secondPoint.Y,
                            LineName = lineName,
                            AngleDrop = _taskPlanConfig.Config.MaxAngleDrop,
                            Direction = taskRow_Direction,
                            TargetAccuracy = lineInfo.TargetAccuracy != 0 ? lineInfo.TargetAccuracy : 2,
                            Rotation = lineInfo.Rotation,
                            NeedStop = lineInfo.NeedStop,
                            TimGroup = lineInfo.AnticollisionType,
                            MaxSpeed = lineInfo.MaxSpeed,
                            MinSpeed = lineInfo.MinSpeed,
                            MinAngle = 1,
                            Car_r = car_r,
                            TurnClass = turnClass,
                            TineHeight = (int)landingHeight,
                            DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                            PickTineDown = tineDown,
                            MapNum = lineInfo.MapNum,
                            Floor = xPath.Floor
                        };
                        // Rows driven in reverse (Direction -1) take the configured back speeds in
                        // place of the line's speeds.
                        if (taskRow_Direction == -1)
                        {
                            taskRow.MaxSpeed = _taskPlanConfig.Config.MaxBackSpeed;
                            taskRow.MinSpeed = _taskPlanConfig.Config.MinBackSpeed;
                        }
                    }
                    else
                    {
                        // Last segment of the leg. GetLineParameter does not return null: an
                        // unknown line gives an entity holding only its name, so its numeric
                        // settings read as 0.
                        var ruleLine = GetLineParameter(lineName);
                        // If no walking-height row or landing height was set yet, a tine-only row
                        // is added before the final movement row, unless CarType is 3.
                        if (!isJudgeTineHeight && netObject.CarObject.CarType != 3)
                        {
                            isJudgeTineHeight = true;
                            // 执行
                            netObject.TaskModel.TaskRows.Add(new TaskRow()
                            {
                                Index = netObject.TaskRowIndex++,
                                TineHeight = tineHeight,
                                MapNum = ruleLine.MapNum,
                                Floor = ruleLine.Floor
                            });
                        }
                        int direction = moveTask.Direction;
                        UpdateDirection(ruleLine, prePoint, nowPoint, ref direction);
                        // The final row runs to the exact node with MinAngleDrop, TargetAccuracy 1
                        // and TurnClass 3, and keeps the landing height, which is non-zero only
                        // when this is also segment 0.
                        taskRow = new TaskRow()
                        {
                            Index = netObject.TaskRowIndex++,
                            X1 = (int)x1,
                            Y1 = (int)y1,
                            X2 = (int)x2,
                            Y2 = (int)y2,
                            LineName = lineName,
                            AngleDrop = _taskPlanConfig.Config.MinAngleDrop,
                            Direction = direction,
                            TargetAccuracy = 1,
                            Rotation = ruleLine.Rotation,
                            NeedStop = ruleLine.NeedStop,
                            TimGroup = ruleLine.AnticollisionType,
                            MaxSpeed = ruleLine.MaxSpeed,
                            MinSpeed = ruleLine.MinSpeed,
                            MinAngle = 1,
                            TurnClass = 3,
                            DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                            TineHeight = (int)landingHeight,
                            MapNum = ruleLine.MapNum,
                            Floor = ruleLine.Floor
                        };
                        if (direction == -1)
                        {
                            taskRow.MaxSpeed = _taskPlanConfig.Config.MaxBackSpeed;
                            taskRow.MinSpeed = _taskPlanConfig.Config.MinBackSpeed;
                        }
                        // Charge legs mark the final row with ChargeLine 1 and UseKinect -1.
                        if (taskType == TaskType.Charge || taskType == TaskType.MoveToCharge)
                        {
                            taskRow.ChargeLine = 1;
                            taskRow.UseKinect = -1;
                        }
                        // With TineSameTime on, TineBack off and a pick step, the final approach
                        // row carries PreparePickTineHeight, ahead of the entry row that
                        // GetTaskRowPick adds; CarType 3 is excluded.
                        if (TineSameTime && netObject.CarObject.CarType != 3 && !TineBack && pickTask != null)
                        {
                            var tineMoveInfo = GetPickTineMoveInfo(netObject.TaskModel.TaskType, pickTask, netObject);
                            taskRow.TineHeight = tineMoveInfo.PreparePickTineHeight;
                        }
                    }
                    // Segments dropped as too short never reach this add, because of the continue
                    // above.
                    netObject.TaskModel.TaskRows.Add(taskRow);

                    // 获取下一个点作为转弯参考    
                    if (nexPoint.EqualTo(new Point()))
                    {
                        // For the last segment the look-ahead point is the move's end node when it
                        // lies on this floor, otherwise the elevator node of the target floor. The
                        // three points then go to the control-node module, which may add rows and
                        // update runAction.
                        int nextFloor = _nodeRepository.GetFloor(moveTask.EndNode);
                        if (nextFloor == xPath.Floor)
                        {
                            nexPoint = GetCagePoint(moveTask.EndNode);
                        }
                        else
                        {
                            string elevatorNode = GetElevatorNode(nextFloor);
                            nexPoint = Point.Parse(_nodeRepository.GetNodePoint(elevatorNode));
                        }
                    }
                    // 规划中心点位前后尺配置任务
                    _controlNodeModule.GetTaskRowBySetting(prePoint, nowPoint, nexPoint, ref runAction, netObject);
                }
                // The trailing '_' is removed and the leg is appended; "0,0_10,0" followed by
                // "10,0_20,0" gives "0,0_10,0_10,0_20,0".
                pathInfo = pathInfo.TrimEnd('_');
                netObject.CarModel.PlanPath = !string.IsNullOrEmpty(netObject.CarModel.PlanPath) ? netObject.CarModel.PlanPath + "_" + pathInfo : pathInfo;
            }
            catch (Exception ex)
            {
                // Argument and lookup failures both end here with the first-move prefix added.
                throw new Exception("第一段Move任务行规划异常! " + ex.Message);
            }
        }

        /// <summary>
        /// 获取取货点到放货点的任务行
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="generalTask"></param>
        /// <param name="taskEntity"></param>
        /// <param name="netClientObject"></param>
        public void GetPickToDropTaskRow(Point startPoint, GeneralTask generalTask, TaskEntity taskEntity, NetClientObject netClientObject)
        {
            try
            {
                // generalTask, its PickTask and its MoveTask_B are all required; a missing one is
                // rethrown with the pick-to-drop prefix.
                if (generalTask == null)
                {
                    throw new ArgumentNullException("generalTask");
                }
                if (generalTask.PickTask == null)
                {
                    throw new ArgumentNullException("PickTask");
                }
                if (generalTask.MoveTask_B == null)
                {
                    throw new ArgumentNullException("MoveTask_B");
                }
                // 得到起点楼层
                int pickFloor = _nodeRepository.GetFloor(generalTask.PickTask.EndNode);
                // The route runs from the start point on the pick node's floor toward the end node
                // of MoveTask_B.
                Point storagePoint = GetCagePoint(generalTask.MoveTask_B.EndNode);
                // 运算规划路线
                XPath xpath = _routePlanModule.GetPickToDropMovePath(startPoint, storagePoint, generalTask.PickTask.EndNode, generalTask.MoveTask_B.EndNode, netClientObject, pickFloor);
                // A null route is an error naming both the pick node and the target node.
                if (xpath == null)
                {
                    throw new Exception("路线规划异常,起始点:" + generalTask.PickTask.EndNode + ",目标点:" + generalTask.MoveTask_B.EndNode);
                }
                // An exact final end-node entry is removed, as in the first leg, so the move rows
                // stop one node before it.
                if (xpath != null && xpath.PathNodeList.Count > 0 &&
                   xpath.PathNodeList.Last() == string.Format("{0},{1}", storagePoint.X, storagePoint.Y))
                {
                    xpath.PathNodeList.RemoveAt(xpath.PathNodeList.Count - 1);
                }
                // Row building goes to GetSecondMoveTaskRow, which treats segment 0 as the move
                // away from the pick node.
                GetSecondMoveTaskRow(xpath, generalTask, taskEntity, netClientObject);
            }
            catch (Exception e)
            {
                throw new Exception("取货点到放货点任务行规划异常! " + e.Message);
            }
        }

        /// <summary>
        /// 设置取货点到放货点的任务行
        /// </summary>
        /// <param name="xPath"></param>
        /// <param name="generalTask"></param>
        /// <param name="taskEntity"></param>
        /// <param name="netObject"></param>
        public void GetSecondMoveTaskRow(XPath xPath, GeneralTask generalTask, TaskEntity taskEntity, NetClientObject netObject)
        {
            try
            {
                // MoveTask_B supplies the default direction and the end node for the look-ahead
                // point, so it is required along with the path and task.
                if (xPath == null)
                {
                    throw new ArgumentNullException("xPath");
                }
                if (generalTask == null)
                {
                    throw new ArgumentNullException("generalTask");
                }
                if (generalTask.MoveTask_B == null)
                {
                    throw new ArgumentNullException("MoveTask_B");
                }
                // Same guard as in the first leg, but here it is set only on segment 1 or by the
                // last-segment tine row.
                bool isJudgeTineHeight = false;
                string pathInfo = string.Empty;
                TaskType taskType = taskEntity.TaskType;
                MoveTask moveTask = generalTask.MoveTask_B;
                RunAction runAction = null;
                var carConfig = this._carBaseConfig.GetConfig(netObject.CarId);
                int tineHeight = carConfig.WalkTineHeight;

                for (int i = 0; i < xPath.PathNodeList.Count - 1; i++)
                {
                    double x1 = Convert.ToDouble(xPath.PathNodeList[i].Split(',')[0]);
                    double y1 = Convert.ToDouble(xPath.PathNodeList[i].Split(',')[1]);
                    double x2 = Convert.ToDouble(xPath.PathNodeList[i + 1].Split(',')[0]);
                    double y2 = Convert.ToDouble(xPath.PathNodeList[i + 1].Split(',')[1]);
                    string lineName = GetLineNameByNode(x1, y1, x2, y2, xPath.Floor);
                    double landingHeight = 0;
                    int tineDown = 0;
                    // 规划第一段路
                    if (i == 0)
                    {
                        // On segment 0 the start point is shifted by the pick storage offset,
                        // except for charge tasks; GetStorageOffSetPoint returns it unchanged when
                        // there is no pick step or the layer is 0 or 1.
                        switch (taskType)
                        {
                            // 执行充电任务
                            case TaskType.Charge:
                            case TaskType.MoveToCharge:
                                break;
                            default:
                                // 加入储位pick偏移点
                                var offSetPoint = GetStorageOffSetPoint(new Point(x1, y1), generalTask);
                                // Only a changed point replaces x1 and y1.
                                if (!offSetPoint.EqualTo(new Point(x1, y1)))
                                {
                                    x1 = offSetPoint.X;
                                    y1 = offSetPoint.Y;
                                }
                                break;
                        }
                        // 通知单片机抬挡板
                        int forkDirection = 0;
                        // The fork direction comes from the pick node's storage record for the
                        // pick layer and this car; without a pick step it stays 0.
                        if (generalTask.PickTask != null)
                        {
                            var storageInfo = _storageData.GetStorageInfo(generalTask.PickTask.EndNode, generalTask.PickTask.Layer, netObject.CarId);
                            forkDirection = storageInfo.ForkDirection;
                        }
                        // A non-zero fork direction turns segment 0 into one ForkDirection row,
                        // and the segment is skipped: no movement row, no PlanPath text, no
                        // control-node call. Storage value 1 maps to 2, 2 to 4, others to 0;
                        // GetTaskRowPick used 1 and 3 for the same values.
                        if (forkDirection > 0)
                        {
                            var lineInfo = GetLineParameter(lineName);
                            var tineDirTaskRowEx = new TaskRow()
                            {
                                Index = netObject.TaskRowIndex++,
                                LineName = lineName,
                                ForkDirection = forkDirection == 1 ? 2 : forkDirection == 2 ? 4 : 0,
                                TimGroup = lineInfo.AnticollisionType,
                                NeedStop = lineInfo.NeedStop,
                                MapNum = lineInfo.MapNum,
                                Floor = lineInfo.Floor
                            };
                            netObject.TaskModel.TaskRows.Add(tineDirTaskRowEx);
                            continue;
                        }
                        // PickTineDown on the first movement row is the walking height when
                        // PickBackTineDownEnable is on, else 0; only segment 0 sets it.
                        tineDown = _taskBaseConfig.Config.PickBackTineDownEnable ? carConfig.WalkTineHeight : 0;
                    }
                    // Segment 1 carries the walking height as its landing height, unless CarType
                    // is 3. A two-node path has no segment 1, so the last-segment branch adds a
                    // tine-only row instead.
                    if (i == 1)
                    {
                        if (netObject.CarObject.CarType != 3 && !isJudgeTineHeight)
                        {
                            landingHeight = carConfig.WalkTineHeight;
                            isJudgeTineHeight = true;
                        }
                    }
                    // Unlike the first leg, the path text here is recorded after the storage
                    // offset has been applied to segment 0.
                    pathInfo += $"{x1},{y1}_{x2},{y2}_";
                    if (runAction != null && runAction.IsRunAction)
                    {
                        x1 = runAction.NextPoint.X;
                        y1 = runAction.NextPoint.Y;
                    }
                    var prePoint = new Point(x1, y1);
                    var nowPoint = new Point(x2, y2);
                    var nexPoint = new Point();
                    double car_r = 0;
                    int turnClass = 0;
                    // 获取任务行
                    TaskRow taskRow = new TaskRow();
                    // 执行第一段任务
                    if (i + 2 <= xPath.PathNodeList.Count - 1)
                    {
                        // Inner segments shorter than 300 are dropped, as in the first leg.
                        if (MathHelper.GetDistanceOfTwoPoints(prePoint, nowPoint) < 300)
                        {
                            continue;
                        }
                        double nexX = Convert.ToDouble(xPath.PathNodeList[i + 2].Split(',')[0]);
                        double nexY = Convert.ToDouble(xPath.PathNodeList[i + 2].Split(',')[1]);
                        string nexLineName = GetLineNameByNode(x2, y2, nexX, nexY, xPath.Floor);
                        nexPoint = new Point(nexX, nexY);
                        GetTurnAheadInfo(lineName, nexLineName, out car_r, out turnClass);
                        var firstPoint = new Point(x1, y1);
                        var secondPoint = MathHelper.GetPoint(x1, y1, x2, y2, car_r, 1);
                        var lineInfo = GetLineParameter(lineName);
                        int taskRow_Direction = moveTask.Direction;
                        UpdateDirection(lineInfo, prePoint, nowPoint, ref taskRow_Direction);
                        // PathType is 7 when the segment's line is named SJ1 or SJ2, the names
                        // GetElevatorNode returns, and 0 otherwise.
                        int floor = lineName == "SJ1" || lineName == "SJ2" ? 7 : 0;

                        // Floor comes from the line entity rather than from the path.
                        taskRow = new TaskRow()
                        {
                            Index = netObject.TaskRowIndex++,
                            X1 = (int)firstPoint.X,
                            Y1 = (int)firstPoint.Y,
                            X2 = (int)secondPoint.X,
                            Y2 = (int)secondPoint.Y,
                            LineName = lineName,
                            AngleDrop = _taskPlanConfig.Config.MaxAngleDrop,
                            Direction = taskRow_Direction,
                            TargetAccuracy = lineInfo.TargetAccuracy != 0 ? lineInfo.TargetAccuracy : 2,
                            Rotation = lineInfo.Rotation,
                            NeedStop = lineInfo.NeedStop,
                            TimGroup = lineInfo.AnticollisionType,
                            MaxSpeed = lineInfo.MaxSpeed,
                            MinSpeed = lineInfo.MinSpeed,
                            MinAngle = 1,
                            Car_r = car_r,
                            TurnClass = turnClass,
                            TineHeight = (int)landingHeight,
                            DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                            PickTineDown = tineDown,
                            MapNum = lineInfo.MapNum,
                            Floor = lineInfo.Floor,
                            PathType = floor
                        };
                        if (taskRow_Direction == -1)
                        {
                            taskRow.MaxSpeed = this._taskPlanConfig.Config.MaxBackSpeed;
                            taskRow.MinSpeed = this._taskPlanConfig.Config.MinBackSpeed;
                        }
                    }
                    else
                    {
                        // Last segment: the line entity gives the final row's settings and, if
                        // needed, the floor of the tine-only row.
                        var ruleLine = GetLineParameter(lineName);
                        // If segment 1 never set the landing height, for instance on a two-node
                        // path, a walking-height row goes in before the final movement row.
                        if (!isJudgeTineHeight && netObject.CarObject.CarType != 3)
                        {
                            isJudgeTineHeight = true;
                            // 执行
                            netObject.TaskModel.TaskRows.Add(new TaskRow()
                            {
                                Index = netObject.TaskRowIndex++,
                                TineHeight = carConfig.WalkTineHeight,
                                MapNum = ruleLine.MapNum,
                                Floor = ruleLine.Floor
                            });
                        }
                        int direction = moveTask.Direction;
                        UpdateDirection(ruleLine, prePoint, nowPoint, ref direction);
                        taskRow = new TaskRow()
                        {
                            Index = netObject.TaskRowIndex++,
                            X1 = (int)x1,
                            Y1 = (int)y1,
                            X2 = (int)x2,
                            Y2 = (int)y2,
                            LineName = lineName,
                            AngleDrop = _taskPlanConfig.Config.MinAngleDrop,
                            Direction = direction,
                            TargetAccuracy = 1,
                            Rotation = ruleLine.Rotation,
                            NeedStop = ruleLine.NeedStop,
                            TimGroup = ruleLine.AnticollisionType,
                            MaxSpeed = ruleLine.MaxSpeed,
                            MinSpeed = ruleLine.MinSpeed,
                            MinAngle = 1,
                            TurnClass = 3,
                            DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                            TineHeight = (int)landingHeight,
                            MapNum = ruleLine.MapNum,
                            Floor = ruleLine.Floor
                        };
                        if (direction == -1)
                        {
                            taskRow.MaxSpeed = _taskPlanConfig.Config.MaxBackSpeed;
                            taskRow.MinSpeed = _taskPlanConfig.Config.MinBackSpeed;
                        }
                        // Charge legs mark the final row with ChargeLine 1 and UseKinect -1; this
                        // leg has no prepare-pick override.
                        if (taskType == TaskType.Charge || taskType == TaskType.MoveToCharge)
                        {
                            taskRow.ChargeLine = 1;
                            taskRow.UseKinect = -1;
                        }
                    }
                    // Rows from segments dropped as too short, and a segment 0 replaced by a
                    // ForkDirection row, never reach this add.
                    netObject.TaskModel.TaskRows.Add(taskRow);
                    // 获取下一个点作为转弯参考
                    if (nexPoint.EqualTo(new Point()))
                    {
                        // The look-ahead fallback is the move's end node on the same floor, else
                        // the elevator node for the target floor.
                        int nextFloor = _nodeRepository.GetFloor(moveTask.EndNode);
                        if (nextFloor == xPath.Floor)
                        {
                            nexPoint = GetCagePoint(moveTask.EndNode);
                        }
                        else
                        {
                            string elevatorNode = GetElevatorNode(nextFloor);
                            nexPoint = Point.Parse(_nodeRepository.GetNodePoint(elevatorNode));
                        }
                    }
                    // 规划中心点位前后尺配置任务
                    _controlNodeModule.GetTaskRowBySetting(prePoint, nowPoint, nexPoint, ref runAction, netObject);
                }
                // The leg's path text is trimmed and appended to PlanPath with '_' between legs.
                pathInfo = pathInfo.TrimEnd('_');
                netObject.CarModel.PlanPath = !string.IsNullOrEmpty(netObject.CarModel.PlanPath) ? netObject.CarModel.PlanPath + "_" + pathInfo : pathInfo;
            }
            catch (Exception ex)
            {
                throw new Exception("第二段Move任务行规划异常! " + ex.Message);
            }
        }

        /// <summary>
        /// 设置起始点到途径点的任务行
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="startLineName"></param>
        /// <param name="moveTask"></param>
        /// <param name="taskEntity"></param>
        /// <param name="netObject"></param>
        public void GetPassToPassTaskRow(Point startPoint, string startLineName, MoveTask moveTask, TaskEntity taskEntity, NetClientObject netObject)
        {
            try
            {
                // The end node's floor and line name drive a route planned from the start line to
                // the end node's line.
                int floor = this._nodeRepository.GetFloor(moveTask.EndNode);
                string nodeLineName = this._lineRepository.GetLineName(moveTask.EndNode);
                Point endPoint = GetCagePoint(moveTask.EndNode);
                // The route module gets both line names, not node names, for this leg.
                XPath xPath = this._routePlanModule.GetPassToPassMovePath(startPoint, endPoint, startLineName, nodeLineName, netObject, floor);
                if (xPath == null)
                {
                    throw new Exception("途径点到途径点路线规划异常,目标点:" + moveTask.EndNode);
                }
                // The path is handed over whole: unlike the pick and drop legs, the final node is
                // not removed here.
                GetGeneralMoveTaskRow(xPath, moveTask, taskEntity, netObject);
            }
            catch (Exception ex)
            {
                // Any failure, including one inside GetGeneralMoveTaskRow, is rethrown with the
                // pass-to-pass prefix.
                throw new Exception("途径点到途径点任务行规划异常! " + ex.Message);
            }
        }

        /// <summary>
        /// 设置取货点到途径点的任务行
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="startLineName"></param>
        /// <param name="generalTask"></param>
        /// <param name="taskEntity"></param>
        /// <param name="netObject"></param>
        public void GetPickToPassTaskRow(Point startPoint, string startLineName, GeneralTask generalTask, TaskEntity taskEntity, NetClientObject netObject)
        {
            try
            {
                if (generalTask == null)
                {
                    throw new ArgumentNullException("generalTask");
                }
                if (generalTask.MoveTask_B == null)
                {
                    throw new ArgumentNullException("MoveTask_B");
                }
                var moveTask = generalTask.MoveTask_B;
                // The floor of MoveTask_B's end node is used for every line-name lookup in the
                // loop below, not the path's own floor.
                int floor = this._nodeRepository.GetFloor(moveTask.EndNode);
                string nodeLineName = this._lineRepository.GetLineName(moveTask.EndNode);
                Point endPoint = GetCagePoint(moveTask.EndNode);
                // Route from the pick side to a pass-through point, found by start line and end
                // line names.
                XPath xPath = this._routePlanModule.GetPickToPassMovePath(startPoint, endPoint, startLineName, nodeLineName, netObject, floor);
                if (xPath == null)
                {
                    throw new Exception("取货点到途径点路线规划异常,目标点:" + moveTask.EndNode);
                }
                // Same guard as in the second leg; here it is set only on segment 1.
                bool isJudgeTineHeight = false;
                string pathInfo = string.Empty;
                TaskType taskType = taskEntity.TaskType;
                RunAction runAction = null;
                var carConfig = this._carBaseConfig.GetConfig(netObject.CarId);
                int walkTineHeight = carConfig.WalkTineHeight;

                for (int i = 0; i < xPath.PathNodeList.Count - 1; i++)
                {
                    double x1 = Convert.ToDouble(xPath.PathNodeList[i].Split(',')[0]);
                    double y1 = Convert.ToDouble(xPath.PathNodeList[i].Split(',')[1]);
                    double x2 = Convert.ToDouble(xPath.PathNodeList[i + 1].Split(',')[0]);
                    double y2 = Convert.ToDouble(xPath.PathNodeList[i + 1].Split(',')[1]);
                    // Line names use the end node's floor from above.
                    string lineName = GetLineNameByNode(x1, y1, x2, y2, floor);
                    double landingHeight = 0;
                    int tineDown = 0;
                    // 规划第一段路
                    if (i == 0)
                    {
                        // Segment 0 starts at the pick storage offset point, except for charge
                        // tasks.
                        switch (taskType)
                        {
                            // 执行充电任务
                            case TaskType.Charge:
                            case TaskType.MoveToCharge:
                                break;
                            default:
                                // 加入储位pick偏移点
                                var offSetPoint = GetStorageOffSetPoint(new Point(x1, y1), generalTask);
                                if (!offSetPoint.EqualTo(new Point(x1, y1)))
                                {
                                    x1 = offSetPoint.X;
                                    y1 = offSetPoint.Y;
                                }
                                break;
                        }
                        // PickTineDown on segment 0 follows PickBackTineDownEnable as in the
                        // second leg; this leg has no fork-direction row.
                        tineDown = _taskBaseConfig.Config.PickBackTineDownEnable ? carConfig.WalkTineHeight : 0;
                    }
                    // Segment 1 carries the walking height unless CarType is 3; this leg adds no
                    // tine-only row on the last segment.
                    if (i == 1)
                    {
                        if (netObject.CarObject.CarType != 3 && !isJudgeTineHeight)
                        {
                            landingHeight = carConfig.WalkTineHeight;
                            isJudgeTineHeight = true;
                        }
                    }
                    // The path text is recorded after the segment 0 offset and before any
                    // RunAction shift.
                    pathInfo += $"{x1},{y1}_{x2},{y2}_";
                    if (runAction != null && runAction.IsRunAction)
                    {
                        x1 = runAction.NextPoint.X;
                        y1 = runAction.NextPoint.Y;
                    }
                    var prePoint = new Point(x1, y1);
                    var nowPoint = new Point(x2, y2);
                    var nexPoint = new Point();
                    double car_r = 0;
                    int turnClass = 0;
                    // 获取任务行
                    TaskRow taskRow = new TaskRow();
                    // 执行第一段任务
                    if (i + 2 <= xPath.PathNodeList.Count - 1)
                    {
                        // This leg drops inner segments shorter than 200, not 300.
                        if (MathHelper.GetDistanceOfTwoPoints(prePoint, nowPoint) < 200)
                        {
                            continue;
                        }
                        double nexX = Convert.ToDouble(xPath.PathNodeList[i + 2].Split(',')[0]);
                        double nexY = Convert.ToDouble(xPath.PathNodeList[i + 2].Split(',')[1]);
                        string nexLineName = GetLineNameByNode(x2, y2, nexX, nexY, floor);
                        nexPoint = new Point(nexX, nexY);
                        GetTurnAheadInfo(lineName, nexLineName, out car_r, out turnClass);
                        var firstPoint = new Point(x1, y1);
                        var secondPoint = MathHelper.GetPoint(x1, y1, x2, y2, car_r, 1);
                        var lineInfo = GetLineParameter(lineName);
                        int taskRow_Direction = moveTask.Direction;
                        UpdateDirection(lineInfo, prePoint, nowPoint, ref taskRow_Direction);

                        taskRow = new TaskRow()
                        {
                            Index = netObject.TaskRowIndex++,
                            X1 = (int)firstPoint.X,
                            Y1 = (int)firstPoint.Y,
                            X2 = (int)secondPoint.X,
                            Y2 = (int)secondPoint.Y,
                            LineName = lineName,
                            AngleDrop = _taskPlanConfig.Config.MaxAngleDrop,
                            Direction = taskRow_Direction,
                            TargetAccuracy = lineInfo.TargetAccuracy != 0 ? lineInfo.TargetAccuracy : 2,
                            Rotation = lineInfo.Rotation,
                            NeedStop = lineInfo.NeedStop,
                            TimGroup = lineInfo.AnticollisionType,
                            MaxSpeed = lineInfo.MaxSpeed,
                            MinSpeed = lineInfo.MinSpeed,
                            MinAngle = 1,
                            Car_r = car_r,
                            TurnClass = turnClass,
                            TineHeight = (int)landingHeight,
                            DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                            PickTineDown = tineDown,
                            MapNum = lineInfo.MapNum,
                            Floor = lineInfo.Floor
                        };
                        if (taskRow_Direction == -1)
                        {
                            taskRow.MaxSpeed = this._taskPlanConfig.Config.MaxBackSpeed;
                            taskRow.MinSpeed = this._taskPlanConfig.Config.MinBackSpeed;
                        }
                    }
                    else
                    {
                        // The last segment gets the exact end node with MinAngleDrop and TurnClass
                        // 3, but no charge flags and no tine row.
                        var ruleLine = GetLineParameter(lineName);
                        int direction = moveTask.Direction;
                        UpdateDirection(ruleLine, prePoint, nowPoint, ref direction);
                        taskRow = new TaskRow()
                        {
                            Index = netObject.TaskRowIndex++,
                            X1 = (int)x1,
                            Y1 = (int)y1,
                            X2 = (int)x2,
                            Y2 = (int)y2,
                            LineName = lineName,
                            AngleDrop = _taskPlanConfig.Config.MinAngleDrop,
                            Direction = direction,
                            TargetAccuracy = 1,
                            Rotation = ruleLine.Rotation,
                            NeedStop = ruleLine.NeedStop,
                            TimGroup = ruleLine.AnticollisionType,
                            MaxSpeed = ruleLine.MaxSpeed,
                            MinSpeed = ruleLine.MinSpeed,
                            MinAngle = 1,
                            TurnClass = 3,
                            DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                            TineHeight = (int)landingHeight,
                            MapNum = ruleLine.MapNum,
                            Floor = ruleLine.Floor
                        };
                        if (direction == -1)
                        {
                            taskRow.MaxSpeed = this._taskPlanConfig.Config.MaxBackSpeed;
                            taskRow.MinSpeed = this._taskPlanConfig.Config.MinBackSpeed;
                        }
                    }
                    // Rows are added in path order; dropped short segments skip this add.
                    netObject.TaskModel.TaskRows.Add(taskRow);
                    // 获取下一个点作为转弯参考
                    if (nexPoint.EqualTo(new Point()))
                    {
                        // The fallback look-ahead point is the elevator node of the other floor:
                        // an end node on floor 1 gives SJ2, any other floor gives SJ1.
                        int nextFloor = _nodeRepository.GetFloor(moveTask.EndNode);
                        nextFloor = nextFloor == 1 ? 2 : 1;
                        string elevatorNode = GetElevatorNode(nextFloor);
                        nexPoint = Point.Parse(_nodeRepository.GetNodePoint(elevatorNode));
                    }
                    // 规划中心点位前后尺配置任务
                    _controlNodeModule.GetTaskRowBySetting(prePoint, nowPoint, nexPoint, ref runAction, netObject);
                }
                // The trimmed path text is appended to PlanPath with '_' between legs.
                pathInfo = pathInfo.TrimEnd('_');
                netObject.CarModel.PlanPath = !string.IsNullOrEmpty(netObject.CarModel.PlanPath) ? netObject.CarModel.PlanPath + "_" + pathInfo : pathInfo;
            }
            catch (Exception ex)
            {
                throw new Exception("取货点到途径点任务行规划异常! " + ex.Message);
            }
        }

        /// <summary>
        /// 设置途径点到放货点的任务行
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="startLineName"></param>
        /// <param name="moveTask"></param>
        /// <param name="taskEntity"></param>
        /// <param name="netClientObject"></param>
        public void GetPassToDropTaskRow(Point startPoint, string startLineName, MoveTask moveTask, TaskEntity taskEntity, NetClientObject netClientObject)
        {
            try
            {
                // The move step is required; its end node fixes both the floor and the route
                // target.
                if (moveTask == null)
                {
                    throw new ArgumentNullException("moveTask");
                }
                // 得到放货点楼层
                int floor = _nodeRepository.GetFloor(moveTask.EndNode);
                // The end node's coordinates serve as the route target and for trimming the path's
                // last node.
                Point endPoint = GetCagePoint(moveTask.EndNode);
                // 运算规划路线
                XPath xpath = _routePlanModule.GetPassToDropMovePath(startPoint, endPoint, startLineName, moveTask.EndNode, netClientObject, floor);
                // A null route is an error naming the target node.
                if (xpath == null)
                {
                    throw new Exception("途径点到放货点路线规划异常,目标点:" + moveTask.EndNode);
                }
                // An exact final end-node entry is removed, so the move rows stop one node before
                // the drop node.
                if (xpath != null && xpath.PathNodeList.Count > 0 &&
                    xpath.PathNodeList.Last() == string.Format("{0},{1}", endPoint.X, endPoint.Y))
                {
                    xpath.PathNodeList.RemoveAt(xpath.PathNodeList.Count - 1);
                }
                // Rows are built by the general move builder, which adds no tine rows.
                GetGeneralMoveTaskRow(xpath, moveTask, taskEntity, netClientObject);
            }
            catch (Exception e)
            {
                throw new Exception("途径点到放货点任务行规划异常! " + e.Message);
            }
        }

        /// <summary>
        /// Same steps as GetPassToDropTaskRow, but the route comes from GetPassToPickMovePath
        /// toward the pick node.
        /// </summary>
        public void GetPassToPickTaskRow(Point startPoint, string startLineName, MoveTask moveTask, TaskEntity taskEntity, NetClientObject netClientObject)
        {
            try
            {
                if (moveTask == null)
                {
                    throw new ArgumentNullException("moveTask");
                }
                // 得到取货点楼层
                int floor = _nodeRepository.GetFloor(moveTask.EndNode);
                // The end node's coordinates are both the route target and the value matched when
                // trimming.
                Point endPoint = GetCagePoint(moveTask.EndNode);
                // 运算规划路线
                XPath xpath = _routePlanModule.GetPassToPickMovePath(startPoint, endPoint, startLineName, moveTask.EndNode, netClientObject, floor);
                if (xpath == null)
                {
                    throw new Exception("途径点到取货点路线规划异常,目标点:" + moveTask.EndNode);
                }
                // An exact final end-node entry is removed, as in the other node-bound legs.
                if (xpath != null && xpath.PathNodeList.Count > 0 &&
                    xpath.PathNodeList.Last() == string.Format("{0},{1}", endPoint.X, endPoint.Y))
                {
                    xpath.PathNodeList.RemoveAt(xpath.PathNodeList.Count - 1);
                }
                // Rows are built by the general move builder.
                GetGeneralMoveTaskRow(xpath, moveTask, taskEntity, netClientObject);
            }
            catch (Exception e)
            {
                throw new Exception("途径点到放货点任务行规划异常! " + e.Message);
            }
        }

        /// <summary>
        /// 设置通用move任务行
        /// </summary>
        /// <param name="movePath"></param>
        /// <param name="moveTask"></param>
        /// <param name="taskEntity"></param>
        /// <param name="netClientObject"></param>
        public void GetGeneralMoveTaskRow(XPath movePath, MoveTask moveTask, TaskEntity taskEntity, NetClientObject netClientObject)
        {
            // Generic leg builder without tine handling and without a try block, so exceptions
            // reach the caller's catch. landingHeight and tineDown stay 0, so each row it builds
            // has TineHeight and PickTineDown 0.
            string pathInfo = string.Empty;
            RunAction runAction = null;
            // A path with n nodes gives n-1 segments; a null path throws here.
            for (int i = 0; i < movePath.PathNodeList.Count - 1; i++)
            {
                double x1 = Convert.ToDouble(movePath.PathNodeList[i].Split(',')[0]);
                double y1 = Convert.ToDouble(movePath.PathNodeList[i].Split(',')[1]);
                double x2 = Convert.ToDouble(movePath.PathNodeList[i + 1].Split(',')[0]);
                double y2 = Convert.ToDouble(movePath.PathNodeList[i + 1].Split(',')[1]);
                string lineName = GetLineNameByNode(x1, y1, x2, y2, movePath.Floor);
                double landingHeight = 0;
                int tineDown = 0;

                // Raw node coordinates go into the path text before any RunAction shift.
                pathInfo += string.Format("{0},{1}_{2},{3}_", x1, y1, x2, y2);
                // A RunAction from the previous control-node call moves this segment's start
                // point.
                if (runAction != null && runAction.IsRunAction)
                {
                    x1 = runAction.NextPoint.X;
                    y1 = runAction.NextPoint.Y;
                }
                var prePoint = new Point(x1, y1);
                var nowPoint = new Point(x2, y2);
                var nexPoint = new Point();
                double car_r = 0;
                int turnClass = 0;
                // 获取任务行
                TaskRow taskRow = new TaskRow();
                if (i + 2 <= movePath.PathNodeList.Count - 1)
                {
                    // Inner segments shorter than 200 are dropped without a row or control-node
                    // call.
                    if (MathHelper.GetDistanceOfTwoPoints(prePoint, nowPoint) < 200)
                    {
                        continue;
                    }
                    double nexX = Convert.ToDouble(movePath.PathNodeList[i + 2].Split(',')[0]);
                    double nexY = Convert.ToDouble(movePath.PathNodeList[i + 2].Split(',')[1]);
                    string nexLineName = GetLineNameByNode(x2, y2, nexX, nexY, movePath.Floor);
                    nexPoint = new Point(nexX, nexY);
                    GetTurnAheadInfo(lineName, nexLineName, out car_r, out turnClass);
                    var firstPoint = new Point(x1, y1);
                    var secondPoint = MathHelper.GetPoint(x1, y1, x2, y2, car_r, 1);
                    var lineInfo = GetLineParameter(lineName);
                    int taskRow_Direction = moveTask.Direction;
                    UpdateDirection(lineInfo, prePoint, nowPoint, ref taskRow_Direction);
                    // PathType is 7 on lines named SJ1 or SJ2 and 0 otherwise.
                    int floor = lineName == "SJ1" || lineName == "SJ2" ? 7 : 0;
                    taskRow = new TaskRow()
                    {
                        Index = netClientObject.TaskRowIndex++,
                        X1 = (int)firstPoint.X,
                        Y1 = (int)firstPoint.Y,
                        X2 = (int)secondPoint.X,
                        Y2 = (int)secondPoint.Y,
                        LineName = lineName,
                        AngleDrop = _taskPlanConfig.Config.MaxAngleDrop,
                        Direction = taskRow_Direction,
                        TargetAccuracy = lineInfo.TargetAccuracy != 0 ? lineInfo.TargetAccuracy : 2,
                        Rotation = lineInfo.Rotation,
                        NeedStop = lineInfo.NeedStop,
                        TimGroup = lineInfo.AnticollisionType,
                        MaxSpeed = lineInfo.MaxSpeed,
                        MinSpeed = lineInfo.MinSpeed,
                        MinAngle = 1,
                        Car_r = car_r,
                        TurnClass = turnClass,
                        TineHeight = (int)landingHeight,
                        DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                        PickTineDown = tineDown,
                        MapNum = lineInfo.MapNum,
                        Floor = lineInfo.Floor,
                        PathType = floor
                    };
                    if (taskRow_Direction == -1)
                    {
                        taskRow.MaxSpeed = this._taskPlanConfig.Config.MaxBackSpeed;
                        taskRow.MinSpeed = this._taskPlanConfig.Config.MinBackSpeed;
                    }
                }
                else
                {
                    // Last segment: exact end point, MinAngleDrop, TargetAccuracy 1 and TurnClass
                    // 3.
                    var ruleLine = GetLineParameter(lineName);
                    int direction = moveTask.Direction;
                    UpdateDirection(ruleLine, prePoint, nowPoint, ref direction);
                    taskRow = new TaskRow()
                    {
                        Index = netClientObject.TaskRowIndex++,
                        X1 = (int)x1,
                        Y1 = (int)y1,
                        X2 = (int)x2,
                        Y2 = (int)y2,
                        LineName = lineName,
                        AngleDrop = _taskPlanConfig.Config.MinAngleDrop,
                        Direction = direction,
                        TargetAccuracy = 1,
                        Rotation = ruleLine.Rotation,
                        NeedStop = ruleLine.NeedStop,
                        TimGroup = ruleLine.AnticollisionType,
                        MaxSpeed = ruleLine.MaxSpeed,
                        MinSpeed = ruleLine.MinSpeed,
                        MinAngle = 1,
                        TurnClass = 3,
                        DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                        TineHeight = (int)landingHeight,
                        MapNum = ruleLine.MapNum,
                        Floor = ruleLine.Floor
                    };
                    if (direction == -1)
                    {
                        taskRow.MaxSpeed = _taskPlanConfig.Config.MaxBackSpeed;
                        taskRow.MinSpeed = _taskPlanConfig.Config.MinBackSpeed;
                    }
                    // Charge task types mark the final row with ChargeLine 1 and UseKinect -1.
                    if (taskEntity.TaskType == TaskType.Charge || taskEntity.TaskType == TaskType.MoveToCharge)
                    {
                        taskRow.ChargeLine = 1;
                        taskRow.UseKinect = -1;
                    }
                }
                netClientObject.TaskModel.TaskRows.Add(taskRow);
                // On the last segment the look-ahead point is the end node on the same floor, else
                // the target floor's elevator node.
                if (nexPoint.EqualTo(new Point()))
                {
                    int nextFloor = _nodeRepository.GetFloor(moveTask.EndNode);
                    if (nextFloor == movePath.Floor)
                    {
                        nexPoint = GetCagePoint(moveTask.EndNode);
                    }
                    else
                    {
                        string elevatorNode = GetElevatorNode(nextFloor);
                        nexPoint = Point.Parse(_nodeRepository.GetNodePoint(elevatorNode));
                    }

                }
                // 规划中心点位前后尺配置任务
                _controlNodeModule.GetTaskRowBySetting(prePoint, nowPoint, nexPoint, ref runAction, netClientObject);
            }
            // The trimmed path text is appended to PlanPath with '_' between legs.
            pathInfo = pathInfo.TrimEnd('_');
            netClientObject.CarModel.PlanPath = !string.IsNullOrEmpty(netClientObject.CarModel.PlanPath) ? netClientObject.CarModel.PlanPath + "_" + pathInfo : pathInfo;
        }

        /// <summary>
        /// 获取当前线路转弯信息
        /// </summary>
        /// <param name="nowLineName"></param>
        /// <param name="nexLineName"></param>
        /// <param name="turnRadius"></param>
        /// <param name="turnClass"></param>
        /// <returns></returns>
        private bool GetTurnAheadInfo(string nowLineName, string nexLineName, out double turnRadius, out int turnClass)
        {
            // Both outputs are reset first, so a missing entry leaves at most the global radius
            // set and a class of 0.
            turnRadius = 0;
            turnClass = 0;
            try
            {
                // Entries are keyed by the two line names joined with a comma; the reversed key
                // lets one entry serve a turn in either order.
                string turnPut = nowLineName + "," + nexLineName;
                string turnPut_Reverse = nexLineName + "," + nowLineName;
                // 配置全局转弯半径
                if (this._taskBaseConfig.Config.GlobalTurnAheadEnable)
                {
                    // With the global option on, a turn from a line of type 1 onto a line of type
                    // 0 gets the global radius; a stored entry with a non-zero radius then
                    // overrides it.
                    int lineType = this._lineRepository.GetLineType(nowLineName);
                    int nexLineType = this._lineRepository.GetLineType(nexLineName);
                    if (lineType == 1 && nexLineType == 0)
                    {
                        turnRadius = this._taskBaseConfig.Config.GlobalTurnAheadRadius;
                    }
                }
                // 获取线路转弯参数
                var turnAhead = this._turnAheadRepository.GetTurnAhead(turnPut);
                // The forward key is tried first and the reversed key only when it finds nothing;
                // no entry for either returns false.
                if (turnAhead == null)
                {
                    turnAhead = this._turnAheadRepository.GetTurnAhead(turnPut_Reverse);
                    if (turnAhead == null)
                    {
                        return false;
                    }
                }
                // A stored radius of 0 keeps the global radius, or 0.
                turnRadius = turnAhead.TurnRadius != 0 ? turnAhead.TurnRadius : turnRadius;
                turnClass = turnAhead.TurnClass;
                // A stored class of 0 is derived from the radius: up to 500 gives 1, up to 1000
                // gives 2, up to 1500 gives 3, up to 2000 gives 4, anything larger gives 5. A
                // radius of 800 gives 2 and a radius of 0 gives 1.
                if (turnClass == 0)
                {
                    if (turnRadius <= 500)
                    {
                        turnClass = 1;
                    }
                    else if (turnRadius > 500 && turnRadius <= 1000)
                    {
                        turnClass = 2;
                    }
                    else if (turnRadius > 1000 && turnRadius <= 1500)
                    {
                        turnClass = 3;
                    }
                    else if (turnRadius > 1500 && turnRadius <= 2000)
                    {
                        turnClass = 4;
                    }
                    else
                    {
                        turnClass = 5;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception returns false with whatever outputs were already set.
                return false;
            }
        }

        /// <summary>
        /// 更新带方向任务行动作
        /// </summary>
        /// <param name="line"></param>
        /// <param name="prePoint"></param>
        /// <param name="nowPoint"></param>
        /// <param name="direction"></param>
        private void UpdateDirection(LineEntity line, Point prePoint, Point nowPoint, ref int direction)
        {
        }

        /// <summary>
        /// 获取储位偏移点
        /// </summary>
        /// <param name="prePoint"></param>
        /// <param name="generalTask"></param>
        /// <returns></returns>
        private Point GetStorageOffSetPoint(Point prePoint, GeneralTask generalTask)
        {
            // Without a task or a pick step the point comes back unchanged; otherwise
            // GetOffSetPoint applies the pick step's layer and node.
            if (generalTask == null)
            {
                return prePoint;
            }
            if (generalTask.PickTask == null)
            {
                return prePoint;
            }
            return GetOffSetPoint(prePoint, generalTask.PickTask);
        }

        #endregion [任务行规划模块]

        #region [Pick和Drop规划行]

        /// <summary>
        /// 获取Pick任务步骤任务行
        /// </summary>
        /// <param name="startPoint">车辆起点</param>
        /// <param name="endPoint">规划目标点</param>
        /// <param name="pickTask">Pick任务步骤</param>
        /// <param name="netClientObject">客户端实体</param>
        public void GetPickTaskRow(Point startPoint, Point endPoint, PickTask pickTask, NetClientObject netClientObject)
        {
            try
            {
                // The pick step is required; its end node gives the floor for the approach route.
                if (pickTask == null)
                {
                    throw new ArgumentNullException("pickTask");
                }
                int floor = this._nodeRepository.GetFloor(pickTask.EndNode);
                // The pick route is planned on the pick node's floor between the two given points.
                XPath pickPath = _routePlanModule.GetPickPath(startPoint, endPoint, floor);
                if (pickPath == null)
                {
                    throw new Exception("Pick路线规划异常,目标点:" + pickTask.EndNode);
                }
                // Row building requires the returned path to be exactly one segment.
                GetTaskRowPick(pickTask, pickPath, netClientObject);
            }
            catch (Exception ex)
            {
                throw new Exception("Pick任务行规划异常! " + ex.Message);
            }
        }

        /// <summary>
        /// 获取Pick任务步骤任务行
        /// </summary>
        /// <param name="pickTask">Pick任务步骤</param>
        /// <param name="xpath">Pick规划路线</param>
        /// <param name="netObject">客户端实体</param>
        public void GetTaskRowPick(PickTask pickTask, XPath xpath, NetClientObject netObject)
        {
            try
            {
                if (pickTask == null)
                {
                    throw new ArgumentNullException("pickTask");
                }
                if (xpath == null)
                {
                    throw new ArgumentNullException("xpath");
                }
                int carId = netObject.CarModel.CarId;
                // CarType 3 turns the tine heights in the rows below into 0.
                int carType = netObject.CarObject.CarType;
                string taskId = netObject.TaskModel.TaskID;
                #region [Pick插值任务行判断]

                // The pick path must be a single segment: node 0 is where the reverse-in starts
                // and node 1 is the storage point.
                if (xpath.PathNodeList.Count != 2)
                {
                    throw new Exception("Pick路线规划异常,点集数量不为2! 储位名:" + pickTask.EndNode);
                }

                #endregion [Pick插值任务行判断]

                #region [获取叉尺参数]

                // Tine heights and fork travel come from the task step or the storage table; null
                // means neither was available and stops the pick.
                var tineInfo = GetPickTineMoveInfo(netObject.TaskModel.TaskType, pickTask, netObject);
                if (tineInfo == null)
                {
                    throw new Exception(string.Format("未找到对应参数的叉尺配置信息,储位名:{0},层数:{1}", pickTask.EndNode, pickTask.Layer));
                }

                #endregion [获取叉尺参数]

                #region [Pick任务行赋值]

                double x1 = Convert.ToDouble(xpath.PathNodeList[0].Split(',')[0]);
                double y1 = Convert.ToDouble(xpath.PathNodeList[0].Split(',')[1]);
                double x2 = Convert.ToDouble(xpath.PathNodeList[1].Split(',')[0]);
                double y2 = Convert.ToDouble(xpath.PathNodeList[1].Split(',')[1]);
                // 得到线路名
                string lineName = GetLineNameByNode(x1, y1, x2, y2, xpath.Floor);

                #endregion [Pick任务行赋值]

                #region [Pick补偿点规划]

                // For layers above 1 the storage offset moves the end point, and the shifted point
                // is what PlanPath records.
                var pickOffSetPoint = GetOffSetPoint(new Point(x2, y2), pickTask);
                if (!pickOffSetPoint.EqualTo(new Point(x2, y2)))
                {
                    x2 = pickOffSetPoint.X;
                    y2 = pickOffSetPoint.Y;
                }
                // This segment's text goes into PlanPath right away, before any rows are added.
                string pathInfo = $"{x1},{y1}_{x2},{y2}";
                netObject.CarModel.PlanPath = !string.IsNullOrEmpty(netObject.CarModel.PlanPath) ? netObject.CarModel.PlanPath + "_" + pathInfo : pathInfo;

                #endregion [Pick补偿点规划]

                #region [配置Pick任务行叉尺动作]

                // GetPickStartPoint returns the segment start, so the entry row starts at (x1,y1);
                // an all-zero result also falls back to it.
                var pickStartPoint = GetPickStartPoint(netObject, new Point(x1, y1), new Point(x2, y2));
                if (pickStartPoint.X == 0 && pickStartPoint.Y == 0)
                {
                    pickStartPoint = new Point(x1, y1);
                }

                // The end point is pushed along the segment by the car's per-line difference; an
                // all-zero result means the lookup failed and the plain storage point is used.
                var pickEndPoint = GetPickEndPoint(netObject, new Point(x1, y1), new Point(x2, y2), lineName);
                if (pickEndPoint.X == 0 && pickEndPoint.Y == 0)
                {
                    pickEndPoint = new Point(x2, y2);
                }
                // Line settings give the anticollision group, map number and floor for each pick
                // row.
                LineEntity lineRule = GetLineParameter(lineName);
                // The row before the pick, if any, is marked to stop when the cage storage sets
                // PickNeedStop; it is whatever row was added last, movement or tine-only.
                TaskRow lastTaskRow = netObject.TaskModel.TaskRows.LastOrDefault();
                var cageStorage = this._storageData.GetCageStorage(pickTask.EndNode);
                if (cageStorage.PickNeedStop && lastTaskRow != null)
                {
                    lastTaskRow.NeedStop = (int)TaskRowNeedStop.Stop;
                }

                // 先升
                if (!TineSameTime && !TineBack && carType != 3)
                {
                    // With both flags off and CarType not 3, a separate row sets the prepare-pick
                    // height before the entry row.
                    netObject.TaskModel.TaskRows.Add(new TaskRow()
                    {
                        Index = netObject.TaskRowIndex++,
                        TineHeight = tineInfo.PreparePickTineHeight,
                        MapNum = lineRule.MapNum,
                        Floor = lineRule.Floor
                    });
                }
                // The storage record for this node, layer and car decides between a reverse-in and
                // a fork-direction pick.
                var storageInfo = this._storageData.GetStorageInfo(pickTask.EndNode, pickTask.Layer, netObject.CarId);
                var forkDirection = storageInfo.ForkDirection;
                // Fork direction 0 means a reverse-in: one interpolation row with Direction -1,
                // the back speeds, Entruck 2 and the step's offset, width and spacing data. Its
                // tine height is the prepare height only with TineBack on, and a Pick_Self step
                // with StopDistance 0 gets 100.
                if (forkDirection == 0)
                {
                    // 进插值任务行
                    var taskRow_InterPolation = new TaskRow()
                    {
                        Index = netObject.TaskRowIndex++,
                        TineInitialize = 1,
                        X1 = (int)pickStartPoint.X,
                        Y1 = (int)pickStartPoint.Y,
                        X2 = (int)pickEndPoint.X,
                        Y2 = (int)pickEndPoint.Y,
                        TineHeight = (TineBack && netObject.CarObject.CarType != 3) ? tineInfo.PreparePickTineHeight : 0,
                        TargetAccuracy = 1,
                        Direction = -1,
                        LineName = lineName,
                        Entruck = 2,
                        MinAngle = 0,
                        TineOffset = pickTask.Offset,
                        OffsetAngle = pickTask.OffsetAngle,
                        MaterialWidth = pickTask.MaterialWidth,
                        StopDistance = ((pickTask.Type == (int)TaskMesType.Pick_Self) && (pickTask.StopDistance == 0)) ? 100 : pickTask.StopDistance,
                        SpaceBetween = pickTask.SpaceBetween,
                        BaffleHeight = pickTask.BaffleHeight,
                        HotThickness = pickTask.HotThickness,
                        MaxSpeed = this._taskPlanConfig.Config.MaxBackSpeed,
                        MinSpeed = this._taskPlanConfig.Config.MinBackSpeed,
                        DistanceOffset = this._taskPlanConfig.Config.DistanceOffSet,
                        TimGroup = lineRule.AnticollisionType,
                        MapNum = lineRule.MapNum,
                        Floor = lineRule.Floor
                    };
                    // ArcBackCar runs before the entry row is added, so any change it makes is to
                    // the row before it; a true result marks the entry row with PathType 3.
                    if (this.ArcBackCar(xpath, netObject, pickTask.EndNode))
                    {
                        taskRow_InterPolation.PathType = 3;
                    }
                    netObject.TaskModel.TaskRows.Add(taskRow_InterPolation);
                }
                else
                {
                    // A non-zero fork direction plans no reverse-in: a tine-height row is followed
                    // by a ForkDirection row mapping storage value 1 to 1 and 2 to 3.
                    var taskRow_TineUpDown2 = new TaskRow()
                    {
                        Index = netObject.TaskRowIndex++,
                        LineName = lineName,
                        TineHeight = (TineBack && netObject.CarObject.CarType != 3) ? tineInfo.PreparePickTineHeight : 0,
                        MapNum = lineRule.MapNum,
                        Floor = lineRule.Floor
                    };
                    netObject.TaskModel.TaskRows.Add(taskRow_TineUpDown2);
                    // These entry codes pair with the exit codes 2 and 4 that GetSecondMoveTaskRow
                    // and the drop planner use.
                    var tineDirTaskRowEx = new TaskRow()
                    {
                        Index = netObject.TaskRowIndex++,
                        LineName = lineName,
                        ForkDirection = forkDirection == 1 ? 1 : forkDirection == 2 ? 3 : 0,
                        TimGroup = lineRule.AnticollisionType,
                        Entruck = 2,
                        MapNum = lineRule.MapNum,
                        Floor = lineRule.Floor
                    };
                    netObject.TaskModel.TaskRows.Add(tineDirTaskRowEx);
                }

                // With TineSameTime on, a last row sets TineUpDown 2 with PickTineHeight and
                // carries RFID and fork forward and back distances; with it off, this method adds
                // no such row.
                if (TineSameTime)
                {
                    // 在先升的情况下同时进插值任务行,工控机内置延时
                    var taskRow_InterPolationAndTineHeight = new TaskRow()
                    {
                        Index = netObject.TaskRowIndex++,
                        LineName = lineName,
                        TineUpDown = 2,
                        TineHeight = carType != 3 ? tineInfo.PickTineHeight : 0,
                        RFID = pickTask.RFID,
                        ReadRFID = pickTask.ReadRFID,
                        ForkMoveToForwardDis = tineInfo.PickTineForward,
                        ForkBackMoveDis = tineInfo.PickTineBack,
                        MapNum = lineRule.MapNum,
                        Floor = lineRule.Floor
                    };
                    netObject.TaskModel.TaskRows.Add(taskRow_InterPolationAndTineHeight);
                }

                #endregion [配置Pick任务行叉尺动作]
            }
            catch (Exception ex)
            {
                throw new Exception("Pick任务行规划异常! " + ex.Message);
            }
        }

        /// <summary>
        /// tineHeightRow is fixed at 0, so the method returns startPoint; the catch returns an
        /// all-zero point, which the caller also treats as a fallback to the segment start.
        /// </summary>
        private Point GetPickStartPoint(NetClientObject netObject, Point startPoint, Point endPoint)
        {
            try
            {
                int tineHeightRow = 0;
                TaskRow taskRow = null;
                return tineHeightRow != 0 ? new Point(taskRow.X1, taskRow.Y1) : startPoint;
            }
            catch (Exception)
            {
                return new Point();
            }
        }

        /// <summary>
        /// Keeps the segment's heading and extends its length by the per-car Difference stored as
        /// JSON on the line. For start (0,0), end (1000,0) and difference 50, GetEndPoint gets
        /// angle 0 and length 1050. No line means difference 0; a missing car entry or bad JSON
        /// throws and returns an all-zero point.
        /// </summary>
        private Point GetPickEndPoint(NetClientObject netObject, Point startPoint, Point endPoint, string currentLineName)
        {
            try
            {
                // Atan2 gives the heading in radians, turned into degrees between -180 and 180.
                double angle = Math.Atan2(endPoint.Y - startPoint.Y, endPoint.X - startPoint.X) * 180 / Math.PI;
                double distance = Math.Sqrt((startPoint.X - endPoint.X) * (startPoint.X - endPoint.X) + (startPoint.Y - endPoint.Y) * (startPoint.Y - endPoint.Y));
                int difference = 0;
                var lineEntity = this._lineRepository.GetLine(currentLineName);
                if (lineEntity != null)
                {
                    difference = JsonConvert.DeserializeObject<List<LineCarDiff>>(lineEntity.Difference)
                        .Find(c => c.CarID == netObject.CarModel.CarId).Difference;
                }
                return MethodsInterface.GetEndPoint(startPoint, angle, distance + difference);
            }
            catch (Exception)
            {
                return new Point();
            }
        }

        /// <summary>
        /// 获取Drop任务步骤任务行
        /// </summary>
        /// <param name="startPoint">车辆起点</param>
        /// <param name="endPoint">规划目标点</param>
        /// <param name="dropTask">Drop任务步骤</param>
        /// <param name="netClientObject">客户端实体</param>
        public void GetDropTaskRow(Point startPoint, Point endPoint, DropTask dropTask, NetClientObject netClientObject)
        {
            try
            {
                // The drop step is required; its end node gives the floor for the approach route.
                if (dropTask == null)
                {
                    throw new ArgumentNullException("dropTask");
                }
                int floor = _nodeRepository.GetFloor(dropTask.EndNode);
                // The drop route is planned on the drop node's floor between the two given points.
                XPath dropPath = _routePlanModule.GetDropPath(startPoint, endPoint, floor);
                if (dropPath == null)
                {
                    throw new Exception("Drop路线规划异常,目标点:" + dropTask.EndNode);
                }
                // Row building requires the returned path to be exactly one segment.
                GetTaskRowDrop(dropTask, dropPath, netClientObject);
            }
            catch (Exception ex)
            {
                throw new Exception("Drop任务行规划异常! " + ex.Message);
            }
        }

        /// <summary>
        /// 获取Drop任务步骤任务行
        /// </summary>
        /// <param name="dropTask">Drop任务步骤</param>
        /// <param name="xpath">Drop规划路线</param>
        /// <param name="netObject">客户端实体</param>
        public void GetTaskRowDrop(DropTask dropTask, XPath xpath, NetClientObject netObject)
        {
            try
            {
                if (dropTask == null)
                {
                    throw new ArgumentNullException("dropTask");
                }
                if (xpath == null)
                {
                    throw new ArgumentNullException("xpath");
                }
                int sourceCarID = netObject.CarModel.CarId;
                // CarType 3 turns the tine heights in the drop rows into 0.
                int carType = netObject.CarObject.CarType;
                string taskId = netObject.TaskModel.TaskID;

                #region [Drop插值任务行判断]

                // The drop path must be a single segment from the approach point to the storage
                // point.
                if (xpath.PathNodeList.Count != 2)
                {
                    throw new Exception("Drop路线规划异常,点集数量不为2! 储位名:" + dropTask.EndNode);
                }

                #endregion [Drop插值任务行判断]

                #region [获取叉尺参数]

                // Tine values come from the drop step or the storage table; null stops the drop
                // with a missing-configuration message.
                var tineInfo = GetDropTineMoveInfo(netObject.TaskModel.TaskType, dropTask, netObject);
                if (tineInfo == null)
                {
                    throw new Exception(string.Format("未找到对应参数的叉尺配置信息,储位名:{0},层数:{1}", dropTask.EndNode, dropTask.Layer));
                }

                #endregion [获取叉尺参数]

                #region [Drop任务行赋值]

                double x1 = Convert.ToDouble(xpath.PathNodeList[0].Split(',')[0]);
                double y1 = Convert.ToDouble(xpath.PathNodeList[0].Split(',')[1]);
                double x2 = Convert.ToDouble(xpath.PathNodeList[1].Split(',')[0]);
                double y2 = Convert.ToDouble(xpath.PathNodeList[1].Split(',')[1]);
                // 得到线路名
                string lineName = GetLineNameByNode(x1, y1, x2, y2, xpath.Floor);

                #endregion [Drop任务行赋值]

                #region [Drop补偿点规划]

                // For layers above 1 the storage offset moves the end point, which is the value
                // PlanPath records.
                var dropOffSetPoint = GetOffSetPoint(new Point(x2, y2), dropTask);
                if (!dropOffSetPoint.EqualTo(new Point(x2, y2)))
                {
                    x2 = dropOffSetPoint.X;
                    y2 = dropOffSetPoint.Y;
                }
                string pathInfo = $"{x1},{y1}_{x2},{y2}";
                netObject.CarModel.PlanPath = !string.IsNullOrEmpty(netObject.CarModel.PlanPath) ? netObject.CarModel.PlanPath + "_" + pathInfo : pathInfo;

                #endregion [Drop补偿点规划]

                #region [配置Drop任务行叉尺动作]

                // The end point is pushed by the car's per-line difference; an all-zero result
                // falls back to the storage point.
                var dropEndPoint = GetDropEndPoint(netObject, new Point(x1, y1), new Point(x2, y2), lineName);
                if (dropEndPoint.X == 0 && dropEndPoint.Y == 0)
                {
                    dropEndPoint = new Point(x2, y2);
                }
                // If the cage storage sets DropNeedStop, whatever row was added last is marked to
                // stop.
                TaskRow lastTaskRow = netObject.TaskModel.TaskRows.LastOrDefault();
                var cageStorage = _storageData.GetCageStorage(dropTask.EndNode);
                if (cageStorage.DropNeedStop && lastTaskRow != null)
                {
                    lastTaskRow.NeedStop = (int)TaskRowNeedStop.Stop;
                }
                LineEntity lineRule = GetLineParameter(lineName);

                // The storage record for this node, layer and car chooses between a reverse-in and
                // a fork-direction drop.
                var storageInfo = this._storageData.GetStorageInfo(dropTask.EndNode, dropTask.Layer, netObject.CarId);
                var forkDirection = storageInfo.ForkDirection;
                // Reverse-in drop: the entry row starts at the raw segment start, ends at the
                // adjusted end point, and uses Entruck 1 and the back speeds. It carries the
                // prepare-drop height only with TineBack on, and a Drop_Self step with
                // StopDistance 0 gets 100.
                if (forkDirection == 0)
                {
                    // 进插值任务行
                    var taskRow_InterPolation = new TaskRow()
                    {
                        Index = netObject.TaskRowIndex++,
                        X1 = (int)x1,
                        Y1 = (int)y1,
                        X2 = (int)dropEndPoint.X,
                        Y2 = (int)dropEndPoint.Y,
                        TargetAccuracy = 1,
                        Direction = -1,
                        LineName = lineName,
                        Entruck = 1,
                        MinAngle = 0,
                        MaxSpeed = _taskPlanConfig.Config.MaxBackSpeed,
                        MinSpeed = _taskPlanConfig.Config.MinBackSpeed,
                        RFID = dropTask.RFID,
                        TineHeight = (carType != 3 && TineBack) ? tineInfo.PrepareDropTineHeight : 0,
                        DistanceOffset = this._taskPlanConfig.Config.DistanceOffSet,
                        TimGroup = lineRule.AnticollisionType,
                        StopDistance = ((dropTask.Type == (int)TaskMesType.Drop_Self) && (dropTask.StopDistance == 0)) ? 100 : dropTask.StopDistance,
                        MapNum = lineRule.MapNum,
                        Floor = lineRule.Floor
                    };
                    // As in the pick, ArcBackCar may lengthen the preceding row, and a true result
                    // marks the entry row with PathType 3.
                    if (this.ArcBackCar(xpath, netObject, dropTask.EndNode))
                    {
                        taskRow_InterPolation.PathType = 3;
                    }
                    netObject.TaskModel.TaskRows.Add(taskRow_InterPolation);
                }
                else
                {
                    // A non-zero fork direction gets a tine-height row and then a ForkDirection
                    // row mapping 1 to 1 and 2 to 3.
                    var taskRow_TineUpDown2 = new TaskRow()
                    {
                        Index = netObject.TaskRowIndex++,
                        LineName = lineName,
                        TineHeight = (carType != 3 && TineBack) ? tineInfo.PrepareDropTineHeight : 0,
                        MapNum = lineRule.MapNum,
                        Floor = lineRule.Floor
                    };
                    netObject.TaskModel.TaskRows.Add(taskRow_TineUpDown2);
                    var tineDirTaskRowEx = new TaskRow()
                    {
                        Index = netObject.TaskRowIndex++,
                        LineName = lineName,
                        ForkDirection = forkDirection == 1 ? 1 : forkDirection == 2 ? 3 : 0,
                        TimGroup = lineRule.AnticollisionType,
                        Entruck = 1,
                        MapNum = lineRule.MapNum,
                        Floor = lineRule.Floor
                    };
                    netObject.TaskModel.TaskRows.Add(tineDirTaskRowEx);
                }
                // The drop itself is TineUpDown 1 with DropTineHeight. CheckLeave is 1 when
                // CheakleaveEnable is on, and the row carries the fork forward and back distances
                // and ReadRFID.
                TaskRow dropTaskEnd = new TaskRow()
                {
                    Index = netObject.TaskRowIndex++,
                    TineHeight = carType != 3 ? tineInfo.DropTineHeight : 0,
                    TineUpDown = 1,
                    LineName = lineName,
                    CheckLeave = _taskBaseConfig.Config.CheakleaveEnable ? 1 : 0,
                    ForkMoveToForwardDis = tineInfo.DropTineForward,
                    ForkBackMoveDis = tineInfo.DropTineBack,
                    ReadRFID = dropTask.ReadRFID,
                    MapNum = lineRule.MapNum,
                    Floor = lineRule.Floor
                };
                netObject.TaskModel.TaskRows.Add(dropTaskEnd);
                // 撤离动作
                if (forkDirection == 0)
                {
                    // A reverse-in drop exits with a forward row from the adjusted end point back
                    // toward the segment start. A fork-direction drop instead gets a ForkDirection
                    // row mapping 1 to 2 and 2 to 4.
                    this.GetDropDoneBackTaskRow(lineName, dropTask, dropEndPoint, new Point(x1, y1), netObject);
                }
                else
                {
                    var tineDirTaskRowDone = new TaskRow()
                    {
                        Index = netObject.TaskRowIndex++,
                        LineName = lineName,
                        ForkDirection = forkDirection == 1 ? 2 : forkDirection == 2 ? 4 : 0,
                        TimGroup = lineRule.AnticollisionType,
                        MapNum = lineRule.MapNum,
                        Floor = lineRule.Floor
                    };
                    netObject.TaskModel.TaskRows.Add(tineDirTaskRowDone);
                }
                // 叉尺下降动作
                // 下降到走行高度
                if (_taskBaseConfig.Config.TineDownEnable)
                {
                    // With TineDownEnable on, a last row returns the tines to the car's walking
                    // height.
                    var carConfig = this._carBaseConfig.GetConfig(netObject.CarId);
                    int tineHeight = carConfig.WalkTineHeight;
                    netObject.TaskModel.TaskRows.Add(new TaskRow()
                    {
                        Index = netObject.TaskRowIndex++,
                        LineName = lineName,
                        TineHeight = tineHeight,
                        MapNum = lineRule.MapNum,
                        Floor = lineRule.Floor
                    });
                }
                #endregion [配置Drop任务行叉尺动作]
            }
            catch (Exception ex)
            {
                throw new Exception("Drop任务行规划异常! " + ex.Message);
            }
        }

        /// <summary>
        /// Same computation as GetPickEndPoint, applied to the drop segment: heading kept, length
        /// extended by the per-car difference, all-zero point on failure.
        /// </summary>
        private Point GetDropEndPoint(NetClientObject netObject, Point startPoint, Point endPoint, string currentLineName)
        {
            try
            {
                double angle = Math.Atan2(endPoint.Y - startPoint.Y, endPoint.X - startPoint.X) * 180 / Math.PI;
                double distance = Math.Sqrt((startPoint.X - endPoint.X) * (startPoint.X - endPoint.X) + (startPoint.Y - endPoint.Y) * (startPoint.Y - endPoint.Y));
                int difference = 0;
                var lineEntity = this._lineRepository.GetLine(currentLineName);
                if (lineEntity != null)
                {
                    difference = JsonConvert.DeserializeObject<List<LineCarDiff>>(lineEntity.Difference)
                        .Find(c => c.CarID == netObject.CarModel.CarId).Difference;
                }
                return MethodsInterface.GetEndPoint(startPoint, angle, distance + difference);
            }
            catch (Exception)
            {
                return new Point();
            }
        }

        #endregion [Pick和Drop规划行]

        #region [Pick和Drop完成退出任务诶行模块]

        /// <summary>
        /// Adds one forward row (Direction 1) between the two points, with the line looked up on
        /// the given floor and its accuracy and speeds copied in.
        /// </summary>
        public void GetPickDoneBackTaskRow(Point startPoint, Point endPoint, NetClientObject netObject, int floor)
        {
            try
            {
                double x1 = startPoint.X;
                double y1 = startPoint.Y;
                double x2 = endPoint.X;
                double y2 = endPoint.Y;
                // 得到线路名
                string lineName = GetLineNameByNode(x1, y1, x2, y2, floor);
                #region [取货完成任务行配置]

                var lineRule = GetLineParameter(lineName);
                TaskRow taskRow_Done = new TaskRow()
                {
                    Index = netObject.TaskRowIndex++,
                    X1 = (int)x1,
                    Y1 = (int)y1,
                    X2 = (int)x2,
                    Y2 = (int)y2,
                    LineName = lineName,
                    AngleDrop = _taskPlanConfig.Config.MaxAngleDrop,
                    Direction = 1,
                    TargetAccuracy = lineRule.TargetAccuracy != 0 ? lineRule.TargetAccuracy : 2,
                    TimGroup = lineRule.AnticollisionType,
                    MinAngle = 1,
                    DistanceOffset = this._taskPlanConfig.Config.DistanceOffSet,
                    MinSpeed = lineRule.MinSpeed,
                    MaxSpeed = lineRule.MaxSpeed,
                    MapNum = lineRule.MapNum,
                    Floor = lineRule.Floor
                };
                netObject.TaskModel.TaskRows.Add(taskRow_Done);

                #endregion [取货完成任务行配置]
            }
            catch (Exception ex)
            {
                throw new Exception("取货完成退出任务行规划异常! " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the forward exit row after a reverse-in drop; startPoint is the drop end point
        /// and endPoint the start of the drop segment.
        /// </summary>
        public void GetDropDoneBackTaskRow(string lineName, DropTask dropTask, Point startPoint, Point endPoint, NetClientObject netObject)
        {
            try
            {
                double x1 = startPoint.X;
                double y1 = startPoint.Y;
                double x2 = endPoint.X;
                double y2 = endPoint.Y;
                #region [放货完成任务行配置]

                Point taskEndPoint = new Point();
                // A DropBackDistance above 0 ends the exit that far along the heading from
                // startPoint toward endPoint; otherwise the row runs all the way back to endPoint.
                var backDistance = this._storageData.GetStorageInfo(dropTask.EndNode, dropTask.Layer, netObject.CarId).DropBackDistance;
                if (backDistance > 0)
                {
                    // The offsets are truncated by cutting the number's text at '.'; for start
                    // (0,0), target (1000,0) and a distance of 300 the exit ends at (300,0).
                    double y = Math.Sin(Math.Atan2(y2 - y1, x2 - x1)) * backDistance;
                    double x = Math.Cos(Math.Atan2(y2 - y1, x2 - x1)) * backDistance;
                    taskEndPoint.X = Convert.ToDouble((x1 + x).ToString().Split('.')[0]);
                    taskEndPoint.Y = Convert.ToDouble((y1 + y).ToString().Split('.')[0]);
                }
                else
                {
                    taskEndPoint.X = x2;
                    taskEndPoint.Y = y2;
                }
                var lineRule = GetLineParameter(lineName);
                TaskRow taskRow_Done = new TaskRow()
                {
                    Index = netObject.TaskRowIndex++,
                    X1 = (int)x1,
                    Y1 = (int)y1,
                    X2 = (int)(taskEndPoint.X),
                    Y2 = (int)(taskEndPoint.Y),
                    LineName = lineName,
                    AngleDrop = _taskPlanConfig.Config.MaxAngleDrop,
                    Direction = 1,
                    TargetAccuracy = lineRule.TargetAccuracy != 0 ? lineRule.TargetAccuracy : 2,
                    TimGroup = lineRule.AnticollisionType,
                    MinAngle = 1,
                    DistanceOffset = this._taskPlanConfig.Config.DistanceOffSet,
                    MinSpeed = lineRule.MinSpeed,
                    MaxSpeed = lineRule.MaxSpeed,
                    MapNum = lineRule.MapNum,
                    Floor = lineRule.Floor
                };
                netObject.TaskModel.TaskRows.Add(taskRow_Done);

                #endregion [放货完成任务行配置]
            }
            catch (Exception ex)
            {
                throw new Exception("规划放货完成退出任务行异常! " + ex.Message);
            }
        }

        /// <summary>
        /// 获取充电动作任务行
        /// </summary>
        /// <param name="netClientObject">客户端实体</param>
        public void GetChargeActionTaskRow(NetClientObject netClientObject)
        {
            // Map number and floor come from the last row; with no rows yet the car's floor and
            // map number 0 are used.
            try
            {
                int mapNum = 0;
                int floor = netClientObject.CarObject.Floor;
                var lastRow = netClientObject.TaskModel.TaskRows.LastOrDefault();
                if (lastRow != null)
                {
                    mapNum = lastRow.MapNum;
                    floor = lastRow.Floor;
                }
                // Two rows follow: one carrying only UseKinect -1, then one with CorrectType
                // DockCharge.
                netClientObject.TaskModel.TaskRows.Add(new TaskRow()
                {
                    Index = netClientObject.TaskRowIndex++,
                    UseKinect = -1,
                    MapNum = mapNum,
                    Floor = floor
                });
                netClientObject.TaskModel.TaskRows.Add(new TaskRow()
                {
                    Index = netClientObject.TaskRowIndex++,
                    CorrectType = (int)CorrectType.DockCharge,
                    UseKinect = -1,
                    MapNum = mapNum,
                    Floor = floor
                });
            }
            catch (Exception ex)
            {
                throw new Exception("充电动作任务行规划异常! " + ex.Message);
            }
        }

        #endregion [Pick和Drop完成退出任务诶行模块]

        /// <summary>
        /// 圆弧倒车处理
        /// 供Drop或Pick使用
        /// </summary>
        /// <param name="xpath"></param>
        /// <param name="netObject"></param>
        /// <param name="cageName"></param>
        public bool ArcBackCar(XPath xpath, NetClientObject netObject, string cageName)
        {
            try
            {
                // Only cage storage with ArcBackEnable set is handled; other storage, or any
                // exception such as an empty row list, returns false.
                var cageStorage = this._storageData.GetCageStorage(cageName);
                if (cageStorage.ArcBackEnable)
                {
                    // Nodes 0 and 1 of the pick or drop path give the heading of the reverse-in.
                    double endNodeX = Convert.ToDouble(xpath.PathNodeList[0].Split(',')[0]);
                    double endNodeY = Convert.ToDouble(xpath.PathNodeList[0].Split(',')[1]);
                    double nextNodeX = Convert.ToDouble(xpath.PathNodeList[1].Split(',')[0]);
                    double nextNodeY = Convert.ToDouble(xpath.PathNodeList[1].Split(',')[1]);
                    double distance = MathHelper.GetDistance(endNodeX, endNodeY, nextNodeX, nextNodeY);

                    double x1 = 0;
                    double y1 = 0;
                    double x2 = 0;
                    double y2 = 0;
                    TaskRow taskRow = new TaskRow();
                    // The reference row is the very last row when either tine flag is on;
                    // otherwise it is the last row with any non-zero coordinate, skipping the
                    // prepare-height row GetTaskRowPick may add just before.
                    if (this.TineSameTime || this.TineBack)
                    {
                        taskRow = netObject.TaskModel.TaskRows[netObject.TaskModel.TaskRows.Count - 1];
                    }
                    else
                    {
                        //取货前可能另有一条叉尺任务行: 取最后一条行走任务行
                        taskRow = netObject.TaskModel.TaskRows.Last(x => x.X1 != 0 || x.Y1 != 0 || x.X2 != 0 || x.Y2 != 0);
                    }
                    x1 = taskRow.X1;
                    y1 = taskRow.Y1;
                    x2 = taskRow.X2;
                    y2 = taskRow.Y2;
                    // Both headings are in degrees: the reverse-in path and the reference row.
                    double angle = Math.Atan2(nextNodeY - endNodeY, nextNodeX - endNodeX) * 180.00 / Math.PI;
                    double angle1 = Math.Atan2(y2 - y1, x2 - x1) * 180.00 / Math.PI;
                    // 获取大角度差
                    if (Math.Abs(MathHelper.GetAngleBy(angle, angle1)) < 30)
                    {
                        // Headings within 30 degrees of each other need no arc, so the row is left
                        // alone.
                        return false;
                    }
                    var taskRowDis = MathHelper.GetDistance(x1, y1, x2, y2);
                    double backLongth = 0;
                    var backDis = this._carBaseConfig.GetConfig(netObject.CarId).ArcBackLength;
                    // An ArcBackLength under 200 also leaves the row unchanged.
                    if (backDis < 200)
                    {
                        return false;
                    }
                    // A forward row is lengthened by the back length and any other row is
                    // shortened. For a row (0,0) to (2000,0) with Direction 1 and length 500,
                    // GetEndPoint gets 2500 at 0 degrees from (0,0).
                    backLongth = taskRow.Direction == 1 ? taskRowDis + backDis : taskRowDis - backDis;
                    Point point = MethodsInterface.GetEndPoint(new Point(x1, y1), angle1, backLongth);
                    // The row already in TaskRows is changed in place; its start point is kept.
                    taskRow.X2 = (int)point.X;
                    taskRow.Y2 = (int)point.Y;
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #region [获取规划模式和规划任务单步骤列表]

        /// <summary>
        /// 获取单取单放任务
        /// </summary>
        /// <param name="taskJson"></param>
        /// <returns></returns>
        public GeneralTask GetSingleGeneralTask(TaskJson taskJson)
        {
            try
            {
                if (taskJson == null)
                {
                    throw new ArgumentNullException("taskJson");
                }
                // An empty step list and any count other than 4 are rejected with separate
                // messages.
                if (taskJson.TaskInfo.Count == 0)
                {
                    throw new Exception("任务步骤为空");
                }
                if (taskJson.TaskInfo.Count != 4)
                {
                    throw new Exception("任务不为标准单取单放任务");
                }
                // 得到此刻任务下标为0的任务
                MoveTask moveTask_A = JsonConvert.DeserializeObject<MoveTask>(taskJson.TaskInfo[0].TaskMes);
                // Steps are taken by position as Move, Pick, Move, Drop; their GeneralType labels
                // are not checked here, while GetPlanMode does check them.
                PickTask pickTask = JsonConvert.DeserializeObject<PickTask>(taskJson.TaskInfo[1].TaskMes);
                MoveTask moveTask_B = JsonConvert.DeserializeObject<MoveTask>(taskJson.TaskInfo[2].TaskMes);
                DropTask dropTask = JsonConvert.DeserializeObject<DropTask>(taskJson.TaskInfo[3].TaskMes);
                return new GeneralTask()
                {
                    MoveTask_A = moveTask_A,
                    PickTask = pickTask,
                    MoveTask_B = moveTask_B,
                    DropTask = dropTask
                };
            }
            catch (Exception ex)
            {
                // JSON errors and count errors alike come out with the single pick-drop prefix.
                throw new Exception("获取单取单放任务步骤信息异常! " + ex.Message);
            }
        }

        /// <summary>
        /// 获取多取多放任务
        /// </summary>
        /// <param name="taskJson"></param>
        /// <returns></returns>
        public List<GeneralTask> GetMutiGeneralTasks(TaskJson taskJson)
        {
            try
            {
                if (taskJson == null)
                {
                    throw new ArgumentNullException("taskJson");
                }
                if (taskJson.TaskInfo.Count == 0)
                {
                    throw new Exception("任务步骤为空");
                }
                // A count that is not a multiple of 4 is rejected.
                if (taskJson.TaskInfo.Count % 4 != 0)
                {
                    throw new Exception("任务不为标准多取多放任务");
                }
                List<GeneralTask> generalTasks = new List<GeneralTask>();
                // Each block of four steps becomes one GeneralTask, in order; eight steps give
                // two.
                for (int i = 0; i < taskJson.TaskInfo.Count; i += 4)
                {
                    // 得到此刻任务下标为0的任务
                    MoveTask moveTask_A = JsonConvert.DeserializeObject<MoveTask>(taskJson.TaskInfo[i].TaskMes);
                    PickTask pickTask = JsonConvert.DeserializeObject<PickTask>(taskJson.TaskInfo[i + 1].TaskMes);
                    MoveTask moveTask_B = JsonConvert.DeserializeObject<MoveTask>(taskJson.TaskInfo[i + 2].TaskMes);
                    DropTask dropTask = JsonConvert.DeserializeObject<DropTask>(taskJson.TaskInfo[i + 3].TaskMes);
                    generalTasks.Add(new GeneralTask()
                    {
                        MoveTask_A = moveTask_A,
                        PickTask = pickTask,
                        MoveTask_B = moveTask_B,
                        DropTask = dropTask
                    });
                }
                return generalTasks;
            }
            catch (Exception ex)
            {
                throw new Exception("获取多取多放任务步骤信息异常! " + ex.Message);
            }
        }

        /// <summary>
        /// 获取单取货任务
        /// </summary>
        /// <param name="taskJson"></param>
        /// <returns></returns>
        public GeneralTask GetSinglePickGeneralTask(TaskJson taskJson)
        {
            try
            {
                if (taskJson == null)
                {
                    throw new ArgumentNullException("taskJson");
                }
                if (taskJson.TaskInfo.Count == 0)
                {
                    throw new Exception("任务步骤为空");
                }
                // Exactly two steps are read, as Move then Pick; MoveTask_B and DropTask stay
                // null.
                if (taskJson.TaskInfo.Count != 2)
                {
                    throw new Exception("任务不为标准单取货任务");
                }
                // 得到此刻任务下标为0的任务
                MoveTask moveTask_A = JsonConvert.DeserializeObject<MoveTask>(taskJson.TaskInfo[0].TaskMes);
                PickTask pickTask = JsonConvert.DeserializeObject<PickTask>(taskJson.TaskInfo[1].TaskMes);
                return new GeneralTask()
                {
                    MoveTask_A = moveTask_A,
                    PickTask = pickTask
                };
            }
            catch (Exception ex)
            {
                throw new Exception("获取单取货任务步骤信息异常! " + ex.Message);
            }
        }

        /// <summary>
        /// 获取单移动任务
        /// </summary>
        /// <param name="taskJson"></param>
        /// <returns></returns>
        public GeneralTask GetSingleMoveTask(TaskJson taskJson)
        {
            try
            {
                if (taskJson == null)
                {
                    throw new ArgumentNullException("taskJson");
                }
                if (taskJson.TaskInfo.Count == 0)
                {
                    throw new Exception("任务步骤为空");
                }
                // 得到此刻任务下标为0的任务
                MoveTask moveTask_A = JsonConvert.DeserializeObject<MoveTask>(taskJson.TaskInfo[0].TaskMes);
                // Only step 0 is read, as a Move; any further steps are ignored.
                return new GeneralTask()
                {
                    MoveTask_A = moveTask_A
                };
            }
            catch (Exception ex)
            {
                throw new Exception("获取单移动任务步骤信息异常! " + ex.Message);
            }
        }

        /// <summary>
        /// 获取放货动态规划任务
        /// </summary>
        /// <param name="dropNode"></param>
        /// <returns></returns>
        public GeneralTask GetDropRePlanGeneralTask(string dropNode)
        {
            // Builds a forward move (Direction 1) and a drop to the same node with no pick step.
            // GetPickToDropTaskRow rejects it for the missing PickTask, while GetSecondMoveTaskRow
            // accepts it.
            return new GeneralTask()
            {
                MoveTask_B = new MoveTask()
                {
                    EndNode = dropNode,
                    Type = (int)TaskMesType.Move,
                    Direction = 1
                },
                DropTask = new DropTask()
                {
                    Type = (int)TaskMesType.Drop_Node,
                    EndNode = dropNode
                }
            };
        }

        #endregion [获取规划模式和规划任务单步骤列表]

        #region [规划基础方法模块]

        /// <summary>
        /// 获取Pick升降叉尺移动参数
        /// </summary>
        /// <param name="taskType">任务类型</param>
        /// <param name="pickTask">Pick任务</param>
        /// <param name="netClientObject">客户端实体</param>
        /// <returns></returns>
        private TineMoveInfo GetPickTineMoveInfo(int taskType, PickTask pickTask, NetClientObject netClientObject)
        {
            try
            {
                // MoveToCharge tasks use the fixed values below whatever the storage says.
                if (taskType == (int)TaskType.MoveToCharge)
                {
                    return new TineMoveInfo()
                    {
                        PreparePickTineHeight = 1200,
                        PickTineHeight = 0
                    };
                }
                // 判断是否对任务文件中的配置参数进行选用
                if (pickTask.PrepareTineHeight != 0 || pickTask.PickTineHeight != 0)
                {
                    // Heights from the task step win when either is non-zero, and the step's
                    // forward and back distances come with them.
                    return new TineMoveInfo()
                    {
                        PreparePickTineHeight = pickTask.PrepareTineHeight,
                        PickTineHeight = pickTask.PickTineHeight,
                        PickTineForward = pickTask.ForkMoveToForwardDis,
                        PickTineBack = pickTask.ForkBackMoveDis
                    };
                }
                // 未指定任务文件参数则走默认配置表参数
                return this._storageData.GetTineMoveInfo(pickTask.EndNode, pickTask.Layer, netClientObject.CarModel.CarId);
            }
            catch (Exception)
            {
                // Any exception yields null, which GetTaskRowPick reports as missing tine
                // configuration.
                return null;
            }
        }

        /// <summary>
        /// 获取Drop升降叉尺移动参数
        /// </summary>
        /// <param name="taskType">任务类型</param>
        /// <param name="dropTask">Drop任务</param>
        /// <param name="netClientObject">客户端实体</param>
        /// <returns></returns>
        private TineMoveInfo GetDropTineMoveInfo(int taskType, DropTask dropTask, NetClientObject netClientObject)
        {
            try
            {
                // Charge tasks, not MoveToCharge, get the fixed drop values.
                if (taskType == (int)TaskType.Charge)
                {
                    return new TineMoveInfo()
                    {
                        PrepareDropTineHeight = 1200,
                        DropTineHeight = 0
                    };
                }
                // Drop heights from the task step win when either is non-zero; otherwise the
                // storage table for node, layer and car is used.
                if (dropTask.PrepareTineHeight != 0 || dropTask.DropTineHeight != 0)
                {
                    return new TineMoveInfo()
                    {
                        PrepareDropTineHeight = dropTask.PrepareTineHeight,
                        DropTineHeight = dropTask.DropTineHeight,
                        DropTineForward = dropTask.ForkMoveToForwardDis,
                        DropTineBack = dropTask.ForkBackMoveDis
                    };
                }
                return this._storageData.GetTineMoveInfo(dropTask.EndNode, dropTask.Layer, netClientObject.CarModel.CarId);
            }
            catch (Exception)
            {
                // Any exception yields null, which GetTaskRowDrop reports as missing tine
                // configuration.
                return null;
            }
        }

        /// <summary>
        /// 得到电梯节点位置名
        /// </summary>
        /// <param name="floor">楼层</param>
        /// <returns>电梯位置名</returns>
        public string GetElevatorNode(int floor)
        {
            // Only floors 1 and 2 have a node name; any other floor gives an empty string.
            if (floor == 1)
            {
                return "SJ1";
            }
            if (floor == 2)
            {
                return "SJ2";
            }
            return string.Empty;
        }

        /// <summary>
        /// 分类得到规划任务单模式
        /// </summary>
        /// <param name="taskJson">任务任务列信息</param>
        /// <returns>具体任务规划模式</returns>
        public PlanMode GetPlanMode(TaskJson taskJson)
        {
            // Task type wins over the step layout: the two charge types return their own modes
            // whatever steps they hold.
            if (taskJson.TaskType == TaskType.Charge)
            {
                return PlanMode.Charge;
            }
            if (taskJson.TaskType == TaskType.MoveToCharge)
            {
                return PlanMode.MoveToCharge;
            }
            var taskInfoList = taskJson.TaskInfo;
            // 得到单取货任务
            if (taskInfoList.Count == 2)
            {
                // GeneralType names are compared exactly and case-sensitively.
                if (taskInfoList[0].GeneralType == "Move" && taskInfoList[1].GeneralType == "Pick")
                {
                    return PlanMode.Pick;
                }
            }
            // 得到单取单放任务
            else if (taskInfoList.Count == 4)
            {
                if (taskInfoList[0].GeneralType == "Move" && taskInfoList[1].GeneralType == "Pick"
                    && taskInfoList[2].GeneralType == "Move" && taskInfoList[3].GeneralType == "Drop")
                {
                    return PlanMode.PickToDrop;
                }
            }
            // 得到多取多放任务
            else if (taskInfoList.Count > 4)
            {
                // More than four steps count as multi pick-drop only in blocks of four that all
                // read Move, Pick, Move, Drop.
                if (taskInfoList.Count % 4 == 0)
                {
                    bool isAllGeneral = true;
                    for (int i = 0; i < taskInfoList.Count; i += 4)
                    {
                        if (taskInfoList[i].GeneralType == "Move" && taskInfoList[i + 1].GeneralType == "Pick"
                        && taskInfoList[i + 2].GeneralType == "Move" && taskInfoList[i + 3].GeneralType == "Drop")
                        {
                            isAllGeneral &= true;
                        }
                        else
                        {
                            // One mismatched block ends the scan, and the method falls through to
                            // Move.
                            isAllGeneral &= false;
                            break;
                        }
                    }
                    if (isAllGeneral)
                    {
                        return PlanMode.MutiPickToDrop;
                    }
                }
            }
            // Any other layout, such as six steps or two steps that are not Move then Pick, is
            // planned as a plain move.
            return PlanMode.Move;
        }
        /// <summary>
        /// Returns the stored line or a placeholder holding only the name. Callers do not get null,
        /// and the placeholder's zero settings give TargetAccuracy 2 on inner rows and zero speeds,
        /// map number and floor.
        /// </summary>
        private LineEntity GetLineParameter(string lineName)
        {
            var line = this._lineRepository.GetLine(lineName);
            if (line == null)
            {
                line = new LineEntity()
                {
                    LineName = lineName
                };
            }
            return line;
        }
        /// <summary>
        /// Reads the node's coordinate string and parses it with Point.Parse.
        /// </summary>
        public Point GetCagePoint(string cageName)
        {
            return Point.Parse(this._nodeRepository.GetNodePoint(cageName));
        }


        /// <summary>
        /// 字符串坐标转Point结构
        /// </summary>
        /// <param name="ptStr">字符串坐标(格式:  100,100)</param>
        /// <returns></returns>
        public Point GetPointByString(string ptStr)
        {
            // Expects "x,y" with integer parts: "100,100" gives (100,100), "1,2,3" fails the count
            // check and "100.5,3" fails the X parse.
            var ptList = ptStr.Split(',').ToList();
            if (ptList == null || ptList.Count != 2)
            {
                throw new Exception("字符串坐标转Point类型,数据解析异常!");
            }
            if (!int.TryParse(ptList[0], out int x))
            {
                throw new Exception("字符串X坐标转整型异常!");
            }
            if (!int.TryParse(ptList[1], out int y))
            {
                throw new Exception("字符串Y坐标转整型异常!");
            }
            return new Point()
            {
                X = x,
                Y = y
            };
        }

        /// <summary>
        /// 得到偏移坐标点
        /// </summary>
        /// <param name="prePoint">原始坐标</param>
        /// <param name="taskMes">储位任务信息</param>
        /// <returns></returns>
        public Point GetOffSetPoint(Point prePoint, TaskMesBase taskMes)
        {
            try
            {
                if (taskMes == null)
                {
                    // A null step throws inside the try, so it ends in the catch and returns the
                    // point unchanged, as every failure here does.
                    throw new ArgumentException("taskMes");
                }
                // Layers 0 and 1 have no offset; higher layers add the storage X and Y offsets, so
                // (1000,500) on layer 2 with offsets 20 and -10 becomes (1020,490).
                if (taskMes.Layer == 1 || taskMes.Layer == 0)
                {
                    return prePoint;
                }
                // The storage record is looked up with car id 0, not the current car, once for
                // each offset.
                double xOffSet = this._storageData.GetStorageInfo(taskMes.EndNode, taskMes.Layer, 0).XOffSet;
                double yOffSet = this._storageData.GetStorageInfo(taskMes.EndNode, taskMes.Layer, 0).YOffSet;
                return new Point()
                {
                    X = prePoint.X + xOffSet,
                    Y = prePoint.Y + yOffSet
                };
            }
            catch (Exception)
            {
                return prePoint;
            }
        }

        #endregion [规划基础方法模块]
    }
}
