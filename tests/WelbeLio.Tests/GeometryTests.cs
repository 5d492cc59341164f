/*
 * Calls static geometry helpers directly, with no running program: segment crossing and end-point
 * projection in MethodsInterface, and the border points that Commonee.GetBorderPointFs picks from
 * a list of points.
 */
using System.Collections.Generic;
using WelbeLio.Common.BaseElement;
using WelbeLio.Core.Utility;
using WelbeLio.Module.TrafficManager;
using Xunit;

namespace WelbeLio.Tests
{
    public class GeometryTests
    {
        [Fact]
        public void CrossingAndEndPointRules()
        {
            // The diagonals of the 10 by 10 square cross at (5,5). The two horizontal segments at
            // y 0 and y 5 are parallel and must not count as crossing.
            Assert.True(MethodsInterface.judgeCross(new Point(0, 0), new Point(10, 10), new Point(0, 10), new Point(10, 0)));
            Assert.False(MethodsInterface.judgeCross(new Point(0, 0), new Point(10, 0), new Point(0, 5), new Point(10, 5)));

            // From (100,200), angle 90 and length 50 give (100,250), so 90 points along +y and the
            // angle is taken in degrees.
            var end = MethodsInterface.GetEndPoint(Point.Parse("100,200"), 90, 50);
            Assert.Equal("100,250", end.ToString());
        }

        [Fact]
        public void BorderOfAreaPoints()
        {
            //离第一个点最远的是原点
            Assert.Equal(3, Commonee.GetBorderPointFs(new List<System.Drawing.PointF> { new System.Drawing.PointF(1000, 1000), new System.Drawing.PointF(0, 0), new System.Drawing.PointF(1000, 0) }).Count);
            //点都重合
            Assert.Equal(new[] { new System.Drawing.PointF(5, 5) }, Commonee.GetBorderPointFs(new List<System.Drawing.PointF> { new System.Drawing.PointF(5, 5), new System.Drawing.PointF(5, 5), new System.Drawing.PointF(5, 5) }));
        }
    }
}
