using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.Agv
{
    /// <summary>
    /// 车辆心跳实体
    /// </summary>
    [SugarTable("agv_heartbeat")]
    public class AgvHeartbeatEntity :EntityBase
    {
        /// <summary>
        /// 车辆ID
        /// </summary>
        public int CarId { get; set; }

        /// <summary>
        /// 车辆IP
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string Ip { get; set; }

        /// <summary>
        /// 端口
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        ///  X
        /// </summary>
        public double X { get; set; }

        /// <summary>
        ///  Y
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        ///  角度
        /// </summary>
        public double Aangle { get; set; }

        /// <summary>
        /// 速度
        /// </summary>
        public double Speed { get; set; }

        /// <summary>
        /// 电量
        /// </summary>
        public double Electricity { get; set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string TaskId { get; set; }

        /// <summary>
        /// 车辆状态
        /// </summary>
        public int CarStatus { get; set; }

        /// <summary>
        /// UI界面状态
        /// </summary>
        public int StatusUI { get; set; }

        /// <summary>
        /// 是否调度
        /// </summary>
        public bool IsDispatcher { get; set; }

        /// <summary>
        /// 是否暂停
        /// </summary>
        public bool IsPause { get; set; }

        /// <summary>
        /// 是否充电
        /// </summary>
        public bool IsCharging { get; set; }

        /// <summary>
        /// 是否待机
        /// </summary>
        public bool IsStandby { get; set; }

        /// <summary>
        /// 是否载物
        /// </summary>
        public bool HaveGoods { get; set; }
        
        /// <summary>
        /// 是否内部停车
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public bool TrfficStop { get; set; }

        /// <summary>
        /// 车型号
        /// </summary>
        public int CarModel { get; set; }

        /// <summary>
        /// 是否发生故障
        /// </summary>
        public bool IsException { get; set; }

        /// <summary>
        /// 故障编号
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string ErrorCode { get; set; }

        /// <summary>
        /// 货物长度
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string GoodsLength { get; set; }

        /// <summary>
        /// 发送给客户端的障碍物信息 格式"A;B;C"
        /// </summary>
        [SugarColumn(IsNullable = true, ColumnDataType = "LongText")]
        public string AgvCollion { get; set; }

        /// <summary>
        /// Defaults to false, so a heartbeat that never sets it is stored as no crash stop. The
        /// column accepts NULL, but the property is a plain bool, so in code it always holds true
        /// or false.
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public bool IsCrashStop { get; set; } = false;



    }
}
