/*
 * Builds XPath routes for a vehicle on one floor, from a start point to a target point.
 * GetPickPath and GetDropPath do no line search: each passes its two points to GetShortestPath as
 * the only candidate. The other multi-leg methods check the client object, turn node names into
 * line names through the repository where needed, and hand off to the base GetMovePath with a
 * "Move1" or "Move2" tag. GetFirstMovePath does the whole search itself. It picks a search start,
 * narrows the usable lines, searches candidate paths and takes the shortest. It then patches the
 * node list, stored as "X,Y" strings, with the target and the vehicle's on-line start points. The
 * methods that wrap their work in try/catch rethrow any failure as a plain Exception whose message
 * carries a Chinese prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelbeLio.Common.BaseElement;
using WelbeLio.Core.Models;
using WelbeLio.IData.Config;
using WelbeLio.IData.Map;
using WelbeLio.IModule.RoutePlan;
using WelbeLio.IRepository.Map;
namespace WelbeLio.Module.RoutePlan
{
    /// <summary>
    /// The constructor hands lineData and taskPlanConfig to RoutePlanBase and also keeps its own
    /// references, so the base helpers and this class read the same line data.
    /// </summary>
    public class RoutePlanModule : RoutePlanBase, IRoutePlanModule
    {
        private readonly ILineData _lineData;
        private readonly ITaskPlanConfig _taskPlanConfig;
        /// <summary>
        /// Used only to map a node name to the name of the line that node lies on.
        /// </summary>
        private readonly ILineRepository _lineRepository;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="taskPlanConfig">任务计划配置数据</param>
        public RoutePlanModule(ILineData lineData, ITaskPlanConfig taskPlanConfig, ILineRepository lineRepository) : base(lineData, taskPlanConfig)
        {
            _lineData = lineData;
            _taskPlanConfig = taskPlanConfig;
            _lineRepository = lineRepository;
        }
        /// <summary>
        /// 第一段移动路线规划
        /// </summary>
        /// <param name="startPoint">起始坐标</param>
        /// <param name="endPoint">目标点的坐标</param>
        /// <param name="endNodeName">目标点的节点名称</param>
        /// <param name="netClientObject">终端对象</param>
        /// <param name="floor">当前楼层</param>
        /// <returns>寻径路线</returns>
        public XPath GetFirstMovePath(Point startPoint, Point endPoint, string endNodeName, NetClientObject netClientObject, int floor = 1)
        {
            try
            {
                string startLineName;//起始点线路名称
                if (netClientObject == null)
                {
                    throw new ArgumentNullException("netClientObject");
                }
                XPath path = new XPath();
                Point newStartPoint = new Point();
                // An empty or null node name gives an empty line name, so the later lookups by
                // name then match only lines whose Name is empty.
                string endLineName = !string.IsNullOrEmpty(endNodeName) ? _lineRepository.GetLineName(endNodeName) : string.Empty;//目标点的线路名称
                //修改起始点：因为和几条线相关,所以用集合返回多个寻径的起始点,
                List<Point> lstStartPoint = new List<Point>();
                // GetStartPoint may return more than one start point and reports the start line
                // through startLineName; the branches below choose which point the search starts
                // from.
                lstStartPoint = GetStartPoint(startPoint.X, startPoint.Y, out startLineName, floor);
                // With one point, that point is used. With two points, the second is used unless
                // it is (0,0), which is treated as absent. For example, [(100,200),(150,200)]
                // starts the search at (150,200), while [(100,200),(0,0)] starts it at (100,200).
                // Any other count leaves newStartPoint at its default value.
                if (lstStartPoint.Count == 1)
                {
                    newStartPoint.X = (int)lstStartPoint[0].X;
                    newStartPoint.Y = (int)lstStartPoint[0].Y;
                }
                else if (lstStartPoint.Count == 2)
                {
                    if (lstStartPoint[1].X == 0 && lstStartPoint[1].Y == 0)
                    {
                        newStartPoint.X = (int)lstStartPoint[0].X;
                        newStartPoint.Y = (int)lstStartPoint[0].Y;
                    }
                    else
                    {
                        newStartPoint.X = (int)lstStartPoint[1].X;
                        newStartPoint.Y = (int)lstStartPoint[1].Y;
                    }
                }
                var listPath = new List<List<Point>>();
                var lstLine = GetCarUsableLines(_lineData.Lines, netClientObject.CarId, floor);
                // The start and end lines are looked up before the filter below, so they can be
                // added back even if the filter drops them.
                var lineOrientationStart = lstLine.Where(x => x.Name == startLineName).FirstOrDefault();
                var lineOrientationEnd = lstLine.Where(x => x.Name == endLineName).FirstOrDefault();
               
                    // Keeps only lines with no StartNodeName. The start and end lines are then
                    // re-added when the filter removed them, so the search can still leave the
                    // start line and reach the target line.
                    lstLine = lstLine.FindAll(c => c.StartNodeName == null || c.StartNodeName == "");
                    var startLine = lstLine.Where(x => x.Name == startLineName).FirstOrDefault();
					var endLine = lstLine.Where(x => x.Name == endLineName).FirstOrDefault();
					if(startLine == null)
					{
						lstLine.Add(lineOrientationStart);
					}
					if(endLine == null)
					{
						lstLine.Add(lineOrientationEnd);
					}
				
                //查找可搜寻的所有路径
                if (!SearchPaths(newStartPoint, endPoint, lstLine, out listPath, startLineName, endLineName, "Move1"))
                {
                    return null;
                }

                path = GetShortestPath(listPath, floor);
                if (path == null)
                {
                    return null;
                }
                // The target is appended as an "X,Y" node unless the path already ends on it. For
                // example, endPoint (300,400) adds "300,400" when the last node differs.
                if (!path.PathNodeList.Last().Equals(string.Concat(endPoint.X.ToString(), ",", endPoint.Y.ToString())))
                {
                    path.PathNodeList.Add(string.Concat(endPoint.X.ToString(), ",", endPoint.Y.ToString()));
                }
                bool isCarOnLine = false;//设置车辆当前是否在线路上为false
                // Applies only when two start points came back and the second is not (0,0). The
                // first start point must end up at index 0 with the second right after it. Take
                // start points (100,200) and (150,200). If the path begins "150,200", only
                // "100,200" is prepended. If it begins "180,200", "150,200" is inserted first and
                // then "100,200" ahead of it, giving "100,200","150,200","180,200".
                if (lstStartPoint.Count == 2 && !(lstStartPoint[1].X == 0 && lstStartPoint[1].Y == 0)) //如果车辆正巧在路线上,就重新规划路线的前两个点(第二点为 0,0 时同上, 没有寻径起始点)
                {
                    isCarOnLine = true;//表示车辆在线路上需要增加起始点
                    //如果当前site在，修改起始点，如果不在，把两个点都放上
                    if (path.PathNodeList.Count > 0 && path.PathNodeList[0].Equals(lstStartPoint[1].X.ToString() + "," + lstStartPoint[1].Y.ToString()))
                    {
                        path.PathNodeList.Insert(0, lstStartPoint[0].X.ToString() + "," + lstStartPoint[0].Y.ToString());
                    }
                    else
                    {
                        path.PathNodeList.Insert(0, lstStartPoint[1].X.ToString() + "," + lstStartPoint[1].Y.ToString());
                        path.PathNodeList.Insert(0, lstStartPoint[0].X.ToString() + "," + lstStartPoint[0].Y.ToString());
                    }

                }

                // The edited node list is parsed back into points and passed to GetShortestPath as
                // the only candidate, so the returned XPath is rebuilt from the nodes that now
                // include the prepended start points.
                if (isCarOnLine)//如果车辆当前在线路上
                {
                    listPath = new List<List<Point>>();
                    List<Point> listp = new List<Point>();
                    foreach (var pathNode in path.PathNodeList)
                    {
                        double x = Convert.ToDouble(pathNode.Split(',')[0].ToString());
                        double y = Convert.ToDouble(pathNode.Split(',')[1].ToString());
                        Point point = new Point((int)x, (int)y);
                        listp.Add(point);
                    }
                    listPath.Add(listp);
                    path = GetShortestPath(listPath, floor);
                }

                //寻径修改
                if (!netClientObject.CarModel.IsInChargeNode && !netClientObject.CarModel.IsStandby)
                {
                    path = GetPlanPath(path, netClientObject, floor);
                }
                return path;
            }
            catch (Exception ex)
            {
                // Every failure, including the null check above, reaches callers as a plain
                // Exception with this prefix plus the original message; the original exception is
                // not attached as InnerException.
                throw new Exception("第一段移动路线规划异常! " + ex.Message);
            }
        }


        /// <summary>
        /// 取货路线规划
        /// </summary>
        /// <param name="startPoint">起始坐标</param>
        /// <param name="endPoint">目标点的坐标</param>
        /// <param name="floor">当前楼层</param>
        /// <returns>取货完成寻径路线</returns>
        public XPath GetPickPath(Point startPoint, Point endPoint, int floor = 1)
        {
            // The two points form the only candidate, so the result is whatever GetShortestPath
            // builds from this single two-point path, with no search over lines.
            var listPath = new List<List<Point>>
            {
                new List<Point>
                {
                    startPoint,
                    endPoint
                }
            };

            return GetShortestPath(listPath, floor);
        }

        /// <summary>
        /// 取货到放货第二段移动路线规划
        /// </summary>
        /// <param name="startPoint">起始坐标</param>
        /// <param name="endPoint">目标点的坐标</param>
        /// <param name="startNodeName"></param>
        /// <param name="endNodeName">目标点的节点名称</param>
        /// <param name="netClientObject"></param>
        /// <param name="floor">当前楼层</param>
        /// <returns>寻径路线</returns>
        public XPath GetPickToDropMovePath(Point startPoint, Point endPoint, string startNodeName, string endNodeName, NetClientObject netClientObject, int floor = 1)
        {
            try
            {
                if (netClientObject == null)
                {
                    throw new ArgumentNullException("netClientObject");
                }
                // Both node names are turned into line names here; empty names pass through as
                // empty strings.
                string startLineName = !string.IsNullOrEmpty(startNodeName) ? _lineRepository.GetLineName(startNodeName) : string.Empty;//起始点的线路名称
                string endLineName = !string.IsNullOrEmpty(endNodeName) ? _lineRepository.GetLineName(endNodeName) : string.Empty;//目标点的线路名称
                // Passes the "Move2" tag, the same one used by the other methods that start from a
                // pickup or pass point and head on to a pass or drop point.
                return GetMovePath(startPoint, endPoint, startLineName, endLineName, netClientObject, "Move2", floor);
			}
			catch (Exception ex)
			{
				throw new Exception("第二段移动路线规划异常! " + ex.Message);
			}
		}
		/// <summary>
        /// 放货路线规划
        /// </summary>
        /// <param name="startPoint">起始坐标</param>
        /// <param name="endPoint">目标点的坐标</param>
        /// <param name="floor">当前楼层</param>
        /// <returns>放货寻径路线</returns>
        public XPath GetDropPath(Point startPoint, Point endPoint, int floor = 1)
        {
            // Same two-point single candidate as GetPickPath; the two methods differ only in name.
            var listPath = new List<List<Point>>
            {
                new List<Point>
                {
                    startPoint,
                    endPoint
                }
            };
            return GetShortestPath(listPath, floor);
        }
        /// <summary>
        /// 借道状态前往取货点路线规划
        /// </summary>
        /// <param name="startPoint">起始坐标</param>
        /// <param name="endPoint">目标点的坐标</param>
        /// <param name="startLineName">途径点线路名称</param>
        /// <param name="endNodeName">取货点节点名称</param>
        /// <param name="floor">当前楼层</param>
        /// <returns>寻径路线</returns>
        public XPath GetPassToPickMovePath(Point startPoint, Point endPoint, string startLineName, string endNodeName, NetClientObject netClientObject, int floor = 1)
        {
            try
            {
                if (netClientObject == null)
                {
                    throw new ArgumentNullException("netClientObject");
                }

                // The start line name is taken as given, and only the target node is resolved to a
                // line; "Move1" is passed on.
                string endLineName = !string.IsNullOrEmpty(endNodeName) ? _lineRepository.GetLineName(endNodeName) : string.Empty;//目标点的线路名称
                return GetMovePath(startPoint, endPoint, startLineName, endLineName, netClientObject, "Move1", floor);
            }
            catch (Exception ex)
            {
                throw new Exception("途径点到取货点路线规划异常! " + ex.Message);
            }
        }
        /// <summary>
        /// 取货后到借道路径
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <param name="startLineName"></param>
        /// <param name="endLineName"></param>
        /// <param name="netClientObject"></param>
        /// <param name="floor"></param>
        /// <returns></returns>
        public XPath GetPickToPassMovePath(Point startPoint, Point endPoint, string startLineName, string endLineName, NetClientObject netClientObject, int floor = 1)
        {
            try
            {
                if (netClientObject == null)
                {
                    throw new ArgumentNullException("netClientObject");
                }
                // Both line names are used as given, with no repository lookup.
                return GetMovePath(startPoint, endPoint, startLineName, endLineName, netClientObject, "Move2", floor);
            }
            catch (Exception ex)
            {
                throw new Exception("取货点到途径点路线规划异常! " + ex.Message);
            }
        }
        /// <summary>
        /// 借道状态前往途径点路线规划
        /// </summary>
        /// <param name="startPoint">起始坐标</param>
        /// <param name="endPoint">目标点的坐标</param>
        /// <param name="startLineName">协助完成点线路名称</param>
        /// <param name="endLineName">协助列表点线路名称</param>
        /// <param name="netClientObject">终端对象</param>
        /// <param name="floor">当前楼层</param>
        /// <returns>寻径路线</returns>
        public XPath GetPassToPassMovePath(Point startPoint, Point endPoint, string startLineName, string endLineName, NetClientObject netClientObject, int floor = 1)
        {
            try
            {
                if (netClientObject == null)
                {
                    throw new ArgumentNullException("netClientObject");
                }
                // Line names are passed through unchanged, with the "Move1" tag.
                return GetMovePath(startPoint, endPoint, startLineName, endLineName, netClientObject, "Move1", floor);
            }
            catch (Exception ex)
            {
                throw new Exception("途径点到途径点路线规划异常! " + ex.Message);
            }
        }
        /// <summary>
        /// 借道状态前往放货点路线规划
        /// </summary>
        /// <param name="startPoint">起始坐标</param>
        /// <param name="endPoint">目标点的坐标</param>
        /// <param name="startLineName">途径点线路名称</param>
        /// <param name="endNodeName">放货点节点名称</param>
        /// <param name="floor">当前楼层</param>
        /// <returns>寻径路线</returns>
        public XPath GetPassToDropMovePath(Point startPoint, Point endPoint, string startLineName, string endNodeName, NetClientObject netClientObject, int floor = 1)
        {
            try
            {
                if (netClientObject == null)
                {
                    throw new ArgumentNullException("netClientObject");
                }
                // The target node is resolved to its line name and the start line name is used as
                // given; "Move2" is passed on.
                string endLineName = !string.IsNullOrEmpty(endNodeName) ? _lineRepository.GetLineName(endNodeName) : string.Empty;//目标点的线路名称
                return GetMovePath(startPoint, endPoint, startLineName, endLineName, netClientObject, "Move2", floor);
            }
            catch (Exception ex)
            {
                // The message prefix names the route kind, but the catch follows the same pattern
                // as the other methods.
                throw new Exception("途径点到放货点路线规划异常! " + ex.Message);
            }
        }
    }
}
