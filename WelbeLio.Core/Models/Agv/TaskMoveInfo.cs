using System;
using System.Collections.Generic;

namespace WelbeLio.Core.Models.Agv
{
    /// <summary>
    /// Per-task record. ErrorCodeList and ManualInterList are public fields, not properties, and
    /// are created with the object, so they start empty and non-null. Battery has no initializer
    /// and stays null until set. ErrorCount is set on its own; nothing keeps it equal to
    /// ErrorCodeList.Count.
    /// </summary>
    public class TaskMoveInfo
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public string TaskID { get; set; }
        /// <summary>
        /// 取料左右精度
        /// </summary>
        public double PickLRAccuracy { get; set; }
        /// <summary>
        /// 取料前后精度
        /// </summary>
        public double PickFBAccuracy { get; set; }
        /// <summary>
        /// 取料角度精度
        /// </summary>
        public double PickAngleAccuracy { get; set; }
        /// <summary>
        /// 放料左右精度
        /// </summary>
        public double DropLRAccuracy { get; set; }
        /// <summary>
        /// 放料前后精度
        /// </summary>
        public double DropFBAccuracy { get; set; }
        /// <summary>
        /// 放料角床精度
        /// </summary>
        public double DropAngleAccuracy { get; set; }
        /// <summary>
        /// 任务开始时间
        /// </summary>
        public DateTime TaskStartTime { get; set; }
        /// <summary>
        /// 任务结束时间
        /// </summary>
        public DateTime TaskEndTime { get; set; }
        /// <summary>
        /// 直线速度
        /// </summary>
        public double ZhiXianSpeed { get; set; }
        /// <summary>
        /// 转弯速度
        /// </summary>
        public double TurnSpeed { get; set; }
        /// <summary>
        /// 取料、放料速度
        /// </summary>
        public double PickDropSpeed { get; set; }
        /// <summary>
        /// 任务开始时里程
        /// </summary>
        public double TaskStartMileage { get; set; }
        /// <summary>
        /// 任务结束时里程
        /// </summary>
        public double TaskEndMileage { get; set; }
        /// <summary>
        /// 任务开始时电量
        /// </summary>
        public double StartBatLevel { get; set; }
        /// <summary>
        /// 任务结束时电量
        /// </summary>
        public double EndBatLevel { get; set; }
        /// <summary>
        /// 任务类型
        /// </summary>
         public int TaskType { get; set; }

        /// <summary>
        /// 信息创建时间（客户端收到Tag信息时间）
        /// </summary>
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// 任务中报错次数
        /// </summary>
        public int ErrorCount { get; set; }
        /// <summary>
        /// 小车充电信息
        /// </summary>
        public CarChargeInfo Battery { get; set; }
        /// <summary>
        /// 任务中报错信息
        /// </summary>
        public List<ErrorCodeModel> ErrorCodeList = new List<ErrorCodeModel>();
        /// <summary>
        /// 人工辅助信息
        /// </summary>
        public List<TaskManualInter> ManualInterList = new List<TaskManualInter>();
    }
}
