using System;
using System.Collections.Generic;

namespace WelbeLio.Core.Models.Task
{
    /// <summary>
    /// 任务模型
    /// </summary>
    public class TaskModel
    {
        /// <summary>
        /// AGVStatus codes are offset from CarModel.RealTaskType. Here 2 is maintenance and 3 is
        /// task (standby), while RealTaskType uses 2 for task (standby). Map between them
        /// explicitly.
        /// </summary>
        public string TaskID { get; set; }
        public int CarId { get; set; }

        /// <summary>
        /// 任务类型
        /// 1.搬运任务
        /// 2.维护定位任务
        /// 3.充电任务下发
        /// 4.待机任务
        /// 5.离开任务
        /// </summary>
        public int TaskType { get; set; }
        /// <summary>
        /// No unit is given for AwaitTime or GoodsLength.
        /// </summary>
        public double AwaitTime { get; set; }
        public double GoodsLength { get; set; }
        /// <summary>
        /// PickNode, DropNode and TaskRows have no default and are null until set.
        /// </summary>
        public string PickNode { get; set; }
        public string DropNode { get; set; }
        public int TaskDo { get; set; }
        /// <summary>
        /// 暂停标记：1暂停；0不暂停
        /// </summary>
        public int ToPause { get; set; }
        /// <summary>
        /// 减速标记：1减速；0正常
        /// </summary>
        public int SlowDown { get; set; }
        /// <summary>
        /// 停止 Action
        /// </summary>
        public int NeedStop { get; set; }
        /// <summary>
        /// 说话
        /// </summary>
        public string Speak { get; set; }
        /// <summary>
        /// 转向模式
        /// </summary>
        public int TurnMode { get; set; }
        /// <summary>
        /// 关机标志 1关机
        /// </summary>
        public int Shutdown { get; set; }
        /// <summary>
        /// 获取视频 1开启
        /// </summary>
        public int GetVideo { get; set; }
        /// <summary>
        /// 获取运行日志 1获取
        /// </summary>
        public int GetRunLog { get; set; }
        /// <summary>
        /// 任务完成时间点标记
        /// </summary>
        public int TaskDoneIndex { get; set; }
        /// <summary>
        /// 获取错误日志1获取，2清空
        /// </summary>
        public int GetErrorLog { get; set; }
        /// <summary>
        /// 收到完成信息，阻止再次扫描 0收到,1.发任务时处理
        /// </summary>
        public int ReceiveTaskDone { get; set; }
        /// <summary>
        /// 小车状态
        /// 0:空闲1：离开2：维护定位3：任务中(待机):4:充电:5:任务中(充电)
        /// 11:在充电列表,12:离开点排队
        /// </summary>
        public int AGVStatus { get; set; }
        /// <summary>
        /// 小车回归枢纽标志
        /// </summary>
        public int ControlNodeHandBack { get; set; }
        /// <summary>
        /// 任务行
        /// </summary>
        public List<TaskRow> TaskRows { get; set; }
    }
}
