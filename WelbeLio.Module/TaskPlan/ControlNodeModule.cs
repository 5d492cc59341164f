/*
 * Drives vehicles through configured control points. When a vehicle's planned point matches a
 * stored node, GetTaskRowBySetting picks the first strategy whose angle window holds the heading
 * to the next point. It then appends fork-height or short straight/reverse task rows to the
 * client's task, or tags the last row with the node, step and stop flag. When a vehicle reports a
 * node step, TrackControlNodeInfo sends a hand-back command and runs external-interface read/write
 * handshakes in a background task, then, if a stop was configured, repeatedly sends a stop-recover
 * command. Both entry points first call Initialize and swallow every exception.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using AutoMapper;
using EasyNetQ;
using WelbeLio.Common.BaseElement;
using WelbeLio.Common.Enums;
using WelbeLio.Common.Helpers;
using WelbeLio.Core.Models;
using WelbeLio.Core.Models.ControlNode;
using WelbeLio.Core.Models.Task;
using WelbeLio.Entity.ControlNode;
using WelbeLio.IModule.TaskPlan;
using WelbeLio.IRepository.ControlNode;
using WelbeLio.IRepository.Map;
using Newtonsoft.Json;
namespace WelbeLio.Module.TaskPlan
{
    public class ControlNodeModule : IControlNodeModule
    {

        private readonly INodeRepository _nodeRepository;
        private readonly IControlNodeRepository _controlNodeRepository;
        private readonly IControlNodeInterfaceRepository _controlNodeInterfaceRepository;
        /// <summary>
        /// Upper bound for each interface handshake poll and for the StopRecover resend loop;
        /// defaults to 10 minutes.
        /// </summary>
        public TimeSpan TrackTimeOut { get; set; } = TimeSpan.FromMinutes(10);
        /// <summary>
        /// 构造函数
        /// </summary>
        public ControlNodeModule(INodeRepository nodeRepository, IControlNodeRepository controlNodeRepository, IControlNodeInterfaceRepository controlNodeInterfaceRepository)
        {
            _nodeRepository = nodeRepository;
            _controlNodeRepository = controlNodeRepository;
            _controlNodeInterfaceRepository = controlNodeInterfaceRepository;
        }
        /// <summary>
        /// Snapshot of every control node row; Initialize replaces it on each call, and the
        /// background task in TrackControlNodeInfo reads whichever list is current when it runs.
        /// </summary>
        public List<ControlNodeEntity> ControlNodeLst { get; set; }

        /// <summary>
        /// Reloads all rows, then for each distinct node name syncs the stored "x,y" point with the
        /// node repository's current point; the list is reloaded a second time only if some name
        /// was updated.
        /// </summary>
        private void Initialize()
        {
            //先同步数据
            ControlNodeLst = _controlNodeRepository.Query();

            var controlNames = ControlNodeLst.Select(c => c.Name).Distinct().ToList();
            bool isDoSth = false;
            foreach (var nodeName in controlNames)
            {
                var nowPoint = _nodeRepository.GetNodePoint(nodeName);
                // Only the first row of the name is compared, but the update below rewrites
                // NodePoint on every row with that name.
                var node = ControlNodeLst.Where(c => c.Name == nodeName).First();
                if (node.NodePoint != nowPoint)
                {
                    isDoSth = true;
                    _controlNodeRepository.Update(c => new ControlNodeEntity() { NodePoint = nowPoint }, c => c.Name == nodeName);
                }
            }
            if (isDoSth)
            {
                ControlNodeLst = _controlNodeRepository.Query();
            }
        }

        /// <summary>
        /// Requires carClient.TaskModel.TaskRows to be non-empty, since the last row supplies line,
        /// map, floor and speed data; runAction is replaced only when a straight or reverse step is
        /// generated.
        /// </summary>
        public void GetTaskRowBySetting(Point prePoint, Point nowPoint, Point nextPoint, ref RunAction runAction, NetClientObject carClient)
        {
            // Any exception ends the method silently, keeping whatever rows were already added.
            try
            {
                //是否可以查询到控制点数据
                Initialize();
                // NodePoint is an "x,y" string matched within 2 units on each axis by
                // PointCompare.
                if (ControlNodeLst.Count(c => PointCompare(c.NodePoint, nowPoint)) == 0)
                {
                    return;
                }
                //得到当前点所对应的所有配置的所有数据
                var allCurrentConfig = ControlNodeLst.Where(t => PointCompare(t.NodePoint, nowPoint)).OrderBy(t => t.MajorStepNo).ThenBy(t => t.StepNo).ToList();
                //当前控制点不启用，则直接跳过
                if (allCurrentConfig.Where(c => c.Enable == 1).Count() == 0)
                {
                    return;
                }
                bool isMath = false;
                int thisStrategyNo = 1;
                // Strategies are tried in order of first appearance in the list sorted by
                // MajorStepNo then StepNo, and only the first row of each strategy supplies the
                // angle window; once any row at the point is enabled, all rows, enabled or not,
                // take part from here on.
                foreach (var item in allCurrentConfig.Select(c => c.StrategyNo).Distinct())
                {
                    // Heading of the segment from the current point to the next planned point,
                    // tested against each strategy's window.
                    double angle = MathHelper.GetAngleByTwoPoints(nowPoint, nextPoint);
                    var thisWhere = allCurrentConfig.Where(c => c.StrategyNo == item).First();
                    if (IsInlimitOrientation(angle, thisWhere))
                    {
                        thisStrategyNo = item;
                        isMath = true;
                        break;
                    }
                }
                //不满足当个角度，则直接退出
                if (!isMath) { return; }
                var oldRow = carClient.TaskModel.TaskRows.Last();
                allCurrentConfig = allCurrentConfig.Where(c => c.StrategyNo == thisStrategyNo).ToList();
                //1. 顺序执行事件，直到遇到动作
                var marjorNos = allCurrentConfig.Select(t => t.MajorStepNo).Distinct().OrderBy(t => t).ToList();
                // Major steps are walked in ascending order; a step holding a motion action yields
                // a new task row, while other steps are left to TrackControlNodeInfo once the
                // vehicle reports them.
                for (int i = 0; i < marjorNos.Count; i++)
                {
                    var marjorNo = marjorNos[i];//1,2 (配置行的大步骤 1,1,2)
                    var marjorNoConfigs = allCurrentConfig.Where(c => c.MajorStepNo == marjorNo).ToList();
                    // execConfig is the step's lowest StepNo row; if that row's action is not one
                    // of the four motion types, neither branch below runs and no row is added for
                    // this step.
                    if (marjorNoConfigs.Count(c => c.Action == (int)ActionType.定位上升 || c.Action == (int)ActionType.定位下降 || c.Action == (int)ActionType.小车直行 || c.Action == (int)ActionType.小车后退) > 0)
                    {
                        var execConfig = marjorNoConfigs.First();//权重最小执行

                        // The new row's NeedStop comes from the first row of exactly MajorStepNo +
                        // 1, or 0 if no such step exists, so steps 1 and 3 with no step 2 give 0.
                        var thisStepConifg = allCurrentConfig.Where(c => c.MajorStepNo == marjorNo + 1).FirstOrDefault();//下一步的配置
                        var action = ConvertToEnum<ActionType>(execConfig.Action);
                        if (action == ActionType.定位上升 || action == ActionType.定位下降)
                        {
                            // Rise adds the difference and lower subtracts it: TineInitial 100 and
                            // TineDifference 20 give 120 or 80.
                            var execTine = action == ActionType.定位上升 ? execConfig.TineInitial + execConfig.TineDifference : execConfig.TineInitial - execConfig.TineDifference;
                            // Index takes the client's counter and then increments it, so rows
                            // added in one call get consecutive indexes.
                            var taskRow = new TaskRow()
                            {
                                Index = carClient.TaskRowIndex++,
                                TineHeight = execTine,
                                NeedStop = thisStepConifg != null ? thisStepConifg.NeedStop : 0,
                                ControlNodeName = execConfig.Name,
                                StrategyNo = thisStrategyNo,
                                CurrentStepNo = marjorNo,
                                LineName = oldRow.LineName,
                                MapNum = oldRow.MapNum,
                                Floor = oldRow.Floor,
                            };
                            carClient.TaskModel.TaskRows.Add(taskRow);
                        }
                        else if (action == ActionType.小车直行 || action == ActionType.小车后退)
                        {
                            // Straight continues along the prePoint-to-nowPoint heading and
                            // reverse goes back toward prePoint, each for MoveDistance measured
                            // from nowPoint.
                            var directionFlag = action == ActionType.小车直行 ? 1 : -1;
                            var newPoint = directionFlag == 1 ? MathHelper.GetPointByAngleDis(nowPoint, execConfig.MoveDistance, MathHelper.GetAngleByTwoPoints(prePoint, nowPoint)) : MathHelper.GetPointByAngleDis(nowPoint, execConfig.MoveDistance, MathHelper.GetAngleByTwoPoints(nowPoint, prePoint));
                            // If several major steps move the vehicle, the last one's target is
                            // what the caller receives.
                            runAction = new RunAction()
                            {
                                IsRunAction = true,
                                NextPoint = newPoint
                            };
                            // Coordinates are cast to int, truncating any fraction.
                            var taskRow = new TaskRow()
                            {
                                Index = carClient.TaskRowIndex++,
                                Direction = directionFlag,
                                X1 = (int)nowPoint.X,
                                Y1 = (int)nowPoint.Y,
                                X2 = (int)newPoint.X,
                                Y2 = (int)newPoint.Y,
                                MaxSpeed = oldRow.MaxSpeed,
                                DistanceOffset = oldRow.DistanceOffset,
                                NeedStop = thisStepConifg != null ? thisStepConifg.NeedStop : 0,
                                ControlNodeName = execConfig.Name,
                                StrategyNo = thisStrategyNo,
                                CurrentStepNo = marjorNo,
                                LineName = oldRow.LineName,
                                MapNum = oldRow.MapNum,
                                Floor = oldRow.Floor,
                            };
                            carClient.TaskModel.TaskRows.Add(taskRow);
                        }
                    }
                    else
                    {
                        // Non-motion steps only change the existing last row, and only when they
                        // are the first major step, so the vehicle reports that node step when it
                        // reaches the point.
                        if (i == 0)
                        {
                            // Stop is requested if any row of the step has NeedStop 1.
                            oldRow.NeedStop = marjorNoConfigs.Count(c => c.NeedStop == 1) > 0 ? 1 : 0;
                            oldRow.ControlNodeName = marjorNoConfigs.Select(c => c.Name).FirstOrDefault();
                            oldRow.StrategyNo = thisStrategyNo;
                            oldRow.CurrentStepNo = marjorNo;
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Reacts to the node, step and strategy the vehicle reports; preStepNoModel holds the last
        /// processed triple so a repeated report returns early, and the handshakes run on a
        /// fire-and-forget task whose exceptions the catch below never sees.
        /// </summary>
        public void TrackControlNodeInfo(NetClientObject carClient, ref PreStepNoModel preStepNoModel)
        {
            try
            {
                string controlNodeName = carClient.CarObject.ControlNodeName;
                int currentStepNo = carClient.CarObject.CurrentStepNo;
                int thisStrategyNo = carClient.CarObject.StrategyNo;

                // A vehicle with no node name or with step 0 is not at a control step.
                if (!string.IsNullOrEmpty(controlNodeName) && currentStepNo != 0)
                {
                    Initialize();
                    var thisTaskID = carClient.CarObject.TaskID;

                    if (controlNodeName == preStepNoModel.Name && currentStepNo == preStepNoModel.PreStepNo && thisStrategyNo == preStepNoModel.PreStrategyNo)
                    { return; }
                    preStepNoModel = new PreStepNoModel()
                    {
                        Name = controlNodeName,
                        PreStepNo = currentStepNo,
                        PreStrategyNo = thisStrategyNo
                    };
                    // The hand-back command is sent before any interface handshake starts.
                    HandBack(carClient);
                    Task.Run(async () =>
                    {
                        //获取当前需要执行的操作
                        var configs = ControlNodeLst.Where(c => c.Name == controlNodeName && c.StrategyNo == thisStrategyNo && c.MajorStepNo == currentStepNo).OrderBy(c => c.StepNo).ToList();
                        var nextConfigs = ControlNodeLst.Where(c => c.Name == controlNodeName && c.StrategyNo == thisStrategyNo && c.MajorStepNo == currentStepNo + 1).OrderBy(c => c.StepNo).ToList();
                        bool isFinihsDo = false;
                        //进行各类操作
                        if (configs.Count(c => c.Action == (int)ActionType.定位上升 || c.Action == (int)ActionType.定位下降 || c.Action == (int)ActionType.小车直行 || c.Action == (int)ActionType.小车后退) > 0)
                        {
                            isFinihsDo = true;
                            foreach (var item in nextConfigs)
                            {
                                var actionType = ConvertToEnum<ActionType>(item.Action);//权重最大执行
                                // Each row is awaited in order even after a failure; the result
                                // stays true only if every row returned true, and any
                                // non-interface action returns false, while an empty list leaves
                                // it true.
                                isFinihsDo &= await ExecuteActionRequestAsync(item, actionType, thisTaskID, item.FlagAddress);
                            }
                            var preConfigs = ControlNodeLst.Where(c => c.Name == controlNodeName && c.StrategyNo == thisStrategyNo && c.MajorStepNo == currentStepNo - 1).OrderBy(c => c.StepNo).ToList();
                            if (preConfigs.Any(x => x.NeedStop == 1) && isFinihsDo)
                            {
                                //所有任务都执行完毕，查看之前是否需要先停车
                                await StopRecover(carClient);
                            }
                        }
                        else
                        {
                            isFinihsDo = true;
                            // For a non-motion step, its own interface rows run in StepNo order,
                            // and its own NeedStop decides the stop recovery.
                            foreach (var item in configs.OrderBy(c => c.StepNo).ToList())
                            {
                                var actionType = ConvertToEnum<ActionType>(item.Action);//权重最大执行
                                isFinihsDo &= await ExecuteActionRequestAsync(item, actionType, thisTaskID, item.FlagAddress);
                            }
                            //所有任务都执行完毕，查看之前是否需要先停车
                            if (configs.Any(x => x.NeedStop == 1) && isFinihsDo)
                            {
                                await StopRecover(carClient);
                            }
                        }

                    });
                }
            }
            catch (System.Exception)
            {
            }
        }

        #region 具体实现
        /// <summary>
        /// Sends a JSON TaskModel with only ControlNodeHandBack set to 1; the send is not awaited.
        /// </summary>
        private void HandBack(NetClientObject carClient)
        {
            var controlHandbackCmd = new TaskModel()
            {
                ControlNodeHandBack = 1,
            };
            var json = JsonConvert.SerializeObject(controlHandbackCmd);
            carClient.Client.SendAsync(Encoding.UTF8.GetBytes(json));
        }
        /// <summary>
        /// Only the two external-interface actions do anything; every other action type returns
        /// false.
        /// </summary>
        private async Task<bool> ExecuteActionRequestAsync(ControlNodeEntity node, ActionType requestType, string taskID, string identifyAddress)
        {
            bool isFinishInterface = false;
            switch (requestType)
            {
                case ActionType.外部接口写:
                    isFinishInterface = await ExternalInterfaceWriteAsync(node, taskID, identifyAddress);
                    break;
                case ActionType.外部接口读:
                    isFinishInterface = await ExternalInterfaceReadAsync(node, taskID, identifyAddress);
                    break;
            }
            return isFinishInterface;
        }

        /// <summary>
        /// 外部PLC读取接口操作
        /// </summary>
        private async Task<bool> ExternalInterfaceReadAsync(ControlNodeEntity node, string taskID, string address)
        {
            // Handshake on the read flag: clear it to 0 with the address, retrying every 100 ms
            // for about 2 s, wait 500 ms, set it to 1, then poll every 100 ms until another party
            // sets 2 or TrackTimeOut passes.
            var isClear = false;
            var clearEndTime = DateTime.Now.Add(TimeSpan.FromSeconds(2));
            do
            {
                if (_controlNodeInterfaceRepository.UpdateReadFlag(node.Name, taskID, 0, address))
                {
                    isClear = true;
                }
                await Task.Delay(100);
            }
            while (!isClear && DateTime.Now < clearEndTime);
            // If the flag could not be cleared, the request is never raised.
            if (!isClear)
            {
                return false;
            }

            await Task.Delay(500);
            var isFinish = false;
            var endTime = DateTime.Now.Add(TrackTimeOut);//超时时间
            // If raising the flag to 1 fails, the method returns false without polling.
            if (_controlNodeInterfaceRepository.UpdateReadFlag(node.Name, taskID, 1, address))
            {
                do
                {
                    var controlFlag = _controlNodeInterfaceRepository.QueryReadFlag(node.Name, taskID);
                    isFinish = controlFlag == 2;
                    await Task.Delay(100);
                }
                while (!isFinish && DateTime.Now < endTime);
                // The flag is reset to 0 with a null address whether the wait succeeded or timed
                // out, and only the poll result is returned.
                if (isFinish)
                {
                    _controlNodeInterfaceRepository.UpdateReadFlag(node.Name, taskID, 0, null);
                }
                else
                {
                    _controlNodeInterfaceRepository.UpdateReadFlag(node.Name, taskID, 0, null);
                }
            }
            return isFinish;
        }
        /// <summary>
        /// 外部PLC写入接口操作
        /// </summary>
        private async Task<bool> ExternalInterfaceWriteAsync(ControlNodeEntity node, string taskID, string address)
        {
            // Same clear, raise and poll handshake as the read operation, applied to the write
            // flag.
            var isClear = false;
            var clearEndTime = DateTime.Now.Add(TimeSpan.FromSeconds(2));
            do
            {
                if (_controlNodeInterfaceRepository.UpdateWriteFlag(node.Name, taskID, 0, address))
                {
                    isClear = true;
                }
                await Task.Delay(100);
            }
            while (!isClear && DateTime.Now < clearEndTime);
            if (!isClear)
            {
                return false;
            }

            await Task.Delay(500);
            var isFinish = false;
            var endTime = DateTime.Now.Add(TrackTimeOut);//超时时间
            if (_controlNodeInterfaceRepository.UpdateWriteFlag(node.Name, taskID, 1, address))
            {
                do
                {
                    var controlFlag = _controlNodeInterfaceRepository.QueryWriteFlag(node.Name, taskID);
                    isFinish = controlFlag == 2;
                    await Task.Delay(100);
                }
                while (!isFinish && DateTime.Now < endTime);
                if (isFinish)
                {
                    _controlNodeInterfaceRepository.UpdateWriteFlag(node.Name, taskID, 0, null);
                }
                else
                {
                    _controlNodeInterfaceRepository.UpdateWriteFlag(node.Name, taskID, 0, null);
                }
            }
            return isFinish;
        }


        /// <summary>
        /// Sends a JSON TaskModel with NeedStop 2 every 200 ms, sending at least once, until the
        /// vehicle's reported NeedStop is no longer 1 (returns true) or TrackTimeOut elapses
        /// (returns false).
        /// </summary>
        private async Task<bool> StopRecover(NetClientObject carClient)
        {
            var startTime = DateTime.Now;
            do
            {
                var controlNodeStopModel = new TaskModel()
                {
                    NeedStop = 2,
                };
                var json = JsonConvert.SerializeObject(controlNodeStopModel);
                await carClient.Client.SendAsync(Encoding.UTF8.GetBytes(json));
                await Task.Delay(200);
                if (carClient.CarObject.NeedStop != 1)
                {
                    return true;
                }
            }
            while (DateTime.Now - startTime < TrackTimeOut);

            return false;
        }

        /// <summary>
        /// Maps both limits into 0–360 and measures counterclockwise from the start: with start -30
        /// and end 30, the start becomes 330 and the width 60. Heading 10 gives an offset of 40,
        /// which is inside; heading 180 gives 210, which is outside. A raw span of 360 or more
        /// accepts every heading, and 0.01 of tolerance applies at both edges.
        /// </summary>
        private bool IsInlimitOrientation(double lineAngle, ControlNodeEntity controlNode)
        {
            double tempStart = controlNode.StartAngle < 0 ? 360 + controlNode.StartAngle : controlNode.StartAngle;
            double tempEnd = controlNode.EndAngle < 0 ? 360 + controlNode.EndAngle : controlNode.EndAngle;
            //区间角度
            double tempDis = controlNode.EndAngle - controlNode.StartAngle;
            //线角度自约束区间最小角度起(逆时针)的差距
            double top = ((lineAngle - tempStart) % 360 + 360) % 360;
            //约束区间自最小角度起(逆时针)到最大角度的宽度, 区间角度不小于 360 时为所有方向
            double lower = tempDis >= 360 ? 360 : ((tempEnd - tempStart) % 360 + 360) % 360;
            return top <= lower + 0.01 || 360 - top < 0.01;
        }
        /// <summary>
        /// The name must match an enum member exactly; anything else returns the enum's zero value.
        /// </summary>
        public T ConvertToEnum<T>(string value)
        {
            if (Enum.IsDefined(typeof(T), value))
            {
                return (T)Enum.Parse(typeof(T), value);
            }
            return default(T);
        }
        /// <summary>
        /// Undefined numeric values return the enum's zero value instead of an unnamed enum value.
        /// </summary>
        public T ConvertToEnum<T>(int value)
        {
            if (Enum.IsDefined(typeof(T), value))
            {
                return (T)Enum.ToObject(typeof(T), value);
            }

            return default(T);
        }
        /// <summary>
        /// 求点在哪个象限
        /// </summary>
        /// <param name="p1">点</param>
        /// <param name="p2">原点</param>
        public int GetQuadrant(Point p1, Point p2)
        {
            // Quadrant of p1 relative to p2; points on an axis fall into the first matching
            // quadrant in order 1 to 4, so a zero vector gives 1, and only a NaN coordinate
            // reaches 0.
            var vector = new Point(p1.X - p2.X, p1.Y - p2.Y); //向量
            if (vector.X >= 0 && vector.Y >= 0) //x正轴 + Y正轴
            {
                return 1;
            }
            if (vector.X <= 0 && vector.Y >= 0) //x负轴 + Y正轴
            {
                return 2;
            }
            if (vector.X <= 0 && vector.Y <= 0) //x负轴 + Y负轴
            {
                return 3;
            }
            if (vector.X >= 0 && vector.Y <= 0) //x正轴 + Y负轴
            {
                return 4;
            }
            return 0; //不知道
        }
        /// <summary>
        /// pt1 must be exactly "x,y"; each axis may differ by up to t inclusive, so "100,200"
        /// matches (101.5, 198). Non-numeric parts throw, which the calling methods swallow.
        /// </summary>
        private bool PointCompare(string pt1, Point pt2, int t = 2)
        {
            var pointSplit = pt1.Split(',');
            if (pointSplit.Count() != 2) { return false; }
            if ((Math.Abs(Convert.ToDouble(pointSplit[0]) - pt2.X) <= t) &&
                Math.Abs(Convert.ToDouble(pointSplit[1]) - pt2.Y) <= t)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
      
        #endregion
    }
}
