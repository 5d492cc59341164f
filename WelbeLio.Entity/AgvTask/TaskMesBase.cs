using System;

namespace WelbeLio.Entity.AgvTask
{
    /// <summary>
    /// 轨迹切割任务实体
    /// </summary>
    public class TaskMesBase
    {
        /// <summary>
        /// 任务类型
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 所在楼层
        /// </summary>
        public int Layer { get; set; }

        /// <summary>
        /// 任务执行地址点
        /// </summary>
        public string EndNode { get; set; }

        /// <summary>
        /// 任务执行的x坐标
        /// </summary>
        public int TargetX { get; set; }

        /// <summary>
        /// 任务执行的y坐标
        /// </summary>
        public int TargetY { get; set; }

    }
}
