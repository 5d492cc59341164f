/*
 * Turns a task's step list into a car's task rows. GetTaskPlan checks its inputs, runs the row
 * module's initial setup, then chooses a planner from the task type and step pattern. Charge and
 * standby tasks go to their own planners, which use only the first step's Move. Every other task
 * goes to the non-standard planner, which walks all steps in order. The planners get paths from
 * the route module and node coordinates and floors from the repositories, then append rows through
 * the task row module to the car's shared TaskModel.TaskRows. Later steps read the last row that
 * has coordinates to find where the car will be, so rows must be appended in step order.
 */
using System;
using System.Collections.Generic;
using WelbeLio.IModule.TaskPlan;
using WelbeLio.Entity.AgvTask;
using Newtonsoft.Json;
using WelbeLio.Common.Enums;
using WelbeLio.IRepository.Map;
using WelbeLio.Common.BaseElement;
using System.Linq;
using WelbeLio.Core.Models;
using WelbeLio.Core.Models.Task;
using WelbeLio.IModule.RoutePlan;
using WelbeLio.IData.Map;

namespace WelbeLio.Module.TaskPlan
{
    /// <summary>
    /// 任务规划模块
    /// </summary>
    public class TaskPlanModule : ITaskPlanModule
    {
        /// <summary>
        /// Builds and appends the car's task rows; every planner writes its output through this
        /// module rather than returning it.
        /// </summary>
        private readonly ITaskRowModule _taskRowModule;
        /// <summary>
        /// Source of each node's floor number and its coordinate string, which GetNodePoint parses
        /// into a Point.
        /// </summary>
        private readonly INodeRepository _nodeRepository;
        /// <summary>
        /// Maps a node to the name of the line it lies on, used as the starting line for legs that
        /// begin at a node.
        /// </summary>
        private readonly ILineRepository _lineRepository;
        /// <summary>
        /// Computes XPath routes: the first leg from the car's position, and the leg from a lift
        /// connection node to the destination.
        /// </summary>
        private readonly IRoutePlanModule _routePlanModule;
        /// <summary>
        /// Map line set, searched only in Type 3 Move steps to find the lines that meet at a given
        /// point.
        /// </summary>
        private readonly ILineData _lineData;

        /// <summary>
        /// All five collaborators are stored as given, with no null checks, and are used on every
        /// planning call.
        /// </summary>
        public TaskPlanModule(ITaskRowModule taskRowModule,
            INodeRepository nodeRepository,
            ILineRepository lineRepository,
            IRoutePlanModule routePlanModule,
            ILineData lineData)
        {
            this._taskRowModule = taskRowModule;
            this._nodeRepository = nodeRepository;
            this._lineRepository = lineRepository;
            this._routePlanModule = routePlanModule;
            this._lineData = lineData;
        }

        #region 主任务规划 - 任务规划-线路线报/缓存到任务行对象-构建站位动作任务

        /// <summary>
        /// Public entry point: it returns true when rows were planned and false with errorMes set
        /// on any failure, so no exception leaves this method. Sub-planners either return true or
        /// throw, and their catch blocks have already reset the car before this catch formats the
        /// message.
        /// </summary>
        public bool GetTaskPlan(
            NetClientObject netClientObject,
            TaskEntity task,
            TaskJson taskJson,
            out string errorMes)
        {
            // These start empty and zero so the error message can still be formatted when an
            // argument check throws before they are read from the inputs.
            string taskId = string.Empty;
            int carId = 0;
            try
            {
                if (netClientObject == null)
                {
                    throw new ArgumentNullException("netClientObject");
                }
                if (task == null)
                {
                    throw new ArgumentNullException("task");
                }
                if (taskJson == null)
                {
                    throw new ArgumentNullException("taskJson");
                }


                carId = netClientObject.CarId;
                taskId = task.TaskId;

                // Runs before dispatch, so each planner appends its rows after this setup for the
                // same task and car.
                _taskRowModule.TaskPlanInitial(task, netClientObject);

                // GetPlanMode can also return SinglePick, SingleGeneral or MutiGeneral, but only
                // Charge, StandBy and NonStandard have their own cases here. Those other modes
                // therefore reach the default branch and use the non-standard planner.
                switch (GetPlanMode(taskJson))
                {
                    case PlanMode.Charge:
                        errorMes = "";
                        return GetChargeTaskPlan(netClientObject, task, taskJson);
                    case PlanMode.StandBy:
                        errorMes = "";
                        return GetStandByTaskPlan(netClientObject, task, taskJson);
                    case PlanMode.NonStandard:
                        errorMes = "";
                        return GetNonStandardTaskPlan(netClientObject, task, taskJson);
                    // Example: a four-step Move, Pick, Move, Drop task is classified as
                    // SingleGeneral and is planned step by step here.
                    default:
                        errorMes = "";
                        return GetNonStandardTaskPlan(netClientObject, task, taskJson);
                }

            }
            catch (Exception e)
            {
                // The message combines the task id, car id and the inner message, which already
                // carries the sub-planner's prefix, such as the charge planning one.
                errorMes = string.Format("任务规划异常!\r\n任务编号:{0},车辆编号:{1}\r\n异常描述:{2}", taskId, carId, e.Message);
                return false;
            }
        }

