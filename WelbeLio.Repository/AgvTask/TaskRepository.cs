/*
 * Reads the table of unfinished AGV tasks. Lookups go by task id, by status (UnExecute for not
 * started, Going for running) and by car number plus task type. Every check over both states goes
 * through one private helper, so charge and standby checks share one query shape.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SqlSugar;
using WelbeLio.Common.Enums;
using WelbeLio.Entity.AgvTask;
using WelbeLio.IRepository.AgvTask;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.AgvTask
{
    /// <summary>
    /// 未完成任务表 (完成/删除的任务移到 task_history)
    /// </summary>
    public class TaskRepository : BaseRepository<TaskEntity>, ITaskRepository
    {
        public TaskRepository(SqlSugarClient db) : base(db)
        {
        }

        public Task<TaskEntity> GetTask(string taskId)
        {
            // Returns the first row with this task id, or null when there is none.
            return QuerySingleAsync(x => x.TaskId == taskId);
        }

        public async Task<IEnumerable<TaskEntity>> GetUnDoingTasks()
        {
            // Selects only UnExecute tasks; tasks that are Going are not included.
            return await QueryAsync(x => x.TaskStatus == AgvTaskStatus.UnExecute);
        }

        public List<TaskEntity> GetUnDoneTasks()
        {
            // Synchronous; selects both UnExecute and Going tasks, i.e. everything still in this
            // table.
            return Db.Queryable<TaskEntity>().Where(x => x.TaskStatus == AgvTaskStatus.UnExecute || x.TaskStatus == AgvTaskStatus.Going).ToList();
        }

        // 未执行的充电任务: 执行中的由 GetDoingChargeTasks 另查 (ChargeStandbyModule 分开处理两者)
        public List<TaskEntity> GetUnDoneChargeTasks(int carId)
        {
            return Db.Queryable<TaskEntity>().Where(x => x.CarId == carId && x.TaskType == TaskType.Charge && x.TaskStatus == AgvTaskStatus.UnExecute).ToList();
        }

        public List<TaskEntity> GetDoingChargeTasks(int carId)
        {
            // The Going counterpart to GetUnDoneChargeTasks above; together the two cover every
            // charge task the car has left.
            return Db.Queryable<TaskEntity>().Where(x => x.CarId == carId && x.TaskType == TaskType.Charge && x.TaskStatus == AgvTaskStatus.Going).ToList();
        }

        public bool IsAnyChargeTask(int carId)
        {
            // True while the car has a charge task that is either waiting or running.
            return IsAnyUnDoneTask(carId, TaskType.Charge);
        }

        public bool IsAnyStandByTask(int carId)
        {
            return IsAnyUnDoneTask(carId, TaskType.StandBy);
        }

        private bool IsAnyUnDoneTask(int carId, TaskType taskType)
        {
            // Any() asks the database for existence only, without loading rows; the parentheses
            // keep the status OR inside the car and type filter.
            return Db.Queryable<TaskEntity>().Where(x => x.CarId == carId && x.TaskType == taskType
                && (x.TaskStatus == AgvTaskStatus.UnExecute || x.TaskStatus == AgvTaskStatus.Going)).Any();
        }
    }
}
