using System;

namespace WelbeLio.Core.Models.Task
{
    /// <summary>
    /// 任务行
    /// </summary>
    public class TaskRow
    {
        /// <summary>
        /// 任务执行顺序
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 开始点(左车轮)
        /// </summary>
        public int X1 { get; set; }
        /// <summary>
        /// Start point coordinates are ints, so they carry no fractional part, unlike the double
        /// accuracy fields.
        /// </summary>
        public int Y1 { get; set; }
        /// <summary>
        /// 结束点(左车轮)
        /// </summary>
        public int X2 { get; set; }
        /// <summary>
        /// The end point pairs with the start point above and is also held as ints.
        /// </summary>
        public int Y2 { get; set; }
        /// <summary>
        /// 目标点的横向误差（mm）
        /// </summary>
        public double TargetHorizontalAccuracy { get; set; }
        /// <summary>
        /// 目标点的纵向误差（mm）
        /// </summary>
        public double TargetVerticalAccuracy { get; set; }
        /// <summary>
        /// 目标点的角度误差（弧度）
        /// </summary>
        public double TargetAngleAccuracy { get; set; }
        /// <summary>
        /// 门架高度
        /// </summary>
        public int TineHeight { get; set; }
        /// <summary>
        /// 目标点项货物起点对齐到取货点的距离（mm）
        /// </summary>
        public double DistanceOffset { get; set; }
        /// <summary>
        /// 小车的角度偏差（弧度）
        /// </summary>
        public double AngleOffset { get; set; }
        /// <summary>
        /// 小车的移动方向
        /// </summary>
        public int Direction { get; set; }
        /// <summary>
        /// 最大速度（mm/s）
        /// </summary>
        public double MaxSpeed { get; set; }
        /// <summary>
        /// 最小速度（mm/s）
        /// </summary>
        public double MinSpeed { get; set; }
        /// <summary>
        /// TrackDistance is a double while CurveTrackDistance is an int. They are separate fields,
        /// and neither is derived from the other.
        /// </summary>
        public double TrackDistance { get; set; }
        /// <summary>
        /// 矫正方式
        /// </summary>
        public int CorrectType { get; set; }
        /// <summary>
        /// 最小水平板角度
        /// </summary>
        public double MinAngle { get; set; }
        /// <summary>
        /// 车轮过变轨凹槽降速模式
        /// </summary>
        public int Entruck { get; set; }
        /// <summary>
        /// 通道编号
        /// </summary>
        public int ChannelNumber { get; set; }
        /// <summary>
        /// 是否为料片校准
        /// </summary>
        public int UseKinect { get; set; }
        /// <summary>
        /// 放料时，车身旋转角度差
        /// </summary>
        public double AngleDrop { get; set; }
        public double Car_r { get; set; }
        /// <summary>
        /// Defaults to 1, as in CarObject and XPath, so a row built without setting it targets
        /// floor 1.
        /// </summary>
        public int Floor { get; set; } = 1;
        /// <summary>
        /// Defaults to 2. Unlike the three double accuracy fields, it is an int and no unit is
        /// given.
        /// </summary>
        public int TargetAccuracy { get; set; } = 2;
        public int TurnClass { get; set; }
        public int ContourDirection { get; set; }
        /// <summary>
        /// No unit is stated, while AngleOffset and TargetAngleAccuracy are in radians.
        /// </summary>
        public double CarAngle { get; set; }
        /// <summary>
        /// Separate from TaskModel.NeedStop and CarObject.NeedStop; nothing copies between them.
        /// </summary>
        public int NeedStop { get; set; }
        /// <summary>
        /// Independent of PickTineDown; setting one does not change the other.
        /// </summary>
        public int TineUpDown { get; set; }
        /// <summary>
        /// 取放时，门架是否下降
        /// </summary>
        public int PickTineDown { get; set; }
        /// <summary>
        /// 成轴料一共多少层
        /// </summary>
        public int TimGroup { get; set; }
        /// <summary>
        /// 成轴料的物料间距
        /// </summary>
        public int SpaceBetween { get; set; }
        /// <summary>
        /// 成轴料的门架偏移在料下方
        /// </summary>
        public int TineOffset { get; set; }
        /// <summary>
        /// 成轴料的取料角度
        /// </summary>
        public double OffsetAngle { get; set; }
        /// <summary>
        /// 物料宽度mm
        /// </summary>
        public int MaterialWidth { get; set; }
        /// <summary>
        /// 停止距离
        /// </summary>
        public int StopDistance { get; set; }
        /// <summary>
        /// 给车发的路径是直线:5、曲线:6、椭圆弧:7、椭圆形:
        /// </summary>
        public int PathType { get; set; }
        /// <summary>
        /// 发出的曲线的轨迹距离
        /// </summary>
        public int CurveTrackDistance { get; set; }
        /// <summary>
        /// 椭圆弧:高度
        /// </summary>
        public int EllipseHeight { get; set; }
        /// <summary>
        /// 椭圆弧往前为1,往后为0
        /// </summary>
        public int EllipseDirection { get; set; }
        /// <summary>
        /// 线路名称
        /// </summary>
        public string LineName { get; set; }
        /// <summary>
        /// 检测离开枢纽
        /// </summary>
        public int CheckLeave { get; set; }


        /// <summary>
        /// 挡板高度默认100
        /// </summary>
        public int BaffleHeight { get; set; }
        /// <summary>
        /// 热片厚度
        /// </summary>
        public int HotThickness { get; set; }
        /// <summary>
        /// RFID大小，由13个字母和数值拼接
        /// </summary>
        public string RFID { get; set; }
        /// <summary>
        /// 读取RFID，1读取
        /// </summary>
        public int ReadRFID { get; set; }
        /// <summary>
        /// 1 门架初始化
        /// </summary>
        public int TineInitialize { get; set; }
        /// <summary>
        /// 1去充电线任务线
        /// </summary>
        public int ChargeLine { get; set; }
        /// <summary>
        /// 1给调度器下发已离开枢纽,去过枢纽任务
        /// </summary>
        public int CageLine { get; set; }
        /// <summary>
        /// 车身旋转角度0-90.90-180.180-270.270-360
        /// </summary>
        public int Rotation { get; set; }
        /// <summary>
        /// 枢纽 
        /// </summary>
        public string ControlNodeName { get; set; }
        /// <summary>
        /// 计划编号
        /// </summary>
        public int StrategyNo { get; set; }
        /// <summary>
        /// 计划步骤编号
        /// </summary>
        public int CurrentStepNo { get; set; }
        /// <summary>
        /// 货叉向前移动的距离，挡板不动，货物移动
        /// </summary>
        public int ForkMoveToForwardDis { get; set; }
        /// <summary>
        /// 货叉后退的距离，挡板不动，货物不动
        /// </summary>
        public int ForkBackMoveDis { get; set; }
        /// <summary>
        /// 地图编号
        /// </summary>
        public int MapNum { get; set; }
        /// <summary>
        /// 货叉移动方向，0大拇指朝里，1大拇指朝外
        /// </summary>
        public int ForkDirection { get; set; }
    }
}
