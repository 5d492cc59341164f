/*
 * Copies values from one object to another by property name, using reflection, so neither type has
 * to list its fields.
 */
using System.Collections.Generic;

namespace WelbeLio.Common.Helpers
{
    public static class ReflectHelper
    {
        /// <summary>
        /// 把源对象的同名、可赋值属性值写到目标对象 (忽略 ignoreProp 中的属性)
        /// </summary>
        public static void UpdatePropertyVaule<TTarget, TSource>(TTarget target, TSource source, List<string> ignoreProp = null)
        {
            // A null on either side returns without copying anything.
            if (target == null || source == null)
            {
                return;
            }
            // Reads the properties of the source's runtime type, so a derived instance gives up
            // all its properties even when TSource is a base type.
            foreach (var sourceProperty in source.GetType().GetProperties())
            {
                if (!sourceProperty.CanRead)
                {
                    continue;
                }
                // Names in the ignore list are matched exactly and case-sensitively.
                if (ignoreProp != null && ignoreProp.Contains(sourceProperty.Name))
                {
                    continue;
                }
                var targetProperty = target.GetType().GetProperty(sourceProperty.Name);
                // For example, a string source fits an object target, but an int source does not
                // fit a long target, so that property is skipped.
                if (targetProperty != null && targetProperty.CanWrite && targetProperty.PropertyType.IsAssignableFrom(sourceProperty.PropertyType))
                {
                    targetProperty.SetValue(target, sourceProperty.GetValue(source));
                }
            }
        }
    }
}