        #region 主任务规划 - 任务规划分类 - 充电任务

        /// <summary>
        /// 获取充电任务规划
        /// </summary>
        /// <param name="netClientObject"></param>
        /// <param name="task"></param>
        /// <param name="taskJson"></param>
        /// <returns></returns>
        private bool GetChargeTaskPlan(NetClientObject netClientObject,
            TaskEntity task,
            TaskJson taskJson)
        {
            // Plans a move to the charge node, or to the lift when the floors differ, followed by
            // a charge action row. Only the first step is used, and it must deserialize to a
            // MoveTask whose EndNode is the charge point. Later steps are ignored.
            try
            {
                //获取任务步骤
                if (taskJson.TaskInfo == null) { throw new ArgumentNullException("TaskInfo"); }
                if (taskJson.TaskInfo.Count < 1) { throw new Exception("任务步骤少于1步"); }

                // GetSingleMoveTask reads only TaskInfo[0]; the returned GeneralTask is also
                // passed on whole to GetFirstMoveTaskRow.
                var singleGeneralTask = GetSingleMoveTask(taskJson);
                var moveTask = singleGeneralTask.MoveTask_A;
                //获取小车楼层与目标点楼层
                var carFloor = netClientObject.CarObject.Floor;
                // The destination floor comes from the node repository, and the car's floor comes
                // from its live CarObject; the two decide between a direct move and a two-leg lift
                // move.
                var nodeFloor = _nodeRepository.GetFloor(moveTask.EndNode);

                //如果小车在同一层-直接移动
                if (carFloor == nodeFloor)
                {

                    // A car flagged as charging standby with a Charge task gets only the charge
                    // action row, with no move rows. Any other car on the same floor is routed to
                    // the node first.
                    if (netClientObject.CarModel.IsChargingStandby == 1 && task.TaskType == TaskType.Charge)
                    {
                        _taskRowModule.GetChargeActionTaskRow(netClientObject);
                    }
                    else
                    {

                        //获取坐标
                        Point point = GetNodePoint(moveTask.EndNode);
                        //移动路径
                        XPath oPath = _routePlanModule
                            .GetFirstMovePath(new Point(netClientObject.CarObject.CarX, netClientObject.CarObject.CarY),
                            point, moveTask.EndNode, netClientObject, carFloor);

                        // A missing or empty path is treated as a routing failure, so no move row
                        // is ever built from zero nodes.
                        if (oPath == null || oPath.PathNodeList.Count == 0)
                        {
                            throw new Exception("路线规划异常,目标点:" + moveTask.EndNode);
                        }
                        _taskRowModule.GetFirstMoveTaskRow(oPath, singleGeneralTask, task, netClientObject);
                        _taskRowModule.GetChargeActionTaskRow(netClientObject);
                    }


                }
                else
                {
                    //执行此步
                    string fromElevatorNode = GetElevatorNode(carFloor);
                    // Only floors 1 and 2 have lift nodes, so a car on any other floor fails here
                    // before any row is added.
                    if (string.IsNullOrEmpty(fromElevatorNode))
                    {
                        throw new Exception(string.Format("未找到对应提升机/电梯储位信息! 楼层编号:{0}", carFloor));
                    }
                    Point fromPoint = GetNodePoint(fromElevatorNode);
                    // First leg: from the car's current X/Y to the lift connection node on its own
                    // floor, planned on the car's floor.
                    XPath oPath = _routePlanModule
                        .GetFirstMovePath(new Point(netClientObject.CarObject.CarX, netClientObject.CarObject.CarY), 
                        fromPoint,
                        fromElevatorNode,
                        netClientObject, carFloor);

                    if (oPath == null || oPath.PathNodeList.Count == 0)
                    {
                        throw new Exception("路线规划异常,目标点:" + fromElevatorNode);
                    }

                    _taskRowModule.GetFirstMoveTaskRow(oPath, singleGeneralTask, task, netClientObject);

                    //提升片段强制停车
                    var lastTaskRow = netClientObject.TaskModel.TaskRows.LastOrDefault();
                    // Marks the last row of the first leg as a forced stop, so the car halts at
                    // the lift node instead of running on. Only the newest row is changed, and if
                    // it is already a stop it is left as it is.
                    if (lastTaskRow != null && lastTaskRow.NeedStop != (int)TaskRowNeedStop.Stop)
                    {
                        lastTaskRow.NeedStop = (int)TaskRowNeedStop.Stop;
                    }

                    //获取提升机接驳点
                    string toElevatorNode = GetElevatorNode(nodeFloor);
                    // Example: a car on floor 1 sent to a node on floor 2 goes first to SJ1, then
                    // plans its second leg from SJ2 on floor 2.
                    if (string.IsNullOrEmpty(toElevatorNode))
                    {
                        throw new Exception(string.Format("未找到对应提升机/电梯储位信息! 楼层编号:{0}", nodeFloor));
                    }
                    Point toPoint = GetNodePoint(toElevatorNode);

                    //获取储位线路
                    string lineName = _lineRepository.GetLineName(toElevatorNode);
                    //目标点坐标
                    Point destPoint = GetNodePoint(moveTask.EndNode);

                    // Second leg: from the destination floor's lift node, starting on that node's
                    // line, to the end node. Only a null result is rejected here, not an empty
                    // node list.
                    XPath passToPickePath = _routePlanModule
                        .GetPassToPickMovePath(toPoint, destPoint, lineName, moveTask.EndNode, netClientObject, nodeFloor);
                    if (passToPickePath == null)
                    {
                        throw new Exception("路线规划异常,目标点:" + moveTask.EndNode);
                    }
                    _taskRowModule.GetGeneralMoveTaskRow(passToPickePath, moveTask, task, netClientObject);
                    // The charge action row is added after the move rows, so it runs once the car
                    // reaches the charge node.
                    _taskRowModule.GetChargeActionTaskRow(netClientObject);

                }

                return true;
            }
            catch (Exception ex)
            {
                // On failure the car's task id is cleared and its row index is set to IDLE before
                // the error is rethrown with a prefix. Rows appended before the failure stay in
                // TaskModel.TaskRows.
                netClientObject.CarModel.TaskId = string.Empty;
                netClientObject.TaskRowIndex = (int)CarJob.IDLE;
                throw new Exception("充电任务规划异常!" + ex.Message);
            }
        }

