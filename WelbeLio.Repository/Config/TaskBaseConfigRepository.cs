/*
 * Single-row repository for TaskBaseConfigEntity, with all behaviour from ConfigRepository.
 */
using SqlSugar;
using WelbeLio.Entity.Config;
using WelbeLio.IRepository.Config;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.Config
{
    public class TaskBaseConfigRepository : ConfigRepository<TaskBaseConfigEntity>, ITaskBaseConfigRepository
    {
        public TaskBaseConfigRepository(SqlSugarClient db) : base(db)
        {
        }
    }
}
