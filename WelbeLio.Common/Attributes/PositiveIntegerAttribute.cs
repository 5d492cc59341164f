/*
 * Passes only for a boxed int above zero, so null, zero, negative numbers, strings and other
 * numeric types such as long all fail.
 */
using System.ComponentModel.DataAnnotations;

namespace WelbeLio.Common.Attributes
{
    /// <summary>
    /// 校验: 正整数
    /// </summary>
    public class PositiveIntegerAttribute : ValidationAttribute
    {
        public PositiveIntegerAttribute() : base("{0} must be a positive integer") { }

        public override bool IsValid(object value)
        {
            return value is int number && number > 0;
        }
    }
}
