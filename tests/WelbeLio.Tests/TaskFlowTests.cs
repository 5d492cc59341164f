/*
 * Runs whole task flows against a started TestProgram and AgvSimulator cars that listen on local
 * TCP ports. SetUpAsync writes map M1 into the database before start, then adds storages at P and
 * D and car 1 through the services. AddAgvAsync configures, connects and joins any further car.
 * WithAgvAsync gives each test a fresh program with car 1 and stops that car afterwards. WaitAsync
 * polls, because dispatch, heartbeats and error writes complete only some time after the call that
 * starts them.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using WelbeLio.Common.Enums;
using WelbeLio.Core.Models.Agv;
using WelbeLio.Dto.AgvTask;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.Map;
using WelbeLio.Entity.AgvTask;
using WelbeLio.Entity.Config;
using WelbeLio.Entity.ControlNode;
using WelbeLio.Entity.Map;
using WelbeLio.IRepository.Agv;
using WelbeLio.IRepository.AgvTask;
using WelbeLio.IRepository.Config;
using WelbeLio.IRepository.ControlNode;
using WelbeLio.IRepository.System;
using WelbeLio.IService.Agv;
using WelbeLio.IService.AgvTask;
using WelbeLio.IService.Config;
using WelbeLio.IService.Storage;
using WelbeLio.Simulator;
using Xunit;

namespace WelbeLio.Tests
{
    /// <summary>
    /// There is no shared fixture: each test builds and disposes its own TestProgram through
    /// WithAgvAsync.
    /// </summary>
    public class TaskFlowTests
    {
        /// <summary>
        /// 地图 M1 (S-J1, J1 上方 P, J1 右方 D, S 上方 CH) 在启动前写入数据库, 像用户已画好的地图; 启动程序后通过服务加入
        /// P、D 的库位和模拟车辆 1
        /// </summary>
        public static async Task<AgvSimulator> SetUpAsync(TestProgram program, double battery = 100, double x = 1000, double y = 1000)
        {
            // Nodes and lines are inserted with db.Insert before StartAsync, so they exist as
            // stored data and are not added through the services.
            var db = program.Database("M1");
            // S to J1 runs 4000 along x. P lies 3000 above J1, D lies 4000 to the right of J1, and
            // CH lies 3000 above S.
            var points = new Dictionary<string, string> { { "S", "1000,1000" }, { "J1", "5000,1000" }, { "P", "5000,4000" }, { "D", "9000,1000" }, { "CH", "1000,4000" } };
            foreach (var node in points)
            {
                var point = Common.BaseElement.Point.Parse(node.Value);
                db.Insert(new NodeEntity { NodeName = node.Key, MapName = "M1", X = point.X, Y = point.Y });
            }
            string[][] lines = { new[] { "L1", "S", "J1" }, new[] { "L2", "J1", "P" }, new[] { "L3", "J1", "D" }, new[] { "L4", "S", "CH" } };
            foreach (var line in lines)
            {
                // Each line stores both its node names and their coordinate strings taken from
                // points, and all four lines get SD 2.
                db.Insert(new LineEntity { LineName = line[0], MapName = "M1", StartNodeName = line[1], EndNodeName = line[2], StartPoint = points[line[1]], EndPoint = points[line[2]], SD = 2 });
            }
            await program.StartAsync();

            using var scope = program.App.Services.CreateScope();
            var storages = scope.ServiceProvider.GetRequiredService<IStorageService>();
            await storages.AddStorageAsync(new NodeDto { NodeName = "P", MapName = "M1", X = 5000, Y = 4000 });
            await storages.AddStorageAsync(new NodeDto { NodeName = "D", MapName = "M1", X = 9000, Y = 1000 });
            // Car 1 starts at (x, y), which by default is S at 1000,1000.
            return await AddAgvAsync(program, 1, x, y, battery);
        }

        /// <summary>
        /// 空闲本机端口上的模拟车辆: 配置、连接并加入调度
        /// </summary>
        public static async Task<AgvSimulator> AddAgvAsync(TestProgram program, int carId, double x, double y, double battery = 100)
        {
            // Port 0 lets the OS choose a free loopback port. The listener is stopped at once so
            // the simulator can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The simulator speed defaults to 4000 here, and a test may change it later, as the
            // pause test sets 1000.
            var agv = new AgvSimulator(carId, x, y, 0, battery) { Speed = 4000 };
            agv.Start(port);

            using var scope = program.App.Services.CreateScope();
            var services = scope.ServiceProvider;
            // The base config points at the simulator's port and names CH as the charge node and S
            // as the standby node.
            await services.GetRequiredService<ICarBaseConfigService>().AddCarBaseConfigAsync(new CarBaseConfigDto { CarId = carId, Ip = "127.0.0.1", Port = port, ChargeNode = "CH", StandByNode = "S" });
            await services.GetRequiredService<ICarBodyConfigService>().AddCarBodyConfigAsync(new CarBodyConfigDto { CarId = carId });
            // Connecting and joining the dispatcher must both return 200, or the calling test
            // fails during setup.
            Assert.Equal(200, (await services.GetRequiredService<IAgvService>().ConnectAgvAsync(carId)).Code);
            Assert.Equal(200, (await services.GetRequiredService<IAgvService>().JoinDispatcherAsync(carId)).Code);
            return agv;
        }

        /// <summary>
        /// 最多等待给定的秒数, 直到条件成立
        /// </summary>
        public static async Task<bool> WaitAsync(Func<Task<bool>> condition, int seconds)
        {
            // The condition is checked before each deadline test, so it runs at least once. Once
            // the deadline has passed, a false result returns false without another check. For
            // example, 10 seconds allows roughly 33 polls at 300 ms.
            var deadline = DateTime.Now.AddSeconds(seconds);
            while (!await condition())
            {
                if (DateTime.Now > deadline)
                {
                    return false;
                }
                await Task.Delay(300);
            }
            return true;
        }

        /// <summary>
        /// 在带地图 M1 和模拟车辆 1 的程序上运行 test, 最后停止该车
        /// </summary>
        internal static async Task WithAgvAsync(Func<TestProgram, AgvSimulator, Task> test, double battery = 100, double x = 1000, double y = 1000)
        {
            // await using disposes the program only after the finally block has stopped the car.
            await using var program = new TestProgram();
            var agv = await SetUpAsync(program, battery, x, y);
            try
            {
                await test(program, agv);
            }
            finally
            {
                // The simulator is stopped even when the test throws.
                agv.Stop();
            }
        }

        /// <summary>
        /// 在 P 取货、在 D 放货的任务
        /// </summary>
        private static async Task<int> CreateTaskAsync(TestProgram program, string taskId, string pickNode = "P")
        {
            using var scope = program.App.Services.CreateScope();
            // Only the result code is returned. The pick node defaults to P and the drop node is
            // always D.
            return (await scope.ServiceProvider.GetRequiredService<ITaskService>().CreateTaskAsync(new TaskCreateDto
            {
                TaskId = taskId,
                NodeList = new List<TaskNodeDto> { new TaskNodeDto { Node = pickNode, NodeType = 1 }, new TaskNodeDto { Node = "D", NodeType = 2 } },
            })).Code;
        }

        [Fact]
        public async Task PickAndDropTaskReachesTheAgvAndEndsInHistory()
        {
            await WithAgvAsync(async (program, agv) =>
            {
                //Json 无法解析的任务不妨碍其他任务下发
                await program.Get<ITaskRepository>().InsertAsync(new TaskEntity { TaskId = "T0", TaskJson = "{", TaskStatus = AgvTaskStatus.UnExecute });
                Assert.Equal(200, await CreateTaskAsync(program, "T1"));

                var history = program.Get<ITaskHistoryRepository>();
                // A task is taken as finished once it appears in the history table, which is
                // polled for up to 60 seconds.
                Assert.True(await WaitAsync(() => history.IsAnyAsync(x => x.TaskId == "T1"), 60));
                var done = await history.QuerySingleAsync(x => x.TaskId == "T1");
                // T1 must be recorded as completed by car 1, even though the broken T0 row sits
                // beside it.
                Assert.Equal((1, AgvTaskStatus.Completed), (done.CarId, done.TaskStatus));
                // 车辆走完路线: 在 P (5000,4000) 取货, 在 D 放货后退回 J1
                Assert.Equal((5000d, 1000d), (agv.Car.CarX, agv.Car.CarY));
            });
        }

        [Fact]
        public async Task TaskGoesToTheNextPriorityCarWhenTheFirstHasNoRoute()
        {
            await WithAgvAsync(async (program, agv) =>
            {
                //车辆 2 优先, 但它不在任何线路上
                await program.Get<ITaskTypeConfigRepository>().InsertAsync(new TaskTypeConfigEntity { CustomerTaskType = 0, CarPriority = "2,1" });
                var agv2 = await AddAgvAsync(program, 2, 20000, 20000);
                try
                {
                    Assert.Equal(200, await CreateTaskAsync(program, "T1"));
                    var history = program.Get<ITaskHistoryRepository>();
                    Assert.True(await WaitAsync(() => history.IsAnyAsync(x => x.TaskId == "T1"), 60));
                    Assert.Equal(1, (await history.QuerySingleAsync(x => x.TaskId == "T1")).CarId);
                }
                finally
                {
                    // Car 2 is stopped here because WithAgvAsync stops only car 1.
                    agv2.Stop();
                }
            });
        }

        [Fact]
        public async Task RunningTaskPausesWhereItIsAndGoesOnWhenRestored()
        {
            await WithAgvAsync(async (program, agv) =>
            {
                // Speed 1000 slows the car so that it is still on its way when the pause arrives.
                agv.Speed = 1000;
                Assert.Equal(200, await CreateTaskAsync(program, "T1"));
                // The wait ends once the car runs T1 and has passed x 1500, which means it has
                // left S at 1000.
                Assert.True(await WaitAsync(() => Task.FromResult(agv.Car.TaskID == "T1" && agv.Car.CarX > 1500), 20));

                using var scope = program.App.Services.CreateScope();
                var tasks = scope.ServiceProvider.GetRequiredService<ITaskService>();
                Assert.Equal(200, (await tasks.PauseTaskAsync("T1")).Code);
                // The pause shows on the car as NeedStop 1, and X is unchanged after one more
                // second, so the car has stopped.
                Assert.True(await WaitAsync(() => Task.FromResult(agv.Car.NeedStop == 1), 5));
                double x = agv.Car.CarX;
                await Task.Delay(1000);
                Assert.Equal(x, agv.Car.CarX);

                // After restore, the paused task still runs to the end and reaches history.
                Assert.Equal(200, (await tasks.RestoreTaskAsync("T1")).Code);
                Assert.True(await WaitAsync(() => program.Get<ITaskHistoryRepository>().IsAnyAsync(x => x.TaskId == "T1"), 60));
            });
        }

        [Fact]
        public async Task ControlNodeStopsTheAgvUntilTheExternalSystemAnswers()
        {
            await WithAgvAsync(async (program, agv) =>
            {
                // J1 往 P 方向 (45°-135°): 外部接口写, 到达后停车
                await program.Get<IControlNodeRepository>().InsertAsync(new ControlNodeEntity
                {
                    Name = "J1", NodePoint = "5000,1000", StrategyNo = 1, Enable = 1, StartAngle = 45, EndAngle = 135,
                    MajorStepNo = 1, StepNo = 1, NeedStop = 1, Action = (int)ActionType.外部接口写,
                });
                Assert.Equal(200, await CreateTaskAsync(program, "T1"));

                var interfaces = program.Get<IControlNodeInterfaceRepository>();
                // The write flag for J1 and T1 turns 1 when the car reaches J1. A second later the
                // car is still at J1 (5000,1000) with NeedStop 1.
                Assert.True(await WaitAsync(() => Task.FromResult(interfaces.QueryWriteFlag("J1", "T1") == 1), 30));
                await Task.Delay(1000);
                Assert.Equal((5000d, 1000d, 1), (agv.Car.CarX, agv.Car.CarY, agv.Car.NeedStop));

                // Setting the flag to 2 releases the car, and the task then completes into
                // history.
                interfaces.UpdateWriteFlag("J1", "T1", 2, null); // 外部系统完成
                Assert.True(await WaitAsync(() => program.Get<ITaskHistoryRepository>().IsAnyAsync(x => x.TaskId == "T1"), 60));
            });
        }

        [Fact]
        public async Task HeartbeatsAndTaskErrorsAreWrittenToTheDatabase()
        {
            await WithAgvAsync(async (program, agv) =>
            {
                var heartbeats = program.Get<IAgvHeartbeatRepository>();
                // With battery 80 passed to WithAgvAsync, the test expects a heartbeat for car 1
                // with X 1000 and Electricity 80 within 10 seconds.
                Assert.True(await WaitAsync(() => heartbeats.IsAnyAsync(x => x.CarId == 1 && x.X == 1000 && x.Electricity == 80), 10));

                // 取货点 Z 不在地图上: 规划失败, 错误经缓冲区写入数据库, 任务标记为异常
                Assert.Equal(200, await CreateTaskAsync(program, "T9", "Z"));
                Assert.True(await WaitAsync(() => program.Get<IErrorRepository>().IsAnyAsync(x => x.TaskId == "T9"), 20));
                var task = await program.Get<ITaskRepository>().GetTask("T9");
                // StatusUI is compared with AgvStatusUIEnum.exception cast to int.
                Assert.Equal((int)AgvStatusUIEnum.exception, task.StatusUI);
            }, battery: 80);
        }
    }
}
