/*
 * Groups the point sets one car uses for collision checks and display: plain Point lists for
 * checks and drawing, plus TrfficModel point and range structs for traffic checks. It also holds
 * two flags for slowing down or stopping. Only PathPoints starts as an empty list; every other
 * list stays null until assigned.
 */
using WelbeLio.Common.BaseElement;
using System.Collections.Generic;

namespace WelbeLio.Core.Models
{
    public class AgvCollionModel
    {
        /// <summary>
        /// DescSpeed and Stop are independent flags, and nothing here prevents both being true at
        /// once.
        /// </summary>
        public bool DescSpeed { get; set; }
        public bool Stop { get; set; }
        /// <summary>
        /// 检查是否碰撞的点集
        /// </summary>
        public List<Point> CollionList { get; set; }
        /// <summary>
        /// 小车车轮所经过的轨迹
        /// </summary>
        public List<Point> CarPoints { get; set; }
        /// <summary>
        /// 用于显示的小车碰撞检测点
        /// </summary>
        public List<Point> CollionList_Show { get; set; }
        /// <summary>
        /// 小车停下时显示的碰撞检测点
        /// </summary>
        public List<Point> CollionList_StopShow { get; set; }
        /// <summary>
        /// 关闭详时用到的小车碰撞检测点
        /// </summary>
        public List<TrfficModel.TrfficPoint> CollionList_Trffic { get; set; }
        public List<TrfficModel.TrfficPoint> CollionList_Body { get; set; }
        /// <summary>
        /// 雷达的范围
        /// </summary>
        public List<TrfficModel.AreaRange> CollionList_Area { get; set; }
        /// <summary>
        /// 显示的车身
        /// </summary>
        public List<Point> CarBodyPoints_Show { get; set; }

        public int MaxInterIndex { get; set; }

        public List<Point> PathPoints { get; set; } = new List<Point>();
    }
}
