/*
 * Asynchronous contract for storage locations and the information stored at them. Storages are
 * created from map nodes, removed by name, by list of names or by map, and their cage data and
 * per-layer storage info can be added, updated, read or deleted, singly or in batches.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WelbeLio.Dto.Map;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.Dto.Storage;

namespace WelbeLio.IService.Storage
{
    /// <summary>
    /// 存储服务
    /// </summary>
    public interface IStorageService
    {
        /// <summary>
        /// Takes a map NodeDto rather than a storage DTO, so a storage is created from a node.
        /// </summary>
        Task<IResponseDto> AddStorageAsync(NodeDto nodeDto);
        Task<IResponseDto> AddStorageInfoAsync(StorageInfoDto storageInfo);
        Task<IResponseDto> BatchAddStorageInfoAsync(IEnumerable<StorageInfoDto> storageInfos);
        Task<IResponseDto> BatchDeleteStorageInfoAsync(IEnumerable<StorageInfoDto> storageInfos);
        Task<IResponseDto> DeleteStorageByMapAsync(string mapName);
        Task<IResponseDto> DeleteStorageAsync(string storageName);
        Task<IResponseDto> BatchDeleteStorageAsync(IEnumerable<string> storageNames);
        Task<IResponseDto> DeleteStorageInfoAsync(string storageName);
        /// <summary>
        /// The cage data comes first here and the storage name second.
        /// </summary>
        Task<IResponseDto> UpdateCageStorageAsync(CageStorageDto cageStorage, string storageName);
        Task<IResponseDto> BatchUpdateCageStorageAsync(IEnumerable<CageStorageDto> cageStorages);
        /// <summary>
        /// With the defaults, a call that passes only a name addresses layer 1 and car number 0.
        /// </summary>
        Task<IResponseDto> UpdateStorageInfoAsync(StorageInfoDto storageInfo, string storageName, int layer = 1, int carId = 0);
        Task<IResponseDto> BatchUpdateStorageInfoAsync(IEnumerable<StorageInfoDto> storageInfos);
        Task<IResponseDto<CageStorageDto>> GetCageStorageAsync(string storageName);
        Task<IResponseDto<StorageInfoDto>> GetStorageInfoAsync(string storageName, int layer = 1, int carId = 0);
    }
}
