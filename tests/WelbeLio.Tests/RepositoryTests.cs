using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SqlSugar;
using WelbeLio.Common.Enums;
using WelbeLio.Entity.AgvTask;
using WelbeLio.Entity.Map;
using WelbeLio.Repository.AgvTask;
using WelbeLio.Repository.Map;
using Xunit;

namespace WelbeLio.Tests
{
    public class RepositoryTests : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), $"welbelio-{Guid.NewGuid():N}.db");
        private readonly SqlSugarClient _db;

        public RepositoryTests()
        {
            _db = new SqlSugarClient($"Data Source={_file}");
            _db.InitTables(typeof(TaskEntity).Assembly);
        }

        public void Dispose() => File.Delete(_file);

        [Fact]
        public async Task RoundTripOnSqliteFile()
        {
            var nodes = new NodeRepository(_db);
            for (var i = 1; i <= 3; i++)
            {
                Assert.True(await nodes.InsertAsync(new NodeEntity { NodeName = $"N{i}", MapName = "M1", X = i * 100, Y = 50, CreatorUserName = "admin" }));
            }
            Assert.True(await nodes.InsertAsync(new NodeEntity { NodeName = "N1", MapName = "M2", X = 7, Y = 7 }));

            Assert.Equal(3, (await nodes.QueryAsync(x => x.MapName == "M1")).Count);
            Assert.True(await nodes.IsAnyAsync(x => x.NodeName == "N2"));
            Assert.Equal("N3", await nodes.GetNodeNameAsync(300, 50));

            // update by map/name keeps the row's key and creator
            Assert.True(await nodes.UpdateNodeAsync("M1", "N2", new NodeEntity { NodeName = "N2", MapName = "M1", X = 222, Y = 60, Floor = 2 }));
            var n2 = await nodes.QuerySingleAsync(x => x.MapName == "M1" && x.NodeName == "N2");
            Assert.Equal((222d, 2, "admin"), (n2.X, n2.Floor, n2.CreatorUserName));
            Assert.False(await nodes.UpdateNodeAsync("M1", "none", new NodeEntity { NodeName = "none", MapName = "M1" }));

            // node look-ups by name follow the current map
            Assert.True(await new CurrentMapRepository(_db).UpdateCurrentMapAsync(new CurrentMapEntity { MapName = "M2" }));
            Assert.Equal("7,7", nodes.GetNodePoint("N1"));
            Assert.Null(nodes.GetNodePoint("N2"));

            var total = new RefAsync<int>(0);
            var page = await nodes.QueryPageListAsync(2, 3, total);
            Assert.Equal((4, 1), (total.Value, page.Count));

            Assert.True(await nodes.DeleteAsync(x => x.MapName == "M1"));
            Assert.False(await nodes.DeleteAsync(x => x.MapName == "M1"));
            Assert.Single(await nodes.QueryAsync());
        }

        [Fact]
        public async Task UndoneTasksAndMoveToHistory()
        {
            var tasks = new TaskRepository(_db);
            var history = new TaskHistoryRepository(_db);
            Assert.True(await tasks.InsertAsync(new TaskEntity { TaskId = "T1", TaskJson = "{}" }));
            Assert.True(tasks.Insert(new TaskEntity { TaskId = "C1", CarId = 5, TaskType = TaskType.Charge }));
            Assert.True(await tasks.UpdateAsync(x => new TaskEntity { TaskStatus = AgvTaskStatus.Going, CarId = 3 }, x => x.TaskId == "T1"));

            Assert.Equal(new[] { "C1", "T1" }, tasks.GetUnDoneTasks().Select(x => x.TaskId).OrderBy(x => x));
            Assert.Equal("C1", (await tasks.GetUnDoingTasks()).Single().TaskId);
            Assert.Single(tasks.GetUnDoneChargeTasks(5));
            Assert.Empty(tasks.GetDoingChargeTasks(5));
            Assert.True(tasks.IsAnyChargeTask(5));
            Assert.False(tasks.IsAnyStandByTask(5));

            // done: out of the task table, into task_history
            var done = await tasks.GetTask("T1");
            Assert.True(await tasks.DeleteAsync(x => x.TaskId == "T1"));
            Assert.True(await history.InsertTaskHistory(new TaskHistoryEntity { TaskId = done.TaskId, CarId = done.CarId, TaskStatus = AgvTaskStatus.Completed }));

            Assert.Null(await tasks.GetTask("T1"));
            var total = new RefAsync<int>(0);
            var page = await history.GetTaskHistoryAsync(1, 10, total);
            Assert.Equal((1, "T1", 3, AgvTaskStatus.Completed), (total.Value, page[0].TaskId, page[0].CarId, page[0].TaskStatus));
        }
    }
}
