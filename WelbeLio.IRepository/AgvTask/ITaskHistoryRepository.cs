/*
 * Task history repository that adds an async insert and a paged async read, whose total row count
 * comes back through the RefAsync argument.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SqlSugar;
using WelbeLio.Entity.AgvTask;
using WelbeLio.IRepository.Base;

namespace WelbeLio.IRepository.AgvTask
{
    public interface ITaskHistoryRepository : IBaseRepository<TaskHistoryEntity>
    {
        Task<bool> InsertTaskHistory(TaskHistoryEntity entity);

        /// <summary>历史任务分页, 新的在前</summary>
        Task<List<TaskHistoryEntity>> GetTaskHistoryAsync(int page, int pageSize, RefAsync<int> totalCount);
    }
}
