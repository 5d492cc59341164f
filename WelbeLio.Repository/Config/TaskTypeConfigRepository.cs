using System;
using System.Collections.Generic;
using System.Linq;
using SqlSugar;
using WelbeLio.Entity.Config;
using WelbeLio.IRepository.Config;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.Config
{
    public class TaskTypeConfigRepository : BaseRepository<TaskTypeConfigEntity>, ITaskTypeConfigRepository
    {
        public TaskTypeConfigRepository(SqlSugarClient db) : base(db)
        {
        }

        public List<int> GetCarPriority(int customerTaskType)
        {
            var config = QuerySingle(x => x.CustomerTaskType == customerTaskType);
            return config?.CarPriority?.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Where(id => int.TryParse(id, out _)).Select(int.Parse).ToList();
        }
    }
}
