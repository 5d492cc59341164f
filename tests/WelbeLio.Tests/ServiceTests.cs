/*
 * Exercises the services started by TestProgram over a database where map M1 is already current.
 * Each test checks the result codes the services return, what they persist and, through
 * TestProgram.Get, the live data they update. InitializeAsync must run before any test body: it
 * seeds M1, starts the program and opens the scope that S<T> resolves from. DisposeAsync releases
 * the scope before the program. Several tests add their own nodes through MapM1Async, and one
 * calls a real HTTP endpoint to see how a module exception comes back as JSON.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using WelbeLio.Dto.Agv;
using WelbeLio.Dto.AgvTask;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.Map;
using WelbeLio.Dto.RequestDto;
using WelbeLio.Dto.Storage;
using WelbeLio.Dto.System;
using WelbeLio.Entity.System;
using WelbeLio.IData.Agv;
using WelbeLio.IData.Config;
using WelbeLio.IData.Map;
using WelbeLio.IData.Storage;
using WelbeLio.IRepository.Map;
using WelbeLio.IRepository.System;
using WelbeLio.IService.Agv;
using WelbeLio.IService.AgvTask;
using WelbeLio.IService.Config;
using WelbeLio.IService.Map;
using WelbeLio.IService.Storage;
using WelbeLio.IService.System;
using Xunit;

namespace WelbeLio.Tests
{
    /// <summary>
    /// 按 Program.cs 组装的服务完成的 HTTP 功能 1-12: 各自保存的结果和一次拒绝
    /// </summary>
    public class ServiceTests : IAsyncLifetime
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own program and
        /// database through this field.
        /// </summary>
        private TestProgram _program;
        /// <summary>
        /// The scope lives for the whole test, so every S&lt;T&gt; call within one test shares the
        /// same scoped service instances.
        /// </summary>
        private IServiceScope _scope;

        public async Task InitializeAsync()
        {
            //地图 M1 在程序启动前已是当前地图
            _program = new TestProgram();
            // Seeding happens before StartAsync so the program already sees M1 while it starts.
            _program.Database("M1");
            await _program.StartAsync();
            // The scope is opened only after StartAsync, because App.Services is read here.
            _scope = _program.App.Services.CreateScope();
        }

        public async Task DisposeAsync()
        {
            // The scope is disposed before the program whose service provider created it.
            _scope.Dispose();
            await _program.DisposeAsync();
        }

        private T S<T>()
        {
            // GetRequiredService throws if T is not registered, so a missing registration fails
            // the test at once rather than returning null.
            return _scope.ServiceProvider.GetRequiredService<T>();
        }

        /// <summary>
        /// 当前地图 M1 上的节点 A (0,0) 和 B (1000,0)
        /// </summary>
        private async Task MapM1Async()
        {
            // A and B are added in one batch call. The node test shows that each added node also
            // gets a cage storage under its own name.
            Assert.Equal(200, (await S<INodeService>().BatchAddNodeAsync("M1", new[]
            {
                new NodeDto { NodeName = "A", MapName = "M1", X = 0, Y = 0 },
                new NodeDto { NodeName = "B", MapName = "M1", X = 1000, Y = 0 },
            })).Code);
        }

        [Fact]
        public async Task UsersLogInWithTheirPasswordOnly()
        {
            // A second AddUser with an existing name gives 4004 whatever the password. A wrong
            // password gives 4001 both in Login and in ModifyPwd, and only after a successful
            // change does the new password log in.
            var users = S<IUserService>();
            Assert.Equal(200, (await users.AddUserAsync(new UserLoginDto { UserName = "ann", Password = "pw1" })).Code);
            Assert.Equal(4004, (await users.AddUserAsync(new UserLoginDto { UserName = "ann", Password = "x" })).Code);
            Assert.Equal(200, (await users.LoginAsync(new UserLoginDto { UserName = "ann", Password = "pw1" })).Code);
            Assert.Equal(4001, (await users.LoginAsync(new UserLoginDto { UserName = "ann", Password = "bad" })).Code);

            Assert.Equal(4001, (await users.ModifyPwdAsync("ann", new UserModifyPwdDto { UserName = "ann", OldPassword = "bad", NewPassword = "pw2" })).Code);
            Assert.Equal(200, (await users.ModifyPwdAsync("ann", new UserModifyPwdDto { UserName = "ann", OldPassword = "pw1", NewPassword = "pw2" })).Code);
            Assert.Equal(200, (await users.LoginAsync(new UserLoginDto { UserName = "ann", Password = "pw2" })).Code);
            Assert.Equal(200, (await users.DeleteUserAsync("ann")).Code);
            // After deletion GetUser reports 4005, the code these tests expect for any record that
            // is not found.
            Assert.Equal(4005, (await users.GetUserAsync("ann")).Code);
        }

        [Fact]
        public async Task MapsAreUniqueAndOneIsCurrent()
        {
            var maps = S<IMapService>();
            await MapM1Async();
            Assert.Equal(200, (await maps.AddMapAsync(new MapAddDto { MapName = "M2" })).Code);
            // A map name that already exists gives 4004. Switching to an unknown map gives 4005
            // and leaves M1 current, as the next assertion shows.
            Assert.Equal(4004, (await maps.AddMapAsync(new MapAddDto { MapName = "M1" })).Code);
            Assert.Equal(4005, (await maps.ChangeMapAsync(new ChangeMapDto { MapName = "M9" })).Code);
            Assert.Equal("M1", (await maps.GetCurrentMapNameAsync()).Data);

            // Changing the current map leaves M1's data in place: its two nodes from MapM1Async
            // are still returned.
            Assert.Equal(200, (await maps.ChangeMapAsync(new ChangeMapDto { MapName = "M2" })).Code);
            Assert.Equal("M2", (await maps.GetCurrentMapNameAsync()).Data);
            Assert.Equal(2, (await maps.GetMapAsync("M1")).Data.Nodes.Count());
            Assert.Equal(200, (await S<INodeService>().AddNodeAsync("M2", new NodeDto { NodeName = "C", MapName = "M2" })).Code);
            // M1 can be deleted once M2 is current, and GetMapNames then lists only M2.
            Assert.Equal(200, (await maps.DeleteMapAsync("M1")).Code);
            Assert.Equal(new[] { "M2" }, (await maps.GetMapNamesAsync()).Data);
            //只删除 M1 节点的货位
            Assert.Equal(4005, (await S<IStorageService>().GetCageStorageAsync("A")).Code);
            Assert.Equal(200, (await S<IStorageService>().GetCageStorageAsync("C")).Code);
        }

        [Fact]
        public async Task NodesAreStoredWithTheirStorageOnKnownMapsOnly()
        {
            var nodes = S<INodeService>();
            await MapM1Async();
            // GetNode returns the stored coordinates, and B's cage storage exists because adding a
            // node creates one.
            Assert.Equal(1000, (await nodes.GetNodeAsync("M1", "B")).Data.X);
            Assert.Equal(200, (await S<IStorageService>().GetCageStorageAsync("B")).Code);
            // A node on an unknown map is refused with 4005.
            Assert.Equal(4005, (await nodes.AddNodeAsync("M9", new NodeDto { NodeName = "C", MapName = "M9" })).Code);
            // A batch containing A, which already exists on M1, fails as a whole with 5011.
            Assert.Equal(5011, (await nodes.BatchAddNodeAsync("M1", new[] { new NodeDto { NodeName = "A", MapName = "M1" } })).Code);

            // UpdateNode replaces the stored X, changing it from 1000 to 2000 as the next read
            // shows.
            Assert.Equal(200, (await nodes.UpdateNodeAsync("M1", "B", new NodeDto { NodeName = "B", MapName = "M1", X = 2000 })).Code);
            Assert.Equal(2000, (await nodes.GetNodeAsync("M1", "B")).Data.X);
            // Deleting the node also removes its cage storage, so the lookup for B then gives
            // 4005.
            Assert.Equal(200, (await nodes.DeleteNodeAsync("M1", "B")).Code);
            Assert.Equal(4005, (await S<IStorageService>().GetCageStorageAsync("B")).Code);
        }

        [Fact]
        public async Task LinesOfTheCurrentMapReachTheLiveLines()
        {
            var lines = S<ILineService>();
            await MapM1Async();
            // StartPoint and EndPoint are "x,y" strings that match the coordinates of A and B.
            var line = new LineDto { LineName = "AB", MapName = "M1", StartPoint = "0,0", EndPoint = "1000,0" };
            Assert.Equal(200, (await lines.AddLineAsync("M1", line)).Code);
            // Adding the same line name twice on one map gives 4004.
            Assert.Equal(4004, (await lines.AddLineAsync("M1", line)).Code);
            Assert.Equal("1000,0", (await lines.GetLineAsync("M1", "AB")).Data.EndPoint);
            // M1 is current, so the line added through the service also appears in the live
            // ILineData, and deleting it empties that list.
            Assert.Equal("AB", Assert.Single(_program.Get<ILineData>().Lines).Name);

            Assert.Equal(200, (await lines.DeleteLineAsync("M1", "AB")).Code);
            Assert.Empty(_program.Get<ILineData>().Lines);

            //M2 在同一坐标上另有节点; 线路归入路径中的地图 M2, 起点是 M2 的节点
            await S<IMapService>().AddMapAsync(new MapAddDto { MapName = "M2" });
            await S<INodeService>().AddNodeAsync("M2", new NodeDto { NodeName = "A2", MapName = "M2", X = 0, Y = 0 });
            Assert.Equal(200, (await lines.AddLineAsync("M2", new LineDto { LineName = "L2", MapName = "M1", StartPoint = "0,0", EndPoint = "1000,0" })).Code);
            Assert.Equal(200, (await lines.GetLineAsync("M2", "L2")).Code);
            // The repository entity is read to see StartNodeName, which is resolved from the
            // coordinate string against the map given in the route.
            Assert.Equal("A2", (await _program.Get<ILineRepository>().QuerySingleAsync(x => x.LineName == "L2")).StartNodeName);
        }

        [Fact]
        public async Task TurnAheadsAreStoredPerMap()
        {
            var turnAheads = S<ITurnAheadService>();
            await MapM1Async();
            // Both turn aheads name line AB, which this test never adds, and the batch still
            // succeeds.
            Assert.Equal(200, (await turnAheads.BatchAddTurnAheadAsync("M1", new[]
            {
                new TurnAheadDto { TurnAheadName = "T1", MapName = "M1", TurnLineName = "AB", TurnRadius = 300 },
                new TurnAheadDto { TurnAheadName = "T2", MapName = "M1", TurnLineName = "AB", TurnRadius = 400 },
            })).Code);
            Assert.Equal(200, (await turnAheads.UpdateTurnAheadAsync("M1", "T2", new TurnAheadDto { TurnAheadName = "T2", MapName = "M1", TurnLineName = "AB", TurnRadius = 444 })).Code);
            // Turn aheads come back in insertion order, with T2 updated: 300 stays and 400 becomes
            // 444.
            Assert.Equal(new[] { 300d, 444d }, (await turnAheads.GetTurnAheadsAsync("M1")).Data.Select(x => x.TurnRadius));
            // Deleting a turn-ahead name that does not exist gives 4005.
            Assert.Equal(4005, (await turnAheads.DeleteTurnAheadAsync("M1", "T9")).Code);
        }

        [Fact]
        public async Task CapacityAreasAreStoredPerMap()
        {
            var capacities = S<ICapacityService>();
            await MapM1Async();
            // CapacityPoints is a semicolon-separated list of x,y points, here three corners of a
            // triangle.
            Assert.Equal(200, (await capacities.AddCapacityAsync("M1", new CapacityDto { CapacityName = "C1", MapName = "M1", CapacityPoints = "0,0;10,0;10,10" })).Code);
            // The update is keyed by the map and name arguments, and CarCount 3 is then read back
            // through GetCapacity.
            Assert.Equal(200, (await capacities.UpdateCapacityAsync("M1", "C1", new CapacityDto { CapacityName = "C1", MapName = "M1", CarCount = 3 })).Code);
            Assert.Equal(3, (await capacities.GetCapacityAsync("M1", "C1")).Data.CarCount);
            // A capacity area on an unknown map is refused with 4005.
            Assert.Equal(4005, (await capacities.AddCapacityAsync("M9", new CapacityDto { CapacityName = "C2", MapName = "M9" })).Code);
        }

        [Fact]
        public async Task StoragesAndTheirInfoReachTheLiveStorageData()
        {
            var storages = S<IStorageService>();
            // No node is added in this test: S1 is created directly as a storage, and adding the
            // same name again gives 4004.
            Assert.Equal(200, (await storages.AddStorageAsync(new NodeDto { NodeName = "S1", MapName = "M1" })).Code);
            Assert.Equal(4004, (await storages.AddStorageAsync(new NodeDto { NodeName = "S1", MapName = "M1" })).Code);

            // The cage update with TotalLayer 2 and bound car 1 reaches the live IStorageData at
            // once. After it, storage info exists for layer 2 and car 1.
            Assert.Equal(200, (await storages.UpdateCageStorageAsync(new CageStorageDto { DeviceName = "S1", BindCarIDs = "1", TotalLayer = 2 }, "S1")).Code);
            Assert.Equal(2, _program.Get<IStorageData>().GetCageStorage("S1").TotalLayer);
            Assert.Equal(200, (await storages.GetStorageInfoAsync("S1", 2, 1)).Code);

            // Updating by name alone sets Height 500, which the live data shows.
            Assert.Equal(200, (await storages.UpdateStorageInfoAsync(new StorageInfoDto { Name = "S1", Height = 500 }, "S1")).Code);
            Assert.Equal(500, _program.Get<IStorageData>().GetStorageInfo("S1").Height);
            // The storage-info entry for S1, layer 2, car 1 already exists after the cage update,
            // so adding it again gives 4004.
            Assert.Equal(4004, (await storages.AddStorageInfoAsync(new StorageInfoDto { Name = "S1", Layer = 2, CarId = 1 })).Code);

            //批量修改第 2 层车辆 1 的货位, 第 1 层的不变
            Assert.Equal(200, (await storages.BatchUpdateStorageInfoAsync(new[] { new StorageInfoDto { Name = "S1", Layer = 2, CarId = 1, Height = 800 } })).Code);
            // Layer 2 for car 1 becomes 800 while layer 1 for car 0 keeps 500, so the batch update
            // matched on name, layer and car together.
            Assert.Equal(800, (await storages.GetStorageInfoAsync("S1", 2, 1)).Data.Height);
            Assert.Equal(500, (await storages.GetStorageInfoAsync("S1", 1, 0)).Data.Height);

            Assert.Equal(200, (await storages.DeleteStorageInfoAsync("S1")).Code);
            // After DeleteStorageInfo the live lookup still returns an object, but its Name is
            // null.
            Assert.Null(_program.Get<IStorageData>().GetStorageInfo("S1").Name);
        }

        [Fact]
        public async Task SingleConfigUpdatesReachTheirLiveData()
        {
            // Each of the five config services gets one field changed, and each live config object
            // read through _program.Get then shows that value.
            Assert.Equal(200, (await S<ISysBaseConfigService>().UpdateSysBaseConfigAsync(new SysBaseConfigDto { LogClearDays = 14 })).Code);
            Assert.Equal(200, (await S<ITaskBaseConfigService>().UpdateTaskBaseConfigAsync(new TaskBaseConfigDto { FreeIntervalTime = 12 })).Code);
            Assert.Equal(200, (await S<ITaskPlanConfigService>().UpdateTaskPlanConfigAsync(new TaskPlanConfigDto { DistanceOffSet = 3000 })).Code);
            Assert.Equal(200, (await S<IChargeConfigService>().UpdateChargeConfigAsync(new ChargeConfigDto { MinWorkElectricity = 25 })).Code);
            Assert.Equal(200, (await S<ITrafficConfigService>().UpdateTrafficConfigAsync(new TrafficConfigDto { CollisionDistance = 8000 })).Code);

            Assert.Equal(14, _program.Get<ISysBaseConfig>().Config.LogClearDays);
            Assert.Equal(12, _program.Get<ITaskBaseConfig>().Config.FreeIntervalTime);
            Assert.Equal(3000, _program.Get<ITaskPlanConfig>().Config.DistanceOffSet);
            Assert.Equal(25, _program.Get<IChargeConfig>().Config.MinWorkElectricity);
            Assert.Equal(8000, _program.Get<ITrafficConfig>().Config.CollisionDistance);
            Assert.Equal(12, (await S<ITaskBaseConfigService>().GetTaskBaseConfigAsync()).Data.FreeIntervalTime);
            // A null DTO is refused with 4002.
            Assert.Equal(4002, (await S<ITaskBaseConfigService>().UpdateTaskBaseConfigAsync(null)).Code);
        }

        [Fact]
        public async Task PerCarConfigsAndTaskTypes()
        {
            var carBase = S<ICarBaseConfigService>();
            // Cars 7 and 8 are added, and a repeated CarId 7 gives 4004.
            Assert.Equal(200, (await carBase.AddCarBaseConfigAsync(new CarBaseConfigDto { CarId = 7, Ip = "127.0.0.1", Port = 1 })).Code);
            Assert.Equal(200, (await carBase.AddCarBaseConfigAsync(new CarBaseConfigDto { CarId = 8, Ip = "127.0.0.1", Port = 2 })).Code);
            Assert.Equal(4004, (await carBase.AddCarBaseConfigAsync(new CarBaseConfigDto { CarId = 7, Ip = "127.0.0.1", Port = 1 })).Code);
            // Each added car gets a net client in the live IAgvData, in the order the cars were
            // added.
            Assert.Equal(new[] { 7, 8 }, _program.Get<IAgvData>().NetClientObjects.Select(x => x.CarId));
            // With one record per page, the two cars give TotalPages 2.
            Assert.Equal(2, (await carBase.GetCarBaseConfigsAsync(new PageRequestDto { Page = 2, PageSize = 1 })).TotalPages);
            // Deleting car 8 also removes its net client, so only car 7 remains.
            Assert.Equal(200, (await carBase.DeleteCarBaseConfigAsync(8)).Code);
            Assert.Equal(7, Assert.Single(_program.Get<IAgvData>().NetClientObjects).CarId);

            var carBody = S<ICarBodyConfigService>();
            // The car body config is keyed by CarId, and the width change from 900 to 1200 is read
            // back through ICarBodyConfig.GetCarWidth.
            Assert.Equal(200, (await carBody.AddCarBodyConfigAsync(new CarBodyConfigDto { CarId = 7, Width = 900 })).Code);
            Assert.Equal(200, (await carBody.UpdateCarBodyConfigAsync(new CarBodyConfigDto { CarId = 7, Width = 1200 })).Code);
            Assert.Equal(1200, _program.Get<ICarBodyConfig>().GetCarWidth(7));
            // Car 9 has no body config, so the lookup gives 4005.
            Assert.Equal(4005, (await carBody.GetCarBodyConfigAsync(9)).Code);

            var taskTypes = S<ITaskTypeConfigService>();
            Assert.Equal(200, (await taskTypes.AddTaskTypeConfigAsync(new TaskTypeConfigDto { CustomerTaskType = 1, DispatcherTaskType = 0, TaskPriority = 5 })).Code);
            // A second add with the same CustomerTaskType 1 and DispatcherTaskType 0 gives 4004.
            // The update with that same pair changes TaskPriority from 5 to 9.
            Assert.Equal(4004, (await taskTypes.AddTaskTypeConfigAsync(new TaskTypeConfigDto { CustomerTaskType = 1, DispatcherTaskType = 0 })).Code);
            Assert.Equal(200, (await taskTypes.UpdateTaskTypeConfigAsync(new TaskTypeConfigDto { CustomerTaskType = 1, DispatcherTaskType = 0, TaskPriority = 9 })).Code);
            Assert.Equal(9, Assert.Single((await taskTypes.GetTaskTypeConfigsAsync()).Data).TaskPriority);
        }

        [Fact]
        public async Task TasksAreListedUndoneThenDeletedIntoHistory()
        {
            var tasks = S<ITaskService>();
            // The dispatcher is switched off first, so the created tasks stay undone and
            // unassigned while the test inspects them.
            Assert.Equal(200, (await tasks.SwitchDispatcherStatus(new TaskSwitchDto { IsSwitchOn = false })).Code);
            Assert.False(tasks.GetSwitchDispatcherStatus().Data);
            TaskCreateDto NewTask(string id)
            {
                // Each task picks at A (NodeType 1) and drops at B (NodeType 2). The undone list
                // reports these two nodes as PickNode and DropNode.
                return new TaskCreateDto { TaskId = id, NodeList = new() { new TaskNodeDto { Node = "A", NodeType = 1 }, new TaskNodeDto { Node = "B", NodeType = 2 } } };
            }
            Assert.Equal(200, (await tasks.CreateTaskAsync(NewTask("T1"))).Code);
            Assert.Equal(200, (await tasks.BatchCreateTaskAsync(new[] { NewTask("T2"), NewTask("T3") })).Code);
            // Reusing an existing TaskId gives 4004.
            Assert.Equal(4004, (await tasks.CreateTaskAsync(NewTask("T1"))).Code);
            var undone = await tasks.GetUnDoneTaskListAsync(new PageRequestDto());
            // Undone tasks are listed in creation order.
            Assert.Equal(new[] { "T1", "T2", "T3" }, undone.Data.Select(x => x.TaskId));
            Assert.Equal(("A", "B"), (undone.Data.First().PickNode, undone.Data.First().DropNode));

            Assert.Equal(5011, (await tasks.PauseTaskAsync("T1")).Code); // 未分配, 没有车
            // Batch deletion moves T1 and T2 out of the task list. T1 is then refused with 4011,
            // and the history holds 2 entries.
            Assert.Equal(200, (await tasks.BatchDeleteTaskAsync(new[] { NewTask("T1"), NewTask("T2") })).Code);
            Assert.Equal(4011, (await tasks.DeleteTaskAsync("T1")).Code);
            Assert.Equal(2, (await tasks.GetTaskHistoryListAsync(new PageRequestDto())).TotalCounts);
            // Removing T1 from history leaves T3, the only undone task, untouched.
            Assert.Equal(200, (await tasks.DeleteTaskHistoryAsync("T1")).Code);
            Assert.Equal("T3", Assert.Single((await tasks.GetUnDoneTaskListAsync(new PageRequestDto())).Data).TaskId);
        }

        [Fact]
        public async Task AgvListSwitchesAndUnknownCars()
        {
            // Car 7 is configured on port 1 but never connected, so the list shows it with IsConn
            // false.
            await S<ICarBaseConfigService>().AddCarBaseConfigAsync(new CarBaseConfigDto { CarId = 7, Ip = "127.0.0.1", Port = 1 });
            var agvs = S<IAgvService>();
            var car = Assert.Single((await agvs.GetAgvListAsync(new PageRequestDto())).Data);
            Assert.Equal((7, false), (car.CarId, car.IsConn));

            // The auto-charge and auto-standby switches both read back as enabled once set.
            Assert.Equal(200, (await agvs.SwithAutoChargeAsync(new AutoChargeDto { AutoChargeEnable = true })).Code);
            Assert.True((await agvs.GetAutoChargeStatus()).Data.AutoChargeEnable);
            Assert.Equal(200, (await agvs.SwithAutoStandbyAsync(new AutoStandbyDto { AutoStandbyEnable = true })).Code);
            Assert.True((await agvs.GetAutoStandbyStatus()).Data.AutoStandbyEnable);
            // Car 9 has no config, so both connecting to it and reading its coordinate give 4005.
            Assert.Equal(4005, (await agvs.ConnectAgvAsync(9)).Code);
            Assert.Equal(4005, (await agvs.GetAgvCoordinateAsync(9)).Code);

            //没有车辆在监听的端口: 模块的异常信息以接口的 JSON 返回
            using var http = new HttpClient { BaseAddress = new Uri(_program.App.Urls.First()) };
            var answer = JObject.Parse(await (await http.PostAsync("api/agv/7/connect", null)).Content.ReadAsStringAsync());
            // The JSON body carries code 500, and its message is checked only by its prefix for
            // car 7.
            Assert.Equal(500, (int)answer["code"]);
            Assert.StartsWith("车辆连接异常! 车辆编号:7", (string)answer["message"]);
        }

        [Fact]
        public async Task ErrorsAreClosedAndDeleted()
        {
            var repository = _program.Get<IErrorRepository>();
            // Errors are inserted straight through the repository. IErrorService is used only to
            // read, close and delete them.
            await repository.InsertAsync(new ErrorEntity { Code = "6014", Message = "one", CreateBy = "t", ModifyBy = "t" });
            await repository.InsertAsync(new ErrorEntity { Code = "6015", Message = "two", CreateBy = "t", ModifyBy = "t" });
            var errors = S<IErrorService>();
            var ids = (await errors.GetErrorsAsync()).Data.Select(x => x.Id).ToArray();
            Assert.Equal(2, ids.Length);

            // ids[0] is closed and ids[1] is deleted, and deleting ids[1] a second time gives
            // 4005.
            Assert.Equal(200, (await errors.CloseErrorAsync(ids[0])).Code);
            Assert.Equal(200, (await errors.DeleteErrorAsync(ids[1])).Code);
            Assert.Equal(4005, (await errors.DeleteErrorAsync(ids[1])).Code);
            var closed = Assert.Single((await errors.GetErrorsAsync()).Data);
            // The remaining error is the closed one: IsClosed is 1, CreateBy is still "t" and
            // SolvedTime is still null after closing.
            Assert.Equal((1, "t", null), (closed.IsClosed, closed.CreateBy, closed.SolvedTime));
        }
    }
}
