/*
 * Loaded by DataInitAsync, it reads, adds or updates, and deletes cage storages and storage infos
 * by storage name. Storage info and tine move info also take a layer and a car id, which default
 * to layer 1 and car 0. GetBindCarIDs lists the car ids for a task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WelbeLio.Core.Models.Task;
using WelbeLio.Entity.AgvTask;
using WelbeLio.Dto.Storage;

namespace WelbeLio.IData.Storage
{
    public interface IStorageData
    {
        Task DataInitAsync();

        List<int> GetBindCarIDs(TaskJson task);

        CageStorageDto GetCageStorage(string storageName);

        StorageInfoDto GetStorageInfo(string storageName, int layer = 1, int carId = 0);

        TineMoveInfo GetTineMoveInfo(string storageName, int layer = 1, int carId = 0);

        void DeleteCageStorage(string storageName);

        void DeleteStorageInfo(string storageName);

        void UpdateOrAddCageStorage(CageStorageDto cageStorageDto);

        void UpdateOrAddStorageInfo(StorageInfoDto storageInfoDto, string storageName, int layer = 1, int carId = 0);
    }
}
