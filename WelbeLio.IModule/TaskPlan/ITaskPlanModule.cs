using WelbeLio.Core.Models;
using WelbeLio.Entity.AgvTask;

namespace WelbeLio.IModule.TaskPlan
{
    /// <summary>
    /// 任务规划模块
    /// </summary>
    public interface ITaskPlanModule
    {
        /// <summary>
        /// 把任务规划成小车的任务行 (netClientObject.TaskModel)
        /// </summary>
        bool GetTaskPlan(NetClientObject netClientObject, TaskEntity task, TaskJson taskJson, out string errorMes);
    }
}
