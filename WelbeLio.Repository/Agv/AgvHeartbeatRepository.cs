/*
 * Stores AGV heartbeat rows through BaseRepository: a new row is inserted as given, and an
 * existing one is overwritten by matching its car number.
 */
using System.Threading.Tasks;
using SqlSugar;
using WelbeLio.Entity.Agv;
using WelbeLio.IRepository.Agv;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.Agv
{
    public class AgvHeartbeatRepository : BaseRepository<AgvHeartbeatEntity>, IAgvHeartbeatRepository
    {
        public AgvHeartbeatRepository(SqlSugarClient db) : base(db)
        {
        }

        public Task<bool> AddAgvHeartbeatAsync(AgvHeartbeatEntity entity)
        {
            return InsertAsync(entity);
        }

        public Task<bool> UpdateAgvHeartbeatAsync(AgvHeartbeatEntity entity)
        {
            // Matches on CarId, not the primary key, and returns false when no row has that car
            // number yet.
            return UpdateByAsync(entity, x => x.CarId == entity.CarId);
        }
    }
}
