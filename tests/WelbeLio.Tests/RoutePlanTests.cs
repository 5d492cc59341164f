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
using WelbeLio.Data.Config;
using WelbeLio.Data.Map;
using WelbeLio.Data.Storage;
using WelbeLio.Entity.AgvTask;
using WelbeLio.Entity.Map;
using WelbeLio.IModule.RoutePlan;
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
            var lines = MapLines.Select(l => new LineOrientation(new LineSeg(Point.Parse(l.Start), Point.Parse(l.End)), true, l.Name, 0, 0, null, 1, 0)).ToList();
            var algorithm = new RouteAlgorithm();

            Assert.True(algorithm.SearchPaths(new Point(1000, 4000), new Point(9000, 8000), lines, out var paths, "L1", "L4", "Move1"));
            Assert.Contains(paths, p => string.Join(" ", p) == "1000,4000 5000,4000 9000,4000 9000,8000");

            Assert.False(algorithm.SearchPaths(new Point(1000, 4000), new Point(25000, 20000), lines, out _, "L1", "L9", "Move1"));
            Assert.False(algorithm.SearchPaths(new Point(1000, 4000), new Point(9000, 8000), lines, out _, "L1", "", "Move1"));
        }

        [Fact]
        public async Task GetTaskPlanTurnsPickAndDropIntoRowsAlongTheRoute()
        {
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
                    await lineRepository.InsertAsync(new LineEntity { LineName = l.Name, MapName = "M1", StartPoint = l.Start, EndPoint = l.End, EndNodeName = l.EndNode, SD = 2 });
                }
                var lineData = new LineData(lineRepository, currentMapRepository, mapRepository);
                await lineData.LineDataInit();

                var taskPlanConfig = new TaskPlanConfig(null, new TaskPlanConfigRepository(db));
                var routePlanModule = new RoutePlanModule(lineData, taskPlanConfig, lineRepository);
                var taskRowModule = new TaskRowModule(lineData,
                    new StorageData(null, new CageStorageRepository(db), new StorageInfoRepository(db)),
                    new CarBaseConfig(null, new CarBaseConfigRepository(db)),
                    new TaskBaseConfig(null, new TaskBaseConfigRepository(db)),
                    taskPlanConfig, routePlanModule,
                    new ControlNodeModule(nodeRepository, new ControlNodeRepository(db), new ControlNodeInterfaceRepository(db)),
                    nodeRepository, lineRepository, new TurnAheadRepository(db));
                var taskPlanModule = new TaskPlanModule(taskRowModule, nodeRepository, lineRepository, routePlanModule, lineData);

                var taskJson = new TaskJson
                {
                    TaskId = "T1",
                    TaskType = TaskType.Move,
                    TaskInfo = new List<TaskInfoMes>
                    {
                        Step("Move", new MoveTask { Type = 1, EndNode = "P", Direction = 1 }),
                        Step("Pick", new PickTask { EndNode = "P", Layer = 1, PrepareTineHeight = 100, PickTineHeight = 200 }),
                        Step("Move", new MoveTask { Type = 2, EndNode = "D", Direction = 1 }),
                        Step("Drop", new DropTask { EndNode = "D", Layer = 1, PrepareTineHeight = 200, DropTineHeight = 100 }),
                    }
                };
                var task = new TaskEntity { TaskId = "T1", TaskType = TaskType.Move, TaskJson = JsonConvert.SerializeObject(taskJson) };
                var car = new NetClientObject { CarId = 1, CarModel = new CarModel { CarId = 1 }, CarObject = new CarObject { CarID = 1, CarX = 1000, CarY = 4000 } };

                Assert.True(taskPlanModule.GetTaskPlan(car, task, taskJson, out string error), error);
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
                Assert.Contains(car.TaskModel.TaskRows, r => r.TineUpDown == 2 && r.TineHeight == 200);
                Assert.Contains(car.TaskModel.TaskRows, r => r.TineUpDown == 1 && r.TineHeight == 100);

                //目标点不在车辆可走的线路上: 规划失败并说明原因
                var unreachable = new TaskJson { TaskId = "T2", TaskType = TaskType.Move, TaskInfo = taskJson.TaskInfo.Take(2).ToList() };
                lineData.Lines.Single(x => x.Name == "L3").CarS = "2";
                Assert.False(taskPlanModule.GetTaskPlan(car, new TaskEntity { TaskId = "T2", TaskJson = JsonConvert.SerializeObject(unreachable) }, unreachable, out error));
                Assert.Contains("路线规划异常", error);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public async Task RouteFromANodeWhereSeveralLinesMeetRunsAlongTheLines()
        {
            // W(2000,6000) - X(8000,6000) - E(14000,6000), S(8000,2000) - X - N(8000,10000), W - CH(2000,10000), W - SB(2000,2000)
            var program = new TestProgram();
            var db = program.Database("CX");
            string[][] lines =
            {
                new[] { "WX", "2000,6000", "8000,6000", null }, new[] { "XE", "8000,6000", "14000,6000", "E" },
                new[] { "SX", "8000,2000", "8000,6000", null }, new[] { "XN", "8000,6000", "8000,10000", "N" },
                new[] { "WCH", "2000,6000", "2000,10000", "CH" }, new[] { "WSB", "2000,6000", "2000,2000", "SB" },
            };
            foreach (var l in lines)
            {
                db.Insert(new LineEntity { LineName = l[0], MapName = "CX", StartPoint = l[1], EndPoint = l[2], EndNodeName = l[3], SD = 2 });
            }

            await using (await program.StartAsync())
            {
                var routePlanModule = program.Get<IRoutePlanModule>();
                var car = new NetClientObject { CarId = 1, CarModel = new CarModel { CarId = 1 }, CarObject = new CarObject { CarID = 1, CarX = 2000, CarY = 6000 } };
                Assert.Equal(new[] { "2000,6000", "2000,10000" }, routePlanModule.GetFirstMovePath(new Point(2000, 6000), new Point(2000, 10000), "CH", car).PathNodeList);
                Assert.Equal(new[] { "2000,6000", "8000,6000", "14000,6000" }, routePlanModule.GetFirstMovePath(new Point(2000, 6000), new Point(14000, 6000), "E", car).PathNodeList);
            }
        }

        private static TaskInfoMes Step(string type, object mes)
        {
            return new TaskInfoMes { GeneralType = type, TaskMes = JsonConvert.SerializeObject(mes) };
        }
    }
}
