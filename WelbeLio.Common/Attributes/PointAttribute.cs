/*
 * Passes only when the value is a string that Point.TryParse accepts as "X,Y"; null and non-string
 * values become null text and fail.
 */
using System.ComponentModel.DataAnnotations;
using WelbeLio.Common.BaseElement;

namespace WelbeLio.Common.Attributes
{
    /// <summary>
    /// 校验: 坐标文本 "X,Y"
    /// </summary>
    public class PointAttribute : ValidationAttribute
    {
        public PointAttribute() : base("{0} must be a point \"X,Y\"") { }

        public override bool IsValid(object value)
        {
            return Point.TryParse(value as string, out _);
        }
    }
}
