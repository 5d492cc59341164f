using System.Linq;
using WelbeLio.Module.TrafficManager;
using Xunit;
using static WelbeLio.Core.Models.TrfficModel;

namespace WelbeLio.Tests
{
    /// <summary>The stand-in library is one per process: run alone, not beside tests whose program instances set their own map.</summary>
    [CollectionDefinition(nameof(GridControllerTests), DisableParallelization = true)]
    [Collection(nameof(GridControllerTests))]
    public class GridControllerTests
    {
        [Fact]
        public void FindCarInGridNew_AnswersBodyPathAndAreaCells()
        {
            // 200 mm cells; car 7 at (1000,1000) heading +x along a path to (5000,1000)
            TrfficDllMethods.InitMap(TrfficDllMethods.StructToIntPtr(new GridSize { Min_x = -5000, Min_y = -5000, Max_x = 15000, Max_y = 15000 }), 200);
            var path = new TrfficLinePath { start = new TrfficPoint { x = 1000, y = 1000 }, end = new TrfficPoint { x = 5000, y = 1000 }, direction = 1 };
            TrfficDllMethods.InitPaths(7, 1, new[] { path }, 200);
            var corners = new[] { new AreaPoint { x = 3000, y = 0 }, new AreaPoint { x = 3600, y = 0 }, new AreaPoint { x = 3600, y = 2000 }, new AreaPoint { x = 3000, y = 2000 } };
            TrfficDllMethods.initCapacityRange(1, new[] { new Area { ID = 3, N = 4, a = corners.Concat(new AreaPoint[6]).ToArray() } }, 200);

            var car = TrfficDllMethods.StructToIntPtr(new TrfficPoint { x = 1000, y = 1000, angel = 0, ID = 0 });
            var size = TrfficDllMethods.StructToIntPtr(new CarSize { Car_length = 600, Car_width = 400, LF = 300, LB = 300 });
            var cells = new TrfficPoint[100000];
            var ranges = new AreaRange[20];
            int gridSize = 0, rangeCount = 0;
            int count = TrfficDllMethods.FindCarInGridNew(7, car, 200, size, 1000, ref gridSize, cells, ref rangeCount, ranges);

            var found = cells.Take(count).ToList();
            Assert.Contains(found, c => c.x == 1100 && c.y == 1100 && c.ID == 0);   // the car's own cell
            Assert.Contains(found, c => c.x == 4100 && c.y == 1100 && c.ID == 15);  // 3000 mm ahead = 15 cells
            Assert.DoesNotContain(found, c => c.x >= 5300 || c.x < 500);            // nothing past the path's end or behind the car
            Assert.Equal(1, rangeCount);
            Assert.Equal((3, 10), (ranges[0].ID, ranges[0].Range));                   // the area is reached 10 cells ahead
        }
    }
}
