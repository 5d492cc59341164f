/*
 * Repository for the current map setting; the name lookup and the update it adds are both
 * asynchronous.
 */
using System.Threading.Tasks;
using WelbeLio.Entity.Map;
using WelbeLio.IRepository.Base;

namespace WelbeLio.IRepository.Map
{
    public interface ICurrentMapRepository : IBaseRepository<CurrentMapEntity>
    {
        /// <summary>当前地图名, 未设置时为 null</summary>
        Task<string> GetCurrentMapName();

        /// <summary>设置当前地图 (无行时插入)</summary>
        Task<bool> UpdateCurrentMapAsync(CurrentMapEntity entity);
    }
}
