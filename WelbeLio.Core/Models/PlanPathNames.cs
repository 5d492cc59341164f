using System.Collections.Generic;

namespace WelbeLio.Core.Models
{
    /// <summary>
    /// data has no initializer and is null until it is set.
    /// </summary>
    public class PlanPathNames
    {
        /// <summary>
        /// 线段名
        /// </summary>
        public List<LineNamePath> data { get; set; }
    }

    /// <summary>
    /// All four strings start empty rather than null, unless a caller assigns null.
    /// </summary>
    public class LineNamePath
    {
        /// <summary>
        /// 线段名
        /// </summary>
        public string Start { get; set; } = "";
        /// <summary>
        ///终点 
        /// </summary>
        public string End { get; set; } = "";
        /// <summary>
        /// 线段名
        /// </summary>
        public string LineName { get; set; } = "";
        /// <summary>
        /// 线段名
        /// </summary>
        public string TurnAheadName { get; set; } = "";

    }
}
