/*
 * Map repository that adds an async load of one map with its child elements and an async list of
 * map names.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WelbeLio.Entity.Map;
using WelbeLio.IRepository.Base;

namespace WelbeLio.IRepository.Map
{
    public interface IMapRepository : IBaseRepository<MapEntity>
    {
        /// <summary>地图及其节点/线路/容量区/转向点, 没有该地图时为 null</summary>
        Task<MapEntity> QueryMultiMapperAsync(string mapName);

        Task<IEnumerable<string>> GetMapNamesAsync();
    }
}
