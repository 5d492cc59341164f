/*
 * Turns planned routes into the ordered task rows an AGV executes for one task, appending them to
 * netClientObject.TaskModel.TaskRows. TaskPlanInitial must run first: it creates that TaskModel,
 * clears CarModel.PlanPath and sets TaskRowIndex to 1, a counter that every row builder
 * post-increments for Index. Each leg method gets an XPath of "x,y" nodes from the route plan
 * module and walks consecutive node pairs. Every segment but the last becomes a turn-ahead row and
 * the last becomes a docking row, while the control node module may add rows and a RunAction that
 * moves the next segment's start. Pick and drop methods trim the previous moving row and append
 * fork rows, and PlanPath collects every segment, joined by underscores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelbeLio.Module.RoutePlan;
using WelbeLio.IModule.RoutePlan;
using WelbeLio.IModule.TaskPlan;
using WelbeLio.Entity.AgvTask;
using WelbeLio.Core.Models;
using WelbeLio.Module.TaskManager;
using WelbeLio.Common.Enums;
using WelbeLio.Common.Helpers;
using WelbeLio.Core.Models.ControlNode;
using WelbeLio.Core.Models.Task;
using WelbeLio.Entity.Map;
using WelbeLio.IData.Map;
using WelbeLio.IData.Config;
using WelbeLio.IData.Storage;
using WelbeLio.IRepository.Map;
using WelbeLio.Core.Utility;
using WelbeLio.Common.BaseElement;
using Newtonsoft.Json;

namespace WelbeLio.Module.TaskPlan
{
    /// <summary>
    /// 任务行规划模块
    /// </summary>
    public class TaskRowModule : RoutePlanBase, ITaskRowModule
    {
        private readonly ILineData _lineData;
        /// <summary>
        /// Per-storage data keyed by storage node, layer and car id: ForkDirection, X/Y offsets,
        /// tine move info, drop back distance and the PickNeedStop, DropNeedStop and ArcBackEnable
        /// flags read below.
        /// </summary>
        private readonly IStorageData _storageData;
        /// <summary>
        /// Per-car settings read by car id: WalkTineHeight, the tine height used while travelling,
        /// and ArcBackLength for ArcBackCar.
        /// </summary>
        private readonly ICarBaseConfig _carBaseConfig;
        /// <summary>
        /// Global switches read below: PickBackTineDownEnable, GlobalTurnAheadEnable with its
        /// radius, CheakleaveEnable and TineDownEnable.
        /// </summary>
        private readonly ITaskBaseConfig _taskBaseConfig;
        private readonly ITaskPlanConfig _taskPlanConfig;
        /// <summary>
        /// Source of every XPath walked here; each PathNodeList entry is an "x,y" string that the
        /// loops split on the comma, and a null XPath is turned into an exception naming the target
        /// node.
        /// </summary>
        private readonly IRoutePlanModule _routePlanModule;
        /// <summary>
        /// GetTaskRowBySetting is called once per generated moving row with its start, end and
        /// following point, and receives the loop's RunAction by ref; when that action reports
        /// IsRunAction, the next segment starts from its NextPoint instead of the planned node.
        /// </summary>
        private readonly IControlNodeModule _controlNodeModule;
        /// <summary>
        /// Gives each node's floor and its coordinate text, which GetCagePoint and the elevator
        /// lookups turn into a Point with Point.Parse.
        /// </summary>
        private readonly INodeRepository _nodeRepository;
        private readonly ILineRepository _lineRepository;
        /// <summary>
        /// Turn-ahead records keyed by "lineA,lineB"; GetTurnAheadInfo tries both orders of a line
        /// pair, so one record serves both travel directions.
        /// </summary>
        private readonly ITurnAheadRepository _turnAheadRepository;
        /// <summary>
        /// 放货提升货叉：true ,不使用：false（决定放货时，是否开始就提升货叉）
        /// </summary>
        public bool TineSameTime { get; set; } = true;
        /// <summary>
        /// 取货放行时，货叉下降：true,不使用：false（取货放行时，是否先下降货叉）
        /// </summary>
        public bool TineBack { get; set; } = true;

        /// <summary>
        /// lineData and taskPlanConfig also go to RoutePlanBase, which supplies GetLineNameByNode,
        /// the call every loop uses to find the line between two coordinates on a floor.
        /// </summary>
        public TaskRowModule(ILineData lineData, IStorageData storageData, ICarBaseConfig carBaseConfig, ITaskBaseConfig taskBaseConfig, ITaskPlanConfig taskPlanConfig, IRoutePlanModule routePlanModule, IControlNodeModule controlNodeModule, INodeRepository nodeRepository, ILineRepository lineRepository, ITurnAheadRepository turnAheadRepository) : base(lineData, taskPlanConfig)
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
        /// 初始化
        /// </summary>
        public void TaskPlanInitial(TaskEntity taskEntity, NetClientObject netClientObject)
        {
            //初始化
            netClientObject.CarModel.PlanPath = string.Empty;
            // Copying the task id onto the car model ties the car's live state to the TaskModel
            // built just below.
            netClientObject.CarModel.TaskId = taskEntity.TaskId;
            // Row indices start at 1 for each task; every builder below takes Index from
            // TaskRowIndex++, so rows from all legs form one gap-free sequence in the order the
            // methods are called.
            netClientObject.TaskRowIndex = 1;
            // Pick and drop node names come from the task's JSON and are stored on the model for
            // later use by the leg methods.
            string pickNode = TaskHelper.GetPickNode(taskEntity.TaskJson);
            string dropNode = TaskHelper.GetDropNode(taskEntity.TaskJson);
            // A new TaskModel replaces any previous one, so rows left over from an earlier task
            // are dropped and TaskRows starts empty.
            netClientObject.TaskModel = new TaskModel()
            {
                TaskRows = new List<Core.Models.Task.TaskRow>(),
                TaskID = taskEntity.TaskId,
                TaskType = (int)taskEntity.TaskType,
                CarId = netClientObject.CarId,
                PickNode = pickNode,
                DropNode = dropNode
            };
        }

        /// <summary>
        /// 起点到取货点
        /// </summary>
        public void GetFirstMoveTaskRow(Point startPoint, GeneralTask generalTask, TaskEntity taskEntity, NetClientObject netClientObject)
        {
            // Failures, including the argument checks, are rethrown as a plain Exception whose
            // message puts this leg's text in front of the inner message; a failure inside the
            // XPath overload therefore reads "起点到取货点任务行规划异常! 第一段Move任务行规划异常! " followed by the
            // original text.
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

                //获取取货储位坐标
                Point storagePoint = GetCagePoint(generalTask.MoveTask_A.EndNode);
                //获取取货储位楼层
                var floor = _nodeRepository.GetFloor(generalTask.MoveTask_A.EndNode);
                //新的路线规划（计算出起始点和取货储位点的路线）
                var xPath = _routePlanModule.GetFirstMovePath(startPoint, storagePoint, generalTask.MoveTask_A.EndNode, netClientObject, floor);
                // A null route stops planning here; no rows have been added yet, so TaskRows is
                // left as it was.
                if (xPath == null)
                {
                    throw new Exception("路线规划异常,目标点:" + generalTask.MoveTask_A.EndNode);
                }
                // When the route ends exactly at the pick storage point, written as "{X},{Y}" like
                // the node list, that node is removed so the moving rows stop at the node before
                // it. For example, nodes ["0,0","5000,0","5000,3000"] with the storage point at
                // 5000,3000 become ["0,0","5000,0"].
                if (xPath != null && xPath.PathNodeList.Count > 0 && xPath.PathNodeList.Last() == string.Format("{0},{1}", storagePoint.X, storagePoint.Y))
                {
                    xPath.PathNodeList.RemoveAt(xPath.PathNodeList.Count - 1);
                }
                // At least two nodes are needed to form one segment; a route reduced to a single
                // node adds no rows and leaves PlanPath unchanged.
                if (xPath.PathNodeList.Count > 1)
                {
                    // Calls the XPath overload below with the trimmed route; that overload builds
                    // the rows.
                    GetFirstMoveTaskRow(xPath, generalTask, taskEntity, netClientObject);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("起点到取货点任务行规划异常! " + ex.Message);
            }
        }

        /// <summary>
        /// 起点到取货点(由xpath获取)
        /// </summary>
        public void GetFirstMoveTaskRow(XPath xPath, GeneralTask generalTask, TaskEntity taskEntity, NetClientObject netObject)
        {            
            // The message prefix added here is nested inside the Point overload's prefix when
            // called from there.
            try
            {
                if (xPath == null)
                {
                    throw new ArgumentNullException("xPath");
                }
                if (generalTask == null)
                {
                    throw new ArgumentNullException("generalTask");
                }

                // Ensures the walking-height tine setting is applied once for this leg: either as
                // a tine-only row for charge and back tasks, as landingHeigh on every row when
                // there is a pick task, or as a tine-only row just before the final row.
                bool isJudgeTineHeight = false;
                string planPath = string.Empty;
                TaskType taskType = taskEntity.TaskType;
                MoveTask moveTask = generalTask.MoveTask_A;
                var pickTask = generalTask.PickTask;
                // WalkTineHeight of this car is the height used for every tine-lowering step in
                // this leg.
                int downHeight = _carBaseConfig.GetConfig(netObject.CarId).WalkTineHeight;
                // Stays null until the control node module fills it; after that each segment
                // checks it to decide its real start point.
                RunAction action = null;
                // Declared outside the loop, so once the first segment sets it to downHeight every
                // later row of this leg carries that tine height.
                int landingHeigh = 0;
                //1获取待走的路线（路线规划已经整合好数据）
                for (int i = 0; i < xPath.PathNodeList.Count - 1; i++)
                {
                    //2.获取路线规划的起始点坐标和缓存转弯使用点坐标
                    double startX = Convert.ToDouble(xPath.PathNodeList[i].Split(',')[0]);
                    // Each node is parsed from its "x,y" text; a malformed entry throws and is
                    // reported through the catch below.
                    double startY = Convert.ToDouble(xPath.PathNodeList[i].Split(',')[1]);
                    double endX = Convert.ToDouble(xPath.PathNodeList[i + 1].Split(',')[0]);
                    double endY = Convert.ToDouble(xPath.PathNodeList[i + 1].Split(',')[1]);

                    //3.获取实际起始点坐标和缓存转弯使用点坐标
                    string lineName = GetLineNameByNode(startX, startY, endX, endY, xPath.Floor);
                    // PlanPath records the planned node pair before any RunAction substitution,
                    // e.g. nodes 0,0 and 5000,0 add "0,0_5000,0_"; the trailing underscore is
                    // trimmed after the loop.
                    planPath += string.Format("{0},{1}_{2},{3}_", startX, startY, endX, endY);
                    if (action != null && action.IsRunAction)
                    {
                        // The previous segment's control-node action moves this segment's start to
                        // its NextPoint, so rows continue from where that action leaves the car
                        // rather than from the planned node.
                        startX = action.NextPoint.X;
                        startY = action.NextPoint.Y;
                    }
                    Point actualEndPoint, endOfEnd;
                    // Captured before the first-segment offset below: the distance check,
                    // UpdateDirection and the control node call use this point, while the rows'
                    // X1/Y1 use the possibly shifted startX and startY.
                    Point actualStartPoint = new Point(startX, startY);
                    Point endPoint = new Point(endX, endY);
                    endOfEnd = new Point();
                    Point turnAheadSourcePoint = new Point();
                    double turnAheadRadius = 0;
                    int turnAheadClass = 0;
                    //附加处理放货升降货叉
                    if (i == 0)
                    {
                        //先提升货叉开动作
                        switch (taskType)
                        {
                            case TaskType.Charge:
                            case TaskType.Back:
                                {
                                    // Charge and back tasks on cars whose CarType is not 3 get a
                                    // tine-only row at the walking height before any moving row;
                                    // the flag then blocks the other two tine steps.
                                    if (netObject.CarObject.CarType != 3 && !isJudgeTineHeight)
                                    {
                                        netObject.TaskModel.TaskRows.Add(new TaskRow()
                                        {
                                            Index = netObject.TaskRowIndex++,
                                            TineHeight = downHeight,
                                            LineName = lineName,
                                            MapNum = GetLineParameter(lineName).MapNum,
                                            Floor = xPath.Floor
                                        });
                                        isJudgeTineHeight = true;
                                    }
                                }
                                break;
                            default:
                                {
                                    // For other task types the first node is shifted by the pick
                                    // storage's layer offset; GetStorageOffSetPoint returns it
                                    // unchanged when there is no PickTask or the layer is 0 or 1.
                                    Point realCagePoint = new Point(startX, startY);
                                    Point offSetPoint = GetStorageOffSetPoint(realCagePoint, generalTask);
                                    if (!offSetPoint.EqualTo(realCagePoint))
                                    {
                                        startX = offSetPoint.X;
                                        startY = offSetPoint.Y;
                                    }
                                }
                                break;
                        }
                        //货叉动作前的目标直走
                        if (pickTask != null && netObject.CarObject.CarType != 3 && !isJudgeTineHeight)
                        {
                            // With a pick task the walking height goes onto every moving row of
                            // this leg through landingHeigh instead of a separate tine row.
                            landingHeigh = downHeight;
                            isJudgeTineHeight = true;
                        }
                    }

                    // Placeholder that both branches below replace; the loop always adds the row
                    // it ends up with.
                    TaskRow taskRow = new TaskRow();
                    //4.为所有过程点元素做任务行划分，根据缓存做转弯处理
                    if (i + 2 <= xPath.PathNodeList.Count - 1)
                    {
                        //距离短的做下一段只能，取消该段任务
                        double distanceNow = MathHelper.GetDistanceOfTwoPoints(actualStartPoint, endPoint);
                        // A segment that still has a following segment and is shorter than 300
                        // from its actual start gets no row and no control-node call, though its
                        // PlanPath entry stays; e.g. a 250-long segment is dropped and the next
                        // row starts at its own planned node. The final segment is never skipped
                        // by this check.
                        if (distanceNow < 300.0)
                        {
                            continue;
                        }
                        //获取下一段相关参数
                        double nextEndX = Convert.ToDouble(xPath.PathNodeList[i + 2].Split(',')[0]);
                        // The node after this segment's end is needed both for the turn-ahead
                        // lookup and as the look-ahead point for the control node module.
                        double nextEndY = Convert.ToDouble(xPath.PathNodeList[i + 2].Split(',')[1]);
                        string nextLineName = GetLineNameByNode(endX, endY, nextEndX, nextEndY, xPath.Floor);
                        // Setting endOfEnd here marks this as an intermediate segment; the final
                        // segment leaves it at new Point() and it is replaced by the target cage
                        // point before the control node call.
                        endOfEnd = new Point(nextEndX, nextEndY);
                        //获取转弯缓存信息并计算当前段新的结束点
                        GetTurnAheadInfo(lineName, nextLineName, out turnAheadRadius, out turnAheadClass);
                        //不同缓存的起始点规划是不同的。
                        turnAheadSourcePoint = new Point(startX, startY);
                        // The row ends at the point MathHelper.GetPoint derives from the segment
                        // and the turn-ahead radius, not at the node itself; when no turn-ahead
                        // record exists the radius stays 0 unless the global radius applied.
                        actualEndPoint = MathHelper.GetPoint(startX, startY, endX, endY, turnAheadRadius, 1);
                        //更新前进后退标识
                        LineEntity nowLineParam = GetLineParameter(lineName);
                        // The move task's direction is the default; UpdateDirection replaces it
                        // only when the line fixes a direction.
                        int direction = moveTask.Direction;
                        UpdateDirection(nowLineParam, actualStartPoint, endPoint, ref direction);
                        //构建缓存转弯任务行
                        taskRow = new TaskRow()
                        {
                            Index = netObject.TaskRowIndex++,
                            X1 = (int)turnAheadSourcePoint.X,
                            Y1 = (int)turnAheadSourcePoint.Y,
                            X2 = (int)actualEndPoint.X,
                            Y2 = (int)actualEndPoint.Y,
                            LineName = lineName,
                            AngleDrop = _taskPlanConfig.Config.MaxAngleDrop,
                            Direction = direction,
                            TargetAccuracy = nowLineParam.TargetAccuracy == 0 ? 2 : nowLineParam.TargetAccuracy,
                            Rotation = nowLineParam.Rotation,
                            NeedStop = nowLineParam.NeedStop,
                            TimGroup = nowLineParam.AnticollisionType,
                            MaxSpeed = nowLineParam.MaxSpeed,
                            MinSpeed = nowLineParam.MinSpeed,
                            MinAngle = 1.0,
                            Car_r = turnAheadRadius,
                            TurnClass = turnAheadClass,
                            TineHeight = landingHeigh,
                            DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                            PickTineDown = 0,
                            MapNum = nowLineParam.MapNum,
                            Floor = nowLineParam.Floor
                        };
                        // Rows that will be driven with direction -1 take the config's
                        // MaxBackSpeed and MinBackSpeed instead of the line's speeds; the same
                        // override follows every row built in this file.
                        if (direction == -1)
                        {
                            taskRow.MaxSpeed = _taskPlanConfig.Config.MaxBackSpeed;
                            taskRow.MinSpeed = _taskPlanConfig.Config.MinBackSpeed;
                        }
                    }
                    else
                    {
                        //获取当前段相关参数
                        LineEntity line = GetLineParameter(lineName);                        
                        // If no tine step happened yet (no pick task and not a charge or back
                        // task), a tine-only row to the walking height goes in just before the
                        // final moving row, provided CarType is not 3.
                        if (!isJudgeTineHeight && netObject.CarObject.CarType != 3)
                        {
                            isJudgeTineHeight = true;
                            netObject.TaskModel.TaskRows.Add(new TaskRow()
                            {
                                Index = netObject.TaskRowIndex++,
                                TineHeight = downHeight,
                                MapNum = line.MapNum,
                                Floor = line.Floor
                            });
                        }
                        // The final row uses TurnClass 3, TargetAccuracy 1 and the config's
                        // MinAngleDrop instead of turn-ahead values.
                        int currentDirection = moveTask.Direction;
                        UpdateDirection(line, actualStartPoint, endPoint, ref currentDirection);
                        //最后一段为普通行
                        taskRow = new TaskRow()
                        {
                            Index = netObject.TaskRowIndex++,
                            X1 = (int)startX,
                            Y1 = (int)startY,
                            X2 = (int)endX,
                            Y2 = (int)endY,
                            LineName = lineName,
                            AngleDrop = _taskPlanConfig.Config.MinAngleDrop,
                            Direction = currentDirection,
                            TargetAccuracy = 1,
                            Rotation = line.Rotation,
                            NeedStop = line.NeedStop,
                            TimGroup = line.AnticollisionType,
                            MaxSpeed = line.MaxSpeed,
                            MinSpeed = line.MinSpeed,
                            MinAngle = 1.0,
                            TurnClass = 3,//对接-跟线行，姿态校正
                            DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                            TineHeight = landingHeigh,
                            MapNum = line.MapNum,
                            Floor = line.Floor
                        };
                        // Backward speeds apply to the final row as well when UpdateDirection
                        // yields -1.
                        if (currentDirection == -1)
                        {
                            taskRow.MaxSpeed = _taskPlanConfig.Config.MaxBackSpeed;
                            taskRow.MinSpeed = _taskPlanConfig.Config.MinBackSpeed;
                        }
                        //充电路段行,提高精度
                        if (taskType == TaskType.Charge || taskType == TaskType.Back)
                        {
                            // Charge and back tasks mark only the final row of the leg with
                            // ChargeLine 1 and UseKinect -1.
                            taskRow.ChargeLine = 1;
                            taskRow.UseKinect = -1;
                        }
                        //优化
                        if (TineSameTime && netObject.CarObject.CarType != 3 && !TineBack && pickTask != null)
                        {
                            // Only when TineSameTime is true and TineBack false (defaults are true
                            // and true), the final row's tine height becomes the pick preparation
                            // height, so the forks rise while the car drives in.
                            var tineMoveInfo = GetPickTineMoveInfo(netObject.TaskModel.TaskType, pickTask, netObject);
                            taskRow.TineHeight = tineMoveInfo.PreparePickTineHeight;
                        }
                    }
                    // The row is added before the control node call, so any rows that call inserts
                    // follow it in TaskRows.
                    netObject.TaskModel.TaskRows.Add(taskRow);
                    //5.处理控制节点
                    endOfEnd = endOfEnd.Equals(new Point()) ? GetCagePoint(moveTask.EndNode) : endOfEnd;
                    // For the final segment the look-ahead point is the cage point of the move
                    // task's end node, since there is no following segment to use.
                    _controlNodeModule.GetTaskRowBySetting(actualStartPoint, endPoint, endOfEnd, ref action, netObject);
                }
                // Removes the trailing underscore left by the last pair; a leg that produced no
                // pairs leaves planPath empty.
                planPath = planPath.TrimEnd('_');
                // PlanPath is cumulative across legs: a non-empty value gets "_" plus this leg's
                // pairs, otherwise it is replaced.
                netObject.CarModel.PlanPath = !string.IsNullOrEmpty(netObject.CarModel.PlanPath) ? netObject.CarModel.PlanPath + "_" + planPath : planPath;
            }
            catch (Exception ex)
            {
                throw new Exception("第一段Move任务行规划异常! " + ex.Message);                
            }
        }
        /// <summary>
        /// 取货点到放货点
        /// </summary>
        public void GetPickToDropTaskRow(Point startPoint, GeneralTask generalTask, TaskEntity taskEntity, NetClientObject netClientObject)
        {
            // Failures are rethrown with this leg's prefix in front of the message from
            // GetSecondMoveTaskRow or the route module.
            try
            {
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

                //取货点楼层
                var pickFloor = _nodeRepository.GetFloor(generalTask.PickTask.EndNode);
                //获取放货储位坐标
                Point storagePoint = GetCagePoint(generalTask.MoveTask_B.EndNode);
                //算法规划路线（计算出起始点和取货储位点的路线）
                var xPath = _routePlanModule.GetPickToDropMovePath(startPoint, storagePoint, generalTask.PickTask.EndNode, generalTask.MoveTask_B.EndNode, netClientObject, pickFloor);
                // A null route stops here before any row is added; the message names both the pick
                // node and the drop node.
                if (xPath == null)
                {
                    throw new Exception("路线规划异常,起始点:" + generalTask.PickTask.EndNode + ",目标点:" + generalTask.MoveTask_B.EndNode);
                }
                // As in the first leg, the drop storage point is removed from the end of the route
                // so the moving rows stop at the node before it.
                if (xPath != null && xPath.PathNodeList.Count > 0 && xPath.PathNodeList.Last() == string.Format("{0},{1}", storagePoint.X, storagePoint.Y))
                {
                    xPath.PathNodeList.RemoveAt(xPath.PathNodeList.Count - 1);
                }

                // Unlike the first leg there is no node-count check; a one-node route simply
                // produces no rows in GetSecondMoveTaskRow.
                GetSecondMoveTaskRow(xPath, generalTask, taskEntity, netClientObject);
            }
            catch (Exception ex)
            {
                throw new Exception("取货点到放货点任务行规划异常! " + ex.Message);
            }
        }
        /// <summary>
        /// 取货点到放货点（由xpath获取）
        /// </summary>
        public void GetSecondMoveTaskRow(XPath xPath, GeneralTask generalTask, TaskEntity taskEntity, NetClientObject netObject)
        {                 
            // The message prefix added here nests inside the one from GetPickToDropTaskRow.
            try
            {
                //空指针判断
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

                // Here the flag only keeps the walking height from being applied twice: once on
                // the second segment's row, or as a tine-only row before the final row.
                bool isJudgeTineHeight = false;
                string planPath = string.Empty;
                TaskType taskType = taskEntity.TaskType;
                MoveTask moveTask = generalTask.MoveTask_B;
                RunAction action = null;
                // WalkTineHeight of this car serves both as the landing height of the second row
                // and as the PickTineDown value.
                int downHeight = _carBaseConfig.GetConfig(netObject.CarId).WalkTineHeight;
                //1获取待走的路线（路线规划已经整合好数据）
                for (int i = 0; i < xPath.PathNodeList.Count - 1; i++)
                {
                    //2获取路线规划的起始点坐标和缓存转弯使用点坐标
                    double startX = Convert.ToDouble(xPath.PathNodeList[i].Split(',')[0]);
                    double startY = Convert.ToDouble(xPath.PathNodeList[i].Split(',')[1]);
                    double endX = Convert.ToDouble(xPath.PathNodeList[i + 1].Split(',')[0]);
                    double endY = Convert.ToDouble(xPath.PathNodeList[i + 1].Split(',')[1]);
                    //3获取实际起始点坐标和缓存转弯使用点坐标
                    string lineName = GetLineNameByNode(startX, startY, endX, endY, xPath.Floor);
                    // Declared inside the loop, so only the row built for the second segment
                    // carries downHeight; all other rows of this leg get 0.
                    double landingHeigh = 0;
                    int pickTineDown = 0;
                    // The first segment starts at the pick storage, so it gets the layer offset,
                    // and may be replaced by a fork row.
                    if (i == 0)
                    {
                        //在没有取到货的情况下，应该判断 叉尺方向要去的点是货物是否为兄弟储位
                        switch (taskType)
                        {
                            case TaskType.Charge:
                            case TaskType.Back:
                                break;
                            default:
                                Point realCagePoint = new Point(startX, startY);
                                Point offSetPoint = GetStorageOffSetPoint(realCagePoint, generalTask);
                                if (!offSetPoint.EqualTo(realCagePoint))
                                {
                                    startX = offSetPoint.X;
                                    startY = offSetPoint.Y;
                                }
                                break;
                        }
                        // ForkDirection of the pick storage, layer and car decides whether the
                        // first segment is driven at all.
                        var forkDirection = 0;
                        if (generalTask.PickTask != null)
                        {
                            forkDirection = _storageData.GetStorageInfo(generalTask.PickTask.EndNode, generalTask.PickTask.Layer, netObject.CarId).ForkDirection;
                        }
                        // A positive ForkDirection replaces the first segment's moving row by a
                        // fork-only row: 1 maps to 2, 2 maps to 4 and any other value to 0, the
                        // same mapping GetTaskRowDrop uses after dropping. The continue also skips
                        // the PlanPath entry and the control node call for this segment.
                        if (forkDirection > 0)
                        {
                            var line = GetLineParameter(lineName);
                            netObject.TaskModel.TaskRows.Add(new TaskRow()
                            {
                                Index = netObject.TaskRowIndex++,
                                LineName = lineName,
                                ForkDirection = forkDirection == 1 ? 2 : forkDirection == 2 ? 4 : 0,
                                TimGroup = line.AnticollisionType,
                                NeedStop = line.NeedStop,
                                MapNum = line.MapNum,
                                Floor = line.Floor
                            });
                            continue;
                        }
                          
                        // PickTineDown is set only on the first segment and only reaches a
                        // turn-ahead row; if the first segment is also the final one it is not
                        // used.
                        pickTineDown = _taskBaseConfig.Config.PickBackTineDownEnable ? downHeight : 0;
                    }
                    // Cars whose CarType is not 3 lower the tines on the second segment's row; the
                    // flag then suppresses the tine-only row before the final segment.
                    if (i == 1 && netObject.CarObject.CarType != 3)
                    {
                        if (!isJudgeTineHeight)
                        {
                            landingHeigh = downHeight;
                            isJudgeTineHeight = true;
                        }
                    }
                    // Here PlanPath is written after the first-segment offset, so the recorded
                    // start of the leg is the shifted point.
                    planPath += string.Format("{0},{1}_{2},{3}_", startX, startY, endX, endY);
                    Point endOfEnd;
                    if (action != null && action.IsRunAction)
                    {
                        // The NextPoint of the previous control-node action replaces the planned
                        // start, as in the first leg.
                        startX = action.NextPoint.X;
                        startY = action.NextPoint.Y;
                    }
                    Point actualStartPoint = new Point(startX, startY);
                    Point endPoint = new Point(endX, endY);
                    endOfEnd = new Point();
                    TaskRow taskRow = new TaskRow();
                    //4.为所有过程点元素做任务行划分，根据缓存做转弯处理
                    if (i + 2 <= xPath.PathNodeList.Count - 1)
                    {
                        //距离短的做下一段只能，取消该段任务
                        double distanceNow = MathHelper.GetDistanceOfTwoPoints(actualStartPoint, endPoint);
                        // Intermediate segments shorter than 300 are dropped without a row or
                        // control-node call; their PlanPath entry has already been written.
                        if (distanceNow < 300.0)
                        {
                            continue;
                        }
                        //获取下一段相关参数
                        double nextEndX = Convert.ToDouble(xPath.PathNodeList[i + 2].Split(',')[0]);
                        double nextEndY = Convert.ToDouble(xPath.PathNodeList[i + 2].Split(',')[1]);
                        string nextLineName = GetLineNameByNode(endX, endY, nextEndX, nextEndY, xPath.Floor);
                        //获取转弯缓存信息并计算当前段新的结束点
                        endOfEnd = new Point(nextEndX, nextEndY);
                        // The turn-ahead radius and class come from the record for this line pair
                        // in either order; the boolean result is not checked, so a missing record
                        // leaves the radius at 0 or the global value and the class at 0.
                        GetTurnAheadInfo(lineName, nextLineName, out double turnAheadRadius, out int turnAheadClass);
                        //不同缓存的起始点规划是不同的。
                        Point turnAheadSourcePoint = new Point(startX, startY);
                        Point turnAheadEndPoint = MathHelper.GetPoint(startX, startY, endX, endY, turnAheadRadius, 1);
                        //更新前进后退标识
                        LineEntity currentLine = GetLineParameter(lineName);
                        int direction = moveTask.Direction;
                        // Direction starts as MoveTask_B's direction; the PathType set next is 7
                        // only on lines named SJ1 or SJ2, the node names GetElevatorNode returns.
                        UpdateDirection(currentLine, actualStartPoint, endPoint, ref direction);
                        //充翻转和途径点等点路线为回正点
                        int pathType = lineName == "SJ1" || lineName == "SJ2" ? 7 : 0;
                        //构建缓存转弯任务行
                        taskRow = new TaskRow()
                        {
                            Index = netObject.TaskRowIndex++,
                            X1 = (int)turnAheadSourcePoint.X,
                            Y1 = (int)turnAheadSourcePoint.Y,
                            X2 = (int)turnAheadEndPoint.X,
                            Y2 = (int)turnAheadEndPoint.Y,
                            LineName = lineName,
                            AngleDrop = _taskPlanConfig.Config.MaxAngleDrop,
                            Direction = direction,
                            TargetAccuracy = currentLine.TargetAccuracy == 0 ? 2 : currentLine.TargetAccuracy,
                            Rotation = currentLine.Rotation,
                            NeedStop = currentLine.NeedStop,
                            TimGroup = currentLine.AnticollisionType,
                            MaxSpeed = currentLine.MaxSpeed,
                            MinSpeed = currentLine.MinSpeed,
                            MinAngle = 1.0,
                            Car_r = turnAheadRadius,
                            TurnClass = turnAheadClass,
                            TineHeight = (int)landingHeigh,
                            DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                            PickTineDown = pickTineDown,
                            MapNum = currentLine.MapNum,
                            Floor = currentLine.Floor,
                            PathType = pathType
                        };
                        // Backward speeds replace the line speeds when this row runs with
                        // direction -1.
                        if (direction == -1)
                        {
                            taskRow.MaxSpeed = _taskPlanConfig.Config.MaxBackSpeed;
                            taskRow.MinSpeed = _taskPlanConfig.Config.MinBackSpeed;
                        }
                    }
                    else
                    {
                        if (generalTask.PickTask != null)
                        {
                            // When the pick storage's Type is "-1", the final segment produces no
                            // row and no control-node call, so the leg ends with the last
                            // turn-ahead row.
                            string type = _storageData.GetCageStorage(generalTask.PickTask.EndNode).Type;
                            if (type != null && type.Equals("-1"))
                            {
                                continue;
                            }
                        }
                        //获取当前段相关参数
                        LineEntity currentLine = GetLineParameter(lineName);
                        // If the second segment did not already lower the tines (for example a
                        // two-node route), a tine-only row to the walking height goes in just
                        // before the final row.
                        if (!isJudgeTineHeight && netObject.CarObject.CarType != 3)
                        {
                            isJudgeTineHeight = true;
                            netObject.TaskModel.TaskRows.Add(new TaskRow()
                            {
                                Index = netObject.TaskRowIndex++,
                                TineHeight = downHeight,
                                MapNum = currentLine.MapNum,
                                Floor = currentLine.Floor
                            });
                        }
                        int direction = moveTask.Direction;
                        UpdateDirection(currentLine, actualStartPoint, endPoint, ref direction);
                        //最后一段为普通行
                        taskRow = new TaskRow()
                        {
                            Index = netObject.TaskRowIndex++,
                            X1 = (int)startX,
                            Y1 = (int)startY,
                            X2 = (int)endX,
                            Y2 = (int)endY,
                            LineName = lineName,
                            AngleDrop = _taskPlanConfig.Config.MinAngleDrop,
                            Direction = direction,
                            TargetAccuracy = 1,
                            Rotation = currentLine.Rotation,
                            NeedStop = currentLine.NeedStop,
                            TimGroup = currentLine.AnticollisionType,
                            MaxSpeed = currentLine.MaxSpeed,
                            MinSpeed = currentLine.MinSpeed,
                            MinAngle = 1.0,
                            TurnClass = 3,//对接-跟线行，姿态校正
                            DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                            TineHeight = (int)landingHeigh,
                            MapNum = currentLine.MapNum,
                            Floor = currentLine.Floor
                        };
                        if (direction == -1)
                        {
                            taskRow.MaxSpeed = _taskPlanConfig.Config.MaxBackSpeed;
                            taskRow.MinSpeed = _taskPlanConfig.Config.MinBackSpeed;
                        }
                        //充电路段行,提高精度
                        if (taskType == TaskType.Charge || taskType == TaskType.Back)
                        {
                            // Charge and back tasks mark only the final row with ChargeLine 1 and
                            // UseKinect -1.
                            taskRow.ChargeLine = 1;
                            taskRow.UseKinect = -1;
                        }
                        //优化
                        if (TineSameTime && netObject.CarObject.CarType != 3 && !TineBack && generalTask.PickTask != null)
                        {
                            // With TineSameTime on and TineBack off, the final row carries the
                            // pick preparation height of the pick task; with the default
                            // properties this is skipped.
                            var tineMoveInfo = GetPickTineMoveInfo(netObject.TaskModel.TaskType, generalTask.PickTask, netObject);
                            taskRow.TineHeight = tineMoveInfo.PreparePickTineHeight;
                        }
                    }
                    netObject.TaskModel.TaskRows.Add(taskRow);
                    //5.处理控制节点
                    endOfEnd = endOfEnd.Equals(new Point()) ? GetCagePoint(moveTask.EndNode) : endOfEnd;
                    // The look-ahead point is the next node for intermediate rows and the
                    // MoveTask_B end node's cage point for the final row.
                    _controlNodeModule.GetTaskRowBySetting(actualStartPoint, endPoint, endOfEnd, ref action, netObject);
                }
                planPath = planPath.TrimEnd('_');
                // This leg's pairs are appended to any PlanPath left by earlier legs, separated by
                // "_".
                netObject.CarModel.PlanPath = !string.IsNullOrEmpty(netObject.CarModel.PlanPath) ? netObject.CarModel.PlanPath + "_" + planPath : planPath;
            }
            catch (Exception ex)
            {
                throw new Exception("第二段Move任务行规划异常! " + ex.Message);
            }
        }
        /// <summary>
        /// 途径点到途径点
        /// </summary>
        public void GetPassToPassTaskRow(Point startPoint, string startLineName, MoveTask moveTask, TaskEntity taskEntity, NetClientObject netObject)
        {
            try
            {
                // Every line lookup for this leg uses the path's own floor inside
                // GetGeneralMoveTaskRow; this floor only steers the route request.
                int floor = _nodeRepository.GetFloor(moveTask.EndNode);
                string endLineName = _lineRepository.GetLineName(moveTask.EndNode);
                Point storagePoint = GetCagePoint(moveTask.EndNode);
                // The route goes from the start line to the line of the end node, with no trimming
                // of the end node before the rows are built.
                XPath xPath = _routePlanModule.GetPassToPassMovePath(startPoint, storagePoint, startLineName, endLineName, netObject, floor);
                if (xPath == null)
                {
                    throw new Exception("途径点到途径点路线规划异常,目标点:" + moveTask.EndNode);
                }
                GetGeneralMoveTaskRow(xPath, moveTask, taskEntity, netObject);
            }
            catch (Exception ex)
            {
                // Exceptions from GetGeneralMoveTaskRow, which has no handler of its own, are
                // reported under this prefix.
                throw new Exception("途径点到途径点任务行规划异常! " + ex.Message);
            }
        }
        
        /// <summary>
        /// 取货点到途径点
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="startLineName"></param>
        /// <param name="generalTask"></param>
        /// <param name="taskEntity"></param>
        /// <param name="netObject"></param>
        public void GetPickToPassTaskRow(Point startPoint, string startLineName, GeneralTask generalTask, TaskEntity taskEntity, NetClientObject netObject)
        {
            // Builds the rows itself instead of calling GetGeneralMoveTaskRow, so it can apply the
            // pick-side offset and tine settings on the first two segments.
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
                MoveTask moveTask = generalTask.MoveTask_B;

                // This floor, the end node's floor, is used for every line lookup in the loop
                // below, not the XPath's floor.
                int floor = _nodeRepository.GetFloor(moveTask.EndNode);
                string endLineName = _lineRepository.GetLineName(moveTask.EndNode);
                Point storagePoint = GetCagePoint(moveTask.EndNode);
                // The route is not trimmed at the end node, so the final row ends on the end node
                // itself.
                XPath xPath = _routePlanModule.GetPickToPassMovePath(startPoint, storagePoint, startLineName, endLineName, netObject, floor);
                if (xPath == null)
                {
                    throw new Exception(string.Concat("取货点到途径点路线规划异常,目标点:", moveTask.EndNode));
                }

                // Only used so that the walking height is applied at most once, on the second
                // segment's row.
                bool isJudgeTineHeight = false;
                string planPath = string.Empty;
                TaskType taskType = taskEntity.TaskType;
                RunAction action = null;
                int downHeight = _carBaseConfig.GetConfig(netObject.CarId).WalkTineHeight;
                //1获取待走的路线（路线规划已经整合好数据）
                for (int i = 0; i < xPath.PathNodeList.Count - 1; i++)
                {
                    //2获取路线规划的起始点坐标和缓存转弯使用点坐标
                    double startX = Convert.ToDouble(xPath.PathNodeList[i].Split(',')[0]);
                    double startY = Convert.ToDouble(xPath.PathNodeList[i].Split(',')[1]);
                    double endX = Convert.ToDouble(xPath.PathNodeList[i + 1].Split(',')[0]);
                    double endY = Convert.ToDouble(xPath.PathNodeList[i + 1].Split(',')[1]);
                    //3获取实际起始点坐标和缓存转弯使用点坐标
                    string lineName = GetLineNameByNode(startX, startY, endX, endY, floor);
                    // Reset for each segment: only the row of the second segment, built when
                    // CarType is not 3, carries downHeight.
                    double landingHeigh = 0;
                    int pickTineDown = 0;
                    if (i == 0)
                    {                        
                        switch (taskType)
                        {
                            case TaskType.Charge:
                            case TaskType.Back:
                                break;
                            default:
                                Point realCagePoint = new Point(startX, startY);
                                Point offSetPoint = GetStorageOffSetPoint(realCagePoint, generalTask);
                                if (!offSetPoint.EqualTo(realCagePoint))
                                {
                                    startX = offSetPoint.X;
                                    startY = offSetPoint.Y;
                                }
                                break;
                        }
                        // The first segment's turn-ahead row can lower the tines when
                        // PickBackTineDownEnable is set; the final docking row never carries this
                        // value.
                        pickTineDown = _taskBaseConfig.Config.PickBackTineDownEnable ? downHeight : 0;
                    }
                    // Cars whose CarType is 3 never get the walking height on any row of this leg.
                    if (i == 1 && netObject.CarObject.CarType != 3)
                    {
                        if (!isJudgeTineHeight)
                        {
                            landingHeigh = downHeight;
                            isJudgeTineHeight = true;
                        }
                    }
                    // Recorded after the first-segment offset, so PlanPath shows the shifted
                    // start.
                    planPath += string.Format("{0},{1}_{2},{3}_", startX, startY, endX, endY);
                    if (action != null && action.IsRunAction)
                    {
                        startX = action.NextPoint.X;
                        startY = action.NextPoint.Y;
                    }
                    Point actualStartPoint = new Point(startX, startY);
                    Point endPoint = new Point(endX, endY);
                    Point endOfEnd = new Point();
                    TaskRow taskRow = new TaskRow();
                    //4.为所有过程点元素做任务行划分，根据缓存做转弯处理
                    if (i + 2 <= xPath.PathNodeList.Count - 1)
                    {
                        //距离短的做下一段只能，取消该段任务
                        double distanceNow = MathHelper.GetDistanceOfTwoPoints(actualStartPoint, endPoint);
                        // This leg uses 200, not 300, as the length below which an intermediate
                        // segment gets no row.
                        if (distanceNow < 200.0)
                        {
                            continue;
                        }
                        //获取下一段相关参数
                        double nextEndX = Convert.ToDouble(xPath.PathNodeList[i + 2].Split(',')[0]);
                        double nextEndY = Convert.ToDouble(xPath.PathNodeList[i + 2].Split(',')[1]);
                        // Same-floor lookup of the following line, using the end node's floor for
                        // both segments.
                        string nextLineName = GetLineNameByNode(endX, endY, nextEndX, nextEndY, floor);
                        endOfEnd = new Point(nextEndX, nextEndY);
                        //获取转弯缓存信息并计算当前段新的结束点
                        GetTurnAheadInfo(lineName, nextLineName, out double turnAheadRadius, out int turnAheadClass);
                        //不同缓存的起始点规划是不同的。
                        Point turnAheadSourcePoint = new Point(startX, startY);
                        // The row's end is pulled back from the node by the turn-ahead radius
                        // through MathHelper.GetPoint.
                        Point turnAheadEndPoint = MathHelper.GetPoint(startX, startY, endX, endY, turnAheadRadius, 1);
                        //更新前进后退标识
                        LineEntity currentLine = GetLineParameter(lineName);
                        int direction = moveTask.Direction;
                        // Direction starts from MoveTask_B and is only replaced when the line
                        // fixes a direction.
                        UpdateDirection(currentLine, actualStartPoint, endPoint, ref direction);
                        //构建缓存转弯任务行
                        taskRow = new TaskRow()
                        {
                            Index = netObject.TaskRowIndex++,
                            X1 = (int)turnAheadSourcePoint.X,
                            Y1 = (int)turnAheadSourcePoint.Y,
                            X2 = (int)turnAheadEndPoint.X,
                            Y2 = (int)turnAheadEndPoint.Y,
                            LineName = lineName,
                            AngleDrop = _taskPlanConfig.Config.MaxAngleDrop,
                            Direction = direction,
                            TargetAccuracy = currentLine.TargetAccuracy == 0 ? 2 : currentLine.TargetAccuracy,
                            Rotation = currentLine.Rotation,
                            NeedStop = currentLine.NeedStop,
                            TimGroup = currentLine.AnticollisionType,
                            MaxSpeed = currentLine.MaxSpeed,
                            MinSpeed = currentLine.MinSpeed,
                            MinAngle = 1.0,
                            Car_r = turnAheadRadius,
                            TurnClass = turnAheadClass,
                            TineHeight = (int)landingHeigh,
                            DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                            PickTineDown = pickTineDown,
                            MapNum = currentLine.MapNum,
                            Floor = currentLine.Floor
                        };
                        // Backward speeds apply whenever the resolved direction is -1.
                        if (direction == -1)
                        {
                            taskRow.MaxSpeed = _taskPlanConfig.Config.MaxBackSpeed;
                            taskRow.MinSpeed = _taskPlanConfig.Config.MinBackSpeed;
                        }
                    }
                    else
                    {
                        //获取当前段相关参数
                        LineEntity currentLine = GetLineParameter(lineName);
                        // The final row here has no tine height, charge flags or Entruck value.
                        int direction = moveTask.Direction;
                        UpdateDirection(currentLine, actualStartPoint, endPoint, ref direction);
                        //最后一段为普通行
                        taskRow = new TaskRow()
                        {
                            Index = netObject.TaskRowIndex++,
                            X1 = (int)startX,
                            Y1 = (int)startY,
                            X2 = (int)endX,
                            Y2 = (int)endY,
                            LineName = lineName,
                            AngleDrop = _taskPlanConfig.Config.MinAngleDrop,
                            Direction = direction,
                            TargetAccuracy = 1,
                            Rotation = currentLine.Rotation,
                            NeedStop = currentLine.NeedStop,
                            TimGroup = currentLine.AnticollisionType,
                            MaxSpeed = currentLine.MaxSpeed,
                            MinSpeed = currentLine.MinSpeed,
                            MinAngle = 1.0,
                            TurnClass = 3,//对接-跟线行，姿态校正
                            DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                            TineHeight = (int)landingHeigh,
                            MapNum = currentLine.MapNum,
                            Floor = currentLine.Floor
                        };
                        if (direction == -1)
                        {
                            taskRow.MaxSpeed = _taskPlanConfig.Config.MaxBackSpeed;
                            taskRow.MinSpeed = _taskPlanConfig.Config.MinBackSpeed;
                        }
                    }
                    // The row is added before the control node call, so rows that call inserts
                    // come after it.
                    netObject.TaskModel.TaskRows.Add(taskRow);
                    //5.处理控制节点
                    if (endOfEnd.Equals(new Point()))
                    {
                        // For the final segment the look-ahead point is the node named by
                        // GetElevatorNode for the other floor: floor 1 becomes 2, any other floor
                        // becomes 1. For example, an end node on floor 1 yields the point of SJ2;
                        // on floor 2, the point of SJ1.
                        int endNodeFloor = _nodeRepository.GetFloor(moveTask.EndNode);
                        endNodeFloor = endNodeFloor == 1 ? 2 : 1;
                        string elevatorNode = GetElevatorNode(endNodeFloor);
                        endOfEnd = Point.Parse(_nodeRepository.GetNodePoint(elevatorNode));
                    }
                    // Control nodes are processed with either the following node or the elevator
                    // node point as the look-ahead point.
                    _controlNodeModule.GetTaskRowBySetting(actualStartPoint, endPoint, endOfEnd, ref action, netObject);
                }
                planPath = planPath.TrimEnd('_');
                // Appends this leg's pairs to the existing PlanPath with "_".
                netObject.CarModel.PlanPath = !string.IsNullOrEmpty(netObject.CarModel.PlanPath) ? netObject.CarModel.PlanPath + "_" + planPath : planPath;
            }
            catch (Exception ex)
            {
                throw new Exception("取货点到途径点任务行规划异常! " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the same pick-to-pass route as GetPickToPassTaskRow but sets no tine heights;
        /// instead the Type of the task's drop storage decides Entruck on the last rows and whether
        /// the final segment is driven at all.
        /// </summary>
        public void GetPickToPassTaskRowNoAction(Point startPoint, string startLineName, GeneralTask generalTask, TaskEntity taskEntity, NetClientObject netObject)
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
                MoveTask moveTask = generalTask.MoveTask_B;

                int floor = _nodeRepository.GetFloor(moveTask.EndNode);
                string endLineName = _lineRepository.GetLineName(moveTask.EndNode);
                Point storagePoint = GetCagePoint(moveTask.EndNode);
                XPath xPath = _routePlanModule.GetPickToPassMovePath(startPoint, storagePoint, startLineName, endLineName, netObject, floor);
                if (xPath == null)
                {
                    throw new Exception(string.Concat("取货点到途径点路线规划异常,目标点:", moveTask.EndNode));
                }

                // No tine flag is kept here because no row of this leg carries a tine height.
                string planPath = string.Empty;
                TaskType taskType = taskEntity.TaskType;
                RunAction action = null;
                int downHeight = _carBaseConfig.GetConfig(netObject.CarId).WalkTineHeight;
                //1获取待走的路线（路线规划已经整合好数据）
                for (int i = 0; i < xPath.PathNodeList.Count - 1; i++)
                {
                    //2获取路线规划的起始点坐标和缓存转弯使用点坐标
                    double startX = Convert.ToDouble(xPath.PathNodeList[i].Split(',')[0]);
                    double startY = Convert.ToDouble(xPath.PathNodeList[i].Split(',')[1]);
                    double endX = Convert.ToDouble(xPath.PathNodeList[i + 1].Split(',')[0]);
                    double endY = Convert.ToDouble(xPath.PathNodeList[i + 1].Split(',')[1]);
                    //3获取实际起始点坐标和缓存转弯使用点坐标
                    string lineName = GetLineNameByNode(startX, startY, endX, endY, floor);
                    // Only the first segment, which starts at the pick storage, receives the layer
                    // offset; charge and back tasks keep the planned point.
                    if (i == 0)
                    {
                        //在没有取到货的情况下，应该判断 叉尺方向要去的点是货物是否为兄弟储位
                        switch (taskType)
                        {
                            case TaskType.Charge:
                            case TaskType.Back:
                                break;
                            default:
                                Point realCagePoint = new Point(startX, startY);
                                Point offSetPoint = GetStorageOffSetPoint(realCagePoint, generalTask);
                                if (!offSetPoint.EqualTo(realCagePoint))
                                {
                                    startX = offSetPoint.X;
                                    startY = offSetPoint.Y;
                                }
                                break;
                        }
                    }
                    // PlanPath records the shifted start and the planned end of each pair.
                    planPath += string.Format("{0},{1}_{2},{3}_", startX, startY, endX, endY);
                    if (action != null && action.IsRunAction)
                    {
                        startX = action.NextPoint.X;
                        startY = action.NextPoint.Y;
                    }
                    Point actualStartPoint = new Point(startX, startY);
                    Point endPoint = new Point(endX, endY);
                    Point endOfEnd = new Point();
                    TaskRow taskRow = new TaskRow();
                    //4.为所有过程点元素做任务行划分，根据缓存做转弯处理
                    if (i + 2 <= xPath.PathNodeList.Count - 1)
                    {
                        //距离短的做下一段只能，取消该段任务
                        double distanceNow = MathHelper.GetDistanceOfTwoPoints(actualStartPoint, endPoint);
                        // Intermediate segments shorter than 200 are skipped, as in the other pass
                        // legs.
                        if (distanceNow < 200)
                        {
                            continue;
                        }
                        //获取下一段相关参数
                        double nextEndX = Convert.ToDouble(xPath.PathNodeList[i + 2].Split(',')[0]);
                        double nextEndY = Convert.ToDouble(xPath.PathNodeList[i + 2].Split(',')[1]);
                        string nextLineName = GetLineNameByNode(endX, endY, nextEndX, nextEndY, floor);
                        endOfEnd = new Point(nextEndX, nextEndY);
                        //获取转弯缓存信息并计算当前段新的结束点
                        GetTurnAheadInfo(lineName, nextLineName, out double turnAheadRadius, out int turnAheadClass);
                        //不同缓存的起始点规划是不同的。
                        Point turnAheadSourcePoint = new Point(startX, startY);
                        Point turnAheadEndPoint = MathHelper.GetPoint(startX, startY, endX, endY, turnAheadRadius, 1);
                        //更新前进后退标识
                        LineEntity currentLine = GetLineParameter(lineName);
                        int direction = moveTask.Direction;
                        UpdateDirection(currentLine, actualStartPoint, endPoint, ref direction);
                        //构建缓存转弯任务行
                        taskRow = new TaskRow()
                        {
                            Index = netObject.TaskRowIndex++,
                            X1 = (int)turnAheadSourcePoint.X,
                            Y1 = (int)turnAheadSourcePoint.Y,
                            X2 = (int)turnAheadEndPoint.X,
                            Y2 = (int)turnAheadEndPoint.Y,
                            LineName = lineName,
                            AngleDrop = _taskPlanConfig.Config.MaxAngleDrop,
                            Direction = direction,
                            TargetAccuracy = currentLine.TargetAccuracy == 0 ? 2 : currentLine.TargetAccuracy,
                            Rotation = currentLine.Rotation,
                            NeedStop = currentLine.NeedStop,
                            TimGroup = currentLine.AnticollisionType,
                            MaxSpeed = currentLine.MaxSpeed,
                            MinSpeed = currentLine.MinSpeed,
                            MinAngle = 1.0,
                            Car_r = turnAheadRadius,
                            TurnClass = turnAheadClass,
                            DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                            MapNum = currentLine.MapNum,
                            Floor = currentLine.Floor
                        };
                        // True for the segment just before the final one: with 4 nodes, i = 1
                        // gives 4 - 2 = 2. That row gets Entruck 9 when the drop storage Type is
                        // "-1".
                        if (xPath.PathNodeList.Count - (i + 1) == 2)
                        {
                            // Type is read from the storage of taskEntity.DropNode, not of the
                            // move task's end node.
                            string type = _storageData.GetCageStorage(taskEntity.DropNode).Type;
                            if (type != null && type.Equals("-1"))
                            {
                                taskRow.Entruck = 9;
                            }
                        }
                        // Backward speeds replace the line speeds for direction -1.
                        if (direction == -1)
                        {
                            taskRow.MaxSpeed = _taskPlanConfig.Config.MaxBackSpeed;
                            taskRow.MinSpeed = _taskPlanConfig.Config.MinBackSpeed;
                        }
                    }
                    else
                    {
                        // With drop storage Type "-1" the final segment is skipped, so the leg
                        // ends on the row marked Entruck 9; otherwise the final row is built with
                        // Entruck 1.
                        string type = _storageData.GetCageStorage(taskEntity.DropNode).Type;
                        if (type != null && type.Equals("-1"))
                        {
                            continue;
                        }
                        //获取当前段相关参数
                        LineEntity currentLine = GetLineParameter(lineName);
                        int direction = moveTask.Direction;
                        UpdateDirection(currentLine, actualStartPoint, endPoint, ref direction);
                        //最后一段为普通行
                        taskRow = new TaskRow()
                        {
                            Index = netObject.TaskRowIndex++,
                            X1 = (int)startX,
                            Y1 = (int)startY,
                            X2 = (int)endX,
                            Y2 = (int)endY,
                            LineName = lineName,
                            AngleDrop = _taskPlanConfig.Config.MinAngleDrop,
                            Direction = direction,
                            TargetAccuracy = 1,
                            Rotation = currentLine.Rotation,
                            NeedStop = currentLine.NeedStop,
                            TimGroup = currentLine.AnticollisionType,
                            MaxSpeed = currentLine.MaxSpeed,
                            MinSpeed = currentLine.MinSpeed,
                            Entruck = 1, 
                            MinAngle = 1.0,
                            TurnClass = 3,//对接-跟线行，姿态校正
                            DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                            MapNum = currentLine.MapNum,
                            Floor = currentLine.Floor
                        };
                        if (direction == -1)
                        {
                            taskRow.MaxSpeed = _taskPlanConfig.Config.MaxBackSpeed;
                            taskRow.MinSpeed = _taskPlanConfig.Config.MinBackSpeed;
                        }
                    }
                    // Every row that survives the skips is added before its control-node call.
                    netObject.TaskModel.TaskRows.Add(taskRow);
                    //5.处理控制节点
                    endOfEnd = endOfEnd.Equals(new Point()) ? GetCagePoint(moveTask.EndNode) : endOfEnd;
                    // The look-ahead point for the final row is the end node's cage point, not an
                    // elevator node as in GetPickToPassTaskRow.
                    _controlNodeModule.GetTaskRowBySetting(actualStartPoint, endPoint, endOfEnd, ref action, netObject);
                }
                planPath = planPath.TrimEnd('_');
                // This leg's pairs are joined to the existing PlanPath with "_".
                netObject.CarModel.PlanPath = !string.IsNullOrEmpty(netObject.CarModel.PlanPath) ? netObject.CarModel.PlanPath + "_" + planPath : planPath;
            }
            catch (Exception ex)
            {
                throw new Exception("取货点到途径点任务行规划异常! " + ex.Message);
            }
        }

        /// <summary>
        /// Drives from the start point to MoveTask_A's end node with no tine rows; the Type of the
        /// task's pick storage selects Entruck 9 on the second-to-last row, Entruck 2 on the final
        /// row, or skips the final row, and the method records PickIndex.
        /// </summary>
        public void GetMoveToPassPickTaskRowNoAction(Point startPoint, GeneralTask generalTask, TaskEntity taskEntity, NetClientObject netObject)
        {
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
                var  moveTask = generalTask.MoveTask_A;

                int floor = _nodeRepository.GetFloor(moveTask.EndNode);
                _lineRepository.GetLineName(moveTask.EndNode);
                Point storagePoint = GetCagePoint(moveTask.EndNode);
                // Uses the first-leg route request, but on the floor of MoveTask_A's end node.
                XPath xPath = _routePlanModule.GetFirstMovePath(startPoint, storagePoint, generalTask.MoveTask_A.EndNode,netObject, floor);
                if (xPath == null)
                {
                    throw new Exception(string.Concat("起点到途径点路线规划异常,目标点:", moveTask.EndNode));
                }
                // Unlike the other legs, the storage point is appended when it is missing from the
                // end, so the final row always reaches the target node.
                if (!xPath.PathNodeList.Last().Equals(string.Concat(storagePoint.X.ToString(), ",", storagePoint.Y.ToString())))
                {
                    xPath.PathNodeList.Add(string.Concat(storagePoint.X.ToString(), ",", storagePoint.Y.ToString()));
                }

                string planPath = string.Empty;
                TaskType taskType = taskEntity.TaskType;
                RunAction action = null;
                // Read for symmetry with the other legs; no row of this leg sets a tine height.
                int downHeight = _carBaseConfig.GetConfig(netObject.CarId).WalkTineHeight;
                //1获取待走的路线（路线规划已经整合好数据）
                for (int i = 0; i < xPath.PathNodeList.Count - 1; i++)
                {
                    //2获取路线规划的起始点坐标和缓存转弯使用点坐标
                    double startX = Convert.ToDouble(xPath.PathNodeList[i].Split(',')[0]);
                    double startY = Convert.ToDouble(xPath.PathNodeList[i].Split(',')[1]);
                    double endX = Convert.ToDouble(xPath.PathNodeList[i + 1].Split(',')[0]);
                    double endY = Convert.ToDouble(xPath.PathNodeList[i + 1].Split(',')[1]);
                    //3获取实际起始点坐标和缓存转弯使用点坐标
                    string lineName = GetLineNameByNode(startX, startY, endX, endY, floor);
                    // The first segment gets the pick layer offset unless the task is a charge or
                    // back task.
                    if (i == 0)
                    {
                        //在没有取到货的情况下，应该判断 叉尺方向要去的点是货物是否为兄弟储位
                        switch (taskType)
                        {
                            case TaskType.Charge:
                            case TaskType.Back:
                                break;
                            default:
                                Point realCagePoint = new Point(startX, startY);
                                Point offSetPoint = GetStorageOffSetPoint(realCagePoint, generalTask);
                                if (!offSetPoint.EqualTo(realCagePoint))
                                {
                                    startX = offSetPoint.X;
                                    startY = offSetPoint.Y;
                                }
                                break;
                        }
                    }
                    // The pair is recorded after the offset and before any RunAction substitution.
                    planPath += string.Format("{0},{1}_{2},{3}_", startX, startY, endX, endY);
                    if (action != null && action.IsRunAction)
                    {
                        startX = action.NextPoint.X;
                        startY = action.NextPoint.Y;
                    }
                    Point actualStartPoint = new Point(startX, startY);
                    Point endPoint = new Point(endX, endY);
                    Point endOfEnd = new Point();
                    TaskRow taskRow = new TaskRow();
                    //4.为所有过程点元素做任务行划分，根据缓存做转弯处理
                    if (i + 2 <= xPath.PathNodeList.Count - 1)
                    {
                        //距离短的做下一段只能，取消该段任务
                        double distanceNow = MathHelper.GetDistanceOfTwoPoints(actualStartPoint, endPoint);
                        // Intermediate segments shorter than 200 produce no row.
                        if (distanceNow < 200)
                        {
                            continue;
                        }
                        //获取下一段相关参数
                        double nextEndX = Convert.ToDouble(xPath.PathNodeList[i + 2].Split(',')[0]);
                        double nextEndY = Convert.ToDouble(xPath.PathNodeList[i + 2].Split(',')[1]);
                        string nextLineName = GetLineNameByNode(endX, endY, nextEndX, nextEndY, floor);
                        endOfEnd = new Point(nextEndX, nextEndY);
                        //获取转弯缓存信息并计算当前段新的结束点
                        GetTurnAheadInfo(lineName, nextLineName, out double turnAheadRadius, out int turnAheadClass);
                        //不同缓存的起始点规划是不同的。
                        Point turnAheadSourcePoint = new Point(startX, startY);
                        Point turnAheadEndPoint = MathHelper.GetPoint(startX, startY, endX, endY, turnAheadRadius, 1);
                        //更新前进后退标识
                        LineEntity currentLine = GetLineParameter(lineName);
                        int direction = moveTask.Direction;
                        UpdateDirection(currentLine, actualStartPoint, endPoint, ref direction);
                        //构建缓存转弯任务行
                        taskRow = new TaskRow()
                        {
                            Index = netObject.TaskRowIndex++,
                            X1 = (int)turnAheadSourcePoint.X,
                            Y1 = (int)turnAheadSourcePoint.Y,
                            X2 = (int)turnAheadEndPoint.X,
                            Y2 = (int)turnAheadEndPoint.Y,
                            LineName = lineName,
                            AngleDrop = _taskPlanConfig.Config.MaxAngleDrop,
                            Direction = direction,
                            TargetAccuracy = currentLine.TargetAccuracy == 0 ? 2 : currentLine.TargetAccuracy,
                            Rotation = currentLine.Rotation,
                            NeedStop = currentLine.NeedStop,
                            TimGroup = currentLine.AnticollisionType,
                            MaxSpeed = currentLine.MaxSpeed,
                            MinSpeed = currentLine.MinSpeed,
                            MinAngle = 1.0,
                            Car_r = turnAheadRadius,
                            TurnClass = turnAheadClass,
                            DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                            MapNum = currentLine.MapNum,
                            Floor = currentLine.Floor
                        };
                        // For the segment just before the final one, a pick storage Type of "-1"
                        // marks the row with Entruck 9.
                        if (xPath.PathNodeList.Count - (i + 1) == 2)
                        {                            
                            // Uses taskEntity.PickNode, whereas GetPickToPassTaskRowNoAction
                            // checks DropNode.
                            string type = _storageData.GetCageStorage(taskEntity.PickNode).Type;
                            if (type != null && type.Equals("-1"))
                            {
                                taskRow.Entruck = 9;
                            }
                        }
                        if (direction == -1)
                        {
                            taskRow.MaxSpeed = _taskPlanConfig.Config.MaxBackSpeed;
                            taskRow.MinSpeed = _taskPlanConfig.Config.MinBackSpeed;
                        }
                    }
                    else
                    {
                        // With pick storage Type "-1" the final segment is skipped, so the leg
                        // ends on the Entruck 9 row and PickIndex is not updated.
                        string type = _storageData.GetCageStorage(taskEntity.PickNode).Type;
                        if (type != null && type.Equals("-1"))
                        {
                            continue;
                        }
                        //获取当前段相关参数
                        LineEntity currentLine = GetLineParameter(lineName);
                        int direction = moveTask.Direction;
                        UpdateDirection(currentLine, actualStartPoint, endPoint, ref direction);
                        //最后一段为普通行
                        taskRow = new TaskRow()
                        {
                            Index = netObject.TaskRowIndex++,
                            X1 = (int)startX,
                            Y1 = (int)startY,
                            X2 = (int)endX,
                            Y2 = (int)endY,
                            LineName = lineName,
                            AngleDrop = _taskPlanConfig.Config.MinAngleDrop,
                            Direction = direction,
                            TargetAccuracy = 1,
                            Rotation = currentLine.Rotation,
                            NeedStop = currentLine.NeedStop,
                            TimGroup = currentLine.AnticollisionType,
                            MaxSpeed = currentLine.MaxSpeed,
                            MinSpeed = currentLine.MinSpeed,
                            Entruck = 2,
                            MinAngle = 1.0,
                            TurnClass = 3,//对接-跟线行，姿态校正
                            DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                            MapNum = currentLine.MapNum,
                            Floor = currentLine.Floor
                        };
                        // Read after the final row took its Index, so PickIndex is the index the
                        // next row will get: a final row with Index 7 leaves PickIndex 8.
                        netObject.PickIndex = netObject.TaskRowIndex;
                        if (direction == -1)
                        {
                            taskRow.MaxSpeed = _taskPlanConfig.Config.MaxBackSpeed;
                            taskRow.MinSpeed = _taskPlanConfig.Config.MinBackSpeed;
                        }
                    }
                    netObject.TaskModel.TaskRows.Add(taskRow);
                    //5.处理控制节点
                    endOfEnd = endOfEnd.Equals(new Point()) ? GetCagePoint(moveTask.EndNode) : endOfEnd;
                    // Control nodes for the final row use the cage point of MoveTask_A's end node
                    // as look-ahead.
                    _controlNodeModule.GetTaskRowBySetting(actualStartPoint, endPoint, endOfEnd, ref action, netObject);
                }
                planPath = planPath.TrimEnd('_');
                // Appends this leg's pairs to the existing PlanPath with "_".
                netObject.CarModel.PlanPath = !string.IsNullOrEmpty(netObject.CarModel.PlanPath) ? netObject.CarModel.PlanPath + "_" + planPath : planPath;
            }
            catch (Exception ex)
            {
                throw new Exception("取货点到途径点任务行规划异常! " + ex.Message);
            }
        }

        /// <summary>
        /// 途径点到放货点
        /// </summary>
        public void GetPassToDropTaskRow(Point startPoint, string startLineName, MoveTask moveTask, TaskEntity taskEntity, NetClientObject netClientObject)
        {
            // Routes from a pass point to the drop node and builds the rows with
            // GetGeneralMoveTaskRow; errors come back with this leg's prefix.
            try
            {
                if (moveTask == null)
                {
                    throw new ArgumentNullException("moveTask");
                }
                int floor = _nodeRepository.GetFloor(moveTask.EndNode);
                Point storagePoint = GetCagePoint(moveTask.EndNode);
                // The route starts from startLineName and targets the end node by name on that
                // node's floor.
                XPath xPath = _routePlanModule.GetPassToDropMovePath(startPoint, storagePoint, startLineName, moveTask.EndNode, netClientObject, floor);
                if (xPath == null)
                {
                    throw new Exception("途径点到放货点路线规划异常,目标点:" + moveTask.EndNode);
                }
                // Drops the storage point from the end of the route, as the pick and drop legs do,
                // so the final row ends on the node before it.
                if (xPath != null && xPath.PathNodeList.Count > 0 && xPath.PathNodeList.Last() == string.Format("{0},{1}", storagePoint.X, storagePoint.Y))
                {
                    xPath.PathNodeList.RemoveAt(xPath.PathNodeList.Count - 1);
                }
                // GetGeneralMoveTaskRow uses the XPath floor for line lookups and switches the
                // look-ahead to an elevator node when the end node's floor differs.
                GetGeneralMoveTaskRow(xPath, moveTask, taskEntity, netClientObject);
            }
            catch (Exception ex)
            {
                throw new Exception("途径点到放货点任务行规划异常! " + ex.Message);
            }
        }
        /// <summary>
        /// 途径点到取货点
        /// </summary>
        public void GetPassToPickTaskRow(Point startPoint, string startLineName, MoveTask moveTask, TaskEntity taskEntity, NetClientObject netClientObject)
        {
            // Same flow as GetPassToDropTaskRow but with the route module's pass-to-pick request.
            try
            {
                if (moveTask == null)
                {
                    throw new ArgumentNullException("moveTask");
                }
                int floor = _nodeRepository.GetFloor(moveTask.EndNode);
                Point storagePoint = GetCagePoint(moveTask.EndNode);
                XPath xPath = _routePlanModule.GetPassToPickMovePath(startPoint, storagePoint, startLineName, moveTask.EndNode, netClientObject, floor);
                if (xPath == null)
                {
                    throw new Exception("途径点到取货点路线规划异常,目标点:" + moveTask.EndNode);
                }
                // The pick storage point is dropped from the end of the route when it is the last
                // node.
                if (xPath != null && xPath.PathNodeList.Count > 0 && xPath.PathNodeList.Last() == string.Format("{0},{1}", storagePoint.X, storagePoint.Y))
                {
                    xPath.PathNodeList.RemoveAt(xPath.PathNodeList.Count - 1);
                }
                // Rows are built by the shared generic routine; no pick offset or tine handling
                // applies in this leg.
                GetGeneralMoveTaskRow(xPath, moveTask, taskEntity, netClientObject);
            }
            catch (Exception ex)
            {
                throw new Exception("途径点到放货点任务行规划异常! " + ex.Message);
            }
        }

        /// <summary>
        /// 途径点到放货点/取货点
        /// </summary>
        public void GetGeneralMoveTaskRow(XPath movePath, MoveTask moveTask, TaskEntity taskEntity, NetClientObject netClientObject)
        {
            // Has no exception handler of its own; exceptions go to the calling leg's catch, which
            // adds that leg's prefix.
            string planPath = string.Empty;
            RunAction action = null;
            // Each pair of consecutive nodes is one segment; fewer than two nodes produces no rows
            // and leaves PlanPath unchanged.
            for (int i = 0; i < movePath.PathNodeList.Count - 1; i++)
            {
                //获取路线规划的起始点坐标和缓存转弯使用点坐标
                double startX = Convert.ToDouble(movePath.PathNodeList[i].Split(',')[0]);
                double startY = Convert.ToDouble(movePath.PathNodeList[i].Split(',')[1]);
                double endX = Convert.ToDouble(movePath.PathNodeList[i + 1].Split(',')[0]);
                double endY = Convert.ToDouble(movePath.PathNodeList[i + 1].Split(',')[1]);
                //获取实际起始点坐标和缓存转弯使用点坐标
                string lineName = GetLineNameByNode(startX, startY, endX, endY, movePath.Floor);
                // Both stay 0 in this routine, so every row it builds has TineHeight 0 and
                // PickTineDown 0.
                double landingHeigh = 0;
                int pickTineDown = 0;
                // The pair is recorded before any RunAction moves the start.
                planPath += string.Format("{0},{1}_{2},{3}_", startX, startY, endX, endY);
                // A previous control-node action's NextPoint replaces the planned start of this
                // segment.
                if (action != null && action.IsRunAction)
                {
                    startX = action.NextPoint.X;
                    startY = action.NextPoint.Y;
                }
                Point actualStartPoint = new Point(startX, startY);
                Point endPoint = new Point(endX, endY);
                Point endOfEnd = new Point();
                TaskRow taskRow = new TaskRow();
                //4.为所有过程点元素做任务行划分，根据缓存做转弯处理
                if (i + 2 <= movePath.PathNodeList.Count - 1)
                {
                    //距离短的做下一段只能，取消该段任务
                    double distanceNow = MathHelper.GetDistanceOfTwoPoints(actualStartPoint, endPoint);
                    // Intermediate segments shorter than 200 get no row and no control-node call.
                    if (distanceNow < 200)
                    {
                        continue;
                    }
                    //获取下一段相关参数
                    double nextEndX = Convert.ToDouble(movePath.PathNodeList[i + 2].Split(',')[0]);
                    double nextEndY = Convert.ToDouble(movePath.PathNodeList[i + 2].Split(',')[1]);
                    string nextLineName = GetLineNameByNode(endX, endY, nextEndX, nextEndY, movePath.Floor);
                    // A non-default endOfEnd marks this as an intermediate segment for the
                    // look-ahead step below.
                    endOfEnd = new Point(nextEndX, nextEndY);
                    //获取转弯缓存信息并计算当前段新的结束点
                    GetTurnAheadInfo(lineName, nextLineName, out double turnAheadRadius, out int turnAheadClass);
                    //不同缓存的起始点规划是不同的。
                    Point turnAheadSourcePoint = new Point(startX, startY);
                    // The turn-ahead radius pulls the row's end back from the node; with no record
                    // and no global radius it stays 0.
                    Point turnAheadEndPoint = MathHelper.GetPoint(startX, startY, endX, endY, turnAheadRadius, 1);
                    //更新前进后退标识
                    LineEntity currentLine = GetLineParameter(lineName);
                    int direction = moveTask.Direction;
                    // The move task's direction is kept unless the line fixes one; the PathType
                    // set next is 7 only on lines named SJ1 or SJ2.
                    UpdateDirection(currentLine, actualStartPoint, endPoint, ref direction);
                    //充翻转和途径点等点路线为回正点
                    int pathType = lineName == "SJ1" || lineName == "SJ2" ? 7 : 0;
                    //构建缓存转弯任务行
                    taskRow = new TaskRow()
                    {
                        Index = netClientObject.TaskRowIndex++,
                        X1 = (int)turnAheadSourcePoint.X,
                        Y1 = (int)turnAheadSourcePoint.Y,
                        X2 = (int)turnAheadEndPoint.X,
                        Y2 = (int)turnAheadEndPoint.Y,
                        LineName = lineName,
                        AngleDrop = _taskPlanConfig.Config.MaxAngleDrop,
                        Direction = direction,
                        TargetAccuracy = currentLine.TargetAccuracy == 0 ? 2 : currentLine.TargetAccuracy,
                        Rotation = currentLine.Rotation,
                        NeedStop = currentLine.NeedStop,
                        TimGroup = currentLine.AnticollisionType,
                        MaxSpeed = currentLine.MaxSpeed,
                        MinSpeed = currentLine.MinSpeed,
                        MinAngle = 1.0,
                        Car_r = turnAheadRadius,
                        TurnClass = turnAheadClass,
                        TineHeight = (int)landingHeigh,
                        DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                        PickTineDown = pickTineDown,
                        MapNum = currentLine.MapNum,
                        Floor = currentLine.Floor,
                        PathType = pathType
                    };
                    // Backward speeds replace the line speeds for direction -1.
                    if (direction == -1)
                    {
                        taskRow.MaxSpeed = _taskPlanConfig.Config.MaxBackSpeed;
                        taskRow.MinSpeed = _taskPlanConfig.Config.MinBackSpeed;
                    }
                }
                else
                {
                    //获取当前段相关参数
                    LineEntity currentLine = GetLineParameter(lineName);
                    int direction = moveTask.Direction;
                    // The final row always uses TurnClass 3 and TargetAccuracy 1 with the config's
                    // MinAngleDrop.
                    UpdateDirection(currentLine, actualStartPoint, endPoint, ref direction);
                    //最后一段为普通行
                    taskRow = new TaskRow()
                    {
                        Index = netClientObject.TaskRowIndex++,
                        X1 = (int)startX,
                        Y1 = (int)startY,
                        X2 = (int)endX,
                        Y2 = (int)endY,
                        LineName = lineName,
                        AngleDrop = _taskPlanConfig.Config.MinAngleDrop,
                        Direction = direction,
                        TargetAccuracy = 1,
                        Rotation = currentLine.Rotation,
                        NeedStop = currentLine.NeedStop,
                        TimGroup = currentLine.AnticollisionType,
                        MaxSpeed = currentLine.MaxSpeed,
                        MinSpeed = currentLine.MinSpeed,
                        MinAngle = 1.0,
                        TurnClass = 3,//对接-跟线行，姿态校正
                        DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                        TineHeight = (int)landingHeigh,
                        MapNum = currentLine.MapNum,
                        Floor = currentLine.Floor
                    };

                    if (direction == -1)
                    {
                        taskRow.MaxSpeed = _taskPlanConfig.Config.MaxBackSpeed;
                        taskRow.MinSpeed = _taskPlanConfig.Config.MinBackSpeed;
                    }
                    //充电路段行,提高精度
                    if (taskEntity.TaskType == TaskType.Charge || taskEntity.TaskType == TaskType.Back)
                    {
                        // Charge and back tasks mark the final row with ChargeLine 1 and UseKinect
                        // -1, as in the pick and drop legs.
                        taskRow.ChargeLine = 1;
                        taskRow.UseKinect = -1;
                    }
                }
                // Added before its control-node call so inserted rows follow it.
                netClientObject.TaskModel.TaskRows.Add(taskRow);
                //5.处理控制节点
                if (endOfEnd.EqualTo(new Point()))
                {
                    // For the final segment, a target on the path's floor uses its own cage point
                    // as look-ahead; a target on another floor uses the point of GetElevatorNode
                    // for the target's floor, e.g. a path on floor 1 to a node on floor 2 looks
                    // ahead to SJ2.
                    int endNodeFloor = _nodeRepository.GetFloor(moveTask.EndNode);
                    if (endNodeFloor == movePath.Floor)
                    {
                        endOfEnd = GetCagePoint(moveTask.EndNode);
                    }                    
                    else
                    {
                        string elevatorNode = GetElevatorNode(endNodeFloor);
                        endOfEnd = Point.Parse(_nodeRepository.GetNodePoint(elevatorNode));
                    }
                }
                // Control nodes are processed once per generated row, with the look-ahead chosen
                // above.
                _controlNodeModule.GetTaskRowBySetting(actualStartPoint, endPoint, endOfEnd, ref action, netClientObject);
            }
            planPath = planPath.TrimEnd('_');
            // Appends this leg's pairs to PlanPath with "_" when it already holds earlier legs.
            netClientObject.CarModel.PlanPath = !string.IsNullOrEmpty(netClientObject.CarModel.PlanPath) ? netClientObject.CarModel.PlanPath + "_" + planPath : planPath;
        }
        /// <summary>
        /// 获取转弯缓存信息
        /// </summary>
        /// <param name="nowLineName">当前线路名</param>
        /// <param name="nexLineName">下一段线路名</param>
        /// <param name="turnRadius">转弯半径</param>
        /// <param name="turnClass">转弯类型</param>
        private bool GetTurnAheadInfo(string nowLineName, string nexLineName, out double turnRadius, out int turnClass)
        {
            // The out values are set first so every early return still leaves a radius and class,
            // which callers use without checking the result.
            turnRadius = 0.0;
            turnClass = 0;
            try
            {
                //生成路线用的关键字
                string searchKey = nowLineName + "," + nexLineName;
                // The reversed key lets one record serve both orders of a line pair.
                string searchKeyBak = nexLineName + "," + nowLineName;
                //全局缓存,从主干道到X轨道,优先级,<出土,入土,充电>大于全局设置大于关键字查询
                if (_taskBaseConfig.Config.GlobalTurnAheadEnable)
                {
                    int nowLineType = _lineRepository.GetLineType(nowLineName);
                    int nexLineType = _lineRepository.GetLineType(nexLineName);

                    // Only a move from a line of type 1 to a line of type 0 gets the global radius
                    // as a default; a matching record with a non-zero radius overrides it below.
                    if (nowLineType == 1 && nexLineType == 0)
                    {
                        turnRadius = _taskBaseConfig.Config.GlobalTurnAheadRadius;
                    }
                }
                // The forward key is tried first, then the reversed one.
                TurnAheadEntity curTurnAhead = _turnAheadRepository.GetTurnAhead(searchKey);
                if (curTurnAhead == null)
                {
                    curTurnAhead = _turnAheadRepository.GetTurnAhead(searchKeyBak);
                    if (curTurnAhead == null)
                    {
                        // Without a record the method returns false, but turnRadius may already
                        // hold the global radius while turnClass stays 0; callers ignore the
                        // result and use these values anyway.
                        return false;
                    }
                }
                // A record radius of 0 keeps the global or zero default instead of replacing it.
                turnRadius = curTurnAhead.TurnRadius != 0 ? curTurnAhead.TurnRadius : turnRadius;
                turnClass = curTurnAhead.TurnClass;
                // A class of 0 on the record is derived from the radius: up to 500 gives 1, up to
                // 1000 gives 2, up to 1500 gives 3, up to 2000 gives 4, above gives 5. For example
                // 800 gives 2, and a radius of 0 gives 1.
                if (turnClass == 0)
                {
                    if (turnRadius <= 500)
                    {
                        turnClass = 1;//强缓存
                    }
                    else if (turnRadius > 500 && turnRadius <= 1000)
                    {
                        turnClass = 2;//中缓存
                    }
                    else if (turnRadius > 1000 && turnRadius <= 1500)
                    {
                        turnClass = 3;//弱缓存
                    }
                    else if (turnRadius > 1500 && turnRadius <= 2000)
                    {
                        turnClass = 4;//自定义
                    }
                    else
                    {
                        turnClass = 5;//自定义
                    }
                }
                return true;
            }
            catch (Exception)
            {
                // Repository failures are reported as false with whatever radius and class were
                // set before the failure.
                return false;
            }
        }
        /// <summary>
        /// 更新行进方向
        /// </summary>
        private void UpdateDirection(LineEntity line, Point prePoint, Point nowPoint, ref int direction)
        {
            try
            {
                // Line Direction 0 keeps the caller's direction, usually the move task's.
                if (line.Direction == 0)
                {
                    return;
                }
                //单向轨道
                if (line.SD == 1)
                {
                    // On single-direction lines (SD 1), Direction 1 forces 1 and Direction 2
                    // forces -1; other values keep the caller's direction.
                    if (line.Direction == 1)
                    {
                        direction = 1;
                    }
                    else if (line.Direction == 2)
                    {
                        direction = -1;
                    }
                }
                //双向轨
                else if (line.SD == 2)
                {
                    // On two-way lines (SD 2), Direction 3 forces 1 and 4 forces -1; 5 and 6
                    // depend on travel heading.
                    if (line.Direction == 3)
                    {
                        direction = 1;
                    }
                    else if (line.Direction == 4)
                    {
                        direction = -1;
                    }
                    else if (line.Direction == 5 || line.Direction == 6)
                    {
                        // The line's stored start and end points are "x,y" text parsed with
                        // double.Parse.
                        double sX = double.Parse(line.StartPoint.Split(',')[0]);
                        double sY = double.Parse(line.StartPoint.Split(',')[1]);
                        double eX = double.Parse(line.EndPoint.Split(',')[0]);
                        double eY = double.Parse(line.EndPoint.Split(',')[1]);

                        // Both headings are in degrees from Math.Atan2; travel counts as along the
                        // line when they differ by less than 1 degree.
                        double angleAB = Math.Atan2(nowPoint.Y - prePoint.Y, nowPoint.X - prePoint.X) * (180 / Math.PI);
                        double angleAD = Math.Atan2(eY - sY, eX - sX) * (180 / Math.PI);

                        if (Math.Abs(angleAB - angleAD) < 1)
                        {
                            direction = line.Direction == 5 ? 1 : line.Direction == 6 ? -1 : 0;
                        }
                        else
                        {
                            direction = line.Direction == 5 ? -1 : line.Direction == 6 ? 1 : 0;
                        }
                    }
                }

            }
            catch (Exception)
            {
                // Any parse failure leaves direction as it was when the failure occurred.
                return;
            }
        }
        /// <summary>
        /// 获取取货储位偏移后坐标
        /// </summary>
        private Point GetStorageOffSetPoint(Point prePoint, GeneralTask generalTask)
        {
            // Without a general task or a pick task the start point is used as planned; otherwise
            // the pick task's layer offsets apply through GetOffSetPoint.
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
        /// <summary>
        /// 取货
        /// </summary>
        public void GetPickTaskRow(Point startPoint, Point endPoint, PickTask pickTask, NetClientObject netClientObject)
        {
            try
            {
                if (pickTask == null)
                {
                    throw new ArgumentNullException("pickTask");
                }

                // The pick path is requested on the floor of the pick storage node and must
                // contain exactly two nodes for GetTaskRowPick.
                int floor = _nodeRepository.GetFloor(pickTask.EndNode);
                XPath xPath = _routePlanModule.GetPickPath(startPoint, endPoint, floor);
                if (xPath == null)
                {
                    throw new Exception("Pick路线规划异常,目标点:" + pickTask.EndNode);
                }
                // All row building happens in GetTaskRowPick; its exceptions reach the caller with
                // both prefixes.
                GetTaskRowPick(pickTask, xPath, netClientObject);
            }
            catch (Exception ex)
            {
                throw new Exception("Pick任务行规划异常! " + ex.Message);
            }
        }

        public void GetTaskRowPick(PickTask pickTask, XPath xpath, NetClientObject netObject)
        {
            try {
                if(pickTask == null){
                    throw new ArgumentNullException("pickTask");
                }
                if(xpath == null) {
                    throw new ArgumentNullException("xpath");
                }
                int carId = netObject.CarModel.CarId;
                int carType = netObject.CarObject.CarType;
                string taskId = netObject.TaskModel.TaskID;
                // The pick rows are built from exactly one segment; any other node count is
                // rejected with the storage name in the message.
                if (xpath.PathNodeList.Count != 2) {
                    throw new Exception("Pick路线规划异常,点集数量不为2! 储位名:" + pickTask.EndNode);
                }
                // A null tine info, which GetPickTineMoveInfo returns on any failure, stops
                // planning with the storage name and layer in the message.
                var tineInfo = GetPickTineMoveInfo(netObject.TaskModel.TaskType, pickTask, netObject);
                if (tineInfo == null) {
                    throw new Exception($"未找到对应参数的叉尺配置信息,储位名:{pickTask.EndNode},层数:{pickTask.Layer}");
                }
                double oneX = Convert.ToDouble(xpath.PathNodeList[0].Split(',')[0]);
                double oneY = Convert.ToDouble(xpath.PathNodeList[0].Split(',')[1]);
                double twoX = Convert.ToDouble(xpath.PathNodeList[1].Split(',')[0]);
                double twoY = Convert.ToDouble(xpath.PathNodeList[1].Split(',')[1]);
                // The line is looked up on the unshifted segment, before the layer offset moves
                // the second point.
                string lineName = GetLineNameByNode(oneX, oneY, twoX, twoY, xpath.Floor);
                // Layers above 1 shift the storage end point by the storage's X/Y offsets; layers
                // 0 and 1 keep it.
                var offSetPoint = GetOffSetPoint(new Point(twoX, twoY), pickTask);
                if (!offSetPoint.EqualTo(new Point(twoX, twoY))) {
                    twoX = offSetPoint.X;
                    twoY = offSetPoint.Y;
                }
                string detailPath = $"{oneX},{oneY}_{twoX},{twoY}";
                // PlanPath gets this pick segment with the shifted end point, joined by "_" to
                // earlier legs.
                netObject.CarModel.PlanPath = !string.IsNullOrEmpty(netObject.CarModel.PlanPath) ? netObject.CarModel.PlanPath + "_" + detailPath : detailPath;
                Point pickStartPoint = GetPickStartPoint(netObject, new Point(oneX, oneY), new Point(twoX, twoY));
                // GetPickStartPoint returns (0,0) on failure, which is replaced by the segment's
                // first node.
                if (pickStartPoint.X == 0 && pickStartPoint.Y == 0) {
                    pickStartPoint = new Point(oneX, oneY);
                }
                // The end point is extended along the segment by this car's per-line difference; a
                // (0,0) result means the lookup failed and the shifted storage point is used.
                Point pickEndPoint = GetPickEndPoint(netObject, new Point(oneX, oneY), new Point(twoX, twoY), lineName);
                if (pickEndPoint.X == 0 && pickEndPoint.Y == 0) {
                    pickEndPoint = new Point(twoX, twoY);
                }
                var currentLine = GetLineParameter(lineName);
                // The last row with any non-zero coordinate is the previous moving row; tine-only
                // and fork-only rows have zero coordinates and are passed over.
                var preTaskRow = netObject.TaskModel.TaskRows.LastOrDefault(x => x.X1 != 0 || x.Y1 != 0 || x.X2 != 0 || x.Y2 != 0);
                if (preTaskRow != null) {
                    // Pulls the previous moving row's end back by the turn-ahead radius of the
                    // pair formed by this pick line and that row's line, so the car turns into the
                    // pick segment early.
                    GetTurnAheadInfo(lineName, preTaskRow.LineName, out double radius, out int turnClass);
                    Point turnPoint = MathHelper.GetPoint(preTaskRow.X1, preTaskRow.Y1, preTaskRow.X2, preTaskRow.Y2, radius, 1);
                    preTaskRow.X2 = (int)turnPoint.X;
                    preTaskRow.Y2 = (int)turnPoint.Y;
                }
                var lastOfTask = netObject.TaskModel.TaskRows.LastOrDefault();
                // When the pick storage requires a stop, the last row of any kind gets NeedStop
                // set to Stop, even if it is not a moving row.
                if (_storageData.GetCageStorage(pickTask.EndNode).PickNeedStop && lastOfTask != null) {
                    lastOfTask.NeedStop = (int)TaskRowNeedStop.Stop;
                }
                // With both tine properties off and CarType not 3, a separate tine row raises the
                // forks to the pick preparation height before the pick move.
                if (!TineSameTime && !TineBack && carType != 3) {
                    netObject.TaskModel.TaskRows.Add(new TaskRow()
                    {
                        Index = netObject.TaskRowIndex++,
                        TineHeight = tineInfo.PreparePickTineHeight,
                        MapNum = currentLine.MapNum,
                        Floor = currentLine.Floor
                    });
                }
                // ForkDirection 0 means a moving pick row; any other value replaces it by a tine
                // row plus a fork-only row.
                int forkDirection = _storageData.GetStorageInfo(pickTask.EndNode, pickTask.Layer, netObject.CarId).ForkDirection;
                if (forkDirection == 0) {
                     int dir = -1;
                    // The pick move defaults to direction -1; UpdateDirection replaces it only
                    // when the line fixes a direction.
                    UpdateDirection(currentLine, pickStartPoint, pickEndPoint, ref dir);
                    // The pick row always uses the config's backward speeds, whatever direction
                    // results.
                    var row = new TaskRow()
                    {
                        Index = netObject.TaskRowIndex++,
                        TineInitialize = 1,
                        X1 = (int)pickStartPoint.X,
                        Y1 = (int)pickStartPoint.Y,
                        X2 = (int)pickEndPoint.X,
                        Y2 = (int)pickEndPoint.Y,
                        TineHeight = TineBack && netObject.CarObject.CarType != 3 ? tineInfo.PreparePickTineHeight : 0,
                        TargetAccuracy = 1,
                        Direction = dir,
                        LineName = lineName,
                        Entruck = 2,
                        MinAngle = 0,
                        TineOffset = pickTask.Offset,
                        OffsetAngle = pickTask.OffsetAngle,
                        MaterialWidth = pickTask.MaterialWidth,
                        StopDistance = (pickTask.Type == (int)TaskMesType.Pick_Self && pickTask.StopDistance == 0) ? 100 : pickTask.StopDistance,
                        SpaceBetween = pickTask.SpaceBetween,
                        BaffleHeight = pickTask.BaffleHeight,
                        HotThickness = pickTask.HotThickness,
                        MaxSpeed = _taskPlanConfig.Config.MaxBackSpeed,
                        MinSpeed = _taskPlanConfig.Config.MinBackSpeed,
                        DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                        TimGroup = currentLine.AnticollisionType,
                        MapNum = currentLine.MapNum,
                        Floor = currentLine.Floor
                    };
                    // ArcBackCar runs before this row is added, so it may lengthen or shorten the
                    // previous moving row; the pick row is then marked PathType 3.
                    if (ArcBackCar(xpath, netObject, pickTask.EndNode)) {
                        row.PathType = 3;
                    }
                    netObject.TaskModel.TaskRows.Add(row);
                } else {
                    // Fork-only pick: a tine row at the preparation height (0 unless TineBack and
                    // CarType is not 3), then a fork row where ForkDirection 2 maps to 3, 1 maps
                    // to 1, others to 0.
                    netObject.TaskModel.TaskRows.Add(new TaskRow() { Index = netObject.TaskRowIndex++, LineName = lineName, TineHeight = TineBack && netObject.CarObject.CarType != 3 ? tineInfo.PreparePickTineHeight : 0, MapNum = currentLine.MapNum, Floor = currentLine.Floor });
                    netObject.TaskModel.TaskRows.Add(new TaskRow() { Index = netObject.TaskRowIndex++, LineName = lineName, ForkDirection = forkDirection == 2 ? 3 : forkDirection == 1 ? 1 : 0, TimGroup = currentLine.AnticollisionType, Entruck = 2, MapNum = currentLine.MapNum, Floor = currentLine.Floor });
                }
                // With TineSameTime on, a final row lifts the forks to the pick height with
                // TineUpDown 2 and the RFID data; CarType 3 gets height 0. With TineSameTime off
                // no lifting row is added here.
                if (TineSameTime) {
                    netObject.TaskModel.TaskRows.Add(new TaskRow()
                    {
                        Index = netObject.TaskRowIndex++,
                        LineName = lineName,
                        TineUpDown = 2,
                        TineHeight = (carType != 3) ? tineInfo.PickTineHeight : 0,
                        RFID = pickTask.RFID,
                        ReadRFID = pickTask.ReadRFID,
                        ForkMoveToForwardDis = tineInfo.PickTineForward,
                        ForkBackMoveDis = tineInfo.PickTineBack,
                        MapNum = currentLine.MapNum,
                        Floor = currentLine.Floor
                    });
                }
            } catch(Exception ex){
                // The message keeps the inner text; exceptions already wrapped by the checks above
                // carry the prefix twice when called through GetPickTaskRow.
                throw new Exception("Pick任务行规划异常! " + ex.Message);
            }

        }

        /// <summary>
        /// 获取取货开始点
        /// </summary>
        private Point GetPickStartPoint(NetClientObject netObject, Point startPoint, Point endPoint)
        {
            try
            {
                int index = 0;
                TaskRow curTaskRow = null;

                return index != 0 ? new Point(curTaskRow.X1, curTaskRow.Y1) : startPoint;
            }
            catch (Exception)
            {
                // Any exception yields (0,0), which GetTaskRowPick treats as no result and
                // replaces with the segment's first node.
                return new Point();
            }
        }
        /// <summary>
        /// 获取取货结束点
        /// </summary>
        private Point GetPickEndPoint(NetClientObject netObject, Point startPoint, Point endPoint, string currentLineName)
        {
            try
            {
                // Heading in degrees and length of the segment; the result lies on the same
                // heading at length plus the car's difference.
                double angle = Math.Atan2(endPoint.Y - startPoint.Y, endPoint.X - startPoint.X) * (180 / Math.PI);
                double distance = Math.Sqrt((startPoint.X - endPoint.X) * (startPoint.X - endPoint.X) + (startPoint.Y - endPoint.Y) * (startPoint.Y - endPoint.Y));
                int difference = 0;
                var line = _lineRepository.GetLine(currentLineName);
                if (line != null)
                {
                    // The line's Difference is a JSON list of per-car entries; a car without an
                    // entry makes Find return null, the property access throws, and the catch
                    // returns (0,0).
                    difference = JsonConvert.DeserializeObject<List<LineCarDiff>>(line.Difference).Find(c => c.CarID == netObject.CarModel.CarId).Difference;
                }
                // Example: start 0,0 and end 1000,0 with difference 50 give a point 1050 from the
                // start along heading 0; with no line found the difference is 0 and the point lies
                // at the original length.
                return MethodsInterface.GetEndPoint(startPoint, angle, distance + difference);
            }
            catch (Exception)
            {
                // (0,0) is the failure marker the callers replace with the unextended storage
                // point.
                return new Point();
            }
        }
        /// <summary>
        /// 放货
        /// </summary>
        public void GetDropTaskRow(Point startPoint, Point endPoint, DropTask dropTask, NetClientObject netClientObject)
        {
            try
            {
                if (dropTask == null)
                {
                    throw new ArgumentNullException("dropTask");
                }
                // The drop path is requested on the drop node's floor and must have exactly two
                // nodes for GetTaskRowDrop.
                int floor = _nodeRepository.GetFloor(dropTask.EndNode);
                XPath xPath = _routePlanModule.GetDropPath(startPoint, endPoint, floor);
                if (xPath == null)
                {
                    throw new Exception("Drop路线规划异常,目标点:" + dropTask.EndNode);
                }
                // All drop rows, including the retreat afterwards, are built by GetTaskRowDrop.
                GetTaskRowDrop(dropTask, xPath, netClientObject);
            }
            catch (Exception ex)
            {
                throw new Exception("Drop任务行规划异常! " + ex.Message);
            }
        }

        public void GetTaskRowDrop(DropTask dropTask, XPath xpath, NetClientObject netObject)
        {
            try{
                if(dropTask == null){
                    throw new ArgumentNullException("dropTask");
                }
                if(xpath == null) {
                    throw new ArgumentNullException("xpath");
                }
                int carId = netObject.CarModel.CarId;
                int carType = netObject.CarObject.CarType;
                string taskId = netObject.TaskModel.TaskID;
                // Only a single drop segment of two nodes is accepted.
                if (xpath.PathNodeList.Count != 2) {
                    throw new Exception("Drop路线规划异常,点集数量不为2! 储位名:" + dropTask.EndNode);
                }
                // Tine heights come from the task, fixed values or storage data; a null result
                // stops planning.
                var tineInfo = GetDropTineMoveInfo(netObject.TaskModel.TaskType, dropTask, netObject);
                if (tineInfo == null) {
                    throw new Exception($"未找到对应参数的叉尺配置信息,储位名:{dropTask.EndNode},层数:{dropTask.Layer}");
                }
                double oneX = Convert.ToDouble(xpath.PathNodeList[0].Split(',')[0]);
                double oneY = Convert.ToDouble(xpath.PathNodeList[0].Split(',')[1]);
                double twoX = Convert.ToDouble(xpath.PathNodeList[1].Split(',')[0]);
                double twoY = Convert.ToDouble(xpath.PathNodeList[1].Split(',')[1]);
                string lineName = GetLineNameByNode(oneX, oneY, twoX, twoY, xpath.Floor);
                // Layers above 1 shift the drop storage point by the storage's offsets before the
                // end point is computed.
                var offSetPoint = GetOffSetPoint(new Point(twoX, twoY), dropTask);
                if (!offSetPoint.EqualTo(new Point(twoX, twoY))) {
                    twoX = offSetPoint.X;
                    twoY = offSetPoint.Y;
                }
                string detailPath = $"{oneX},{oneY}_{twoX},{twoY}";
                // PlanPath gets the drop segment with the shifted end, joined to earlier legs by
                // "_".
                netObject.CarModel.PlanPath = !string.IsNullOrEmpty(netObject.CarModel.PlanPath) ? netObject.CarModel.PlanPath + "_" + detailPath : detailPath;
                // Extended by this car's per-line difference; (0,0) signals a failed lookup and
                // falls back to the shifted storage point.
                Point dropEndPoint = GetDropEndPoint(netObject, new Point(oneX, oneY), new Point(twoX, twoY), lineName);
                if (dropEndPoint.X == 0 && dropEndPoint.Y == 0) {
                    dropEndPoint = new Point(twoX, twoY);
                }
                // Trims the last moving row by the turn-ahead radius between the drop line and
                // that row's line, looked up in either key order.
                var preTaskRow = netObject.TaskModel.TaskRows.LastOrDefault(x => x.X1 != 0 || x.Y1 != 0 || x.X2 != 0 || x.Y2 != 0);
                if (preTaskRow != null) {
                    GetTurnAheadInfo(lineName, preTaskRow.LineName, out double radius, out int turnClass);
                    Point turnPoint = MathHelper.GetPoint(preTaskRow.X1, preTaskRow.Y1, preTaskRow.X2, preTaskRow.Y2, radius, 1);
                    preTaskRow.X2 = (int)turnPoint.X;
                    preTaskRow.Y2 = (int)turnPoint.Y;
                }
                var lastOfTask = netObject.TaskModel.TaskRows.LastOrDefault();
                // A drop storage that requires a stop sets NeedStop to Stop on the last row,
                // whatever its kind.
                if (_storageData.GetCageStorage(dropTask.EndNode).DropNeedStop && lastOfTask != null) {
                    lastOfTask.NeedStop = (int)TaskRowNeedStop.Stop;
                }
                var currentLine = GetLineParameter(lineName);
                var forkDirection = _storageData.GetStorageInfo(dropTask.EndNode, dropTask.Layer, netObject.CarId).ForkDirection;
                // ForkDirection 0 drives into the storage; other values use a tine row and a
                // fork-only row instead of moving.
                if (forkDirection == 0) {
                    // Defaults to direction -1 unless the drop line fixes a direction.
                    int dir = -1;
                    UpdateDirection(currentLine, new Point(oneX, oneY), dropEndPoint, ref dir);
                    var row = new TaskRow()
                    {
                        Index = netObject.TaskRowIndex++,
                        X1 = (int)oneX,
                        Y1 = (int)oneY,
                        X2 = (int)dropEndPoint.X,
                        Y2 = (int)dropEndPoint.Y,
                        TargetAccuracy = 1,
                        Direction = dir,
                        LineName = lineName,
                        Entruck = 1,
                        MinAngle = 0,
                        MaxSpeed = _taskPlanConfig.Config.MaxBackSpeed,
                        MinSpeed = _taskPlanConfig.Config.MinBackSpeed,
                        RFID = dropTask.RFID,
                        TineHeight = (netObject.CarObject.CarType != 3 && TineBack) ? tineInfo.PrepareDropTineHeight : 0,
                        DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                        TimGroup = currentLine.AnticollisionType,
                        StopDistance = (dropTask.Type == (int)TaskMesType.Drop_Self && dropTask.StopDistance == 0) ? 100 : dropTask.StopDistance,
                        MapNum = currentLine.MapNum,
                        Floor = currentLine.Floor
                    };
                    // ArcBackCar runs before the drop row is added, adjusting the previous moving
                    // row and marking this row PathType 3 when it does.
                    if (ArcBackCar(xpath, netObject, dropTask.EndNode)) {
                        row.PathType = 3;
                    }
                    netObject.TaskModel.TaskRows.Add(row);
                } else {
                    netObject.TaskModel.TaskRows.Add(new TaskRow() { Index = netObject.TaskRowIndex++, LineName = lineName, TineHeight = (netObject.CarObject.CarType != 3 && TineBack) ? tineInfo.PrepareDropTineHeight : 0, MapNum = currentLine.MapNum, Floor = currentLine.Floor });
                    // The fork-only approach maps ForkDirection 2 to 3 and 1 to 1, the same as for
                    // pick, with Entruck 1.
                    netObject.TaskModel.TaskRows.Add(new TaskRow() { Index = netObject.TaskRowIndex++, LineName = lineName, ForkDirection = forkDirection == 2 ? 3 : forkDirection == 1 ? 1 : 0, TimGroup = currentLine.AnticollisionType, Entruck = 1, MapNum = currentLine.MapNum, Floor = currentLine.Floor });
                }
                // The drop row is always added: TineUpDown 1 at the drop height, with CheckLeave 1
                // when CheakleaveEnable is set; CarType 3 gets height 0.
                netObject.TaskModel.TaskRows.Add(new TaskRow()
                {
                    Index = netObject.TaskRowIndex++,
                    TineHeight = (netObject.CarObject.CarType != 3) ? tineInfo.DropTineHeight : 0,
                    TineUpDown = 1,
                    LineName = lineName,
                    CheckLeave = _taskBaseConfig.Config.CheakleaveEnable ? 1 : 0,
                    ForkMoveToForwardDis = tineInfo.DropTineForward,
                    ForkBackMoveDis = tineInfo.DropTineBack,
                    ReadRFID = dropTask.ReadRFID,
                    MapNum = currentLine.MapNum,
                    Floor = currentLine.Floor
                });
                if (forkDirection == 0) {
                    // After a driven drop, the retreat row starts at the drop end point and heads
                    // back toward the segment's first node.
                    GetDropDoneBackTaskRow(lineName, dropTask, dropEndPoint, new Point(oneX, oneY), netObject);
                } else {
                    // After a fork-only drop, a fork row maps ForkDirection 2 to 4 and 1 to 2
                    // instead of a retreat move.
                    netObject.TaskModel.TaskRows.Add(new TaskRow() { Index = netObject.TaskRowIndex++, LineName = lineName, ForkDirection = forkDirection == 2 ? 4 : forkDirection == 1 ? 2 : 0, TimGroup = currentLine.AnticollisionType, MapNum = currentLine.MapNum, Floor = currentLine.Floor });
                }
                // With TineDownEnable set, a last tine row returns the forks to this car's walking
                // height.
                if (_taskBaseConfig.Config.TineDownEnable) {
                    //放完退出打开
                    int downHeight = _carBaseConfig.GetConfig(netObject.CarId).WalkTineHeight;
                    netObject.TaskModel.TaskRows.Add(new TaskRow()
                    {
                        Index = netObject.TaskRowIndex++,
                        LineName = lineName,
                        TineHeight = downHeight,
                        MapNum = currentLine.MapNum,
                        Floor = currentLine.Floor
                    });
                }
            } catch(Exception ex){
                // Exceptions from the checks above are wrapped again, so their messages carry the
                // prefix twice when called through GetDropTaskRow.
                throw new Exception("Drop任务行规划异常! " + ex.Message);
            }

        }

        /// <summary>
        /// 获取放货结束点
        /// </summary>
        private Point GetDropEndPoint(NetClientObject netObject, Point startPoint, Point endPoint, string currentLineName)
        {
            try
            {
                // Same computation as GetPickEndPoint: the end lies on the segment's heading at
                // its length plus the car's per-line difference.
                double angle = Math.Atan2(endPoint.Y - startPoint.Y, endPoint.X - startPoint.X) * (180 / Math.PI);
                double distance = Math.Sqrt((startPoint.X - endPoint.X) * (startPoint.X - endPoint.X) + (startPoint.Y - endPoint.Y) * (startPoint.Y - endPoint.Y));
                int difference = 0;
                var line = _lineRepository.GetLine(currentLineName);
                if (line != null)
                {
                    // A car missing from the line's Difference list throws inside the try and
                    // yields (0,0).
                    difference = JsonConvert.DeserializeObject<List<LineCarDiff>>(line.Difference).Find(c => c.CarID == netObject.CarModel.CarId).Difference;
                }
                return MethodsInterface.GetEndPoint(startPoint, angle, distance + difference);
            }
            catch (Exception)
            {
                // (0,0) marks failure; GetTaskRowDrop then uses the shifted storage point.
                return new Point();
            }
        }

        /// <summary>
        /// 取货完成退出
        /// </summary>
        public void GetPickDoneBackTaskRow(Point startPoint, Point endPoint, NetClientObject netObject, int floor)
        {
            try
            {
                double oneX = startPoint.X;
                double oneY = startPoint.Y;
                double twoX = endPoint.X;
                double twoY = endPoint.Y;
                // The retreat line is looked up on the given floor; a line missing from the
                // repository yields default parameters.
                string lineName = GetLineNameByNode(oneX, oneY, twoX, twoY, floor);
                LineEntity currentLine = GetLineParameter(lineName);
                // A single forward row (Direction 1) from the start to the end point, with the
                // line's speeds and TargetAccuracy 2 when the line gives 0.
                TaskRow taskRow = new TaskRow()
                {
                    Index = netObject.TaskRowIndex++,
                    X1 = (int)oneX,
                    Y1 = (int)oneY,
                    X2 = (int)twoX,
                    Y2 = (int)twoY,
                    LineName = lineName,
                    AngleDrop = _taskPlanConfig.Config.MaxAngleDrop,
                    Direction = 1,                    
                    TargetAccuracy = currentLine.TargetAccuracy == 0 ? 2 : currentLine.TargetAccuracy,
                    TimGroup = currentLine.AnticollisionType,
                    MinAngle = 1.0,
                    DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                    MinSpeed = currentLine.MinSpeed,
                    MaxSpeed = currentLine.MaxSpeed,
                    MapNum = currentLine.MapNum,
                    Floor = currentLine.Floor
                };
                netObject.TaskModel.TaskRows.Add(taskRow);
            }
            catch (Exception ex)
            {
                // Failures are reported with the retreat prefix and the inner message.
                throw new Exception("取货完成退出任务行规划异常! " + ex.Message);
            }
        }
        /// <summary>
        /// 放货完成退出
        /// </summary>
        public void GetDropDoneBackTaskRow(string lineName, DropTask dropTask, Point startPoint, Point endPoint, NetClientObject netObject)
        {
            try
            {
                double oneX = startPoint.X;
                double oneY = startPoint.Y;
                double twoX = endPoint.X;
                double twoY = endPoint.Y;
                Point taskEndPoint = new Point { X = 0.0, Y = 0.0 };
                // A positive DropBackDistance limits the retreat to that length along the heading
                // toward the end point; 0 or less retreats the full way to the end point.
                int taskBackDistance = _storageData.GetStorageInfo(dropTask.EndNode, dropTask.Layer, netObject.CarId).DropBackDistance;
                if (taskBackDistance > 0)
                {
                    double y = Math.Sin(Math.Atan2(twoY - oneY, twoX - oneX)) * taskBackDistance;
                    double x = Math.Cos(Math.Atan2(twoY - oneY, twoX - oneX)) * taskBackDistance;
                    // The fractional part is cut by taking the text before the first '.', e.g.
                    // start 0,0, heading to 1000,1000 and distance 600 give 424.26 on both axes,
                    // stored as 424,424.
                    taskEndPoint.X = Convert.ToDouble((oneX + x).ToString().Split('.')[0]);
                    taskEndPoint.Y = Convert.ToDouble((oneY + y).ToString().Split('.')[0]);
                }
                else
                {
                    taskEndPoint.X = twoX;
                    taskEndPoint.Y = twoY;
                }
                LineEntity currentLine = GetLineParameter(lineName);
                // The retreat row always drives forward (Direction 1) at the line's own speeds.
                TaskRow taskRow = new TaskRow()
                {
                    Index = netObject.TaskRowIndex++,
                    X1 = (int)oneX,
                    Y1 = (int)oneY,
                    X2 = (int)taskEndPoint.X,
                    Y2 = (int)taskEndPoint.Y,
                    LineName = lineName, 
                    AngleDrop = _taskPlanConfig.Config.MaxAngleDrop,
                    Direction = 1,                    
                    TargetAccuracy = currentLine.TargetAccuracy == 0 ? 2 : currentLine.TargetAccuracy,
                    TimGroup = currentLine.AnticollisionType,
                    MinAngle = 1.0,
                    DistanceOffset = _taskPlanConfig.Config.DistanceOffSet,
                    MinSpeed = currentLine.MinSpeed,
                    MaxSpeed = currentLine.MaxSpeed,
                    MapNum = currentLine.MapNum,
                    Floor = currentLine.Floor
                };
                netObject.TaskModel.TaskRows.Add(taskRow);
            }
            catch (Exception ex)
            {
                // Errors are rethrown with the drop-retreat prefix.
                throw new Exception("规划放货完成退出任务行异常! " + ex.Message);
            }
        }
        /// <summary>
        /// 充电动作
        /// </summary>
        public void GetChargeActionTaskRow(NetClientObject netClientObject)
        {
            try
            {
                // Map number and floor come from the last row so the charge rows stay on its map;
                // with no rows, map 0 and the car's current floor are used.
                int mapNum = 0, floor = netClientObject.CarObject.Floor;
                var lastTaskRow = netClientObject.TaskModel.TaskRows.LastOrDefault();
                if (lastTaskRow != null)
                {
                    mapNum = lastTaskRow.MapNum;
                    floor = lastTaskRow.Floor;
                }
                //添加一个充电动作前行任务行，便于校正
                netClientObject.TaskModel.TaskRows.Add(new TaskRow()
                {
                    Index = netClientObject.TaskRowIndex++,
                    UseKinect = -1,
                    MapNum = mapNum,
                    Floor = floor
                });
                // The docking row with CorrectType DockCharge follows the UseKinect row, so both
                // rows are always added in this order.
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
                // Failures are rethrown with the charge-action prefix.
                throw new Exception("充电动作任务行规划异常! " + ex.Message);
            }
        }

        /// <summary>
        /// 监测是否是货物是否需要进行圆弧后退
        /// </summary>
        /// <param name="xpath">原始路线</param>
        /// <param name="netObject"></param>
        /// <param name="cageName"></param>
        /// <returns></returns>
        private bool ArcBackCar(XPath xpath, NetClientObject netObject, string cageName)
        {
            // Returns whether the previous moving row was adjusted; any exception, such as no
            // matching row, gives false and leaves rows unchanged up to that point.
            try {
                //判断储位里面配置是否存在弧线避让
                if (!_storageData.GetCageStorage(cageName).ArcBackEnable) {
                    return false;
                }
                double xOne = Convert.ToDouble(xpath.PathNodeList[0].Split(',')[0]);
                double yOne = Convert.ToDouble(xpath.PathNodeList[0].Split(',')[1]);
                double xTwo = Convert.ToDouble(xpath.PathNodeList[1].Split(',')[0]);
                double yTwo = Convert.ToDouble(xpath.PathNodeList[1].Split(',')[1]);
                // Computed but not used in the decision below; only the headings and ArcBackLength
                // matter.
                double distance = MathHelper.GetDistance(xOne, yOne, xTwo, yTwo);
                double xOneNow = 0, yOneNow = 0, xTwoNow = 0.0, yTwoNow = 0;
                TaskRow lastTaskRow = new TaskRow();
                //叉尺不同时也不后退时, 取货前另有一条叉尺任务行: 取最后一条行走任务行
                if (TineSameTime || TineBack) {
                    // With TineSameTime or TineBack on, the last row is taken as the previous
                    // moving row, since no separate tine row was added before the pick.
                    lastTaskRow = netObject.TaskModel.TaskRows[netObject.TaskModel.TaskRows.Count - 1];
                } else {
                    lastTaskRow = netObject.TaskModel.TaskRows.Last(x => x.X1 != 0 || x.Y1 != 0 || x.X2 != 0 || x.Y2 != 0);
                }
                xOneNow = lastTaskRow.X1;
                yOneNow = lastTaskRow.Y1;
                xTwoNow = lastTaskRow.X2;
                yTwoNow = lastTaskRow.Y2;
                // Headings in degrees of the new pick or drop segment and of the previous moving
                // row.
                var tArc = Math.Atan2(yTwo - yOne, xTwo - xOne) * 180 / Math.PI;
                var nArc = Math.Atan2(yTwoNow - yOneNow, xTwoNow - xOneNow) * 180 / Math.PI;
                //检测路线要倒退的弧度小于30度的话，或者是在arca轨道上的话提升
                if (Math.Abs(MathHelper.GetAngleBy(tArc, nArc)) < 30) {
                    return false;
                }
                double distanceBeforeBack = MathHelper.GetDistance(xOneNow, yOneNow, xTwoNow, yTwoNow);
                double distanceBackNow = 0.0;
                //获取倒退的配置值
                int distanceBack = _carBaseConfig.GetConfig(netObject.CarId).ArcBackLength;
                // An ArcBackLength below 200 disables the adjustment.
                if (distanceBack < 200) {
                    return false;
                }
                // A forward row is lengthened by ArcBackLength and a backward row shortened, e.g.
                // a row 0,0 to 2000,0 with Direction 1 and length 300 ends at 2300 along its
                // heading, or at 1700 with Direction -1.
                distanceBackNow = lastTaskRow.Direction == 1 ? distanceBeforeBack + distanceBack : distanceBeforeBack - distanceBack;
                Point tEndPoint = MethodsInterface.GetEndPoint(new Point { X = xOneNow, Y = yOneNow }, nArc, distanceBackNow);
                // The row already in TaskRows is modified in place; its start stays the same.
                lastTaskRow.X2 = (int)tEndPoint.X;
                lastTaskRow.Y2 = (int)tEndPoint.Y;
                return true;
            } catch(Exception){
                return false;
            }
        }
        /// <summary>
        /// 货叉配置信息
        /// </summary>
        /// <param name="taskType">任务类型</param>
        /// <param name="pickTask">pick任务行</param>
        /// <param name="netClientObject">Tcp客户端对象</param>
        private TineMoveInfo GetPickTineMoveInfo(int taskType, PickTask pickTask, NetClientObject netClientObject)
        {
            try
            {
                // Back tasks use fixed heights, 1200 to prepare and 0 to pick, without consulting
                // the task or storage.
                if (taskType == (int)TaskType.Back)
                {
                    return new TineMoveInfo()
                    {
                        PreparePickTineHeight = 1200,
                        PickTineHeight = 0
                    };
                }
                // Heights given on the task win over storage data when either is non-zero; the
                // forward and back distances then also come from the task.
                if (pickTask.PrepareTineHeight != 0 || pickTask.PickTineHeight != 0)
                {
                    return new TineMoveInfo()
                    {
                        PreparePickTineHeight = pickTask.PrepareTineHeight,
                        PickTineHeight = pickTask.PickTineHeight,
                        PickTineForward = pickTask.ForkMoveToForwardDis,
                        PickTineBack = pickTask.ForkBackMoveDis
                    };
                }
                // Otherwise the storage, layer and car id give the tine move info.
                return _storageData.GetTineMoveInfo(pickTask.EndNode, pickTask.Layer, netClientObject.CarModel.CarId);
            }
            catch (Exception)
            {
                // Any failure yields null, which GetTaskRowPick turns into an error naming the
                // storage and layer.
                return null;
            }
        }
        /// <summary>
        /// 重载获取信息
        /// </summary>
        private TineMoveInfo GetDropTineMoveInfo(int taskType, DropTask dropTask, NetClientObject netClientObject)
        {
            try
            {
                // Task type 4 uses fixed drop heights, 1200 to prepare and 0 to drop.
                if (taskType == 4)
                {
                    return new TineMoveInfo()
                    {
                        PrepareDropTineHeight = 1200,
                        DropTineHeight = 0
                    };
                }
                // Task heights win over storage data when either is non-zero.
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

                return _storageData.GetTineMoveInfo(dropTask.EndNode, dropTask.Layer, netClientObject.CarModel.CarId);
            }
            catch (Exception)
            {
                // Failures yield null, which GetTaskRowDrop rejects with the storage name and
                // layer.
                return null;
            }
        }
        /// <summary>
        /// 获取电梯入口节点
        /// </summary>
        /// <param name="floor"></param>
        /// <returns></returns>                             
        public string GetElevatorNode(int floor)
        {
            // Floor 1 maps to node SJ1 and floor 2 to SJ2; any other floor yields an empty name.
            if (floor == 1) { return "SJ1"; }
            if (floor == 2) { return "SJ2"; }
            return string.Empty;
        }
        /// <summary>
        /// 获取轨道参数
        /// </summary>
        private LineEntity GetLineParameter(string lineName)
        {
            // A line missing from the repository becomes a LineEntity carrying only the name, so
            // callers read default values such as TargetAccuracy 0, which the rows turn into 2.
            LineEntity line = _lineRepository.GetLine(lineName);
            if (line == null)
            {
                line = new LineEntity { LineName = lineName };
            }
            return line;
        }
        /// <summary>
        /// 获取储位坐标
        /// </summary>
        public Point GetCagePoint(string cageName)
        {
            // The node's stored coordinate text is parsed with Point.Parse; an unknown node fails
            // inside that parse.
            return Point.Parse(_nodeRepository.GetNodePoint(cageName));
        }
        /// <summary>
        /// 将字符串坐标转化为Point类型
        /// </summary>
        /// <param name="ptStr"></param>
        /// <returns></returns>
        public Point GetPointByString(string ptStr)
        {
            // Requires exactly two comma parts that both parse as int: "100,200" gives (100,200),
            // while "100.5,200" fails on X and "1,2,3" on the count.
            List<string> ptList = ptStr.Split(',').ToList();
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
            return new Point
            {
                X = x,
                Y = y
            };
        }
        /// <summary>
        /// 获取相兄储位偏移后坐标
        /// </summary>
        public Point GetOffSetPoint(Point prePoint, TaskMesBase taskMes)
        {
            try
            {
                // A null taskMes is caught below, so the point comes back unchanged rather than
                // throwing.
                if (taskMes == null)
                {
                    throw new ArgumentException("taskMes");
                }
                // Layers 0 and 1 need no offset.
                if (taskMes.Layer == 1 || taskMes.Layer == 0)
                {
                    return prePoint;
                }
                // Offsets are read for car id 0, so every car gets the same shift: layer 2 with
                // offsets 50,-20 moves 1000,500 to 1050,480.
                var xOffSet = _storageData.GetStorageInfo(taskMes.EndNode, taskMes.Layer, 0).XOffSet;
                var yOffSet = _storageData.GetStorageInfo(taskMes.EndNode, taskMes.Layer, 0).YOffSet;
                return new Point
                {
                    X = prePoint.X + xOffSet,
                    Y = prePoint.Y + yOffSet
                };
            }
            catch (Exception)
            {
                // Any lookup failure returns the unshifted point.
                return prePoint;
            }
        }
    }
}
