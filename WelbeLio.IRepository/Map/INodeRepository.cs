using System.Threading.Tasks;
using WelbeLio.Entity.Map;
using WelbeLio.IRepository.Base;

namespace WelbeLio.IRepository.Map
{
    /// <summary>
    /// 节点; 按名称查的方法查当前地图
    /// </summary>
    public interface INodeRepository : IBaseRepository<NodeEntity>
    {
        /// <summary>节点所在楼层 (无此节点时 1)</summary>
        int GetFloor(string nodeName);

        /// <summary>节点坐标 "X,Y", 无此节点时为 null</summary>
        string GetNodePoint(string nodeName);

        /// <summary>地图上坐标处的节点名, 没有时为 null</summary>
        Task<string> GetNodeNameAsync(string mapName, double x, double y);

        /// <summary>
        /// Addressed by map name and node name, unlike the name lookups above, which use the
        /// current map.
        /// </summary>
        Task<bool> UpdateNodeAsync(string mapName, string nodeName, NodeEntity entity);
    }
}
