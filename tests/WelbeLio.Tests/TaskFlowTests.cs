using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using WelbeLio.Dto.AgvTask;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.Map;
using WelbeLio.IRepository.AgvTask;
using WelbeLio.IService.Agv;
using WelbeLio.IService.AgvTask;
using WelbeLio.IService.Config;
using WelbeLio.IService.Map;
using WelbeLio.IService.Storage;
using WelbeLio.Simulator;
using Xunit;

namespace WelbeLio.Tests
{
    public class TaskFlowTests
    {
        /// <summary>
        /// Map M1 (S-J1 with P above J1 and D right of J1), its storages and car 1 on a simulated AGV, all through the services.
        /// </summary>
        public static async Task<AgvSimulator> SetUpAsync(TestProgram program, double battery = 100, double x = 1000, double y = 1000)
        {
            using var scope = program.App.Services.CreateScope();
            var services = scope.ServiceProvider;
            await services.GetRequiredService<IMapService>().AddMapAsync(new MapAddDto { MapName = "M1" });
            await services.GetRequiredService<IMapService>().ChangeMapAsync(new ChangeMapDto { MapName = "M1" });
            var nodes = new List<NodeDto>();
            foreach (var (name, nodeX, nodeY) in new[] { ("S", 1000, 1000), ("J1", 5000, 1000), ("P", 5000, 4000), ("D", 9000, 1000), ("CH", 1000, 4000) })
            {
                nodes.Add(new NodeDto { NodeName = name, MapName = "M1", X = nodeX, Y = nodeY });
            }
            await services.GetRequiredService<INodeService>().BatchAddNodeAsync("M1", nodes);
            await services.GetRequiredService<ILineService>().BatchAddLineAsync("M1", new[]
            {
                new LineDto { LineName = "L1", MapName = "M1", StartPoint = "1000,1000", EndPoint = "5000,1000" },
                new LineDto { LineName = "L2", MapName = "M1", StartPoint = "5000,1000", EndPoint = "5000,4000" },
                new LineDto { LineName = "L3", MapName = "M1", StartPoint = "5000,1000", EndPoint = "9000,1000" },
                new LineDto { LineName = "L4", MapName = "M1", StartPoint = "1000,1000", EndPoint = "1000,4000" },
            });
            await services.GetRequiredService<IStorageService>().AddStorageAsync(nodes[2]);
            await services.GetRequiredService<IStorageService>().AddStorageAsync(nodes[3]);

            return await AddAgvAsync(program, 1, x, y, battery);
        }

        /// <summary>A simulated AGV on a free loopback port, configured, connected and joined to the dispatcher.</summary>
        public static async Task<AgvSimulator> AddAgvAsync(TestProgram program, int carId, double x, double y, double battery = 100)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var agv = new AgvSimulator(carId, x, y, 0, battery) { Speed = 4000 };
            agv.Start(port);

            using var scope = program.App.Services.CreateScope();
            var services = scope.ServiceProvider;
            await services.GetRequiredService<ICarBaseConfigService>().AddCarBaseConfigAsync(new CarBaseConfigDto { CarId = carId, Ip = "127.0.0.1", Port = port, ChargeNode = "CH", StandByNode = "S" });
            await services.GetRequiredService<ICarBodyConfigService>().AddCarBodyConfigAsync(new CarBodyConfigDto { CarId = carId });
            Assert.Equal(200, (await services.GetRequiredService<IAgvService>().ConnectAgvAsync(carId)).Code);
            Assert.Equal(200, (await services.GetRequiredService<IAgvService>().JoinDispatcherAsync(carId)).Code);
            return agv;
        }

        /// <summary>Waits up to the given seconds for the condition.</summary>
        public static async Task<bool> WaitAsync(Func<Task<bool>> condition, int seconds)
        {
            var deadline = DateTime.Now.AddSeconds(seconds);
            while (!await condition())
            {
                if (DateTime.Now > deadline)
                    return false;
                await Task.Delay(300);
            }
            return true;
        }

        [Fact]
        public async Task PickAndDropTaskReachesTheAgvAndEndsInHistory()
        {
            await using var program = await new TestProgram().StartAsync();
            var agv = await SetUpAsync(program);
            try
            {
                using var scope = program.App.Services.CreateScope();
                var created = await scope.ServiceProvider.GetRequiredService<ITaskService>().CreateTaskAsync(new TaskCreateDto
                {
                    TaskId = "T1",
                    NodeList = new List<TaskNodeDto> { new TaskNodeDto { Node = "P", NodeType = 1 }, new TaskNodeDto { Node = "D", NodeType = 2 } },
                });
                Assert.Equal(200, created.Code);

                var history = program.Get<ITaskHistoryRepository>();
                Assert.True(await WaitAsync(() => history.IsAnyAsync(x => x.TaskId == "T1"), 60));
                var done = await history.QuerySingleAsync(x => x.TaskId == "T1");
                Assert.Equal((1, Common.Enums.AgvTaskStatus.Completed), (done.CarId, done.TaskStatus));
                // the AGV drove the route: pick at P (5000,4000), then drop at D and back out to J1
                Assert.Equal((5000d, 1000d), (agv.Car.CarX, agv.Car.CarY));
            }
            finally
            {
                agv.Stop();
            }
        }
    }
}
