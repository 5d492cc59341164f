/*
 * Declares the native bindings to GridController.dll and the managed helpers that prepare data for
 * them. Callers initialise the map, paths and capacity areas, query per-car grid data through [In,
 * Out] arrays or unmanaged pointers, and release a car with FreeCar. StructToIntPtr and
 * IntPtrToStruct copy structs to and from unmanaged memory for the pointer parameters. GetList
 * turns grid cells into the corners of their combined outline. IntilAreaCapacity parses stored
 * area polygons and sends them to the native side, scaled by the shared static deletL_Dis.
 */
using static WelbeLio.Core.Models.TrfficModel;
using WelbeLio.IRepository.Map;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace WelbeLio.Module.TrafficManager
{
    public class TrfficDllMethods
    {
        /// <summary>
        /// GetList multiplies grid coordinates by deletL and draws a square of side deletL_Dis
        /// around each cell; IntilAreaCapacity also passes deletL_Dis as the grid step.
        /// </summary>
        public static int deletL = 1;
        public static int deletL_Dis = 200;

        /// <summary>
        /// 地图重置
        /// </summary>
        /// <param name="gridSize"></param>
        /// <param name="deletL">栅格大小</param>
        /// <returns></returns>
        [DllImport("GridController.dll", EntryPoint = "initMap", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool InitMap(IntPtr gridSize, float deletL);
        /// <summary>
        /// 路径重置
        /// </summary>
        /// <param name="carID"></param>
        /// <param name="count"></param>
        /// <param name="list"></param>
        /// <param name="deltaL"></param>
        /// <returns></returns>
        [DllImport("GridController.dll", EntryPoint = "initPaths", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool InitPaths(int carID, int count, TrfficLinePath[] list, float deltaL);
        /// <summary>
        /// 小车移动
        /// </summary>
        /// <param name="carID"></param> 
        /// <param name="carPostion"></param>
        /// <param name="deltaL"></param>
        /// <param name="carSize"></param>
        /// <param name="Lf">转弯多前进多少距离</param>
        /// <returns></returns>
        [DllImport("GridController.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FindCarInGrid(int carID, IntPtr carPostion, float deltaL, IntPtr carSize, float Lf);
        /// <summary>
        /// 小车移动
        /// </summary>
        /// <param name="carID"></param> 
        /// <param name="carPostion"></param>
        /// <param name="deltaL"></param>
        /// <param name="carSize"></param>
        /// <param name="Lf">转弯多前进多少距离</param>
        /// <returns></returns>
        [DllImport("GridController.dll", EntryPoint = "FindCarInGrid", CallingConvention = CallingConvention.Cdecl)]
        public static extern int FindCarInGridNew(int carID, IntPtr carPostion, float deltaL, IntPtr carSize, float Lf, ref int gridSise,
            [In, Out] TrfficPoint[] list, ref int capacityRangeSize, [In, Out] AreaRange[] areaRange);
        /// <summary>
        /// 获取路径
        /// </summary>
        /// <param name="carID"></param> 
        /// <returns></returns>
        [DllImport("GridController.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetPoint(int carID,[In, Out] TrfficPoint[] list);

        /// <summary>
        /// Bound to the native export named getEdgesSize; it returns an int for the given car.
        /// </summary>
        [DllImport("GridController.dll", EntryPoint = "getEdgesSize", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetEdgesSize(int carID);

        /// <summary>
        /// [In, Out] marshals the array both ways, so values the native code writes are copied back
        /// into the array that the caller allocated.
        /// </summary>
        [DllImport("GridController.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool getEdges(int carID, [In, Out] TrfficLinePath[] list);

        /// <summary>
        /// The Area array is marshaled in only; IntilAreaCapacity builds it from the repository and
        /// calls this method.
        /// </summary>
        [DllImport("GridController.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool initCapacityRange(int count, Area[] areas, float deltaL);

        /// <summary>
        /// Takes a raw pointer, so the Area must first be copied to unmanaged memory, as
        /// StructToIntPtr does.
        /// </summary>
        [DllImport("GridController.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool addCapacityRange(IntPtr area, float deltaL);

        [DllImport("GridController.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool deleteCapacityRange(int id);

        /// <summary>
        /// Unlike addCapacityRange, this passes the Area by value, with no pointer conversion.
        /// </summary>
        [DllImport("GridController.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool updateCapacityRange(int id, Area n, float deltaL);

        [DllImport("GridController.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetCapacityRangeSize(int carID);

        [DllImport("GridController.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetCapacityRange(int carID, [In, Out] AreaRange[] areaRange);
        /// <summary>
        /// 获取缓冲区信息
        /// </summary>
        /// <param name="carID"></param>
        /// <param name="polygons"></param>
        /// <returns></returns>
        [DllImport("GridController.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool GetPolygon(int carID, IntPtr polygons);
        /// <summary>
        /// 释放小车
        /// </summary>
        /// <param name="carID"></param>
        /// <returns></returns>
        [DllImport("GridController.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool FreeCar(int carID);
        /// <summary>
        /// 计算时间差  默认当前时间
        /// </summary>
        /// <param name="DateTime1">初始时间</param>
        /// <returns></returns>
        public static double DateDiff(DateTime DateTime1)
        {
            // Measures against the local clock, DateTime.Now.
            return DateDiff(DateTime1, DateTime.Now);
        }
        /// <summary>
        /// 计算时间差
        /// </summary>
        /// <param name="DateTime1">初始时间</param>
        /// <param name="DateTime2">结束时间</param>
        /// <returns></returns>
        public static double DateDiff(DateTime DateTime1, DateTime DateTime2)
        {
            var dateDiff = 0d;
            try
            {
                // Duration makes the span absolute, so the argument order does not matter: two
                // times 1.5 s apart give 1500 either way.
                TimeSpan ts1 = new TimeSpan(DateTime1.Ticks);
                TimeSpan ts2 = new TimeSpan(DateTime2.Ticks);
                TimeSpan ts = ts1.Subtract(ts2).Duration();
                dateDiff = ts.TotalMilliseconds;
            }
            catch
            {
            }
            // Stays 0 if the subtraction throws, because the empty catch swallows the exception.
            return dateDiff;
        }
        /// <summary>
        /// 结构体转IntPtr指针
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="info"></param>
        /// <returns></returns>
        public static IntPtr StructToIntPtr<T>(T info)
        {
            // Allocates a global block with AllocHGlobal and copies the struct into it; nothing
            // here frees the block, so the caller owns it and must release it with
            // Marshal.FreeHGlobal.
            IntPtr size = Marshal.AllocHGlobal(Marshal.SizeOf(info));
            Marshal.StructureToPtr(info, size, true);

            return size;
        }
        /// <summary>
        /// intPtr 转换成结构体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="info"></param>
        /// <returns></returns>
        public static T IntPtrToStruct<T>(System.IntPtr info)
        {
            // Copies the unmanaged block into a new managed T; the pointer and its memory are left
            // as they are.
            return (T)Marshal.PtrToStructure(info, typeof(T));
        }
        /// <summary>
        /// 返回路线上偏离路径
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<System.Drawing.Point> GetList(System.Collections.Generic.List<TrfficPoint> list)
        {
            // Null or empty input gives an empty list instead of an exception.
            if (list == null || list.Count == 0)
            {
                return new System.Collections.Generic.List<System.Drawing.Point>();
            }
            //缓冲区外接多变形
            var pointsFs = new System.Collections.Generic.List<System.Drawing.Point>();
            // With deletL_Dis = 200 this is 100, half the side of the square drawn around each
            // cell.
            int harf = deletL_Dis / 2;

            foreach (var item in list)
            {
                // The four corners of a square centred on the cell's scaled position (x*deletL,
                // y*deletL).
                System.Drawing.Point point1 = new System.Drawing.Point(item.x * deletL - harf, item.y * deletL + harf);
                System.Drawing.Point point2 = new System.Drawing.Point(item.x * deletL - harf, item.y * deletL - harf);
                System.Drawing.Point point3 = new System.Drawing.Point(item.x * deletL + harf, item.y * deletL + harf);
                System.Drawing.Point point4 = new System.Drawing.Point(item.x * deletL + harf, item.y * deletL - harf);

                bool isHaveExit1 = false;
                bool isHaveExit2 = false;
                bool isHaveExit3 = false;
                bool isHaveExit4 = false;
                // Each corner toggles: if a square already placed added it, it is removed, because
                // a corner shared by two squares lies inside the combined shape.
                if (pointsFs.Count > 0)
                    if (pointsFs.Contains(point1))
                    {
                        isHaveExit1 = true;
                        pointsFs.Remove(point1);
                    }
                if (pointsFs.Count > 0)
                    if (pointsFs.Contains(point2))
                    {
                        isHaveExit2 = true;
                        pointsFs.Remove(point2);
                    }
                if (pointsFs.Count > 0)
                    if (pointsFs.Contains(point3))
                    {
                        isHaveExit3 = true;
                        pointsFs.Remove(point3);
                    }
                if (pointsFs.Count > 0)
                    if (pointsFs.Contains(point4))
                    {
                        isHaveExit4 = true;
                        pointsFs.Remove(point4);
                    }

                // Only corners that were not just removed are added, so after all cells a corner
                // remains only if it occurred an odd number of times.
                if (!isHaveExit1)
                {
                    pointsFs.Add(point1);
                }
                if (!isHaveExit2)
                {

                    pointsFs.Add(point2);
                }
                if (!isHaveExit3)
                {

                    pointsFs.Add(point3);
                }
                if (!isHaveExit4)
                {

                    pointsFs.Add(point4);
                }

            }
            // Example with deletL = 1 and harf = 100: cells (0,0) and (200,0) share (100,100) and
            // (100,-100), which cancel and leave (-100,100), (-100,-100), (300,100) and
            // (300,-100).
            return pointsFs;
        }
        public static void Log(string logFileName, string message)
        {

        }
        private static object logLock = new object();

        /// <summary>
        /// Reads every capacity record, turns its point string into an Area, and registers the
        /// whole array with the native grid in one initCapacityRange call; a null query result
        /// sends nothing.
        /// </summary>
        public static void IntilAreaCapacity(ICapacityRepository _capacityService)
        {
            var list = _capacityService.Query();
            if (list != null)
            {
                int count = list.Count;
                Area[] arrArea = new Area[count];
                for (int i = 0; i < count; i++)
                {
                    var current = list[i];
                    try
                    {
                        // Points are separated by ';' and each is written as (x,y). For example,
                        // "(0,0);(10,0);(10,10)" gives three points, with parentheses removed
                        // before the split on ','.
                        var ss = current.CapacityPoints.Split(';');
                        // A string with more than ten points, or a coordinate that is not an
                        // integer, throws inside the try; the catch swallows it, and that slot
                        // keeps its default Area.
                        AreaPoint[] arrPoint = new AreaPoint[10]; //园区 最多1O 个点
                        for (int j = 0; j < ss.Length; j++) //点集
                        {
                            var xy = ss[j].Replace("(", "").Replace(")", "").Split(',');
                            arrPoint[j] = new AreaPoint
                            {
                                x = int.Parse(xy[0]),
                                y = int.Parse(xy[1])
                            };
                        }
                        // ID is the position in the query result, not a key from the repository,
                        // and N is the number of parsed points.
                        var temp_Area = new Area
                        {
                            ID = i,
                            N = ss.Length,
                            a = arrPoint
                        };
                        arrArea[i] = temp_Area;
                    }
                    catch (Exception)
                    {

                    }
                }
                // count includes any slots that failed to parse, and deletL_Dis is converted to
                // float as the grid step.
                initCapacityRange(count, arrArea, deletL_Dis);
                arrArea = null;
            }

        }
    }
}
