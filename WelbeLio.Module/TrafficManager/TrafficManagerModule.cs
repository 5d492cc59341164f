/*
 * Runs AGV traffic control on two background loops. One loop turns each connected vehicle's pose,
 * body size and remaining task lines into grid points and area ranges through the native
 * TrfficDllMethods library. The other compares every pair of vehicles' points and shared areas,
 * then pauses or resumes them through the AGV manager. The two loops share state only through each
 * NetClientObject's AgvCollionModel and CollionTaskModel, which RefreshRegion writes and
 * JudgeTraffic reads without locking. The constructor must run before Start, because it fills the
 * static line data that IntilMap reads and loads the collision distance that both loops use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using AutoMapper;
using WelbeLio.Common.BaseElement;
using WelbeLio.Common.Helpers;
using WelbeLio.Core.Models;
using WelbeLio.Core.Models.Task;
using static WelbeLio.Core.Models.TrfficModel;
using WelbeLio.Dto.Config;
using WelbeLio.Entity.Config;
using WelbeLio.IData.Agv;
using WelbeLio.IData.Config;
using WelbeLio.IData.Map;
using WelbeLio.IModule.AgvManager;
using WelbeLio.IModule.TrafficManager;
using WelbeLio.IRepository.Config;
using WelbeLio.IRepository.Map;
using Point = WelbeLio.Common.BaseElement.Point;

namespace WelbeLio.Module.TrafficManager
{
    /// <summary>
    /// TrafficConfig is loaded once in the constructor and nothing here reloads it, so a changed
    /// configuration only takes effect in a new instance.
    /// </summary>
    public class TrafficManagerModule : ITrafficManagerModule
    {
        TrafficManagerModule instance;
        
        private readonly IMapper _mapper;
        /// <summary>
        /// _agvData and _lineData are static so that the static IntilMap can read the line list;
        /// each newly constructed instance overwrites them for every instance.
        /// </summary>
        private static IAgvData _agvData;
        private readonly ICarBodyConfig _carBodyConfig;
        private readonly ITrafficConfigRepository _trafficConfigRepository;
        private readonly IAgvManagerModule _agvManagerModule;
        private static ILineData _lineData;
        private readonly ICapacityRepository _capacityRepository;
        /// <summary>
        /// CollisionDistance from this configuration sets both the native search distance passed in
        /// RefreshRegion and the stop thresholds used in JudgeTraffic.
        /// </summary>
        public TrafficConfigDto TrafficConfig;//交通区域配置
        /// <summary>
        /// Output buffer that FindCarInGridNew fills with grid points. It is allocated once in
        /// Start and reused on every RefreshRegion pass, so only that thread should touch it.
        /// </summary>
        private TrfficPoint[] pathIn;
        /// <summary>
        /// Receives the area ranges reported by FindCarInGridNew; outareaSize must stay at or below
        /// its length of 20, or the copy loop in RefreshRegion indexes past the end.
        /// </summary>
        private AreaRange[] areaRangesIn;

        private readonly object lockObject=new object ();
        /// <summary>
        /// 获取或设置自转角度
        /// </summary>
        public  int SelfTurnAngle { get; set; } = 50;
        /// <summary>
        /// Reads the traffic configuration through the repository and maps it to the DTO during
        /// construction, so a failing repository or mapping makes construction throw.
        /// </summary>
        public TrafficManagerModule(IMapper mapper,ICarBodyConfig carBodyConfig,IAgvData agvData,ILineData lineData,ITrafficConfigRepository trafficConfigRepository,
            IAgvManagerModule agvManagerModule, ICapacityRepository capacityRepository)
        {
            _mapper = mapper;
            _agvData = agvData;
            _lineData = lineData;
            _trafficConfigRepository = trafficConfigRepository;
            _agvManagerModule = agvManagerModule;
            _carBodyConfig = carBodyConfig;
            TrafficConfigEntity config = _trafficConfigRepository.GetConfig();
            TrafficConfig = _mapper.Map<TrafficConfigDto>(config);
            _capacityRepository = capacityRepository;
        }

        /// <summary>
        /// Each call reallocates the buffers, reinitialises the native map and starts two more
        /// endless threads, so it is meant to be called once.
        /// </summary>
        public void Start()
       {
           // Initialisation errors are swallowed, so both loops start regardless and run against
           // whatever map state the native side ended up with.
           try
           {
               pathIn = new TrfficPoint[100000];
               areaRangesIn = new AreaRange[20];
               // The map bounds must be set on the native side before any vehicle is placed in the
               // grid by FindCarInGridNew.
               IntilMap();
               TrfficDllMethods.IntilAreaCapacity(_capacityRepository);
           }
           catch (Exception)
           {
           }
           //初始化某一步出错时交通管制照样运行
           Thread thread_shape = new Thread(RefreshRegion) {IsBackground = true};
           // Both threads are background threads so they do not keep the process alive; neither
           // loop ever exits.
           thread_shape.Start();
           Thread thread_Judge = new Thread(JudgeTraffic) { IsBackground = true };
           thread_Judge.Start();
       }

        /// <summary>
        /// Every 15 ms this compares each connected vehicle A with every other connected vehicle B
        /// and decides whether A should pause. The state is overwritten for each B, so unless some
        /// B forces Stop and breaks the loop, the last connected B decides. With no other usable
        /// vehicle the state stays None and nothing is sent.
        /// </summary>
        private void JudgeTraffic()
        {
            // Gives RefreshRegion time to fill the collision models before the first comparison.
            Thread.Sleep(2000);
            while (true)
            {
                Thread.Sleep(15);
                // Count is read on every iteration, so the list may change size while looping; any
                // error for one vehicle is swallowed and the loop moves on.
                for (int i = 0; i < _agvData.NetClientObjects.Count; i++)
                {
                    NetClientObject netobject_A = _agvData.NetClientObjects[i];
                    try
                    {
                        // A vehicle that RefreshRegion has not yet given a traffic list is skipped
                        // and keeps its current pause state.
                        if (!netobject_A.IsConn || netobject_A.AgvCollionModel==null || netobject_A.AgvCollionModel.CollionList_Trffic == null)
                        {
                            continue;
                        }
                        TrfficMode trfficState = TrfficMode.None;
                        for (int j = 0; j < _agvData.NetClientObjects.Count; j++)
                        {
                            NetClientObject netobject_B = _agvData.NetClientObjects[j];
                            if (!netobject_B.IsConn || netobject_B.AgvCollionModel == null || netobject_B.AgvCollionModel.CollionList_Trffic == null)
                            {
                                continue;
                            }
                            // Vehicles are matched by CarId rather than by reference to skip
                            // comparing a vehicle with itself.
                            if (netobject_A.CarModel.CarId == netobject_B.CarModel.CarId)
                            {
                                continue;
                            }

                            bool isSameArea = false;
                            // Shared areas are checked first. Example: CollisionDistance 3000 and
                            // deletL_Dis 100 give a limit of 30. With disA 20 and disB 8 in their
                            // smallest shared area, A pauses. With disA 8 and disB 20, A does not
                            // pause, and B pauses only when it is evaluated as A. Equal distances
                            // pause neither.
                            if (GetAreaStop(netobject_A.AgvCollionModel.CollionList_Area,netobject_B.AgvCollionModel.CollionList_Area, out int disA, out int disB))
                            {
                                isSameArea = true;

                                if (disA > disB && disA < TrafficConfig.CollisionDistance / TrfficDllMethods.deletL_Dis)
                                {
                                    trfficState = TrfficMode.Stop;
                                    break;
                                }
                            }

                            // A shared area that did not trigger a stop skips the cell test and
                            // falls to the else branch, so it counts as RecoverStop.
                            if (!isSameArea && PolygonClip_Trffic_Trffic(netobject_A, netobject_B, out List<TrfficPoint> itemlist))
                            {
                                //取最近
                                int collisionDis = TrafficConfig.CollisionDistance / TrfficDllMethods.deletL_Dis;
                                // A_dis and B_dis are the smallest point IDs each vehicle has
                                // inside the overlap, or -1 when it has none there.
                                GetTrfficDistance(netobject_A.AgvCollionModel.CollionList_Trffic, netobject_B.AgvCollionModel.CollionList_Trffic, itemlist, out int A_dis, out int B_dis, collisionDis);
                                // Example with a limit of 30: A_dis 12 and B_dis 5 pause A, while
                                // A_dis 5 and B_dis 12 do not. Both 0 means both bodies already
                                // share cells, so each vehicle pauses when it is evaluated as A.
                                if ((A_dis > B_dis && A_dis < collisionDis) || (A_dis == 0 && B_dis == 0))
                                {
                                    trfficState = TrfficMode.Stop;
                                    break;
                                }
                                else
                                {
                                    trfficState = TrfficMode.RecoverStop;
                                }
                            }
                            else
                            {
                                trfficState = TrfficMode.RecoverStop;
                            }
                        }
                        if (trfficState == TrfficMode.Stop)
                        {
                            // The pause is sent again whenever the car reports IsPause 0, even if
                            // the model already records Stop, so a car that is not actually paused
                            // gets paused on the next pass.
                            if (!netobject_A.AgvCollionModel.Stop || netobject_A.CarObject.IsPause==0)
                            {
                                Stop(netobject_A.CarModel.CarId);
                                netobject_A.AgvCollionModel.Stop = true;
                            }
                        }
                        else if (trfficState == TrfficMode.RecoverStop)
                        {
                            // Resumes when the model records Stop or when the car reports
                            // PauseReason 1, so a pause with that reason is lifted here even if
                            // this module's own flag is already false.
                            if (netobject_A.AgvCollionModel.Stop || netobject_A.CarObject.PauseReason == 1)
                            {
                                CancelStop(netobject_A.CarModel.CarId);
                                netobject_A.AgvCollionModel.Stop = false;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

        }

        /// <summary>
        /// Every 20 ms this rebuilds each connected vehicle's collision model. That model holds the
        /// body corner points, the remaining task lines handed to the native library, and the grid
        /// points and area ranges the library returns around the vehicle's pose. Each list in
        /// AgvCollionModel is replaced as a whole rather than edited, because JudgeTraffic reads
        /// them on its own thread.
        /// </summary>
        private void RefreshRegion()
        {
            while (true)
            {
                Thread.Sleep(20);
                try
                {
                    for (int j = 0; j < _agvData.NetClientObjects.Count; j++)
                    {
                        NetClientObject real_client = _agvData.NetClientObjects[j];
                        // A disconnected vehicle gets empty traffic and body lists, while its area
                        // and display lists keep their last values.
                        if (!real_client.IsConn)
                        {
                            if (real_client.AgvCollionModel != null)
                            {
                                real_client.AgvCollionModel.CollionList_Trffic = new List<TrfficPoint>();
                                real_client.AgvCollionModel.CollionList_Body = new List<TrfficPoint>();
                            }
                            continue;
                        }

                        if (real_client.CollionTaskModel == null)
                        {
                            real_client.CollionTaskModel = new TaskModel();
                        }
                        try
                        {
                            if (real_client.TaskModel != null && real_client.TaskModel.TaskRows != null &&
                                real_client.TaskModel.TaskRows.Count > 0)
                            {
                                // Rows with X1 of 0 are left out of this copy, and the copy later
                                // decides whether the body and display lists are published.
                                List<TaskRow> taskRows = real_client.TaskModel.TaskRows.Where(c => c.X1 != 0)
                                    .ToList();
                                real_client.CollionTaskModel.TaskRows = taskRows;
                            }
                            else if (real_client.CollionTaskModel != null)
                            {
                                // With no current task the copy is cleared, which later empties
                                // the display bands.
                                real_client.CollionTaskModel.TaskRows = null;
                            }
                        }
                        catch (Exception)
                        {
                        }

                        // These corner points are in map units, unlike the grid points below,
                        // which are divided by deletL.
                        List<Point> bodypoints = GetCarBodyRegion(real_client);
                        if (real_client.AgvCollionModel == null)
                        {
                            real_client.AgvCollionModel = new AgvCollionModel();
                        }
                        real_client.AgvCollionModel.CarPoints = bodypoints;
                        //获取任务ID,无任务为-1,有任务为0
                        int taskID = -1;
                        if (real_client.TaskModel == null || real_client.TaskModel.TaskRows == null)
                        {
                            taskID = -1;
                        }   
                        else if (real_client.CarObject.TaskID != null && real_client.CarObject.TaskID != "")
                        {
                            taskID = 0;
                        }
                        
                        // Sends this vehicle's not-yet-done task lines to the native side before
                        // FindCarInGridNew runs for the same car ID.
                        IntilDoTaskLine(real_client);
                        // A pose of exactly (0,0) is treated as no position yet, so the vehicle is
                        // not placed and its previous lists stay.
                        if (real_client.CarObject.CarX != 0 || real_client.CarObject.CarY != 0)
                        {
                            // Coordinates are divided into grid units by deletL, and the heading
                            // is converted from degrees to radians, so 90 degrees becomes about
                            // 1.5708.
                            TrfficPoint point = new TrfficPoint()
                            {
                                x = (int) real_client.CarObject.CarX / TrfficDllMethods.deletL,
                                y = (int) real_client.CarObject.CarY / TrfficDllMethods.deletL,
                                angel =(float) (real_client.CarObject.CarAngle * Math.PI / 180),
                                ID = taskID
                            };
                            // All body lengths are scaled by the same deletL so they match the
                            // point coordinates; protection distance is 0 because the collision
                            // distance is passed to the native call separately.
                            CarSize carSizeIn = new CarSize()
                            {
                                Car_length = _carBodyConfig.GetCarLength(real_client.CarId) / TrfficDllMethods.deletL,
                                Car_width = _carBodyConfig.GetCarWidth(real_client.CarId) / TrfficDllMethods.deletL, 
                                LF = _carBodyConfig.GetCenterToHeader(real_client.CarId) / TrfficDllMethods.deletL,
                                LB = _carBodyConfig.GetCenterToTail(real_client.CarId) / TrfficDllMethods.deletL,
                                Protection_distance = 0,
                            };

                            // StructToIntPtr turns the structs into pointers that the native call
                            // can read.
                            IntPtr pointIn = TrfficDllMethods.StructToIntPtr(point);
                            IntPtr carSizeP = TrfficDllMethods.StructToIntPtr(carSizeIn);
                            int output = 0;
                            int outareaSize = 0;
                            // Returns the number of points written into pathIn and sets
                            // outareaSize to the number of entries written into areaRangesIn; a
                            // result of -1 leaves the previous model untouched.
                            int RegionCount = TrfficDllMethods.FindCarInGridNew(real_client.CarModel.CarId, pointIn,
                                TrfficDllMethods.deletL_Dis, carSizeP, TrafficConfig.CollisionDistance/TrfficDllMethods.deletL, ref output, pathIn,
                                ref outareaSize, areaRangesIn);
                            if (RegionCount != -1)
                            {
                                TrfficPoint[] positions=new TrfficPoint[RegionCount];
                                List<Point> NetObjectBodyRegions=new List<Point>();
                                List<Point> StopDisRegions=new List<Point>();
                                List<Point> CollionRegions=new List<Point>();
                                List<TrfficPoint> trfficPointTotal=new List<TrfficPoint>();
                                List<TrfficPoint> trfficPoints=new List<TrfficPoint>();
                                List<TrfficPoint> trfficPointsCollision=new List<TrfficPoint>();
                                List<TrfficPoint> trfficPointsMonopoly=new List<TrfficPoint>();
                                List<AreaRange> areaRanges = new List<AreaRange>();//区域范围
                                // A count of 0 also publishes nothing, so the previous lists stay
                                // until a later pass returns points.
                                if (RegionCount > 0)
                                {
                                    Array.Copy(pathIn,positions,RegionCount);
                                    // deletD is the collision distance counted in deletL_Dis steps
                                    // and splits the points by ID. Example with 3000 and 100: ID 0
                                    // is the body, IDs 1 to 30 form the stop-distance band, and
                                    // IDs above 30 form the wider collision band. Every ID of 0 or
                                    // more goes into CollionList_Trffic.
                                    int deletD = TrafficConfig.CollisionDistance / TrfficDllMethods.deletL_Dis;

                                    List<TrfficPoint> allPoints = positions.ToList();
                                    trfficPoints = allPoints.Where(c => c.ID == 0).ToList();
                                    trfficPointTotal = allPoints.Where(c => c.ID > -1).ToList();
                                    //碰撞检测区域
                                    trfficPointsCollision = allPoints.Where(c => c.ID > deletD).ToList();
                                    trfficPointsMonopoly = allPoints.Where(c => c.ID > 0 && c.ID <= deletD).ToList();
                                    // Only outlines for the display fields are computed here; the
                                    // raw point lists are stored separately for comparison.
                                    CollionRegions = GetPointShow(trfficPointsCollision);
                                    NetObjectBodyRegions = GetPointShow(trfficPoints);
                                    StopDisRegions = GetPointShow(trfficPointsMonopoly);

                                    //范围区域（主要用于检查范围与车辆限速区域）
                                    for (int i = 0; i < outareaSize; i++)
                                    {
                                        // Entries are copied out of the reused buffer so the next
                                        // native call cannot change the published list.
                                        areaRanges.Add(new AreaRange()
                                        {
                                            ID = areaRangesIn[i].ID,
                                            Range = areaRangesIn[i].Range
                                        });
                                    }

                                    positions = null;
                                    real_client.AgvCollionModel.CarBodyPoints_Show = NetObjectBodyRegions;
                                    // The traffic and area lists are published whether or not the
                                    // vehicle has task rows, so a vehicle without a task still
                                    // takes part in JudgeTraffic.
                                    real_client.AgvCollionModel.CollionList_Trffic = trfficPointTotal;
                                    real_client.AgvCollionModel.CollionList_Area = areaRanges;
                                    // Without task rows the display bands are cleared and
                                    // CollionList_Body keeps its previous value; only a vehicle
                                    // with rows gets a new body list.
                                    if (real_client.CollionTaskModel == null
                                        || real_client.CollionTaskModel.TaskRows == null
                                        || real_client.CollionTaskModel.TaskRows.Count == 0)
                                    {
                                        real_client.AgvCollionModel.CollionList_Show = new List<Point>();
                                        real_client.AgvCollionModel.CollionList_StopShow = new List<Point>();
                                    }
                                    else
                                    {
                                        real_client.AgvCollionModel.CollionList_Body = trfficPoints;
                                        real_client.AgvCollionModel.CollionList_Show = CollionRegions;
                                        real_client.AgvCollionModel.CollionList_StopShow = StopDisRegions;
                                    }
                                }
                            }
                        }
                    }
                    
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns four corner points of the body rectangle in map units, around CarX/CarY at
        /// CarAngle in degrees. Each corner lies at a diagonal length from the centre; for example,
        /// a half width of 500 and a centre-to-header length of 1200 give 1300. Its angle is the
        /// heading plus or minus the offset from GetAngleByYX, and the tail corners use the heading
        /// minus 180. Front and rear diagonals are computed separately because header and tail
        /// lengths can differ.
        /// </summary>
        private List<Point> GetCarBodyRegion(NetClientObject netClientObject)
        {
            List<Point> bodypoints = new List<Point>();
            // 计算偏转角度和长度
            double wChange = MathHelper.GetAngleByYX(_carBodyConfig.GetCarWidth(netClientObject.CarId) / 2,
                _carBodyConfig.GetCenterToHeader(netClientObject.CarId));
            double lChange = MathHelper.GetAngleByYX(_carBodyConfig.GetCarWidth(netClientObject.CarId) / 2,
                _carBodyConfig.GetCenterToTail(netClientObject.CarId));
            double lineLongChange1 = Math.Sqrt(Math.Pow((_carBodyConfig.GetCarWidth(netClientObject.CarId) / 2), 2) +
                                               Math.Pow(_carBodyConfig.GetCenterToHeader(netClientObject.CarId), 2));
            double lineLongChange2 = Math.Sqrt(Math.Pow((_carBodyConfig.GetCarWidth(netClientObject.CarId) / 2), 2) +
                                               Math.Pow(_carBodyConfig.GetCenterToTail(netClientObject.CarId), 2));

            // 计算四个角的坐标点
            Point center = new Point(netClientObject.CarObject.CarX, netClientObject.CarObject.CarY);
            //前头左侧
            bodypoints.Add(MathHelper.GetPointByAngleDis(center, lineLongChange1,
                netClientObject.CarObject.CarAngle - wChange));
            //后尾右侧
            bodypoints.Add(MathHelper.GetPointByAngleDis(center, lineLongChange2,
                netClientObject.CarObject.CarAngle - 180 + lChange));
            //后尾左侧
            bodypoints.Add(MathHelper.GetPointByAngleDis(center, lineLongChange2,
                netClientObject.CarObject.CarAngle - 180 - lChange));
            //前头右侧
            bodypoints.Add(MathHelper.GetPointByAngleDis(center, lineLongChange1,
                netClientObject.CarObject.CarAngle + wChange));
            return bodypoints;
        }

        /// <summary>
        /// 设定地图，四周会预留5000个单位的空值点位空间
        /// </summary>
        public static void IntilMap()
        {
            // Starts from the int range limits so that the first endpoint replaces them.
            double minx = 2147483647, miny = 2147483647, maxx = -2147483648, maxy = -2147483648;
            foreach (LineOrientation Seg in _lineData.Lines)
            {
                if (Seg.Line.sPoint.X < minx)
                {
                    minx = Seg.Line.sPoint.X;
                }

                if (Seg.Line.ePoint.X < minx)
                {
                    minx = Seg.Line.ePoint.X;
                }

                if (Seg.Line.sPoint.Y < miny)
                {
                    miny = Seg.Line.sPoint.Y;
                }

                if (Seg.Line.ePoint.Y < miny)
                {
                    miny = Seg.Line.ePoint.Y;
                }

                if (Seg.Line.sPoint.X > maxx)
                {
                    maxx = Seg.Line.sPoint.X;
                }

                if (Seg.Line.ePoint.X > maxx)
                {
                    maxx = Seg.Line.ePoint.X;
                }

                if (Seg.Line.sPoint.Y > maxy)
                {
                    maxy = Seg.Line.sPoint.Y;
                }

                if (Seg.Line.ePoint.Y > maxy)
                {
                    maxy = Seg.Line.ePoint.Y;
                }
            }

            // Bounds are converted to grid units and padded by 5000 on each side. For example, if
            // deletL were 10, lines spanning x 0 to 20000 would give Min_x -5000 and Max_x 7000.
            GridSize gridSize = new GridSize()
            {
                Min_x = (int)(minx / TrfficDllMethods.deletL) - 5000,
                Min_y = (int)(miny / TrfficDllMethods.deletL) - 5000,
                Max_x = (int)(maxx / TrfficDllMethods.deletL) + 5000,
                Max_y = (int)(maxy / TrfficDllMethods.deletL) + 5000
            };

            IntPtr gridSizeP = TrfficDllMethods.StructToIntPtr(gridSize);


            // Called from Start before any vehicle is placed in the grid.
            TrfficDllMethods.InitMap(gridSizeP, TrfficDllMethods.deletL_Dis);
        }

        /// <summary>
        /// Sends every task row with any nonzero coordinate to the native path store, finished or
        /// not, unlike IntilDoTaskLine; a null TaskModel or row list ends in the swallowing catch.
        /// </summary>
        public void IntilTaskLine(NetClientObject real_client)
        {
            try
            {
                //撞击任务添加
                List<TaskRow> taskRows = real_client.TaskModel.TaskRows.Where(c => 
                    c.X1 != 0 || c.Y1 != 0 || c.X2 != 0 || c.Y2 != 0 ).ToList();
                int taskCount = taskRows.Count();
                TrfficLinePath[] taskpaths = new TrfficLinePath[taskCount];
                for (int i = 0; i < taskCount; i++)
                {
                    TaskRow line = taskRows[i];
                    // The row is matched to a map line by name; a row whose line is not found is
                    // sent as direction 1.
                    LineOrientation linetask = _lineData.Lines.Find(c => c.Name.Equals(line.LineName));


                    // Coordinates go to grid units like the pose. Direction is 2 for a reversible
                    // map line and 1 otherwise, and PathID is the row's position in the filtered
                    // list rather than its Index. Monopoly is 1 when Entruck is 1 or 2.
                    TrfficLinePath tempPath = new TrfficLinePath()
                    {
                        start = new TrfficPoint()
                        {
                            x = line.X1 / TrfficDllMethods.deletL,
                            y = line.Y1 / TrfficDllMethods.deletL
                        },
                        end = new TrfficPoint()
                        {
                            x = line.X2 / TrfficDllMethods.deletL,
                            y = line.Y2 / TrfficDllMethods.deletL
                            
                        },
                        direction = (linetask == null ? 1 : linetask.Reversible ? 2 : 1),
                        forward = line.Direction,
                        PathID = i,
                        Monopoly = (line.Entruck==1 || line.Entruck==2)?1:0
                    };
                    taskpaths[i] = tempPath;
                }

                // The whole array and its count are passed for this car ID; with no matching rows
                // an empty set is still sent.
                TrfficDllMethods.InitPaths( real_client.CarModel.CarId, taskCount, taskpaths, TrfficDllMethods.deletL_Dis);
                taskpaths = null;
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Called on every RefreshRegion pass, it sends only rows whose Index is above the car's
        /// TaskDoneIndex, so completed lines drop out. Example: TaskDoneIndex 3 with rows indexed 1
        /// to 6 sends rows 4, 5 and 6 with PathIDs 0, 1 and 2.
        /// </summary>
        public void IntilDoTaskLine(NetClientObject real_client)
        {
            try
            {
                if (real_client.TaskModel == null || real_client.TaskModel.TaskRows == null)
                {
                    // Returns without calling the native side, so the lines sent on an earlier
                    // pass stay in place for this car.
                    return;
                }

                //撞击任务添加
                List<TaskRow> taskRows = real_client.TaskModel.TaskRows.Where(c=>c.Index>real_client.CarObject.TaskDoneIndex).
                    Where(c => c.X1 != 0 || c.Y1 != 0 || c.X2 != 0 || c.Y2 != 0 ).ToList();
                int taskCount = taskRows.Count();
                TrfficLinePath[] taskpaths = new TrfficLinePath[taskCount];
                for (int i = 0; i < taskCount; i++)
                {
                    TaskRow line = taskRows[i];
                    // Find scans the whole line list for every row, and this runs on every 20 ms
                    // pass.
                    LineOrientation linetask = _lineData.Lines.Find(c => c.Name.Equals(line.LineName));


                    TrfficLinePath tempPath = new TrfficLinePath()
                    {
                        start = new TrfficPoint()
                        {
                            x = line.X1 / TrfficDllMethods.deletL,
                            y = line.Y1 / TrfficDllMethods.deletL
                        },
                        end = new TrfficPoint()
                        {
                            x = line.X2 / TrfficDllMethods.deletL,
                            y = line.Y2 / TrfficDllMethods.deletL
                        },
                        direction = (linetask == null ? 1 : linetask.Reversible ? 2 : 1),
                        forward = line.Direction,
                        PathID = i,
                        Monopoly = (line.Entruck==1 || line.Entruck==2)?1:0
                    };
                    taskpaths[i] = tempPath;
                }

                TrfficDllMethods.InitPaths( real_client.CarModel.CarId, taskCount, taskpaths, TrfficDllMethods.deletL_Dis);
                taskpaths = null;
            }
            catch
            {
                // ignored
            }
        }
        /// <summary>
        /// 查找两车共同所在的区域，取其中范围值最小的区域，返回两车在该区域中的距离
        /// </summary>
        /// <param name="areasA"></param>
        /// <param name="areasB"></param>
        /// <param name="disA"></param>
        /// <param name="disB"></param>
        /// <returns>存在共同区域时返回true</returns>
        private bool GetAreaStop(List<AreaRange> areasA, List<AreaRange> areasB, out int disA, out int disB)
        {
           
            // Joins the two area lists on ID, orders the matches by A's range, and returns both
            // vehicles' ranges for the first match, which is the shared area where A's range is
            // smallest. Example: A has {1:40, 2:15} and B has {1:10, 2:25}, so area 2 wins with
            // disA 15 and disB 25. If an ID repeats in one list, Find returns its first entry.
            var isStop=false;
            if (areasA!=null && areasB!=null && areasA.Count>0 && areasB.Count>0)
            {
                var Temp = (from a in areasA
                    from c in areasB
                    where a.ID == c.ID
                    orderby a.Range ascending
                    select a).ToList();
                if (Temp != null && Temp.Count > 0)
                {
                    var range1 = areasA.Find((c) => c.ID == Temp[0].ID);
                    var range2 = areasB.Find((c) => c.ID == Temp[0].ID);
                    disA = range1.Range;
                    disB = range2.Range;
                    isStop = true;
                }
                else
                {
                    disA = 0;
                    disB = 0;
                }
            }
            else
            {
                disA = 0;
                disB = 0;
            }

            return isStop;
        }

        private List<Point> GetPointShow(List<TrfficPoint> List)
        {
            List<Point> resturnPoints = new List<Point>();
            // The native GetList converts the grid points into drawing points, and
            // GetBorderPointFs then reduces them to border points for the display fields.
            List<System.Drawing.Point> points = TrfficDllMethods.GetList(List);
            List<PointF> pointsF = new List<PointF>();
            foreach (var item in points)
            {
                pointsF.Add(new PointF(item.X, item.Y));
            }

            var result = Commonee.GetBorderPointFs(pointsF);

            foreach (var item in result)
            {
                resturnPoints.Add(new Point(item.X, item.Y));
            }
            return resturnPoints;
        }

        /// <summary>
        /// 获取相交区域最小占用ID
        /// </summary>
        /// <param name="itemlist"></param>
        /// <param name="interPoly"></param>
        /// <returns></returns>
        private int GetTrfficDistanceSingle(List<TrfficPoint> itemlist, List<TrfficPoint> interPoly)
        {
            // Keeps the itemlist points whose cell also appears in interPoly and returns their
            // smallest ID; Min throws InvalidOperationException when none match, whereas
            // GetTrfficDistance returns -1 in that case.
            List<TrfficPoint> pointsA = new List<TrfficPoint>();
            foreach (TrfficPoint item in itemlist)
            {
                var temppList = interPoly.Where((c) => c.x == item.x && c.y == item.y).ToList();
                if (temppList.Count > 0)
                {
                    pointsA.Add(item);
                }
            }

            int a = pointsA.Min((c) => c.ID);
            return a;
        }

        /// <summary>
        /// 获取相交区域最小占用ID
        /// </summary>
        /// <param name="netobject_A"></param>
        /// <param name="netobject_B"></param>
        /// <param name="interPoly"></param>
        /// <param name="dis_A"></param>
        /// <param name="dis_B"></param>
        /// <param name="trricDis"></param>
        private void GetTrfficDistance(List<TrfficPoint> netobject_A, List<TrfficPoint>netobject_B, List<TrfficPoint> interPoly,out int dis_A,out int dis_B,int trricDis)
        {
            // For each vehicle this keeps its points whose cell appears in the overlap and takes
            // the smallest ID among them, or -1 if there are none. Each point scans the whole
            // overlap, so the cost grows with list length times overlap length.
            List<TrfficPoint> pointsA = new List<TrfficPoint>();
            List<TrfficPoint> pointsB = new List<TrfficPoint>();
            foreach (TrfficPoint item in netobject_A)
            {
                var temppList = interPoly.Where(c => c.x == item.x && c.y == item.y).ToList();
                if (temppList.Count > 0)
                {
                    pointsA.Add(item);
                }
            }

            foreach (TrfficPoint item in netobject_B)
            {
                var temppList = interPoly.Where(c => c.x == item.x && c.y == item.y).ToList();
                if (temppList.Count > 0)
                {
                    pointsB.Add(item);
                }
            }

            if (pointsA.Count > 0)
            {
                dis_A = pointsA.Min((c) => c.ID);
            }
            else
            {
                dis_A = -1;
            }

            if (pointsB.Count > 0)
            {
                dis_B = pointsB.Min((c) => c.ID);
            }
            else
            {
                dis_B = -1;
            }
        }

        /// <summary>
        /// 检车车辆碰撞
        /// </summary>
        /// <param name="netobject_A"></param>
        /// <param name="netobject_B"></param>
        /// <param name="interPoly"></param>
        /// <returns></returns>
        private bool PolygonClip_Body_Trffic(NetClientObject netobject_A, NetClientObject netobject_B,
           out List<TrfficPoint> interPoly)
        {
            interPoly = new List<TrfficPoint>();
            if (netobject_A.AgvCollionModel == null ||
                netobject_B.AgvCollionModel == null ||
                netobject_A.AgvCollionModel.CollionList_Body == null ||
                netobject_B.AgvCollionModel.CollionList_Trffic == null)
            {
                return false;
            }

            // Matches cells by equal x and y between A's body list and B's traffic list. A's point
            // is returned once for every matching B point, so repeated cells in B repeat entries.
            List<TrfficPoint> inters = (from a in netobject_A.AgvCollionModel.CollionList_Body
                from c in netobject_B.AgvCollionModel.CollionList_Trffic
                where a.x == c.x && a.y == c.y
                select (a)).ToList();


            if (inters != null && inters.Count > 0)
            {
                interPoly = inters;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 检车车辆碰撞
        /// </summary>
        /// <param name="netobject_A"></param>
        /// <param name="netobject_B"></param>
        /// <param name="interPoly"></param>
        /// <returns></returns>
        private bool PolygonClip_Trffic_Body(NetClientObject netobject_A, NetClientObject netobject_B,
          out List<TrfficPoint> interPoly)
        {
            interPoly = new List<TrfficPoint>();
            if (netobject_A.AgvCollionModel == null ||
                 netobject_B.AgvCollionModel == null ||
                 netobject_A.AgvCollionModel.CollionList_Trffic == null ||
                 netobject_B.AgvCollionModel.CollionList_Body == null)
            {
                return false;
            }

            // Same cell join, this time with A's traffic list against B's body list, returning A's
            // points.
            List<TrfficPoint> inters = (from a in netobject_A.AgvCollionModel.CollionList_Trffic
                                        from c in netobject_B.AgvCollionModel.CollionList_Body
                                        where a.x == c.x && a.y == c.y
                                        select (a)).ToList();


            if (inters != null && inters.Count > 0)
            {
                interPoly = inters;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 检车车辆碰撞
        /// </summary>
        /// <param name="netobject_A"></param>
        /// <param name="netobject_B"></param>
        /// <param name="interPoly"></param>
        /// <returns></returns>
        private bool PolygonClip_Trffic_Trffic(NetClientObject netobject_A, NetClientObject netobject_B,
          out List<TrfficPoint> interPoly)
        {
            interPoly = new List<TrfficPoint>();
            if (netobject_A.AgvCollionModel == null ||
                 netobject_B.AgvCollionModel == null ||
                 netobject_A.AgvCollionModel.CollionList_Trffic == null ||
                 netobject_B.AgvCollionModel.CollionList_Trffic == null)
            {
                return false;
            }

            // Used by JudgeTraffic, this returns every traffic point of A that shares a cell with
            // a traffic point of B. Body cells are included because ID 0 points are part of each
            // traffic list.
            List<TrfficPoint> inters = (from a in netobject_A.AgvCollionModel.CollionList_Trffic
                                        from c in netobject_B.AgvCollionModel.CollionList_Trffic
                                        where a.x == c.x && a.y == c.y
                                        select (a)).ToList();


            if (inters != null && inters.Count > 0)
            {
                interPoly = inters;
                return true;
            }

            return false;
        }

        private void Stop(int carID)
        {
            // Pause and resume go through the AGV manager; JudgeTraffic pairs each call with the
            // Stop flag in AgvCollionModel.
            _agvManagerModule.PauseAGV(carID);
        }

        private void CancelStop(int carID)
        {
            _agvManagerModule.RestorePauseAGV(carID);
        }

        private void SpeedOutOn(int carID)
        {
            // Slow-down and restore are passed straight to the AGV manager for the given car ID.
            _agvManagerModule.SlowDownAGV(carID);
        }

        private void SpeedOutOff(int carID)
        {
            _agvManagerModule.RestoreSlowAGV(carID);
        }
    }
}
