/*
 * Single-row repository for the traffic configuration, adding a synchronous read.
 */
using SqlSugar;
using WelbeLio.Entity.Config;
using WelbeLio.IRepository.Config;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.Config
{
    public class TrafficConfigRepository : ConfigRepository<TrafficConfigEntity>, ITrafficConfigRepository
    {
        public TrafficConfigRepository(SqlSugarClient db) : base(db)
        {
        }

        public TrafficConfigEntity GetConfig()
        {
            // Synchronous form of GetConfigAsync: the first row, with no ordering.
            return Db.Queryable<TrafficConfigEntity>().First();
        }
    }
}
