using WelbeLio.Common.BaseElement;
using WelbeLio.Core.Utility;
using Xunit;

namespace WelbeLio.Tests
{
    public class GeometryTests
    {
        [Fact]
        public void CrossingAndEndPointRules()
        {
            Assert.True(MethodsInterface.judgeCross(new Point(0, 0), new Point(10, 10), new Point(0, 10), new Point(10, 0)));
            Assert.False(MethodsInterface.judgeCross(new Point(0, 0), new Point(10, 0), new Point(0, 5), new Point(10, 5)));

            var end = MethodsInterface.GetEndPoint(Point.Parse("100,200"), 90, 50);
            Assert.Equal("100,250", end.ToString());
        }
    }
}
