/*
 * Describes a directed line segment on a given floor, with its name, reversibility, line type,
 * allowed cars and traffic type.
 */
namespace WelbeLio.Core.Models
{
	/// <summary>
	/// 有方向的线段
	/// </summary>
	public class LineOrientation
	{
		/// <summary>
		/// 线段
		/// </summary>
		public LineSeg Line { get; set; }
		/// <summary>
		/// 是否可逆
		/// </summary>
		public bool Reversible { get; set; }
		/// <summary>
		/// 线路名称
		/// </summary>
		public string Name { get; set; }


		public int LineType { get; set; }

		public string CarS { get; set; }
		public int Floor { get; set; }

		public int TrafficType { get; set; }

		/// <summary>
		/// 起点名称
		/// </summary>
		public string StartNodeName { get; set; }

		/// <summary>
		/// This constructor does not set StartNodeName, so that member stays null until it is
		/// assigned separately.
		/// </summary>
		public LineOrientation(LineSeg theLine, bool isReversible, string lineName, int liclass, int type, string cars, int floor, int trafficType)
		{
			Line = theLine;
			Reversible = isReversible;
			Name = lineName;
			LineType = type;
			CarS = cars;
			Floor = floor;
			TrafficType = trafficType;
		}

        /// <summary>
        /// The parameterless form leaves Line as a default LineSeg and every other member at its
        /// default value.
        /// </summary>
        public LineOrientation() { }
    }
}
