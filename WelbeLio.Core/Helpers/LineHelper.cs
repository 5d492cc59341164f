/*
 * Turns a map line, given either as a stored entity or as a transfer object, into a
 * LineOrientation whose segment is parsed from its start and end points. Both overloads return
 * null for null input and copy name, floor, type and car ids, but they decide reversibility
 * differently.
 */
using WelbeLio.Common.BaseElement;
using WelbeLio.Core.Models;
using WelbeLio.Entity.Map;
using WelbeLio.Dto.Map;

namespace WelbeLio.Core.Helpers
{
    public  static class LineHelper
    {
        public static LineOrientation ConvertToLineOrientation(LineEntity lineSource)
        {
            if (lineSource == null)
                return null;
            return new LineOrientation
            {
                Name = lineSource.LineName,
                Floor = lineSource.Floor,
                LineType = lineSource.LineType,
                CarS = lineSource.CarIds,
                Reversible = lineSource.SD == 2,
                TrafficType = lineSource.TrafficType,
                Line = new LineSeg
                {
                    sPoint = Point.Parse(lineSource.StartPoint),
                    ePoint = Point.Parse(lineSource.EndPoint)
                }
            };
        }

        public static LineOrientation ConvertToLineOrientation(LineDto lineSource)
        {
            if (lineSource == null)
                return null;
            return new LineOrientation
            {
                Name = lineSource.LineName,
                Floor = lineSource.Floor,
                LineType = lineSource.LineType,
                CarS = lineSource.CarIds,
                Reversible = true,
                Line = new LineSeg
                {
                    sPoint = Point.Parse(lineSource.StartPoint),
                    ePoint = Point.Parse(lineSource.EndPoint)
                }
            };
        }
    }
}
