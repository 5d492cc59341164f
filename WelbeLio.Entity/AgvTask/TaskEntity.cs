using WelbeLio.Common.Enums;
using WelbeLio.Entity.Base;
using SqlSugar;
using System;

namespace WelbeLio.Entity.AgvTask
{
    /// <summary>
    /// 任务实体
    /// </summary>
    [SugarTable("task")]
    public class TaskEntity : EntityAudit
    {
        /// <summary>
        /// 业务任务单号 唯一单号，可用400工程传入的任务单号
        /// </summary>
        public string TaskId { get; set; }

        /// <summary>
        /// 车辆编号  
        /// </summary>
        public int CarId { get; set; }

        /// <summary>
        /// 任务状态
        /// </summary>
        public AgvTaskStatus TaskStatus { get; set; }

        /// <summary>
        /// UI显示状态
        /// </summary>
        public int StatusUI { get; set; }

        /// <summary>
        /// 任务类型
        /// </summary>
        public TaskType TaskType { get; set; }

        /// <summary>
        /// 客户端下发的任务类型
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public int CustomerTaskType { get; set; }

        /// <summary>
        /// 任务优先级  数字越大优先级越大(自界面配置)
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        /// 做任务需要等待的时间
        /// </summary>
        public double AwaitTime { get; set; } = 0;

        /// <summary>
        /// 任务json
        /// </summary>
        [SugarColumn(IsNullable = true, ColumnDataType = "mediumtext")]
        public string TaskJson { get; set; }

        /// <summary>
        /// 当前任务点规划路线
        /// </summary>
        [SugarColumn(IsNullable = true, ColumnDataType = "mediumtext")]
        public string PlanPath { get; set; }

        /// <summary>
        /// 当前任务规划的轨迹
        /// </summary>
        [SugarColumn(IsNullable = true, ColumnDataType = "mediumtext")]
        public string PlanLinePath { get; set; }

        /// <summary>
        /// 任务开始时间  
        /// </summary>
        [SugarColumn(IsNullable = true, ColumnDataType = "datetime")]
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 结束时间    
        /// </summary>
        [SugarColumn(IsNullable = true, ColumnDataType = "datetime")]
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 移动点位    
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string MoveNode { get; set; }

        /// <summary>
        /// 取货点位   
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string PickNode { get; set; }

        /// <summary>
        /// 卸货点位    
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string DropNode { get; set; }

        /// <summary>
        /// Order文件
        /// </summary>
        [SugarColumn(IsNullable = true, ColumnDataType = "mediumtext")]
        public string OrderString { get; set; }

        /// <summary>
        /// 任务进度(已完成的任务在自由任务分配时作为参考)，数值越大任务进度越新
        /// </summary>
        public int TaskDoneIndex { get; set; }

        /// <summary>
        /// 下个需停点, 数值越大点越新
        /// </summary>
        public int NeedStopIndex { get; set; }

        /// <summary>
        /// 取货点对应点的位置
        /// </summary>
        public int PickIndex { get; set; }

        /// <summary>
        /// 卸货点对应点的位置
        /// </summary>
        public int DropIndex { get; set; }

        /// <summary>
        /// 货物长度
        /// </summary>
        public double GoodsLength { get; set; }
    }

    /// <summary>
    /// 任务的History表实体
    /// </summary>
    [SugarTable("task_history")]
    public class TaskHistoryEntity : TaskEntity
    {
    }
}
