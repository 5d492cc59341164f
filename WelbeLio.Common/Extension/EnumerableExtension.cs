/*
 * Adds a Distinct overload with a key selector that forwards to LINQ DistinctBy, which is deferred
 * and keeps the first item for each key: a(1), b(1), c(2) yields a, c.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelbeLio.Common.Extension
{
    public static class EnumerableExtension
    {
        /// <summary>
        /// 按键去重, 保留每个键的第一个元素
        /// </summary>
        public static IEnumerable<T> Distinct<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            return source.DistinctBy(keySelector);
        }
    }
}
