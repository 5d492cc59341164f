/*
 * Repository for turn-ahead entries: one lookup by turn line name within the current map, and an
 * update by map name and turn-ahead name.
 */
using System.Threading.Tasks;
using SqlSugar;
using WelbeLio.Entity.Map;
using WelbeLio.IRepository.Map;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.Map
{
    public class TurnAheadRepository : BaseRepository<TurnAheadEntity>, ITurnAheadRepository
    {
        public TurnAheadRepository(SqlSugarClient db) : base(db)
        {
        }

        public TurnAheadEntity GetTurnAhead(string turnLineName)
        {
            var mapName = CurrentMapName;
            // Keyed by TurnLineName, not TurnAheadName; with no current map set, every map is
            // searched.
            return QuerySingle(x => x.TurnLineName == turnLineName && (mapName == null || x.MapName == mapName));
        }

        public Task<bool> UpdateTurnAheadAsync(string mapName, string turnAheadName, TurnAheadEntity entity)
        {
            // Here the row is found by its turn-ahead name inside the given map instead.
            return UpdateByAsync(entity, x => x.MapName == mapName && x.TurnAheadName == turnAheadName);
        }
    }
}
