/*
 * Starts the whole program through TestProgram and checks what it reads from or writes to its
 * database at start. One case seeds nothing and expects config rows to exist afterwards, with the
 * in-memory task plan config matching the stored row. The other seeds lines of two maps and one
 * car config for M1. It then expects only M1's line to be loaded, and the car to be loaded as a
 * client whose endpoint carries the stored port.
 */
using System.Linq;
using System.Threading.Tasks;
using WelbeLio.Entity.Config;
using WelbeLio.Entity.Map;
using WelbeLio.IData.Agv;
using WelbeLio.IData.Config;
using WelbeLio.IData.Map;
using WelbeLio.IRepository.Config;
using Xunit;

namespace WelbeLio.Tests
{
    public class LiveDataTests
    {
        [Fact]
        public async Task EmptyDatabaseGetsDefaultConfigRows()
        {
            await using var program = await new TestProgram().StartAsync();

            // Nothing was inserted before start, so the base config row with Id 1 has to have been
            // written during startup.
            Assert.True(await program.Get<ITaskBaseConfigRepository>().IsAnyAsync(x => x.Id == 1));
            var stored = await program.Get<ITaskPlanConfigRepository>().GetConfigAsync();
            Assert.Equal(stored.DistanceOffSet, program.Get<ITaskPlanConfig>().Config.DistanceOffSet);
        }

        [Fact]
        public async Task StoredMapLinesAndCarsAreLoadedAtStart()
        {
            var program = new TestProgram();
            var db = program.Database("M1");
            // L9 belongs to M2, so Assert.Single below also proves that M2's lines are left out.
            // L1 is stored with SD 2 and must come back with Reversible true.
            db.Insert(new LineEntity { LineName = "L1", MapName = "M1", StartPoint = "0,0", EndPoint = "1000,0", SD = 2 });
            db.Insert(new LineEntity { LineName = "L9", MapName = "M2", StartPoint = "0,0", EndPoint = "0,1000" });
            db.Insert(new CarBaseConfigEntity { CarId = 1, Ip = "127.0.0.1", Port = 6001 });

            await using (await program.StartAsync())
            {
                var lineData = program.Get<ILineData>();
                Assert.Equal("M1", lineData.MapName);
                var line = Assert.Single(lineData.Lines);
                Assert.Equal(("L1", true, 1000d), (line.Name, line.Reversible, line.Line.ePoint.X));

                var car = Assert.Single(program.Get<IAgvData>().NetClientObjects);
                // The stored port 6001 has to reach three places: the car model, the client's
                // remote endpoint and ICarBaseConfig.
                Assert.Equal((1, "127.0.0.1", 6001), (car.CarId, car.CarModel.Ip, car.Client.RemoteEndPoint.Port));
                Assert.Equal(6001, program.Get<ICarBaseConfig>().GetConfig(1).Port);
            }
        }
    }
}
