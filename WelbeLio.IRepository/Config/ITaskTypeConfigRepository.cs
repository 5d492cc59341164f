/*
 * Task-type configuration repository that adds one synchronous lookup from a customer task type to
 * its priority car numbers.
 */
using System.Collections.Generic;
using WelbeLio.Entity.Config;
using WelbeLio.IRepository.Base;

namespace WelbeLio.IRepository.Config
{
    public interface ITaskTypeConfigRepository : IBaseRepository<TaskTypeConfigEntity>
    {
        /// <summary>客户任务类型的优先车辆编号 (CarPriority "1,2,3"), 无配置时为 null</summary>
        List<int> GetCarPriority(int customerTaskType);
    }
}
