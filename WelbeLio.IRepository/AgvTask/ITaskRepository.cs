/*
 * Adds task lookups to the base repository: one task by id, unstarted or unfinished tasks, and
 * per-car checks on charge and standby tasks. Only GetTask and GetUnDoingTasks are asynchronous;
 * the rest run synchronously and return lists or bools.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WelbeLio.Entity.AgvTask;
using WelbeLio.IRepository.Base;

namespace WelbeLio.IRepository.AgvTask
{
    public interface ITaskRepository : IBaseRepository<TaskEntity>
    {
        /// <summary>任务单号的任务, 没有时为 null</summary>
        Task<TaskEntity> GetTask(string taskId);

        /// <summary>未执行 (待分配) 的任务</summary>
        Task<IEnumerable<TaskEntity>> GetUnDoingTasks();

        /// <summary>未完成 (未执行 + 执行中) 的任务</summary>
        List<TaskEntity> GetUnDoneTasks();

        /// <summary>该车未执行的充电任务</summary>
        List<TaskEntity> GetUnDoneChargeTasks(int carId);

        /// <summary>该车执行中的充电任务</summary>
        List<TaskEntity> GetDoingChargeTasks(int carId);

        /// <summary>该车有无未完成的充电任务</summary>
        bool IsAnyChargeTask(int carId);

        /// <summary>该车有无未完成的待命任务</summary>
        bool IsAnyStandByTask(int carId);
    }
}
