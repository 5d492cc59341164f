using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.Config
{
    /// <summary>
    /// 任务类型配置
    /// </summary>
    [SugarTable("sysconfig_tasktype")]
    public class TaskTypeConfigEntity:EntityAudit
    {
        /// <summary>
        /// 客户端任务类型
        /// </summary>
        public int CustomerTaskType { get; set; }

        /// <summary>
        /// 调度任务类型
        /// </summary>
        public int DispatcherTaskType { get; set; }

        /// <summary>
        /// 任务描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 任务优先级
        /// </summary>
        public int TaskPriority { get; set; }

        /// <summary>
        /// 车辆优先级
        /// </summary>
        public string CarPriority { get; set; }


    }
}
