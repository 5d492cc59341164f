using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using WelbeLio.Common.Enums;
using WelbeLio.Dto.Agv;
using WelbeLio.Dto.AgvTask;
using WelbeLio.IRepository.AgvTask;
using WelbeLio.IService.Agv;
using WelbeLio.IService.AgvTask;
using Xunit;

namespace WelbeLio.Tests
{
    /// <summary>
    /// Auto charge, auto standby and traffic control decided by the running modules, with simulated AGVs on map M1.
    /// </summary>
    public class ChargeStandbyTrafficTests
    {
        [Fact]
        public async Task LowBatteryAgvIsSentToChargeOnlyWithAutoChargeOn()
        {
            await TaskFlowTests.WithAgvAsync(async (program, agv) =>
            {
                var tasks = program.Get<ITaskRepository>();
                Assert.False(await TaskFlowTests.WaitAsync(() => tasks.IsAnyAsync(), 4));

                using var scope = program.App.Services.CreateScope();
                await scope.ServiceProvider.GetRequiredService<IAgvService>().SwithAutoChargeAsync(new AutoChargeDto { AutoChargeEnable = true });
                var history = program.Get<ITaskHistoryRepository>();
                Assert.True(await TaskFlowTests.WaitAsync(() => history.IsAnyAsync(x => x.CarId == 1 && x.TaskType == TaskType.Charge), 30));
                Assert.Equal((1000d, 4000d, 1), (agv.Car.CarX, agv.Car.CarY, agv.Car.IsCharging)); // charging at its charge node CH
            }, battery: 20);
        }

        [Fact]
        public async Task IdleAgvAwayFromItsStandbyNodeIsSentThereWithAutoStandbyOn()
        {
            await TaskFlowTests.WithAgvAsync(async (program, agv) =>
            {
                using var scope = program.App.Services.CreateScope();
                await scope.ServiceProvider.GetRequiredService<IAgvService>().SwithAutoStandbyAsync(new AutoStandbyDto { AutoStandbyEnable = true });
                var history = program.Get<ITaskHistoryRepository>();
                Assert.True(await TaskFlowTests.WaitAsync(() => history.IsAnyAsync(x => x.CarId == 1 && x.TaskType == TaskType.StandBy), 30));
                Assert.Equal((1000d, 1000d), (agv.Car.CarX, agv.Car.CarY)); // at its standby node S
            }, x: 9000, y: 1000);
        }

        [Fact]
        public async Task AgvStopsBeforeAnotherOnItsWayAndGoesOnWhenTheWayIsClear()
        {
            await TaskFlowTests.WithAgvAsync(async (program, agv) =>
            {
                var parked = await TaskFlowTests.AddAgvAsync(program, 2, 5000, 1000); // on J1, on car 1's way to P
                agv.Speed = 1000;
                try
                {
                    using var scope = program.App.Services.CreateScope();
                    await scope.ServiceProvider.GetRequiredService<ITaskService>().CreateTaskAsync(new TaskCreateDto
                    {
                        TaskId = "T1",
                        CarId = 1,
                        NodeList = new List<TaskNodeDto> { new TaskNodeDto { Node = "P", NodeType = 1 }, new TaskNodeDto { Node = "D", NodeType = 2 } },
                    });

                    // paused by the traffic control (reason 1) before it reaches car 2
                    Assert.True(await TaskFlowTests.WaitAsync(() => Task.FromResult(agv.Car.IsPause == 1 && agv.Car.PauseReason == 1), 20));
                    await Task.Delay(1000);
                    Assert.True(agv.Car.CarX < 3000, $"car 1 at {agv.Car.CarX}, task {agv.Car.TaskID}");

                    parked.Car.CarX = 9000; // car 2 is moved off the way (to 9000,4000)
                    parked.Car.CarY = 4000;
                    var history = program.Get<ITaskHistoryRepository>();
                    Assert.True(await TaskFlowTests.WaitAsync(() => history.IsAnyAsync(x => x.TaskId == "T1"), 60));
                }
                finally
                {
                    parked.Stop();
                }
            });
        }
    }
}
