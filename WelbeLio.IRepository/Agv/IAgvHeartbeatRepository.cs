/*
 * Heartbeat repository that adds an async insert and an async per-car update, each reporting
 * success as a bool.
 */
using System.Threading.Tasks;
using WelbeLio.Entity.Agv;
using WelbeLio.IRepository.Base;

namespace WelbeLio.IRepository.Agv
{
    public interface IAgvHeartbeatRepository : IBaseRepository<AgvHeartbeatEntity>
    {
        Task<bool> AddAgvHeartbeatAsync(AgvHeartbeatEntity entity);

        /// <summary>修改 entity.CarId 那辆车的心跳行</summary>
        Task<bool> UpdateAgvHeartbeatAsync(AgvHeartbeatEntity entity);
    }
}
