/*
 * Single-row repository for TaskPlanConfigEntity, with all behaviour from ConfigRepository.
 */
using SqlSugar;
using WelbeLio.Entity.Config;
using WelbeLio.IRepository.Config;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.Config
{
    public class TaskPlanConfigRepository : ConfigRepository<TaskPlanConfigEntity>, ITaskPlanConfigRepository
    {
        public TaskPlanConfigRepository(SqlSugarClient db) : base(db)
        {
        }
    }
}
