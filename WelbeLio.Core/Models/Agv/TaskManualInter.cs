using System;

namespace WelbeLio.Core.Models.Agv
{
    /// <summary>
    /// 人工辅助模型
    /// </summary>
    public class TaskManualInter
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public string TaskID { get; set; }
        /// <summary>
        /// 人工辅助开始时间
        /// </summary>
        public DateTime ManualStartTime { get; set; }
        /// <summary>
        /// 人工辅助结束时间
        /// </summary>
        public DateTime ManualEndTime { get; set; }
    }
}
