/*
 * Writes task history rows and reads them back one page at a time, newest first.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SqlSugar;
using WelbeLio.Entity.AgvTask;
using WelbeLio.IRepository.AgvTask;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.AgvTask
{
    public class TaskHistoryRepository : BaseRepository<TaskHistoryEntity>, ITaskHistoryRepository
    {
        public TaskHistoryRepository(SqlSugarClient db) : base(db)
        {
        }

        public Task<bool> InsertTaskHistory(TaskHistoryEntity entity)
        {
            return InsertAsync(entity);
        }

        public Task<List<TaskHistoryEntity>> GetTaskHistoryAsync(int page, int pageSize, RefAsync<int> totalCount)
        {
            // Sorting by Id descending puts the newest rows first; SqlSugar fills totalCount with
            // the size of the whole table so a caller can count the pages.
            return Db.Queryable<TaskHistoryEntity>().OrderByDescending(x => x.Id).ToPageListAsync(page, pageSize, totalCount);
        }
    }
}
