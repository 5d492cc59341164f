/*
 * Reads and sets which map is current. The name is taken from the table's first row, and setting
 * it updates that row when one exists or inserts one when the table is empty.
 */
using System.Threading.Tasks;
using SqlSugar;
using WelbeLio.Entity.Map;
using WelbeLio.IRepository.Map;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.Map
{
    /// <summary>
    /// 当前地图 (map_current 只有一行)
    /// </summary>
    public class CurrentMapRepository : BaseRepository<CurrentMapEntity>, ICurrentMapRepository
    {
        public CurrentMapRepository(SqlSugarClient db) : base(db)
        {
        }

        public async Task<string> GetCurrentMapName()
        {
            CurrentMapEntity currentMap = await Db.Queryable<CurrentMapEntity>().FirstAsync();
            // Null when no current map has been set.
            return currentMap?.MapName;
        }

        public async Task<bool> UpdateCurrentMapAsync(CurrentMapEntity entity)
        {
            // With no predicate, IsAnyAsync only checks whether the table has any row.
            if (await IsAnyAsync())
            {
                // x => true overwrites every row, which keeps the table at one row.
                return await UpdateByAsync(entity, x => true);
            }
            return await InsertAsync(entity);
        }
    }
}
