/*
 * Cage storage repository that adds an async update, which finds the row by device name.
 */
using System.Threading.Tasks;
using WelbeLio.Entity.Storage;
using WelbeLio.IRepository.Base;

namespace WelbeLio.IRepository.Storage
{
    public interface ICageStorageRepository : IBaseRepository<CageStorageEntity>
    {
        Task<bool> UpdateCageStorageAsync(string deviceName, CageStorageEntity entity);
    }
}
