/*
 * Declares path planning for each leg of a task. Every method turns a start and an end point into
 * an XPath on a floor that defaults to 1. The Pass variants name their start by line, and
 * PickToPass and PassToPass also name their end by line.
 */
using WelbeLio.Common.BaseElement;
using WelbeLio.Core.Models;

namespace WelbeLio.IModule.RoutePlan
{
    /// <summary>
    /// 路径规划模块
    /// </summary>
    public interface IRoutePlanModule
    {
        XPath GetFirstMovePath(Point startPoint, Point endPoint, string endNodeName, NetClientObject netClientObject, int floor = 1);

        /// <summary>
        /// Pick and drop paths take only points and floor, with no names and no NetClientObject.
        /// </summary>
        XPath GetPickPath(Point startPoint, Point endPoint, int floor = 1);

        XPath GetPickToDropMovePath(Point startPoint, Point endPoint, string startNodeName, string endNodeName, NetClientObject netClientObject, int floor = 1);

        XPath GetDropPath(Point startPoint, Point endPoint, int floor = 1);

        XPath GetPassToPickMovePath(Point startPoint, Point endPoint, string startLineName, string endNodeName, NetClientObject netClientObject, int floor = 1);

        XPath GetPickToPassMovePath(Point startPoint, Point endPoint, string startLineName, string endLineName, NetClientObject netClientObject, int floor = 1);

        XPath GetPassToPassMovePath(Point startPoint, Point endPoint, string startLineName, string endLineName, NetClientObject netClientObject, int floor = 1);

        XPath GetPassToDropMovePath(Point startPoint, Point endPoint, string startLineName, string endNodeName, NetClientObject netClientObject, int floor = 1);
    }
}
