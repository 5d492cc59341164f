/*
 * Checks route planning and task-row building on small hand-made maps. RouteAlgorithm.SearchPaths
 * is called directly on LineOrientation lists. GetTaskPlan and GetPassToPassTaskRow run on modules
 * wired by hand onto their own database file. The last two tests seed a TestProgram database and
 * use the modules that the running program resolves. Results are compared as point strings joined
 * by spaces or as "line:x1,y1>x2,y2" rows, so the exact text of a point matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SqlSugar;
using WelbeLio.Common.BaseElement;
using WelbeLio.Common.Enums;
using WelbeLio.Core.Models;
using WelbeLio.Core.Models.Agv;
using WelbeLio.Core.Models.ControlNode;
using WelbeLio.Core.Models.Task;
using WelbeLio.Data.Config;
using WelbeLio.Data.Map;
using WelbeLio.Data.Storage;
using WelbeLio.Entity.AgvTask;
using WelbeLio.Entity.ControlNode;
using WelbeLio.Entity.Map;
using WelbeLio.IModule.RoutePlan;
using WelbeLio.IModule.TaskPlan;
using WelbeLio.Module.RoutePlan;
using WelbeLio.Module.TaskPlan;
using WelbeLio.Repository.Config;
using WelbeLio.Repository.ControlNode;
using WelbeLio.Repository.Map;
using WelbeLio.Repository.Storage;
using Xunit;

namespace WelbeLio.Tests
{
    public class RoutePlanTests
    {
        // S(1000,4000) -L1- J1(5000,4000) -L2- J2(9000,4000); J1 -L3- 取货点 P(5000,1000); J2 -L4- 放货点 D(9000,8000); L9 不相连
        private static readonly (string Name, string Start, string End, string EndNode)[] MapLines =
        {
            ("L1", "1000,4000", "5000,4000", null),
            ("L2", "5000,4000", "9000,4000", null),
            ("L3", "5000,4000", "5000,1000", "P"),
            ("L4", "9000,4000", "9000,8000", "D"),
            ("L9", "20000,20000", "25000,20000", null),
        };

        [Fact]
        public void RouteAlgorithmFindsTheRouteOrRefuses()
        {
            // Built straight from MapLines without any database, so the algorithm also sees L9,
            // which touches no other line.
            var lines = MapLines.Select(l => new LineOrientation(new LineSeg(Point.Parse(l.Start), Point.Parse(l.End)), true, l.Name, 0, 0, null, 1, 0)).ToList();
            var algorithm = new RouteAlgorithm();

            // Start and end lines are passed by name. The expected path runs 1000,4000, 5000,4000,
            // 9000,4000, 9000,8000, that is S, J1, J2, D. paths may hold several candidates, so
            // only containment is asserted.
            Assert.True(algorithm.SearchPaths(new Point(1000, 4000), new Point(9000, 8000), lines, out var paths, "L1", "L4", "Move1"));
            Assert.Contains(paths, p => string.Join(" ", p) == "1000,4000 5000,4000 9000,4000 9000,8000");

            // No line joins L9, so (25000,20000) cannot be reached and SearchPaths returns false.
            Assert.False(algorithm.SearchPaths(new Point(1000, 4000), new Point(25000, 20000), lines, out _, "L1", "L9", "Move1"));
            // D is reachable, but an empty end-line name alone makes SearchPaths return false.
            Assert.False(algorithm.SearchPaths(new Point(1000, 4000), new Point(9000, 8000), lines, out _, "L1", "", "Move1"));

            //A、B 两条线都从 S 接到 C: 两条分支都要搜到, 经 B 的较短; 从两端出发都一样
            var branches = new[]
            {
                ("S", "0,0", "1000,0"), ("A", "1000,0", "2000,4000"), ("B", "1000,0", "2000,0"), ("C", "2000,5000", "2000,-5000"),
                ("D", "2000,-5000", "8000,-5000"), ("F", "8000,-5000", "8000,5000"), ("G", "8000,5000", "14000,5000"), ("E", "14000,5000", "14000,9000"),
            }.Select(l => new LineOrientation(new LineSeg(Point.Parse(l.Item2), Point.Parse(l.Item3)), true, l.Item1, 0, 0, null, 1, 0)).ToList();
            // A and B both leave (1000,0) and end on line C at x 2000. Via A, 1000,0 to 2000,4000
            // is about 4123 and then 9000 down C to 2000,-5000, about 13123 in all. Via B it is
            // 1000 plus 5000, so 6000. The expected path therefore goes through 2000,0 and then on
            // through D, F, G and E.
            Assert.True(algorithm.SearchPaths(new Point(0, 0), new Point(14000, 9000), branches, out paths, "S", "E", "Move1"));
            Assert.Contains(paths, p => string.Join(" ", p) == "0,0 1000,0 2000,0 2000,-5000 8000,-5000 8000,5000 14000,5000 14000,9000");
            // From E back to S the same points must come out in reverse order, so picking between
            // the branches must not depend on direction.
            Assert.True(algorithm.SearchPaths(new Point(14000, 9000), new Point(0, 0), branches, out paths, "E", "S", "Move1"));
            Assert.Contains(paths, p => string.Join(" ", p) == "14000,9000 14000,5000 8000,5000 8000,-5000 2000,-5000 2000,0 1000,0 0,0");
        }

        [Fact]
        public async Task GetTaskPlanTurnsPickAndDropIntoRowsAlongTheRoute()
        {
            // Each run gets its own database file under the temp path, deleted in finally, so
            // every run starts from empty tables.
            string file = Path.Combine(Path.GetTempPath(), $"routeplan-{Guid.NewGuid():N}.db");
            try
            {
                var db = new SqlSugarClient($"Data Source={file}");
                db.InitTables(typeof(LineEntity).Assembly);
                var lineRepository = new LineRepository(db);
                var nodeRepository = new NodeRepository(db);
                var mapRepository = new MapRepository(db);
                var currentMapRepository = new CurrentMapRepository(db);
                await mapRepository.InsertAsync(new MapEntity { MapName = "M1" });
                await currentMapRepository.InsertAsync(new CurrentMapEntity { MapName = "M1" });
                await nodeRepository.InsertAsync(new NodeEntity { NodeName = "P", MapName = "M1", X = 5000, Y = 1000 });
                await nodeRepository.InsertAsync(new NodeEntity { NodeName = "D", MapName = "M1", X = 9000, Y = 8000 });
                foreach (var l in MapLines)
                {
                    // Every line gets SD 2, which LiveDataTests shows loading as a reversible
                    // line. The expected rows below drive L3 and L4 back out after pick and drop.
                    await lineRepository.InsertAsync(new LineEntity { LineName = l.Name, MapName = "M1", StartPoint = l.Start, EndPoint = l.End, EndNodeName = l.EndNode, SD = 2 });
                }
                //二楼: F1(20000,4000) -> 途径点 Q(30000,4000)
                await nodeRepository.InsertAsync(new NodeEntity { NodeName = "Q", MapName = "M1", X = 30000, Y = 4000, Floor = 2 });
                await lineRepository.InsertAsync(new LineEntity { LineName = "F1", MapName = "M1", StartPoint = "20000,4000", EndPoint = "30000,4000", EndNodeName = "Q", SD = 2, Floor = 2 });
                var lineData = new LineData(lineRepository, currentMapRepository, mapRepository);
                await lineData.LineDataInit();

                var taskPlanConfig = new TaskPlanConfig(null, new TaskPlanConfigRepository(db));
                var routePlanModule = new RoutePlanModule(lineData, taskPlanConfig, lineRepository);
                // TaskRowModule gets the same LineData and TaskPlanConfig instances as
                // RoutePlanModule, so both see one in-memory line set. The later change to L3
                // therefore reaches both.
                var taskRowModule = new TaskRowModule(lineData,
                    new StorageData(null, new CageStorageRepository(db), new StorageInfoRepository(db)),
                    new CarBaseConfig(null, new CarBaseConfigRepository(db)),
                    new TaskBaseConfig(null, new TaskBaseConfigRepository(db)),
                    taskPlanConfig, routePlanModule,
                    new ControlNodeModule(nodeRepository, new ControlNodeRepository(db), new ControlNodeInterfaceRepository(db)),
                    nodeRepository, lineRepository, new TurnAheadRepository(db));
                var taskPlanModule = new TaskPlanModule(taskRowModule, nodeRepository, lineRepository, routePlanModule, lineData);

                // There are four steps in order: move to P with Type 1, pick at P, move to D with
                // Type 2, drop at D. Their heights and StopDistance are looked up again in the
                // rows further down.
                var taskJson = new TaskJson
                {
                    TaskId = "T1",
                    TaskType = TaskType.Move,
                    TaskInfo = new List<TaskInfoMes>
                    {
                        Step("Move", new MoveTask { Type = 1, EndNode = "P", Direction = 1 }),
                        Step("Pick", new PickTask { EndNode = "P", Layer = 1, PrepareTineHeight = 100, PickTineHeight = 200, StopDistance = 300 }),
                        Step("Move", new MoveTask { Type = 2, EndNode = "D", Direction = 1 }),
                        Step("Drop", new DropTask { EndNode = "D", Layer = 1, PrepareTineHeight = 200, DropTineHeight = 100 }),
                    }
                };
                var task = new TaskEntity { TaskId = "T1", TaskType = TaskType.Move, TaskJson = JsonConvert.SerializeObject(taskJson) };
                // The car stands at S (1000,4000), the start of L1, and no TaskModel is set here;
                // GetTaskPlan fills car.TaskModel.TaskRows, which is read below.
                var car = new NetClientObject { CarId = 1, CarModel = new CarModel { CarId = 1 }, CarObject = new CarObject { CarID = 1, CarX = 1000, CarY = 4000 } };

                // The planner's error text is the assertion message, so a failed plan says why.
                Assert.True(taskPlanModule.GetTaskPlan(car, task, taskJson, out string error), error);
                // Only rows with some non-zero coordinate are kept, which leaves the driven
                // segments in the order planned.
                var moves = car.TaskModel.TaskRows.Where(r => r.X1 != 0 || r.Y1 != 0 || r.X2 != 0 || r.Y2 != 0)
                    .Select(r => $"{r.LineName}:{r.X1},{r.Y1}>{r.X2},{r.Y2}").ToList();
                Assert.Equal(new[]
                {
                    "L1:1000,4000>5000,4000",   // 去取货点
                    "L3:5000,4000>5000,1000",   // 取货
                    "L3:5000,1000>5000,4000",   // 带货经 J1, J2 去放货点
                    "L2:5000,4000>9000,4000",
                    "L4:9000,4000>9000,8000",   // 放货
                    "L4:9000,8000>9000,4000",   // 放完退出
                }, moves);
                // 200 and 100 each appear in both steps, as the pick's PickTineHeight and the
                // drop's PrepareTineHeight and the other way round. StopDistance 300 is set only
                // on the pick.
                Assert.Contains(car.TaskModel.TaskRows, r => r.TineUpDown == 2 && r.TineHeight == 200);
                Assert.Contains(car.TaskModel.TaskRows, r => r.TineUpDown == 1 && r.TineHeight == 100);
                Assert.Contains(car.TaskModel.TaskRows, r => r.Entruck == 2 && r.StopDistance == 300);

                //两组取放货: 第一组按自己的取货点规划, 与单组相同
                var twoGroups = new TaskJson { TaskId = "T3", TaskType = TaskType.Move, TaskInfo = taskJson.TaskInfo.ToList() };
                // The second group carries a load from D back to P. Take(6) compares only the
                // first group's six segments, and the rows for the second group follow them.
                twoGroups.TaskInfo.AddRange(new[]
                {
                    Step("Move", new MoveTask { Type = 1, EndNode = "D", Direction = 1 }),
                    Step("Pick", new PickTask { EndNode = "D", Layer = 1, PrepareTineHeight = 100, PickTineHeight = 200 }),
                    Step("Move", new MoveTask { Type = 2, EndNode = "P", Direction = 1 }),
                    Step("Drop", new DropTask { EndNode = "P", Layer = 1, PrepareTineHeight = 200, DropTineHeight = 100 }),
                });
                // A new car object at S, so this plan starts from the same position as the first
                // one and not from car's filled TaskModel.
                var car2 = new NetClientObject { CarId = 1, CarModel = new CarModel { CarId = 1 }, CarObject = new CarObject { CarID = 1, CarX = 1000, CarY = 4000 } };
                Assert.True(taskPlanModule.GetTaskPlan(car2, new TaskEntity { TaskId = "T3", TaskType = TaskType.Move, TaskJson = JsonConvert.SerializeObject(twoGroups) }, twoGroups, out error), error);
                Assert.Equal(moves, car2.TaskModel.TaskRows.Where(r => r.X1 != 0 || r.Y1 != 0 || r.X2 != 0 || r.Y2 != 0)
                    .Select(r => $"{r.LineName}:{r.X1},{r.Y1}>{r.X2},{r.Y2}").Take(6).ToList());

                //途径点在二楼: 按途径点所在楼层的线路规划
                var car3 = new NetClientObject { CarId = 1, CarModel = new CarModel { CarId = 1 }, CarObject = new CarObject { CarID = 1, CarX = 20000, CarY = 4000 }, TaskModel = new TaskModel { TaskRows = new List<TaskRow>() } };
                taskRowModule.GetPassToPassTaskRow(new Point(20000, 4000), "F1", new MoveTask { Type = 3, EndNode = "Q", Direction = 1 }, task, car3);
                // The row must end at Q (30000,4000) on F1, a line that joins none of the
                // first-floor lines.
                Assert.Contains(car3.TaskModel.TaskRows, r => r.LineName == "F1" && r.X2 == 30000 && r.Y2 == 4000);

                //目标点不在车辆可走的线路上: 规划失败并说明原因
                var unreachable = new TaskJson { TaskId = "T2", TaskType = TaskType.Move, TaskInfo = taskJson.TaskInfo.Take(2).ToList() };
                // L3 is the only line ending at P. Changing its CarS to "2" on the shared
                // in-memory LineData, not in the database, makes P unreachable for car 1.
                lineData.Lines.Single(x => x.Name == "L3").CarS = "2";
                Assert.False(taskPlanModule.GetTaskPlan(car, new TaskEntity { TaskId = "T2", TaskJson = JsonConvert.SerializeObject(unreachable) }, unreachable, out error));
                Assert.Contains("路线规划异常", error);
            }
            finally
            {
                // Runs even when an assertion throws; File.Delete does nothing when the file does
                // not exist.
                File.Delete(file);
            }
        }

        [Fact]
        public async Task RouteFromANodeWhereSeveralLinesMeetRunsAlongTheLines()
        {
            // W(2000,6000) - X(8000,6000) - E(14000,6000), S(8000,2000) - X - N(8000,10000), W - CH(2000,10000), W - SB(2000,2000)
            var program = new TestProgram();
            var db = program.Database("CX");
            // Each entry holds the name, start, end and end-node name, and null means no named
            // node. Four lines meet at X (8000,6000) and three meet at W (2000,6000). OA, from
            // (0,0) to (0,2000) with end node A0, joins none of them.
            string[][] lines =
            {
                new[] { "WX", "2000,6000", "8000,6000", null }, new[] { "XE", "8000,6000", "14000,6000", "E" },
                new[] { "SX", "8000,2000", "8000,6000", null }, new[] { "XN", "8000,6000", "8000,10000", "N" },
                new[] { "WCH", "2000,6000", "2000,10000", "CH" }, new[] { "WSB", "2000,6000", "2000,2000", "SB" },
                new[] { "OA", "0,0", "0,2000", "A0" },
            };
            foreach (var l in lines)
            {
                db.Insert(new LineEntity { LineName = l[0], MapName = "CX", StartPoint = l[1], EndPoint = l[2], EndNodeName = l[3], SD = 2 });
            }

            await using (await program.StartAsync())
            {
                var routePlanModule = program.Get<IRoutePlanModule>();
                // The car is at W. CH is one line away along WCH, and E is two lines away through
                // X, so the expected paths hold only W and CH, then W, X and E.
                var car = new NetClientObject { CarId = 1, CarModel = new CarModel { CarId = 1 }, CarObject = new CarObject { CarID = 1, CarX = 2000, CarY = 6000 } };
                Assert.Equal(new[] { "2000,6000", "2000,10000" }, routePlanModule.GetFirstMovePath(new Point(2000, 6000), new Point(2000, 10000), "CH", car).PathNodeList);
                Assert.Equal(new[] { "2000,6000", "8000,6000", "14000,6000" }, routePlanModule.GetFirstMovePath(new Point(2000, 6000), new Point(14000, 6000), "E", car).PathNodeList);

                //待命的车辆在原点节点附近: 直接从车辆处出发, 不先回原点
                var standby = new NetClientObject { CarId = 2, CarModel = new CarModel { CarId = 2, IsStandby = true }, CarObject = new CarObject { CarID = 2, CarX = 0, CarY = 300 } };
                Assert.Equal(new[] { "0,300", "0,2000" }, routePlanModule.GetFirstMovePath(new Point(0, 300), new Point(0, 2000), "A0", standby).PathNodeList);
            }
        }

        [Fact]
        public async Task ControlNodeRowsFollowTheConfiguredStepsAndAngles()
        {
            // J1 上的控制点: 0°-270° 方向, 大步骤 1 有两行(定位上升和外部接口写)
            var program = new TestProgram();
            var db = program.Database("M1");
            db.Insert(new NodeEntity { NodeName = "J1", MapName = "M1", X = 5000, Y = 1000 });
            var actions = new[] { ActionType.定位上升, ActionType.外部接口写 };
            // One row per action. StepNo 1 is 定位上升 and StepNo 2 is 外部接口写, both in major step 1 of
            // strategy 1 with the angle range 0 to 270, TineInitial 100 and TineDifference 50.
            for (int step = 1; step <= actions.Length; step++)
            {
                var action = actions[step - 1];
                db.Insert(new ControlNodeEntity
                {
                    Name = "J1", NodePoint = "5000,1000", StrategyNo = 1, Enable = 1, StartAngle = 0, EndAngle = 270,
                    MajorStepNo = 1, StepNo = step, Action = (int)action, TineInitial = 100, TineDifference = 50,
                });
            }

            await using (await program.StartAsync())
            {
                var controlNodes = program.Get<IControlNodeModule>();
                // TaskRows already holds one L1 row with TineHeight 0, so whatever the first call
                // adds shows up from the second row on.
                var car = new NetClientObject { CarId = 1, CarModel = new CarModel { CarId = 1 }, CarObject = new CarObject(), TaskModel = new TaskModel { TaskRows = new List<TaskRow> { new TaskRow { LineName = "L1" } } } };
                // Passed by ref and starting as null; the same variable goes into both calls, so
                // whatever the first call leaves in it is what the second call gets.
                RunAction runAction = null;

                //向上(90°)在区间内: 大步骤 1 只加一条叉尺任务行
                controlNodes.GetTaskRowBySetting(new Point(1000, 1000), new Point(5000, 1000), new Point(5000, 4000), ref runAction, car);
                Assert.Equal(new[] { 0, 150 }, car.TaskModel.TaskRows.Select(r => r.TineHeight));

                //右下(315°)在区间外: 不加任务行
                controlNodes.GetTaskRowBySetting(new Point(1000, 1000), new Point(5000, 1000), new Point(6000, 0), ref runAction, car);
                Assert.Equal(2, car.TaskModel.TaskRows.Count);
            }
        }

        /// <summary>
        /// A step is stored as its general type name plus its own task object serialized to JSON in
        /// TaskMes.
        /// </summary>
        private static TaskInfoMes Step(string type, object mes)
        {
            return new TaskInfoMes { GeneralType = type, TaskMes = JsonConvert.SerializeObject(mes) };
        }
    }
}
