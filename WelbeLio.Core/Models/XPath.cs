using WelbeLio.Common.BaseElement;
using System.Collections.Generic;

namespace WelbeLio.Core.Models
{
	/// <summary>
	/// Weight starts at int.MaxValue so that any real path compares shorter. Adding to the default
	/// overflows.
	/// </summary>
	public class XPath
	{
		/// <summary>
		/// 格子数量,即路径长度
		/// </summary>
		public int Weight { get; set; } = int.MaxValue;
		/// <summary>
		/// 路径中经过的格子索引序号
		/// </summary>
		public List<string> PathNodeList { get; set; } = new List<string>();
        /// <summary>
        /// 地图
        /// </summary>
        public int Floor  { get; set; } = 1;
	}
}
