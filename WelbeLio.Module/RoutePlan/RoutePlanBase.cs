/*
 * Finds where a car joins the line network and picks its route, building on the SearchPaths search
 * inherited from RouteAlgorithm. GetStartPoint snaps the car to the nearest line end inside the
 * StartToLerance dead zone, or else to its foot on the nearest line, and names the start line.
 * GetMovePath keeps the floor's lines that the car may use, runs SearchPaths and lets
 * GetShortestPath pick the result. GetPlanPath then drops leading points the car already stands
 * on. Lines and dead zone are read at each call, not cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelbeLio.Common.BaseElement;
using WelbeLio.Common.Helpers;
using WelbeLio.Core.Models;
using WelbeLio.IData.Config;
using WelbeLio.IData.Map;

namespace WelbeLio.Module.RoutePlan
{
    /// <summary>
    /// 路线规划基类: RouteAlgorithm 的寻径(SearchPaths)之上, 按当前地图线路求起始点、线路名和最短路线
    /// </summary>
    public abstract class RoutePlanBase : RouteAlgorithm
    {
        /// <summary>
        /// 路线上的点到线路的容差(与 RouteAlgorithm 的交点容差相同)
        /// </summary>
        private const double OnLineTolerance = 2;

        /// <summary>
        /// Holds the lines of every floor, so each method filters them by floor itself.
        /// </summary>
        private readonly ILineData _lineData;
        private readonly ITaskPlanConfig _taskPlanConfig;

        protected RoutePlanBase(ILineData lineData, ITaskPlanConfig taskPlanConfig)
        {
            _lineData = lineData;
            _taskPlanConfig = taskPlanConfig;
        }

        /// <summary>
        /// 修改起始点: 返回车辆位置和寻径起始点(2个点, 寻径从第二个点开始): 车辆在起始点死区内的线路端点上时为该节点,
        /// 车辆在线路中间时为其在线路上的垂足; 不在任何线路上时返回空集合
        /// </summary>
        protected List<Point> GetStartPoint(double x, double y, out string startLineName, int floor = 1)
        {
            // Stays empty when the car is on no line of the floor; the result list is then empty
            // too.
            startLineName = string.Empty;
            List<Point> result = new List<Point>();
            // Distances are measured from the position rounded to whole units, so (100.4, 200.6)
            // becomes (100, 201), and this rounded point is the first point returned.
            Point carPoint = new Point(Math.Round(x), Math.Round(y));
            double deadZone = _taskPlanConfig.Config.StartToLerance;
            List<LineOrientation> lines = new List<LineOrientation>();
            foreach (var line in _lineData.Lines)
            {
                if (line != null && line.Floor == floor)
                {
                    lines.Add(line);
                }
            }

            //死区内最近的线路端点, 同一点优先取从该点出发的线路(order 0 起点, 1 终点)
            LineOrientation nodeLine = null;
            Point node = new Point();
            double nodeDistance = 0;
            int nodeOrder = 0;
            foreach (var line in lines)
            {
                for (int order = 0; order < 2; order++)
                {
                    Point end = order == 0 ? line.Line.sPoint : line.Line.ePoint;
                    double distance = MathHelper.GetDistanceOfTwoPoints(carPoint, end);
                    // The nearer end wins. At an equal distance a line's start (order 0) beats
                    // another line's end, so a car on a node that ends line A and starts line B
                    // starts on B. Other ties keep the first end found.
                    if (distance <= deadZone && (nodeLine == null || distance < nodeDistance || (distance == nodeDistance && order < nodeOrder)))
                    {
                        nodeLine = line;
                        node = end;
                        nodeDistance = distance;
                        nodeOrder = order;
                    }
                }
            }
            // An end inside the dead zone takes precedence over any foot on a line, even a nearer
            // one.
            if (nodeLine != null)
            {
                startLineName = nodeLine.Name;
                result.Add(carPoint);
                result.Add(node);
                return result;
            }

            //死区内最近的线路
            LineOrientation onLine = null;
            Point foot = new Point();
            // Starting at the dead zone admits only lines within it. Because of <=, a later line
            // at an equal distance replaces an earlier one.
            double best = deadZone;
            foreach (var line in lines)
            {
                double distance = GetDistanceToLine(carPoint, line.Line, out Point lineFoot);
                if (distance <= best)
                {
                    best = distance;
                    onLine = line;
                    foot = lineFoot;
                }
            }
            if (onLine != null)
            {
                startLineName = onLine.Name;
                result.Add(carPoint);
                result.Add(new Point(Math.Round(foot.X), Math.Round(foot.Y)));
            }
            return result;
        }

        /// <summary>
        /// 车辆可用的线路: 所在楼层, 且线路未限定车辆或限定车辆(逗号分隔)中含该车
        /// </summary>
        protected List<LineOrientation> GetCarUsableLines(List<LineOrientation> lines, int carId, int floor = 1)
        {
            // Ids are compared as text, so a CarS entry "02" does not match car 2.
            string car = carId.ToString();
            List<LineOrientation> result = new List<LineOrientation>();
            foreach (var line in lines)
            {
                if (line == null || line.Floor != floor)
                {
                    continue;
                }
                // A blank CarS leaves the line open to every car; entries are trimmed, so "1, 2"
                // admits car 2.
                bool usable = string.IsNullOrWhiteSpace(line.CarS);
                if (!usable)
                {
                    foreach (var lineCar in line.CarS.Split(','))
                    {
                        if (lineCar.Trim() == car)
                        {
                            usable = true;
                        }
                    }
                }
                if (usable)
                {
                    result.Add(line);
                }
            }
            return result;
        }

        /// <summary>
        /// 在寻径结果中取总长度最短的路线
        /// </summary>
        protected XPath GetShortestPath(List<List<Point>> listPath, int floor = 1)
        {
            XPath shortest = null;
            double shortestLength = 0;
            // A null list counts as empty and paths with no points are skipped, so the result is
            // null when no path has points.
            foreach (var points in listPath ?? new List<List<Point>>())
            {
                if (points == null || points.Count == 0)
                {
                    continue;
                }
                double length = 0;
                for (int i = 0; i < points.Count - 1; i++)
                {
                    length += MathHelper.GetDistanceOfTwoPoints(points[i], points[i + 1]);
                }
                //与未取整的最短长度比较
                if (shortest == null || length < shortestLength)
                {
                    shortestLength = length;
                    // Weight is the rounded length, so a 12.4 path gets 12. Each point becomes an
                    // "X,Y" string of its raw coordinates.
                    shortest = new XPath
                    {
                        Weight = (int)Math.Round(length),
                        PathNodeList = points.Select(p => string.Format("{0},{1}", p.X, p.Y)).ToList(),
                        Floor = floor
                    };
                }
            }
            return shortest;
        }

        /// <summary>
        /// 寻径修改: 路线从车辆处开始且车辆已在第二个点的起始点死区内时, 去掉第一个点, 不再折返
        /// </summary>
        protected XPath GetPlanPath(XPath path, NetClientObject netClientObject, int floor = 1)
        {
            // A null path, or a car without status, is returned unchanged.
            if (path == null || netClientObject?.CarObject == null)
            {
                return path;
            }
            Point carPoint = new Point(netClientObject.CarObject.CarX, netClientObject.CarObject.CarY);
            double deadZone = _taskPlanConfig.Config.StartToLerance;
            // Edits the given path in place and stops once two points remain. For example, with
            // the car at (0,0) and a dead zone of 50, the path (0,0),(30,0),(500,0) loses its
            // first point and then stops. The car position here is not rounded.
            while (path.PathNodeList.Count > 2 &&
                MathHelper.GetDistanceOfTwoPoints(carPoint, Point.Parse(path.PathNodeList[0])) <= deadZone &&
                MathHelper.GetDistanceOfTwoPoints(carPoint, Point.Parse(path.PathNodeList[1])) <= deadZone)
            {
                path.PathNodeList.RemoveAt(0);
            }
            return path;
        }

        /// <summary>
        /// 按起终点线路名在车辆可用线路上寻径, 返回最短路线; 寻不到时返回 null
        /// </summary>
        protected XPath GetMovePath(Point startPoint, Point endPoint, string startLineName, string endLineName, NetClientObject netClientObject, string mode, int floor = 1)
        {
            var lines = GetCarUsableLines(_lineData.Lines, netClientObject.CarId, floor);
            // A failed search gives null, and GetShortestPath also gives null when every path is
            // empty.
            if (!SearchPaths(startPoint, endPoint, lines, out List<List<Point>> listPath, startLineName, endLineName, mode))
            {
                return null;
            }
            return GetShortestPath(listPath, floor);
        }

        /// <summary>
        /// 两点所在线路的名称(两点都在该线路上); 没有时返回空字符串
        /// </summary>
        protected string GetLineNameByNode(double x1, double y1, double x2, double y2, int floor = 1)
        {
            Point a = new Point(x1, y1);
            Point b = new Point(x2, y2);
            LineOrientation found = null;
            double best = 0;
            foreach (var line in _lineData.Lines)
            {
                if (line == null || line.Floor != floor)
                {
                    continue;
                }
                // The larger of the two distances must be within 2, so both points lie on the
                // line. The line with the smallest such distance wins, and ties keep the first one
                // found.
                double distance = Math.Max(GetDistanceToLine(a, line.Line, out _), GetDistanceToLine(b, line.Line, out _));
                if (distance <= OnLineTolerance && (found == null || distance < best))
                {
                    best = distance;
                    found = line;
                }
            }
            return found == null ? string.Empty : found.Name;
        }

        /// <summary>
        /// 点到线段的距离, foot 为线段上最近的点
        /// </summary>
        private static double GetDistanceToLine(Point p, LineSeg line, out Point foot)
        {
            double dx = line.ePoint.X - line.sPoint.X;
            double dy = line.ePoint.Y - line.sPoint.Y;
            double lengthSquare = dx * dx + dy * dy;
            // t is p's projection onto the line as a fraction of its length; a zero-length line
            // puts the foot at its start.
            double t = lengthSquare == 0 ? 0 : ((p.X - line.sPoint.X) * dx + (p.Y - line.sPoint.Y) * dy) / lengthSquare;
            // Clamping keeps the foot on the segment. For (0,0)-(10,0), p (5,3) gives t 0.5, foot
            // (5,0) and distance 3. p (15,3) gives t 1.5, clamped to 1, so the foot is (10,0) and
            // the distance about 5.83.
            t = Math.Max(0, Math.Min(1, t));
            foot = new Point(line.sPoint.X + t * dx, line.sPoint.Y + t * dy);
            return MathHelper.GetDistanceOfTwoPoints(p, foot);
        }
    }
}
