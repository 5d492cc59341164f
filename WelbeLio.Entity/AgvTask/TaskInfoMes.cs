using WelbeLio.Common.Enums;
using System;
using System.Collections.Generic;

namespace WelbeLio.Entity.AgvTask
{
    /// <summary>
    /// 任务实体Mes
    /// </summary>
    public class TaskInfoMes
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 任务类型
        /// </summary>
        public string GeneralType { get; set; }

        /// <summary>
        /// 任务信息
        /// </summary>
        public string TaskMes { get; set; }
    }

    /// <summary>
    /// 每个任务的差异值
    /// </summary>
    public class TaskJson
    {
        /// <summary>
        /// 当前任务Id
        /// </summary>
        public string TaskId { get; set; }

        /// <summary>
        /// 执行任务小车的ID
        /// </summary>
        public int CarId { get; set; }
        
        /// <summary>
        /// 任务类型
        /// </summary>
        public TaskType TaskType { get; set; }

        /// <summary>
        /// 任务Mes信息
        /// </summary>
        public List<TaskInfoMes> TaskInfo { get; set; }
    }
}
