/*
 * Reads and updates map lines. Name lookups are limited to the current map when one is set and
 * search every map when none is.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SqlSugar;
using WelbeLio.Entity.Map;
using WelbeLio.IRepository.Map;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.Map
{
    public class LineRepository : BaseRepository<LineEntity>, ILineRepository
    {
        public LineRepository(SqlSugarClient db) : base(db)
        {
        }

        public Task<List<LineEntity>> GetLinesAsync(string mapName)
        {
            return QueryAsync(x => x.MapName == mapName);
        }

        public LineEntity GetLine(string lineName)
        {
            var mapName = CurrentMapName;
            // A null mapName switches the map condition off, so with no current map the first line
            // with this name in any map is returned.
            return QuerySingle(x => x.LineName == lineName && (mapName == null || x.MapName == mapName));
        }

        public int GetLineType(string lineName)
        {
            // -1 when no such line exists.
            return GetLine(lineName)?.LineType ?? -1;
        }

        public string GetLineName(string nodeName)
        {
            var mapName = CurrentMapName;
            // Takes the first line that starts or ends at the node; a node on several lines yields
            // only one of them, and the empty string means none.
            var line = QuerySingle(x => (x.EndNodeName == nodeName || x.StartNodeName == nodeName) && (mapName == null || x.MapName == mapName));
            return line?.LineName ?? string.Empty;
        }

        public Task<bool> UpdateLineAsync(string mapName, string lineName, LineEntity entity)
        {
            return UpdateByAsync(entity, x => x.MapName == mapName && x.LineName == lineName);
        }
    }
}
