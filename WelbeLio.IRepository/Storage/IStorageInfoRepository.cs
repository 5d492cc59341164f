/*
 * Storage info repository that adds an async update, which finds the row by storage name, layer
 * and car id together.
 */
using System.Threading.Tasks;
using WelbeLio.Entity.Storage;
using WelbeLio.IRepository.Base;

namespace WelbeLio.IRepository.Storage
{
    public interface IStorageInfoRepository : IBaseRepository<StorageInfoEntity>
    {
        Task<bool> UpdateStorageInfoAsync(StorageInfoEntity entity, string storageName, int layer, int carId);
    }
}
