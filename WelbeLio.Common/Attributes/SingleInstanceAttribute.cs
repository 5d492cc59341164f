using System;

namespace WelbeLio.Common.Attributes
{
    /// <summary>
    /// 标记为单例注册的类
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class SingleInstanceAttribute : Attribute
    {
    }
}
