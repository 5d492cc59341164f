/*
 * Loads a map by name together with its nodes, lines, capacities and turn-ahead entries, and lists
 * the names of every map.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SqlSugar;
using WelbeLio.Entity.Map;
using WelbeLio.IRepository.Map;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.Map
{
    public class MapRepository : BaseRepository<MapEntity>, IMapRepository
    {
        public MapRepository(SqlSugarClient db) : base(db)
        {
        }

        public async Task<MapEntity> QueryMultiMapperAsync(string mapName)
        {
            var map = await QuerySingleAsync(x => x.MapName == mapName);
            if (map == null)
            {
                // An unknown map name gives null without loading any child rows.
                return null;
            }
            // Four separate queries fill the child lists one after another, each filtered by the
            // same map name.
            map.Nodes = await Db.Queryable<NodeEntity>().Where(x => x.MapName == mapName).ToListAsync();
            map.Lines = await Db.Queryable<LineEntity>().Where(x => x.MapName == mapName).ToListAsync();
            map.Capacitys = await Db.Queryable<CapacityEntity>().Where(x => x.MapName == mapName).ToListAsync();
            map.TurnAheads = await Db.Queryable<TurnAheadEntity>().Where(x => x.MapName == mapName).ToListAsync();
            return map;
        }

        public async Task<IEnumerable<string>> GetMapNamesAsync()
        {
            // Loads every map row only to take its name.
            List<MapEntity> maps = await QueryAsync();
            List<string> mapNames = new List<string>();
            foreach (var map in maps)
            {
                mapNames.Add(map.MapName);
            }
            return mapNames;
        }
    }
}
