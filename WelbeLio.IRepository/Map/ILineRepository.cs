/*
 * Adds line lookups to the base repository. The async list and update take the map name
 * explicitly, while the synchronous queries find one line, its type, or the line at a node, by
 * name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WelbeLio.Entity.Map;
using WelbeLio.IRepository.Base;

namespace WelbeLio.IRepository.Map
{
    /// <summary>
    /// 线路; 按名称查的方法查当前地图
    /// </summary>
    public interface ILineRepository : IBaseRepository<LineEntity>
    {
        Task<List<LineEntity>> GetLinesAsync(string mapName);

        /// <summary>线路, 没有时为 null</summary>
        LineEntity GetLine(string lineName);

        /// <summary>线路类型 (无此线路时 -1)</summary>
        int GetLineType(string lineName);

        /// <summary>以该节点为起点或终点的线路名, 没有时为空串</summary>
        string GetLineName(string nodeName);

        /// <summary>
        /// The row to change is found by map name and line name together.
        /// </summary>
        Task<bool> UpdateLineAsync(string mapName, string lineName, LineEntity entity);
    }
}
