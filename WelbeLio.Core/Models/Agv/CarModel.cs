using System;

namespace WelbeLio.Core.Models.Agv
{
    /// <summary>
    /// 小车模型
    /// </summary>
    public  class CarModel
    {
        /// <summary>
        /// 小车编号：AGV1 AGV2
        /// </summary>
        public int CarId { get; set; }
        /// <summary>
        /// 小车IP
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// 端口号
        /// </summary>
        public int Port { get; set; } = 8182;
        /// <summary>
        /// 小车状态： 1：异常，2：正常
        /// </summary>
        public int CarStatus { get; set; }
        /// <summary>
        /// 小车当前任务号
        /// </summary>
        public string TaskId { get; set; }
        /// <summary>
        /// 车辆是否为枢纽排队等待发送任务车辆
        /// </summary>
        public bool IsDispatcher { get; set; }
        /// <summary>
        /// 正在去待机,0:空闲,1:处理中
        /// </summary>
        public bool IsStandby { get; set; }
        /// <summary>
        /// 是否在待机点
        /// </summary>
        public bool IsInStandbyNode { get; set; }
        /// <summary>
        /// 标记是否在充电区域，1是
        /// </summary>
        public bool IsInChargeNode { get; set; }
      
        /// <summary>
        /// 是否从充电点去待机点,0:不是,1:去过
        /// </summary>
        private int _isChargingStandby;
        /// <summary>
        /// The setter's comparison has no side effect, so this behaves like an auto-property. The
        /// summary lists 0 and 1, but any int is stored, and unlike the bool flags above it stays
        /// an int. In this class CarStatus starts at 0, which is neither documented state (1 or 2),
        /// and Port starts at 8182.
        /// </summary>
        public int IsChargingStandby
        {
            get { return _isChargingStandby; }
            set
            {
                if (_isChargingStandby != value)
                {
                    _isChargingStandby = value;
                    
                }
            }
        }

        /// <summary>
        /// 给小车实际发的状态 0:空闲1：离开2：任务中(待机):3:充电:4:任务中(充电)
        /// </summary>
        public int RealTaskType { get; set; }
        /// <summary>
        /// 上线时间
        /// </summary>
        public DateTime OnLineTime { get; set; }
        /// <summary>
        /// 开始空闲时间
        /// </summary>
        public DateTime LeisureTimeBegin { get; set; }
        /// <summary>
        /// 日期时间
        /// </summary>
        public DateTime BeginDate { get; set; }
        /// <summary>
        /// 最近一次规划的路径名
        /// </summary>
        public string PlanPath { get; set; }
        /// <summary>
        /// 任务开始时间
        /// </summary>
        public DateTime TaskBeginTime { get; set; }
        /// <summary>
        /// 向小车下发该任务的时间
        /// </summary>
        public DateTime TaskDataTime { get; set; }
        /// <summary>
        /// 收到小车的时间数据
        /// </summary>
        public DateTime RecevieCarDataTime { get; set; }
    }
}