        #endregion

        #region 主任务规划 - 任务规划分类 - 待命任务

        /// <summary>
        /// 获取待命任务规划
        /// </summary>
        /// <param name="netClientObject"></param>
        /// <param name="task"></param>
        /// <param name="taskJson"></param>
        /// <returns></returns>
        private bool GetStandByTaskPlan(NetClientObject netClientObject,
            TaskEntity task,
            TaskJson taskJson)
        {
            // Same routing as the charge planner without the charge action: a direct move on the
            // same floor, or a move to the lift, a forced stop, and a move from the target floor's
            // lift node. Only TaskInfo[0] is used as the move.
            try
            {
                //获取任务步骤
                if (taskJson.TaskInfo == null) { throw new ArgumentNullException("TaskInfo"); }
                if (taskJson.TaskInfo.Count < 1) { throw new Exception("任务步骤少于1步"); }

                var singleGeneralTask = GetSingleMoveTask(taskJson);
                var moveTask = singleGeneralTask.MoveTask_A;
                //获取小车楼层与目标点楼层
                var carFloor = netClientObject.CarObject.Floor;
                var nodeFloor = _nodeRepository.GetFloor(moveTask.EndNode);

                //如果小车在同一层-直接移动
                if (carFloor == nodeFloor)
                {
                    //获取坐标
                    Point point = GetNodePoint(moveTask.EndNode);
                    //移动路径
                    XPath oPath = _routePlanModule
                        .GetFirstMovePath(new Point(netClientObject.CarObject.CarX, netClientObject.CarObject.CarY),
                        point, moveTask.EndNode, netClientObject, carFloor);

                    // As in the charge planner, a null or empty path aborts planning, and the
                    // catch below resets the car.
                    if (oPath == null || oPath.PathNodeList.Count == 0)
                    {
                        throw new Exception("路线规划异常,目标点:" + moveTask.EndNode);
                    }
                    _taskRowModule.GetFirstMoveTaskRow(oPath, singleGeneralTask, task, netClientObject);
                }
                else
                {
                    //执行此步
                    string fromElevatorNode = GetElevatorNode(carFloor);
                    if (string.IsNullOrEmpty(fromElevatorNode))
                    {
                        throw new Exception(string.Format("未找到对应提升机/电梯储位信息! 楼层编号:{0}", carFloor));
                    }
                    Point fromPoint = GetNodePoint(fromElevatorNode);
                    XPath oPath = _routePlanModule
                        .GetFirstMovePath(new Point(netClientObject.CarObject.CarX, netClientObject.CarObject.CarY),
                        fromPoint,
                        fromElevatorNode,
                        netClientObject, carFloor);

                    if (oPath == null || oPath.PathNodeList.Count == 0)
                    {
                        throw new Exception("路线规划异常,目标点:" + fromElevatorNode);
                    }

                    _taskRowModule.GetFirstMoveTaskRow(oPath, singleGeneralTask, task, netClientObject);

                    //提升片段强制停车
                    var lastTaskRow = netClientObject.TaskModel.TaskRows.LastOrDefault();
                    // Forces a stop at the end of the first leg so the car waits at the lift
                    // before the second-floor leg.
                    if (lastTaskRow != null && lastTaskRow.NeedStop != (int)TaskRowNeedStop.Stop)
                    {
                        lastTaskRow.NeedStop = (int)TaskRowNeedStop.Stop;
                    }

                    //获取提升机接驳点
                    string toElevatorNode = GetElevatorNode(nodeFloor);
                    if (string.IsNullOrEmpty(toElevatorNode))
                    {
                        throw new Exception(string.Format("未找到对应提升机/电梯储位信息! 楼层编号:{0}", nodeFloor));
                    }
                    Point toPoint = GetNodePoint(toElevatorNode);

                    //获取储位线路
                    string lineName = _lineRepository.GetLineName(toElevatorNode);
                    //目标点坐标
                    Point destPoint = GetNodePoint(moveTask.EndNode);

                    // The second leg starts at the target floor's lift node on that node's line;
                    // only a null path counts as a failure.
                    XPath passToPickePath = _routePlanModule
                        .GetPassToPickMovePath(toPoint, destPoint, lineName, moveTask.EndNode, netClientObject, nodeFloor);
                    if (passToPickePath == null)
                    {
                        throw new Exception("路线规划异常,目标点:" + moveTask.EndNode);
                    }
                    _taskRowModule.GetGeneralMoveTaskRow(passToPickePath, moveTask, task, netClientObject);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Resets the car to no task and an IDLE row index, then rethrows with the standby
                // prefix, which the caller turns into errorMes.
                netClientObject.CarModel.TaskId = string.Empty;
                netClientObject.TaskRowIndex = (int)CarJob.IDLE;
                throw new Exception("待命任务规划异常! " + ex.Message);
            }
        }

        #endregion

        #region 主任务规划 - 任务规划分类 - 非标任务

        /// <summary>
        /// 获取非标任务规划
        /// </summary>
        /// <param name="netClientObject"></param>
        /// <param name="task"></param>
        /// <param name="taskJson"></param>
        /// <returns></returns>
        private bool GetNonStandardTaskPlan(
            NetClientObject netClientObject,
            TaskEntity task,
            TaskJson taskJson)
        {
            // Walks every step in order, and each Move, Pick or Drop appends its own rows. A
            // step's start point is taken from the end point of the rows appended so far. Steps
            // with any other GeneralType are skipped. A Move must stay on the expected floor, and
            // each handled step updates that floor.
            try
            {
                //获取任务步骤
                if (taskJson.TaskInfo == null) { throw new ArgumentNullException("TaskInfo"); }
                if (taskJson.TaskInfo.Count == 0) { throw new Exception("任务步骤信息为空!"); }


                // Expected floor of the car at the current step: it starts at the car's live floor
                // and is set to each handled step's end node floor.
                int floor = netClientObject.CarObject.Floor;
                //遍历任务步骤信息
                for (int i = 0; i < taskJson.TaskInfo.Count; i++)
                {
                    var taskInfoMes = taskJson.TaskInfo[i];
                    // GeneralType strings are matched exactly and are case-sensitive, so a step
                    // labelled "move" falls through without adding rows or changing the floor.
                    switch (taskInfoMes.GeneralType)
                    {
                        case "Move":
                            //解析Move
                            var moveTask = JsonConvert
                                .DeserializeObject<MoveTask>(taskInfoMes.TaskMes);
                            if (moveTask == null) { throw new ArgumentNullException("moveTask"); }
                            //移动路线中任何不跨楼层 - 校验任务是否为跨楼层任务
                            var nodeFloor = _nodeRepository.GetFloor(moveTask.EndNode);
                            // Move steps never cross floors here. Example: with floor 1 and an
                            // EndNode on floor 2, planning stops with the cross-floor error.
                            if (floor != nodeFloor) { throw new Exception("路线规划为跨楼层，路线规划不通!"); }

                            // Type 1 is a move that must be followed by a Pick. It is planned as a
                            // first move from the car's position, or from the end of earlier rows
                            // when any exist.
                            if (moveTask.Type == 1)
                            {
                                Point startPoint = new Point(netClientObject.CarObject.CarX, netClientObject.CarObject.CarY);
                                // Rows whose four coordinates are all zero carry no segment, so
                                // the search skips them and finds the last row with a real end
                                // point (X2, Y2).
                                var lastTaskRow = netClientObject.TaskModel.TaskRows.LastOrDefault(
                                    x => x.X1 != 0 || x.Y1 != 0 || x.X2 != 0 || x.Y2 != 0);

                                if (netClientObject.TaskModel.TaskRows.Count != 0)
                                {
                                    if (lastTaskRow != null)
                                    {
                                        startPoint = new Point(lastTaskRow.X2, lastTaskRow.Y2);
                                    }
                                }

                                // Look-ahead to the next step: if the Move is the last step, or
                                // the next step is not a Pick, the task is rejected.
                                var pickTaskInfoMes = (i + 1 < taskJson.TaskInfo.Count ? taskJson.TaskInfo[i + 1] : null);
                                if (pickTaskInfoMes == null || pickTaskInfoMes.GeneralType != "Pick")
                                {
                                    throw new Exception("下一个流程不为取货流程!");
                                }

                                GeneralTask generalTask = new GeneralTask
                                {
                                    MoveTask_A = moveTask,
                                    PickTask = JsonConvert.DeserializeObject<PickTask>(pickTaskInfoMes.TaskMes)
                                };

                                // Only the Move and the following Pick are combined here. The Pick
                                // step is still visited by the loop on the next iteration and
                                // handled by the Pick case.
                                _taskRowModule.GetFirstMoveTaskRow(startPoint, generalTask, task, netClientObject);
                            }
                            else if (moveTask.Type == 2)
                            {
                                // Type 2 is a move that must be followed by a Drop; it looks back
                                // one step to choose between two row builders.
                                var dropTaskInfoMes = (i + 1 < taskJson.TaskInfo.Count ? taskJson.TaskInfo[i + 1] : null);
                                if (dropTaskInfoMes == null || dropTaskInfoMes.GeneralType != "Drop")
                                {
                                    throw new Exception("下一个流程不为放货流程!");
                                }

                                var toPassPick = false;
                                // If the previous step was a Type 3 Move, the car has just moved
                                // toward a pass-pick point. The drop leg then continues from
                                // there, via GetPassToDropTaskRow.
                                var beforeTaskInfoMes = (i - 1 >= 0 ? taskJson.TaskInfo[i - 1] : null);
                                if (beforeTaskInfoMes != null)
                                {
                                    if (beforeTaskInfoMes.GeneralType == "Move")
                                    {
                                        var beforeMoveTask = JsonConvert
                                                .DeserializeObject<MoveTask>(beforeTaskInfoMes.TaskMes);
                                        if (beforeMoveTask == null) { throw new Exception("上一步Move步骤解析异常!"); }

                                        if (beforeMoveTask.Type == 3)
                                        {
                                            toPassPick = true;
                                        }
                                    }
                                }

                                if (toPassPick)
                                {
                                    //判断为一楼去提升机取货 - 放货任务一块执行
                                    var lastTaskRow = netClientObject.TaskModel.TaskRows.LastOrDefault(
                                        x => x.X1 != 0 || x.Y1 != 0 || x.X2 != 0 || x.Y2 != 0);
                                    // Continues from the end point and line of the last row with
                                    // coordinates, so an earlier step must have produced such a
                                    // row.
                                    Point fromPoint = new Point(lastTaskRow.X2, lastTaskRow.Y2);
                                    string line = lastTaskRow.LineName;
                                    _taskRowModule
                                        .GetPassToDropTaskRow(fromPoint, line, moveTask, task, netClientObject);
                                }
                                else
                                {
                                    var lastTaskRow = netClientObject.TaskModel.TaskRows.LastOrDefault(
                                        x => x.X1 != 0 || x.Y1 != 0 || x.X2 != 0 || x.Y2 != 0);
                                    Point startPoint = new Point(lastTaskRow.X2, lastTaskRow.Y2);

                                    //本组的取货: 此步之前最近的取货步骤
                                    var pickTaskInfoMes = taskJson.TaskInfo.Take(i).LastOrDefault(x => x.GeneralType == "Pick");
                                    // The pick for this drop is the nearest Pick step before index
                                    // i, found with Take(i). Example: in Move, Pick, Move(2),
                                    // Drop, step 2 pairs with step 1. The start point also needs
                                    // an earlier row with coordinates.
                                    GeneralTask generalTask = new GeneralTask
                                    {
                                        PickTask = JsonConvert.DeserializeObject<PickTask>(pickTaskInfoMes.TaskMes),
                                        MoveTask_B = moveTask,
                                        DropTask = JsonConvert.DeserializeObject<DropTask>(dropTaskInfoMes.TaskMes)
                                    };

                                    // Builds the pick-to-drop leg from the Pick, this Move and the
                                    // following Drop; the Drop step is still visited on the next
                                    // iteration.
                                    _taskRowModule.GetPickToDropTaskRow(
                                        startPoint,
                                        generalTask,
                                        task, netClientObject);
                                }
                            }
                            else if (moveTask.Type == 3 && i == 0)
                            {
                                //通过取货完成部分
                                Point startPoint = new Point(netClientObject.CarObject.CarX, netClientObject.CarObject.CarY);
                                // Type 3 as the first step is a move toward a pass-pick point with
                                // no action row. Its start is the car's position, or the end of
                                // existing coordinate rows when any exist.
                                var lastTaskRow = netClientObject.TaskModel.TaskRows.LastOrDefault(
                                    x => x.X1 != 0 || x.Y1 != 0 || x.X2 != 0 || x.Y2 != 0);
                                if (netClientObject.TaskModel.TaskRows.Count != 0)
                                {
                                    if (lastTaskRow != null)
                                    {
                                        startPoint = new Point(lastTaskRow.X2, lastTaskRow.Y2);
                                    }
                                }

                                GeneralTask generalTask = new GeneralTask
                                {
                                    MoveTask_A = moveTask
                                };
                                // The end node is stored on the shared TaskModel as PickNode
                                // before the rows are built, so the row module and later steps can
                                // read it.
                                netClientObject.TaskModel.PickNode = moveTask.EndNode;
                                _taskRowModule.GetMoveToPassPickTaskRowNoAction(startPoint,
                                      generalTask,
                                      task, netClientObject);
                            }
                            else if (moveTask.Type == 3 && i != 0)
                            {
                                //判断是否要完成取货然后完成通过取货动作
                                var toPassPick = false;
                                PickTask pickTask = null;
                                // For Type 3 after the first step, a Pick just before this Move
                                // means the leg starts at that Pick's node, on that node's line,
                                // rather than at the end of existing rows.
                                var beforeTaskInfoMes = (i - 1 >= 0 ? taskJson.TaskInfo[i - 1] : null);
                                if (beforeTaskInfoMes != null)
                                {
                                    if (beforeTaskInfoMes.GeneralType == "Pick")
                                    {
                                        pickTask = JsonConvert
                                                .DeserializeObject<PickTask>(beforeTaskInfoMes.TaskMes);
                                        if (pickTask == null) { throw new Exception("上一步Pick步骤解析异常!"); }

                                        toPassPick = true;
                                    }
                                }

                                if (toPassPick)
                                {
                                    // The start point and line come from the Pick's EndNode
                                    // through the repositories, and DropNode is set to this Move's
                                    // EndNode.
                                    var fromPoint = GetNodePoint(pickTask.EndNode);
                                    var line = _lineRepository.GetLineName(pickTask.EndNode);
                                    netClientObject.TaskModel.DropNode = moveTask.EndNode;
                                    GeneralTask generalTask = new GeneralTask
                                    {
                                        PickTask = pickTask,
                                        MoveTask_B = moveTask
                                    };

                                    _taskRowModule
                                        .GetPickToPassTaskRowNoAction(fromPoint, line, generalTask, task, netClientObject);
                                }
                                else
                                {
                                    // No Pick before this Move: the leg continues from the last
                                    // row with coordinates. If there is no such row, this step
                                    // adds nothing.
                                    var lastTaskRow = netClientObject.TaskModel.TaskRows.LastOrDefault(
                                        x => x.X1 != 0 || x.Y1 != 0 || x.X2 != 0 || x.Y2 != 0);

                                    if (lastTaskRow != null)
                                    {
                                        Point startPoint = new Point(lastTaskRow.X2, lastTaskRow.Y2);
                                        string startLineName = lastTaskRow.LineName;
                                        // Finds every map line that starts or ends exactly at the
                                        // start point, so the leg can leave along a different line
                                        // than the one it arrived on.
                                        var lastLines = _lineData.Lines.Where(c => c.Line.sPoint.Equals(startPoint) || c.Line.ePoint.Equals(startPoint)).ToList();
                                        if (lastLines != null && lastLines.Count > 1)
                                        {
                                            // With two or more lines at that point, the first one
                                            // whose name differs from the arriving line is used.
                                            // If every matching line has the arriving line's name,
                                            // First throws, and the catch turns this into a
                                            // planning error.
                                            var endLine = lastLines.Where(c => !c.Name.Equals(startLineName)).First();
                                            if (endLine != null)
                                            {
                                                startLineName = endLine.Name;
                                            }
                                        }

                                        // pickTask is null on this path, so the GeneralTask
                                        // carries only the Move as MoveTask_B plus the DropNode
                                        // set on TaskModel.
                                        netClientObject.TaskModel.DropNode = moveTask.EndNode;
                                        GeneralTask generalTask = new GeneralTask
                                        {
                                            PickTask = pickTask,
                                            MoveTask_B = moveTask
                                        };

                                        _taskRowModule
                                            .GetPickToPassTaskRowNoAction(startPoint, startLineName, generalTask, task, netClientObject);
                                    }
                                }

                            }

                            // Any Move, including types other than 1, 2 or 3 that add no rows,
                            // updates the expected floor to its end node's floor.
                            floor = nodeFloor;
                            break;
                        case "Pick":
                            //解析Pick
                            var pickTaskInfo = JsonConvert
                                .DeserializeObject<PickTask>(taskInfoMes.TaskMes);

                            if (pickTaskInfo == null) { throw new ArgumentNullException("pickTask"); }
                            // A Pick starts at the car's position, or at the end of the last row
                            // with coordinates, and ends at its node's parsed coordinates.
                            Point startPickPoint = new Point(netClientObject.CarObject.CarX, netClientObject.CarObject.CarY);
                            var pickLastTaskRow = netClientObject.TaskModel.TaskRows.LastOrDefault(
                                x => x.X1 != 0 || x.Y1 != 0 || x.X2 != 0 || x.Y2 != 0);
                            if (pickLastTaskRow != null)
                            {
                                startPickPoint = new Point(pickLastTaskRow.X2, pickLastTaskRow.Y2);
                            }
                            Point pickEndPoint = GetNodePoint(pickTaskInfo.EndNode);
                            _taskRowModule.GetPickTaskRow(startPickPoint, pickEndPoint, pickTaskInfo, netClientObject);
                            // The floor is taken from the pick node without the floor check that
                            // Move steps get.
                            floor = _nodeRepository.GetFloor(pickTaskInfo.EndNode);

                            break;
                        case "Drop":
                            //解析Drop
                            var dropTaskInfo = JsonConvert
                                .DeserializeObject<DropTask>(taskInfoMes.TaskMes);

                            if (dropTaskInfo == null) { throw new ArgumentNullException("dropTask"); }

                            var dropLastTaskRow = netClientObject.TaskModel.TaskRows.LastOrDefault(
                                x => x.X1 != 0 || x.Y1 != 0 || x.X2 != 0 || x.Y2 != 0);
                            // A Drop has no fallback to the car's position: it needs an earlier
                            // row with coordinates, or planning fails.
                            if (dropLastTaskRow == null) { throw new ArgumentNullException("dropLastTaskRow"); }

                            Point startDropPoint = new Point(dropLastTaskRow.X2, dropLastTaskRow.Y2);
                            Point endDropPoint = GetNodePoint(dropTaskInfo.EndNode);
                            _taskRowModule.GetDropTaskRow(startDropPoint, endDropPoint, dropTaskInfo, netClientObject);
                            // After the drop row, the expected floor becomes the drop node's floor
                            // for any following Move.
                            floor = _nodeRepository.GetFloor(dropTaskInfo.EndNode);
                            break;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // The same reset as the other planners: the task id is cleared and the row index
                // set to IDLE before rethrowing with the non-standard prefix.
                netClientObject.CarModel.TaskId = string.Empty;
                netClientObject.TaskRowIndex = (int)CarJob.IDLE;
                throw new Exception("非标任务规划异常! " + ex.Message);
            }
        }

        #endregion

        #endregion

        #region 主任务规划 - 主任务方法

        #region 获取任务计划模式

        /// <summary>
        /// 获取任务规划模式
        /// </summary>
        /// <param name="taskJson">任务步骤对象</param>
        /// <returns>任务计划模式</returns>
        private PlanMode GetPlanMode(TaskJson taskJson)
        {
            // The task type decides first. StandBy and Charge win regardless of the steps, and
            // only other types are classified by their step pattern. TaskInfo is read without a
            // null check here.
            if (taskJson.TaskType == TaskType.StandBy)
            { return PlanMode.StandBy; }
            else if (taskJson.TaskType == TaskType.Charge)
            { return PlanMode.Charge; }

            var taskInfoList = taskJson.TaskInfo;
            // Exact shapes only: two steps Move, Pick give SinglePick, and four steps Move, Pick,
            // Move, Drop give SingleGeneral. Any other order at these counts falls through to
            // NonStandard.
            if (taskInfoList.Count == 2)
            {
                if (taskInfoList[0].GeneralType == "Move" && taskInfoList[1].GeneralType == "Pick")
                {
                    return PlanMode.SinglePick;
                }
            }
            else if (taskInfoList.Count == 4)
            {
                if (taskInfoList[0].GeneralType == "Move" && taskInfoList[1].GeneralType == "Pick" &&
                    taskInfoList[2].GeneralType == "Move" && taskInfoList[3].GeneralType == "Drop")
                {
                    return PlanMode.SingleGeneral;
                }
            }
            else if (taskInfoList.Count > 4)
            {
                // More than four steps are MutiGeneral only if the count is a multiple of four and
                // every group of four is Move, Pick, Move, Drop. Example: eight steps check groups
                // starting at 0 and 4, and a Drop missing at index 7 gives NonStandard.
                if (taskInfoList.Count % 4 == 0)
                {
                    bool isAllGeneral = true;
                    for (int i = 0; i < taskInfoList.Count; i = i + 4)
                    {
                        if (taskInfoList[i].GeneralType == "Move" && taskInfoList[i + 1].GeneralType == "Pick" &&
                            taskInfoList[i + 2].GeneralType == "Move" && taskInfoList[i + 3].GeneralType == "Drop")
                        {
                            isAllGeneral = true;
                            continue;
                        }
                        else
                        {
                            isAllGeneral = false;
                            break;
                        }
                    }
                    if (isAllGeneral) { return PlanMode.MutiGeneral; }
                }
            }
            // Reached by counts 0, 1, 3 and non-multiples of four above four, and by any pattern
            // mismatch.
            return PlanMode.NonStandard;
        }
        #endregion

        #region 获取储位坐标

        /// <summary>
        /// 获取储位坐标
        /// </summary>
        /// <param name="nodeName">储位名称</param>
        /// <returns></returns>
        private Point GetNodePoint(string nodeName)
        {
            // The repository returns the node's coordinates as a string, and Point.Parse converts
            // it. An unknown node or a badly formed string fails inside the parse and surfaces as
            // a planning error.
            return Point.Parse(_nodeRepository.GetNodePoint(nodeName));
        }

        #endregion

        #region 获取提升机接驳储位
        /// <summary>
        /// 获取楼层提升机储位
        /// </summary>
        /// <param name="floor">楼层编号</param>
        /// <returns>储位名称</returns>
        private string GetElevatorNode(int floor)
        {
            // Only floors 1 and 2 map to a lift node. Any other floor returns an empty string,
            // which the charge and standby planners reject.
            switch (floor)
            {
                case 1:
                    return "SJ1";
                case 2:
                    return "SJ2";
                default:
                    return string.Empty;
            }
        }
        #endregion

        #region 获取单取单放任务步骤信息
        /// <summary>
        /// 获取单取单放任务步骤信息
        /// </summary>
        /// <param name="taskJson"></param>
        /// <returns></returns>
        private GeneralTask GetSingleGeneralTask(TaskJson taskJson)
        {
            // Requires exactly four steps and maps them by position to MoveTask_A, PickTask,
            // MoveTask_B and DropTask. Step types are not checked, and any failure is rethrown
            // with this method's prefix.
            try
            {
                //获取任务步骤
                if (taskJson == null) { throw new ArgumentNullException("taskJson"); }
                if (taskJson.TaskInfo.Count == 0) { throw new Exception("任务步骤为空"); }
                //简单判断是否为标准单取单放任务
                if (taskJson.TaskInfo.Count != 4) { throw new Exception("任务不为标准单取单放任务"); }

                //返回取放货任务结果
                return new GeneralTask
                {
                    MoveTask_A = JsonConvert.DeserializeObject<MoveTask>(taskJson.TaskInfo[0].TaskMes),
                    PickTask = JsonConvert.DeserializeObject<PickTask>(taskJson.TaskInfo[1].TaskMes),
                    MoveTask_B = JsonConvert.DeserializeObject<MoveTask>(taskJson.TaskInfo[2].TaskMes),
                    DropTask = JsonConvert.DeserializeObject<DropTask>(taskJson.TaskInfo[3].TaskMes)
                };
            }
            catch (Exception e)
            {
                throw new Exception("获取单取单放任务步骤信息异常! " + e.Message);
            }
        }
        #endregion

        #region 获取多取多放任务步骤信息
        /// <summary>
        /// 获取多取多放任务步骤信息
        /// </summary>
        /// <param name="taskJson"></param>
        /// <returns></returns>
        private List<GeneralTask> GetMutiGeneralTasks(TaskJson taskJson)
        {
            try
            {
                //获取任务步骤
                if (taskJson == null) { throw new ArgumentNullException("taskJson"); }
                if (taskJson.TaskInfo.Count == 0) { throw new Exception("任务步骤为空"); }
                //简单判断是否为标准多取多放任务
                if (taskJson.TaskInfo.Count % 4 != 0) { throw new Exception("任务不为标准多取多放任务"); }

                //任务集合
                List<GeneralTask> generalTasks = new List<GeneralTask>();
                // Each block of four steps becomes one GeneralTask in the same positional order.
                // Example: twelve steps yield three GeneralTasks from indexes 0, 4 and 8.
                for (int i = 0; i < taskJson.TaskInfo.Count; i = i + 4)
                {
                    generalTasks.Add(
                        new GeneralTask
                        {
                            MoveTask_A = JsonConvert.DeserializeObject<MoveTask>(taskJson.TaskInfo[i].TaskMes),
                            PickTask = JsonConvert.DeserializeObject<PickTask>(taskJson.TaskInfo[i + 1].TaskMes),
                            MoveTask_B = JsonConvert.DeserializeObject<MoveTask>(taskJson.TaskInfo[i + 2].TaskMes),
                            DropTask = JsonConvert.DeserializeObject<DropTask>(taskJson.TaskInfo[i + 3].TaskMes)
                        }
                    );
                }

                return generalTasks;
            }
            catch (Exception e)
            {
                throw new Exception("获取多取多放任务步骤信息异常! " + e.Message);
            }
        }
        #endregion

        #region 获取单取任务步骤信息
        /// <summary>
        /// 获取单取任务步骤信息
        /// </summary>
        /// <param name="taskJson"></param>
        /// <returns></returns>
        private GeneralTask GetSinglePickGeneralTask(TaskJson taskJson)
        {
            // Requires exactly two steps, read as a MoveTask then a PickTask; MoveTask_B and
            // DropTask stay unset.
            try
            {
                //获取任务步骤
                if (taskJson == null) { throw new ArgumentNullException("taskJson"); }
                if (taskJson.TaskInfo.Count == 0) { throw new Exception("任务步骤为空"); }
                //简单判断是否为标准单取货任务
                if (taskJson.TaskInfo.Count != 2) { throw new Exception("任务不为标准单取货任务"); }

                //返回取货任务结果
                return new GeneralTask
                {
                    MoveTask_A = JsonConvert.DeserializeObject<MoveTask>(taskJson.TaskInfo[0].TaskMes),
                    PickTask = JsonConvert.DeserializeObject<PickTask>(taskJson.TaskInfo[1].TaskMes),
                };
            }
            catch (Exception e)
            {
                throw new Exception("获取单取货任务步骤信息异常! " + e.Message);
            }
        }
        #endregion

        #region 获取单移动任务步骤信息
        /// <summary>
        /// 获取单移动任务步骤信息
        /// </summary>
        /// <param name="taskJson"></param>
        /// <returns></returns>
        private GeneralTask GetSingleMoveTask(TaskJson taskJson)
        {
            try
            {
                //获取任务步骤
                if (taskJson == null) { throw new ArgumentNullException("taskJson"); }
                // Any non-empty step list is accepted, but only the first step is deserialized, as
                // a MoveTask.
                if (taskJson.TaskInfo.Count == 0) { throw new Exception("任务步骤为空"); }

                //返回移动任务结果
                return new GeneralTask
                {
                    MoveTask_A = JsonConvert.DeserializeObject<MoveTask>(taskJson.TaskInfo[0].TaskMes),
                };
            }
            catch (Exception e)
            {
                throw new Exception("获取单移动任务步骤信息异常! " + e.Message);
            }
        }
        #endregion

        #region 获取放货重规划- 只有放货任务
        /// <summary>
        /// 获取放货重规划任务
        /// </summary>
        /// <param name="dropNode"></param>
        /// <returns></returns>
        private GeneralTask GetDropRePlanGeneralTask(string dropNode)
        {
            //返回放货任务结果
            return new GeneralTask
            {
                MoveTask_B = new MoveTask
                {
                    EndNode = dropNode,
                    Type = 2,
                    Direction = 1
                },

                DropTask = new DropTask
                {
                    Type = (int)TaskMesType.Drop_Node,
                    EndNode = dropNode
                },
            };
        }
        #endregion
        #endregion
    }
}
