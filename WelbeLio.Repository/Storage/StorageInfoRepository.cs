/*
 * Repository for storage info rows, updating the row for one storage name, layer and car number.
 */
using System.Threading.Tasks;
using SqlSugar;
using WelbeLio.Entity.Storage;
using WelbeLio.IRepository.Storage;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.Storage
{
    public class StorageInfoRepository : BaseRepository<StorageInfoEntity>, IStorageInfoRepository
    {
        public StorageInfoRepository(SqlSugarClient db) : base(db)
        {
        }

        public Task<bool> UpdateStorageInfoAsync(StorageInfoEntity entity, string storageName, int layer, int carId)
        {
            // All three values must match, so a storage has a separate row for each layer and car
            // number.
            return UpdateByAsync(entity, x => x.Name == storageName && x.Layer == layer && x.CarId == carId);
        }
    }
}
