/*
 * Capacity repository that adds an async update, which finds the row by map name and capacity
 * name.
 */
using System.Threading.Tasks;
using WelbeLio.Entity.Map;
using WelbeLio.IRepository.Base;

namespace WelbeLio.IRepository.Map
{
    public interface ICapacityRepository : IBaseRepository<CapacityEntity>
    {
        Task<bool> UpdateCapacityAsync(string mapName, string capacityName, CapacityEntity entity);
    }
}
