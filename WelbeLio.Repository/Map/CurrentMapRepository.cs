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

        public async Task<string> GetCurrentMapName() => (await Db.Queryable<CurrentMapEntity>().FirstAsync())?.MapName;

        public async Task<bool> UpdateCurrentMapAsync(CurrentMapEntity entity)
            => await IsAnyAsync() ? await UpdateByAsync(entity, x => true) : await InsertAsync(entity);
    }
}
