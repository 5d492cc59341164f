/*
 * Adds a synchronous turn-point lookup by a joined line pair such as "L1,L2", and an async update
 * found by map name and turn-point name.
 */
using System.Threading.Tasks;
using WelbeLio.Entity.Map;
using WelbeLio.IRepository.Base;

namespace WelbeLio.IRepository.Map
{
    public interface ITurnAheadRepository : IBaseRepository<TurnAheadEntity>
    {
        /// <summary>当前地图中所在线路为 "线路1,线路2" 的转向点, 没有时为 null</summary>
        TurnAheadEntity GetTurnAhead(string turnLineName);

        Task<bool> UpdateTurnAheadAsync(string mapName, string turnAheadName, TurnAheadEntity entity);
    }
}
