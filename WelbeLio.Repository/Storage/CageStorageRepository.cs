/*
 * Repository for cage storage rows, updating a row found by its device name.
 */
using System.Threading.Tasks;
using SqlSugar;
using WelbeLio.Entity.Storage;
using WelbeLio.IRepository.Storage;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.Storage
{
    public class CageStorageRepository : BaseRepository<CageStorageEntity>, ICageStorageRepository
    {
        public CageStorageRepository(SqlSugarClient db) : base(db)
        {
        }

        public Task<bool> UpdateCageStorageAsync(string deviceName, CageStorageEntity entity)
        {
            // DeviceName, not the primary key, picks the row; false when no row has it.
            return UpdateByAsync(entity, x => x.DeviceName == deviceName);
        }
    }
}
