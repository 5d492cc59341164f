/*
 * Holds the four stages of an ordinary job: a first move, a pick, a second move and a drop.
 */
using WelbeLio.Entity.AgvTask;

namespace WelbeLio.Core.Models.Task
{
    /// <summary>
    /// 普通任务
    /// </summary>
    public  class GeneralTask
    {
        public MoveTask MoveTask_A { get; set; }
        public PickTask  PickTask  { get; set; }
        public MoveTask MoveTask_B { get; set; }
        public DropTask DropTask { get; set; }
    }
}
