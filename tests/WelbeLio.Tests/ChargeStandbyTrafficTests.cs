/*
 * Runs the dispatcher against simulated AGVs handed in by TaskFlowTests.WithAgvAsync. Each test
 * switches on one behaviour, either auto charge or auto standby through IAgvService, or a
 * transport task through ITaskService. It then polls until a history row of the expected kind
 * appears and reads the simulator's own car state to see where the car really ended up. Auto
 * charge starts at battery 20 and auto standby starts at (9000,1000). The traffic case parks a
 * second simulated car on car 1's way, checks that car 1 pauses short of it, then moves that car
 * and expects the task to finish.
 */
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
    /// 运行中的模块在地图 M1 上对模拟车辆做出的自动充电、自动待命和交通管制
    /// </summary>
    public class ChargeStandbyTrafficTests
    {
        [Fact]
        public async Task LowBatteryAgvIsSentToChargeOnlyWithAutoChargeOn()
        {
            await TaskFlowTests.WithAgvAsync(async (program, agv) =>
            {
                var tasks = program.Get<ITaskRepository>();
                // Assert.False requires WaitAsync never to see a task while auto charge is still
                // off, so a charge task created without the switch fails here rather than in the
                // charge check below.
                Assert.False(await TaskFlowTests.WaitAsync(() => tasks.IsAnyAsync(), 4));

                using var scope = program.App.Services.CreateScope();
                await scope.ServiceProvider.GetRequiredService<IAgvService>().SwithAutoChargeAsync(new AutoChargeDto { AutoChargeEnable = true });
                var history = program.Get<ITaskHistoryRepository>();
                // The history row alone could come from the dispatcher's bookkeeping. The tuple
                // check that follows reads the simulator's car, so the AGV must also stand at
                // (1000,4000) and report IsCharging 1.
                Assert.True(await TaskFlowTests.WaitAsync(() => history.IsAnyAsync(x => x.CarId == 1 && x.TaskType == TaskType.Charge), 30));
                Assert.Equal((1000d, 4000d, 1), (agv.Car.CarX, agv.Car.CarY, agv.Car.IsCharging)); // 在其充电点 CH 充电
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
                // Car 1 starts at (9000,1000), passed as x and y below, which is 8000 mm from
                // (1000,1000). Both the StandBy history row and the final simulated position have
                // to hold.
                Assert.True(await TaskFlowTests.WaitAsync(() => history.IsAnyAsync(x => x.CarId == 1 && x.TaskType == TaskType.StandBy), 30));
                Assert.Equal((1000d, 1000d), (agv.Car.CarX, agv.Car.CarY)); // 在其待命点 S
            }, x: 9000, y: 1000);
        }

        [Fact]
        public async Task AgvStopsBeforeAnotherOnItsWayAndGoesOnWhenTheWayIsClear()
        {
            await TaskFlowTests.WithAgvAsync(async (program, agv) =>
            {
                // Car 2 is a second simulator. Stopping it in the finally block makes it go away
                // even when one of the assertions throws.
                var parked = await TaskFlowTests.AddAgvAsync(program, 2, 5000, 1000); // 停在 J1, 车辆 1 去 P 的路上
                // 1000 is in mm/s, the unit given by the simulator's usage text, so a car still
                // moving would gain about 1000 mm during the one-second delay below.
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

                    // 到达车辆 2 之前被交通管制暂停(原因 1)
                    Assert.True(await TaskFlowTests.WaitAsync(() => Task.FromResult(agv.Car.IsPause == 1 && agv.Car.PauseReason == 1), 20));
                    await Task.Delay(1000);
                    // The car waits another second after the pause is seen, and CarX must still be
                    // under 3000, well short of car 2 at x 5000. The message carries the position
                    // and task id for diagnosis.
                    Assert.True(agv.Car.CarX < 3000, $"car 1 at {agv.Car.CarX}, task {agv.Car.TaskID}");

                    // Only the simulated car's coordinates change. T1 reaching history within the
                    // wait shows that car 1 went on once car 2 was off its way.
                    parked.Car.CarX = 9000; // 车辆 2 移开 (到 9000,4000)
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
