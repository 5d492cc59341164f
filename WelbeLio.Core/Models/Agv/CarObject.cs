/*
 * Holds the latest known state of one car: wheel and body-centre coordinates, angles, speed, mode,
 * charge, load, error text, check codes, the control node and strategy step it is on, and the task
 * it is carrying. The first group of properties wrap private fields with setters that store a
 * value only when it differs. Nothing else happens on a change, so they behave like plain
 * auto-properties. Floor starts at 1 and TaskMoveInfo starts as a new empty object, so neither
 * needs a null check unless a caller assigns null.
 */
namespace WelbeLio.Core.Models.Agv
{
    public class CarObject
    {
        /// <summary>
        /// /小车编号：AGV1 AGV2
        /// </summary>

        private int _carId;
        /// <summary>
        /// The summary above shows text labels, but this holds an int, so any label has to be built
        /// or parsed outside this class.
        /// </summary>
        public int CarID
        {
            get { return _carId; }
            set
            {
                // The inequality check only skips a redundant write. No notification or other side
                // effect depends on it, so removing it here or in the matching setters below would
                // not change behaviour.
                if (_carId != value)
                {
                    _carId = value;
                }
            }
        }
        /// <summary>
        /// Action控制号
        /// </summary>
        private string _taskID;
        /// <summary>
        /// The string != operator compares contents, so setting equal text again is skipped. Null
        /// is accepted and stored like any other value.
        /// </summary>
        public string TaskID
        {
            get { return _taskID; }
            set
            {
                if (_taskID != value)
                {
                    _taskID = value;
                }
            }
        }

        /// <summary>
        /// 车轮X坐标
        /// </summary>
        private double _wheelX;
        /// <summary>
        /// Wheel coordinates are held apart from the body centre in CarX and CarY. Each pair is set
        /// on its own, and nothing here keeps the two consistent.
        /// </summary>
        public double WheelX
        {
            get { return _wheelX; }
            set
            {
                if (_wheelX != value)
                {
                    _wheelX = value;
                }
            }
        }

        /// <summary>
        /// 车轮Y坐标
        /// </summary>
        private double _wheelY;
        public double WheelY
        {
            get { return _wheelY; }
            set
            {
                if (_wheelY != value)
                {
                    _wheelY = value;
                }
            }
        }

        /// <summary>
        /// 车轮坐标的角度
        /// </summary>
        private double _wheelAngle;
        /// <summary>
        /// No angle unit is fixed here. MethodsInterface.GetEndPoint takes degrees, so confirm the
        /// unit of the incoming value before passing it there.
        /// </summary>
        public double WheelAngle
        {
            get { return _wheelAngle; }
            set
            {
                // The comparison is exact. A jitter such as 1.0000001 against 1.0 still counts as
                // a change and is written. NaN never equals itself, so a NaN value is written on
                // every set.
                if (_wheelAngle != value)
                {
                    _wheelAngle = value;
                }
            }
        }

        /// <summary>
        /// 车中心X坐标
        /// </summary>
        private double _carX;
        /// <summary>
        /// The body centre is tracked separately from the wheel point and has its own angle in
        /// CarAngle.
        /// </summary>
        public double CarX
        {
            get { return _carX; }
            set
            {
                if (_carX != value)
                {
                    _carX = value;
                }
            }
        }

        /// <summary>
        /// 车中心Y坐标
        /// </summary>
        private double _carY;
        public double CarY
        {
            get { return _carY; }
            set
            {
                if (_carY != value)
                {
                    _carY = value;
                }
            }
        }
        /// <summary>
        /// 车的角度
        /// </summary>
        private double _carAngle;
        public double CarAngle
        {
            get { return _carAngle; }
            set
            {
                if (_carAngle != value)
                {
                    _carAngle = value;
                }
            }
        }

        /// <summary>
        /// 小车速度
        /// </summary>
        private double _carSpeed;
        /// <summary>
        /// No unit or range is enforced, so negative or zero speeds are stored as given.
        /// </summary>
        public double CarSpeed
        {
            get { return _carSpeed; }
            set
            {
                if (_carSpeed != value)
                {
                    _carSpeed = value;
                }
            }
        }
        /// <summary>
        /// 1：普通模式
        /// 2：微动模式
        /// 3：点动模式
        /// </summary>
        private int _carModel;
        /// <summary>
        /// This property has the same name as the CarModel class in this namespace. Inside
        /// CarObject the simple name resolves to this int property, not to the class.
        /// </summary>
        public int CarModel
        {
            get { return _carModel; }
            set
            {
                if (_carModel != value)
                {
                    _carModel = value;
                }
            }
        }
        /// <summary>
        /// The flag is stored as an int rather than a bool, so any value passes through unchanged.
        /// Readers must decide which values mean charging.
        /// </summary>
        private int _isCharging;
        /// <summary>
        /// 是否正在充电
        /// </summary>
        public int IsCharging
        {
            get { return _isCharging; }
            set
            {
                if (_isCharging != value)
                {
                    _isCharging = value;
                }
            }
        }

        /// <summary>
        /// HaveGoods is also an int flag with no range check, and the same applies to it.
        /// </summary>
        private int _haveGoods;
        /// <summary>
        /// 是否装有货物
        /// </summary>
        public int HaveGoods
        {
            get { return _haveGoods; }
            set
            {
                if (_haveGoods != value)
                {
                    _haveGoods = value;
                }
            }
        }

