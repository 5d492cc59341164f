/*
 * Queries and updates nodes through SqlSugar. Lookups by name search the current map, or every map
 * when no current map name is set. Lookups by coordinates and updates take the map name
 * explicitly.
 */
using System.Threading.Tasks;
using SqlSugar;
using WelbeLio.Common.BaseElement;
using WelbeLio.Entity.Map;
using WelbeLio.IRepository.Map;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.Map
{
    public class NodeRepository : BaseRepository<NodeEntity>, INodeRepository
    {
        public NodeRepository(SqlSugarClient db) : base(db)
        {
        }

        public int GetFloor(string nodeName)
        {
            // A missing node gives floor 1, not 0.
            return GetNode(nodeName)?.Floor ?? 1;
        }

        public string GetNodePoint(string nodeName)
        {
            var node = GetNode(nodeName);
            return node == null ? null : new Point(node.X, node.Y).ToString();
        }

        public async Task<string> GetNodeNameAsync(string mapName, double x, double y)
        {
            // Coordinates must match exactly as doubles, with no tolerance, so (100, 200.5) does
            // not find a node stored at (100, 200.4).
            NodeEntity node = await QuerySingleAsync(n => n.MapName == mapName && n.X == x && n.Y == y);
            return node?.NodeName;
        }

        public Task<bool> UpdateNodeAsync(string mapName, string nodeName, NodeEntity entity)
        {
            return UpdateByAsync(entity, x => x.MapName == mapName && x.NodeName == nodeName);
        }

        private NodeEntity GetNode(string nodeName)
        {
            var mapName = CurrentMapName;
            // A null current map name drops the map condition, so a node of that name in any map
            // can match.
            return QuerySingle(x => x.NodeName == nodeName && (mapName == null || x.MapName == mapName));
        }
    }
}
