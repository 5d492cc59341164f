/*
 * Reads task type configuration and turns a task type's comma-separated car priority text into a
 * list of car numbers.
 */
using System;
using System.Collections.Generic;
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
            // Null both when the task type has no row and when its CarPriority is null.
            if (config?.CarPriority == null)
            {
                return null;
            }
            List<int> carIds = new List<int>();
            // Empty entries are dropped and spaces trimmed, so "3, 1,,2" gives [3, 1, 2]; a
            // non-numeric entry makes int.Parse throw, and an empty string gives an empty list.
            foreach (var id in config.CarPriority.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                carIds.Add(int.Parse(id));
            }
            return carIds;
        }
    }
}