        /// <summary>
        /// Electricity has no bounds, so values below zero or above any full level are stored
        /// unchanged.
        /// </summary>
        private double _electricity;
        /// <summary>
        /// 电量
        /// </summary>
        public double Electricity
        {
            get { return _electricity; }
            set
            {
                if (_electricity != value)
                {
                    _electricity = value;
                }
            }
        }
        /// <summary>
        /// This is separate from the NeedStop fields on TaskModel and TaskRow. Nothing in this
        /// class copies values between them.
        /// </summary>
        private int _needStop;
        /// <summary>
        /// action操作提示
        /// </summary>
        public int NeedStop
        {
            get { return _needStop; }
            set
            {
                if (_needStop != value)
                {
                    _needStop = value;
                }
            }

        }
        /// <summary>
        /// The code is text, matching the string ErrorCode and TaskID fields on ErrorCodeModel, so
        /// values can be copied across without conversion.
        /// </summary>
        private string _errorCode;
        /// <summary>
        /// 错误提示
        /// </summary>
        public string ErrorCode
        {
            get { return _errorCode; }
            set
            {
                if (_errorCode != value)
                {
                    _errorCode = value;
                }
            }
        }

        private string _errorString;
        /// <summary>
        /// ErrorString is independent of ErrorCode. Setting one does not clear or update the other,
        /// so a new code can sit beside old text until both are set.
        /// </summary>
        public string ErrorString
        {
            get { return _errorString; }
            set
            {
                if (_errorString != value)
                {
                    _errorString = value;
                }
            }
        }
        /// <summary>
        /// 车体方向
        /// </summary>
        public int CarDirection { get; set; }
        /// <summary>
        /// 导航模式
        /// </summary>
        public int NavigateModel { get; set; }


        /// <summary>
        /// IsPause is an int flag. The reason for a pause is held separately in PauseReason and is
        /// not derived from it.
        /// </summary>
        public int IsPause { get; set; }
        /// <summary>
        /// 小车的高度
        /// </summary>
        public double TineHeight { get; set; }
        /// <summary>
        /// 小车货物的偏移量
        /// </summary>
        public double TineOffset { get; set; }
        /// <summary>
        /// 碰撞信号
        /// </summary>
        public int TriggerCollision { get; set; }
        /// <summary>
        /// 里程
        /// </summary>
        public double Mileage { get; set; }

        /// <summary>
        /// 错误码发生过没有
        /// </summary>
        public bool ErrorCodeHave { get; set; }




        /// <summary>
        /// /任务完成时间点（行标）
        /// </summary>
        public int TaskDoneIndex { get; set; }
        /// <summary>
        /// /任务完成点标记
        /// </summary>
        public int TaskDoneInfo { get; set; }
        /// <summary>
        /// 任务完成标志
        /// </summary>
        public int TaskDone { get; set; }


        /// <summary>
        /// 版本编号：单位位_棒卷6直接发逗号，单位位_成轴料的取料角度7
        /// </summary>
        public string VesionCode { get; set; }
        /// <summary>
        /// 1视频传输,2.枢纽下的离开任务点位
        /// </summary>
        public int IsTransVideo { get; set; }
        /// <summary>
        /// 暂停原因
        /// </summary>
        public int PauseReason { get; set; }
        /// <summary>
        /// 运行日志
        /// </summary>
        public string RunLog { get; set; }
        /// <summary>
        /// 错误日志
        /// </summary>
        public string ErrorLog { get; set; }
        /// <summary>
        /// 气检查物料是否倒了（1成功获取）：排队车时为1，证明成功
        /// </summary>
        public int TruckSuccess { get; set; }




        /// <summary>
        /// 正在走的IC卡名，1英文 ，2数字
        /// </summary>
        public string LineName { get; set; }
        /// <summary>
        /// 小车的货物重量
        /// </summary>
        public double Weight { get; set; }
        /// <summary>
        /// 小车运行的路径线段名
        /// </summary>
        public string PathName { get; set; }
        /// <summary>
        /// 是否接收任务
        /// </summary>
        public int ReceiveTask { get; set; }
        /// <summary>
        /// 是否为BTK设备 1:BTK设备S
        /// </summary>
        public int CarType { get; set; }
        /// <summary>
        /// 软件授权码
        /// </summary>
        public string RFID { get; set; }
        /// <summary>
        /// 软件序列号
        /// </summary>
        public string SerialNumber { get; set; }
        /// <summary>
        /// CPU校验码
        /// </summary>
        public string CPU_CODE { get; set; }
        /// <summary>
        /// 导航校验码
        /// </summary>
        public string NAV_CODE { get; set; }
        /// <summary>
        /// PLC校验码
        /// </summary>
        public string PLC_CODE { get; set; }

        /// <summary>
        /// 地图
        /// </summary>
        public int Floor { get; set; } = 1;
        /// <summary>
        /// 枢纽名称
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
        /// 推送的任务信息
        /// </summary>
        public TaskMoveInfo TaskMoveInfo { get; set; } = new TaskMoveInfo();
        /// <summary>
        /// 车停止运动时它的碰撞区域和红外隐患区域的状态
        /// </summary>
        public bool IsCrashStop { get; set; } = false;
    }

}
