/*
 * Repository for capacity rows, updating a row found by map name and capacity name.
 */
using System.Threading.Tasks;
using SqlSugar;
using WelbeLio.Entity.Map;
using WelbeLio.IRepository.Map;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.Map
{
    public class CapacityRepository : BaseRepository<CapacityEntity>, ICapacityRepository
    {
        public CapacityRepository(SqlSugarClient db) : base(db)
        {
        }

        public Task<bool> UpdateCapacityAsync(string mapName, string capacityName, CapacityEntity entity)
        {
            // The name pair, not the primary key, picks the row; false when that map has no
            // capacity with that name.
            return UpdateByAsync(entity, x => x.MapName == mapName && x.CapacityName == capacityName);
        }
    }
}
