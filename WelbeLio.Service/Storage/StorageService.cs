/*
 * Keeps two kinds of storage records in step with an in-memory copy held by IStorageData: cage
 * storage records matched by DeviceName, and storage-info records matched by Name, Layer and
 * CarId. Each write goes to a repository first, and _storageData is changed only after that
 * repository call reports success. The batch methods run the matching single-item method once per
 * item and join the failure messages. Get methods read from the repositories and never from
 * _storageData. Created and modified records are stamped with the current user's name and
 * DateTime.Now.
 */
using AutoMapper;
using WelbeLio.Common.Auth;
using WelbeLio.Dto.Map;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.Dto.Storage;
using WelbeLio.Entity.Storage;
using WelbeLio.IData.Storage;
using WelbeLio.IRepository.Map;
using WelbeLio.IRepository.Storage;
using WelbeLio.IService.Storage;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelbeLio.Service.Storage
{
    /// <summary>
    /// 存储服务接口实现
    /// </summary>
    public class StorageService : IStorageService
    {
        /// <summary>
        /// Source of the user name written into CreatorUserName and ModifiedUserName.
        /// </summary>
        private readonly IUser _user;
        private readonly IMapper _mapper;
        /// <summary>
        /// In-memory copy of cage storages and storage infos, changed here only after a repository
        /// write succeeds.
        /// </summary>
        private readonly IStorageData _storageData;
        private readonly ICageStorageRepository _cageStorageRepository;
        private readonly IStorageInfoRepository _storageInfoRepository;
        /// <summary>
        /// Used only by DeleteStorageByMapAsync, to list the nodes that belong to a map.
        /// </summary>
        private readonly INodeRepository _nodeRepository;

        public StorageService(IUser user, IMapper mapper, IStorageData storageData,
            ICageStorageRepository cageStorageRepository, IStorageInfoRepository storageInfoRepository, INodeRepository nodeRepository)
        {
            _user = user;
            _mapper = mapper;
            _storageData = storageData;
            _cageStorageRepository = cageStorageRepository;
            _storageInfoRepository = storageInfoRepository;
            _nodeRepository = nodeRepository;
        }

        /// <summary>
        /// Creates a cage storage and a layer-1 storage info, both named after the node, as two
        /// separate inserts. If the storage-info check or insert fails, the cage storage added just
        /// before stays in the database and in _storageData.
        /// </summary>
        public async Task<IResponseDto> AddStorageAsync(NodeDto nodeDto)
        {
            // A node name can back only one cage storage, so a second call for the same node stops
            // here before anything is written.
            if (await _cageStorageRepository.IsAnyAsync(x => x.DeviceName == nodeDto.NodeName))
                return ResponseDto.ResourceExisted("CageStorage", "StorageName", nodeDto.NodeName);

            #region Add Cage Storage

            var cageStorage = new CageStorageEntity()
            {
                DeviceName = nodeDto.NodeName,
                CreatorUserName = _user.Name,
                CreationTime = DateTime.Now,
            };
            if (!await _cageStorageRepository.InsertAsync(cageStorage))
                return ResponseDto.DbInsertFailed();
            else
            {
                var cageStorageDto = _mapper.Map<CageStorageDto>(cageStorage);
                // The cache is only updated once the insert has returned true, so it never holds a
                // row the database rejected.
                _storageData.UpdateOrAddCageStorage(cageStorageDto);
            }
            #endregion

            #region Add Storage Info

            if (await _storageInfoRepository.IsAnyAsync(x => x.Name == nodeDto.NodeName))
                return ResponseDto.ResourceExisted("StorageInfo", "StorageName", nodeDto.NodeName);

            // Only Name, Layer and the creator fields are set, so CarId keeps whatever default
            // StorageInfoEntity gives it, and that value is what the cache receives.
            var storageInfo = new StorageInfoEntity()
            {
                Name = nodeDto.NodeName,
                Layer = 1,
                CreatorUserName = _user.Name,
                CreationTime = DateTime.Now,
            };
            if (!await _storageInfoRepository.InsertAsync(storageInfo))
                return ResponseDto.DbInsertFailed();
            else
            {
                var storageInfoDto = _mapper.Map<StorageInfoDto>(storageInfo);
                _storageData.UpdateOrAddStorageInfo(storageInfoDto, nodeDto.MapName, storageInfo.Layer, storageInfo.CarId);
            }
            #endregion

            return ResponseDto.Success();
        }

        /// <summary>
        /// Adds one storage-info row. Uniqueness is checked on the Name/Layer/CarId triple, so one
        /// name may have many rows. This method writes to the database only and does not change
        /// _storageData.
        /// </summary>
        public async Task<IResponseDto> AddStorageInfoAsync(StorageInfoDto storageInfo)
        {
            if (storageInfo == null)
                return ResponseDto.ArgumentIsNullOrEmpty("storageInfo");

            if (String.IsNullOrWhiteSpace(storageInfo.Name))
                return ResponseDto.FieldIsNullOrEmpty("Name");

            // On a duplicate the message key is the triple joined with slashes, e.g. Name "A",
            // Layer 2, CarId 3 gives "A/2/3".
            if (await _storageInfoRepository.IsAnyAsync(x => x.Name == storageInfo.Name
                            && x.Layer == storageInfo.Layer && x.CarId == storageInfo.CarId))
                return ResponseDto.ResourceExisted("StorageInfo", "StorageName/Layer/CarId",
                    String.Format("{0}/{1}/{2}", storageInfo.Name, storageInfo.Layer, storageInfo.CarId));

            // Creator fields are set after mapping, so any values the caller put in the DTO for
            // them are replaced.
            var newStorageInfo = _mapper.Map<StorageInfoEntity>(storageInfo);
            newStorageInfo.CreatorUserName = _user.Name;
            newStorageInfo.CreationTime = DateTime.Now;

            if (!await _storageInfoRepository.InsertAsync(newStorageInfo))
                return ResponseDto.DbInsertFailed();

            return ResponseDto.Success();
        }

        /// <summary>
        /// Items are added one by one and are not undone when a later item fails. Failures produce
        /// code 5011 with each message followed by a comma, e.g. "m1,m2,". An empty sequence
        /// returns Success.
        /// </summary>
        public async Task<IResponseDto> BatchAddStorageInfoAsync(IEnumerable<StorageInfoDto> storageInfos)
        {
            bool isAllSuccess = true;
            var errorMsg = string.Empty;
            foreach (var item in storageInfos)
            {
                var result = await AddStorageInfoAsync(item);
                // 200 is the code these methods treat as success; any other code counts as a
                // failure.
                if (result.Code != 200)
                {
                    isAllSuccess = false;
                    errorMsg += $"{result.Message},";
                }
            }
            if (!isAllSuccess)
                return ResponseDto.Fail(5011, errorMsg);
            return ResponseDto.Success();
        }

        /// <summary>
        /// Only item.Name is used, and DeleteStorageInfoAsync removes every row with that name, so
        /// Layer and CarId in the DTOs have no effect.
        /// </summary>
        public async Task<IResponseDto> BatchDeleteStorageInfoAsync(IEnumerable<StorageInfoDto> storageInfos)
        {
            bool isAllSuccess = true;
            var errorMsg = string.Empty;
            foreach (var item in storageInfos)
            {
                var result = await DeleteStorageInfoAsync(item.Name);
                if (result.Code != 200)
                {
                    isAllSuccess = false;
                    errorMsg += $"{result.Message},";
                }
            }
            if (!isAllSuccess)
                return ResponseDto.Fail(5011, errorMsg);
            return ResponseDto.Success();
        }

        /// <summary>
        /// Removes every cage storage and storage info whose name equals a node name on the given
        /// map. The results of the repository deletes are not checked, and Success is returned even
        /// when the map has no nodes.
        /// </summary>
        public async Task<IResponseDto> DeleteStorageByMapAsync(string mapName)
        {
            //货位以节点命名: 只删除该地图各节点的货位, 并同步缓存
            foreach (var node in await _nodeRepository.QueryAsync(x => x.MapName == mapName))
            {
                // The database rows are deleted before the cached entries for the same node.
                await _cageStorageRepository.DeleteAsync(x => x.DeviceName == node.NodeName);
                await _storageInfoRepository.DeleteAsync(x => x.Name == node.NodeName);
                _storageData.DeleteCageStorage(node.NodeName);
                _storageData.DeleteStorageInfo(node.NodeName);
            }
            return ResponseDto.Success();
        }

        /// <summary>
        /// Deletes the cage storage first, then all storage-info rows with the same name.
        /// </summary>
        public async Task<IResponseDto> DeleteStorageAsync(string storageName)
        {
            #region Delete Cage Storage
            if (!await _cageStorageRepository.IsAnyAsync(x => x.DeviceName == storageName))
                return ResponseDto.NoResourceExisted("CageStorage", "StorageName", storageName);

            if (!await _cageStorageRepository.DeleteAsync(x => x.DeviceName == storageName))
                return ResponseDto.DbDeleteFailed();

            _storageData.DeleteCageStorage(storageName);
            #endregion

            #region Delete Storage Info

            // At this point the cage storage is already gone from the database and cache. If no
            // storage info exists, the method still reports NoResourceExisted.
            if (!await _storageInfoRepository.IsAnyAsync(x => x.Name == storageName))
                return ResponseDto.NoResourceExisted("StorageInfo", "StorageName", storageName);

            if (!await _storageInfoRepository.DeleteAsync(x => x.Name == storageName))
                return ResponseDto.DbDeleteFailed();

            _storageData.DeleteStorageInfo(storageName);

            #endregion

            return ResponseDto.Success();
        }

        /// <summary>
        /// Same collect-and-continue pattern as the other batch methods, with code 5011 on any
        /// failure.
        /// </summary>
        public async Task<IResponseDto> BatchDeleteStorageAsync(IEnumerable<string> storageNames)
        {
            bool isAllSuccess = true;
            var errorMsg = string.Empty;
            foreach (var item in storageNames)
            {
                var result = await DeleteStorageAsync(item);
                if (result.Code != 200)
                {
                    isAllSuccess = false;
                    errorMsg += $"{result.Message},";
                }
            }
            if (!isAllSuccess)
                return ResponseDto.Fail(5011, errorMsg);
            return ResponseDto.Success();
        }

        /// <summary>
        /// Deletes every storage-info row with this name, whatever its Layer or CarId, and then
        /// removes the name from the cache.
        /// </summary>
        public async Task<IResponseDto> DeleteStorageInfoAsync(string storageName)
        {
            if (String.IsNullOrWhiteSpace(storageName))
                return ResponseDto<StorageInfoDto>.ArgumentIsNullOrEmpty(nameof(storageName));

            if (!await _storageInfoRepository.IsAnyAsync(x => x.Name == storageName))
                return ResponseDto<StorageInfoDto>.NoResourceExisted("StorageInfo", "StorageName", storageName??"");

            if (!await _storageInfoRepository.DeleteAsync(x => x.Name == storageName))
                return ResponseDto.DbDeleteFailed();

            _storageData.DeleteStorageInfo(storageName);
            return ResponseDto.Success();
        }

        /// <summary>
        /// storageName picks the existing record, and cageStorage supplies the new values, which
        /// may include a different DeviceName. After a successful update, a storage-info row is
        /// made for every bound car on every layer that does not have one yet.
        /// </summary>
        public async Task<IResponseDto> UpdateCageStorageAsync(CageStorageDto cageStorage, string storageName)
        {
            if (cageStorage == null)
                return ResponseDto.ArgumentIsNullOrEmpty("cageStorage");

            if (String.IsNullOrWhiteSpace(storageName))
                return ResponseDto.ArgumentIsNullOrEmpty("storageName");

            if (String.IsNullOrWhiteSpace(cageStorage.DeviceName))
                return ResponseDto.FieldIsNullOrEmpty("DeviceName");

            if (!await _cageStorageRepository.IsAnyAsync(x => x.DeviceName == storageName))
                return ResponseDto.NoResourceExisted("CageStorage", "StorageName", storageName);

            // The whole entity is built from the DTO, so the repository receives every mapped
            // field and not only the changed ones.
            var entity = _mapper.Map<CageStorageEntity>(cageStorage);
            entity.ModifiedUserName = _user.Name;
            entity.LastModificationTime = DateTime.Now;

            if (!await _cageStorageRepository.UpdateCageStorageAsync(storageName, entity))
                return ResponseDto.DbUpdateFailed();
            else
            {
                if (entity.BindCarIDs != null)
                {
                    // BindCarIDs is a comma-separated list of car ids. For example, "1,2" with
                    // TotalLayer 3 checks six Name/Layer/CarId triples and inserts the missing
                    // ones.
                    var carIDs = entity.BindCarIDs.Split(',');

                    var totalLay = entity.TotalLayer;
                    // A zero or negative layer count still gets layer 1, so each bound car
                    // receives at least one row.
                    if (totalLay <= 0) totalLay = 1;

                    foreach (var id in carIDs)
                    {
                        // Entries that are not integers, such as "x" or empty text from ",,", are
                        // skipped without an error.
                        if (int.TryParse(id, out int carId))
                        {
                            for (int i = 1; i <= totalLay; i++)
                            {
                                if (!await _storageInfoRepository.IsAnyAsync(x => x.Name == storageName 
                                                && x.Layer == i && x.CarId == carId))
                                {
                                    // New rows use storageName, the old lookup key, not
                                    // cageStorage.DeviceName. Their insert results are not
                                    // checked, and they are not added to _storageData.
                                    var storageInfoDto = new StorageInfoDto() { Name = storageName, Layer = i, CarId = carId, };
                                    var storageInfoEntity = _mapper.Map<StorageInfoEntity>(storageInfoDto);
                                    storageInfoEntity.ModifiedUserName = _user.Name;
                                    storageInfoEntity.LastModificationTime = DateTime.Now;
                                    await _storageInfoRepository.InsertAsync(storageInfoEntity);
                                }
                            }
                        }
                    }
                }
            }

            // The cache receives the caller's DTO, so fields set only on the entity, such as
            // ModifiedUserName, are not part of the cached value.
            _storageData.UpdateOrAddCageStorage(cageStorage);
            return ResponseDto.Success();
        }

        public async Task<IResponseDto> BatchUpdateCageStorageAsync(IEnumerable<CageStorageDto> cageStorages)
        {
            bool isAllSuccess = true;
            var errorMsg = string.Empty;
            foreach (var item in cageStorages)
            {
                // DeviceName is both the lookup key and the new value, so a batch update cannot
                // rename a cage storage.
                var result = await UpdateCageStorageAsync(item, item.DeviceName);
                if (result.Code != 200)
                {
                    isAllSuccess = false;
                    errorMsg += $"{result.Message},";
                }
            }
            if (!isAllSuccess)
                return ResponseDto.Fail(5011, errorMsg);
            return ResponseDto.Success();
        }

        /// <summary>
        /// storageName, layer and carId locate the existing row; when the last two are omitted,
        /// layer 1 and car 0 are used. storageInfo holds the replacement values.
        /// </summary>
        public async Task<IResponseDto> UpdateStorageInfoAsync(StorageInfoDto storageInfo, string storageName, int layer = 1, int carId = 0)
        {
            if (storageInfo == null)
                return ResponseDto.ArgumentIsNullOrEmpty("storageInfo");

            if (String.IsNullOrWhiteSpace(storageName))
                return ResponseDto.ArgumentIsNullOrEmpty("storageName");

            if (String.IsNullOrWhiteSpace(storageInfo.Name))
                return ResponseDto.FieldIsNullOrEmpty("Name");

            if (!await _storageInfoRepository.IsAnyAsync(x => x.Name == storageName 
                            && x.Layer == layer && x.CarId == carId))
                return ResponseDto.NoResourceExisted("StorageInfo", "StorageName/Layer/CarId",
                    String.Format("{0}/{1}/{2}", storageName, layer, carId));

            var entity = _mapper.Map<StorageInfoEntity>(storageInfo);
            entity.ModifiedUserName = _user.Name;
            entity.LastModificationTime = DateTime.Now;

            // The repository receives the old key separately, so the mapped entity may carry a new
            // Name, Layer or CarId.
            if (!await _storageInfoRepository.UpdateStorageInfoAsync(entity, storageName, layer, carId))
                return ResponseDto.DbUpdateFailed();

            // The cache entry is also addressed by the old key, matching the row that was just
            // updated.
            _storageData.UpdateOrAddStorageInfo(storageInfo, storageName, layer, carId);
            return ResponseDto.Success();
        }

        public async Task<IResponseDto> BatchUpdateStorageInfoAsync(IEnumerable<StorageInfoDto> storageInfos)
        {
            bool isAllSuccess = true;
            var errorMsg = string.Empty;
            foreach (var item in storageInfos)
            {
                // Each item is matched on its own Name/Layer/CarId, so this path changes other
                // fields but cannot move a row to a new key.
                var result = await UpdateStorageInfoAsync(item, item.Name, item.Layer, item.CarId);
                if (result.Code != 200)
                {
                    isAllSuccess = false;
                    errorMsg += $"{result.Message},";
                }
            }
            if (!isAllSuccess)
                return ResponseDto.Fail(5011, errorMsg);
            return ResponseDto.Success();
        }

        /// <summary>
        /// Returns ArgumentIsNullOrEmpty for a blank name and NoResourceExisted when no match
        /// exists. Otherwise it makes a second query for the record and maps it to a DTO.
        /// </summary>
        public async Task<IResponseDto<CageStorageDto>> GetCageStorageAsync(string storageName)
        {
            if (String.IsNullOrWhiteSpace(storageName))
                return ResponseDto<CageStorageDto>.ArgumentIsNullOrEmpty(nameof(storageName));

            if (!await _cageStorageRepository.IsAnyAsync(x => x.DeviceName == storageName))
                return ResponseDto<CageStorageDto>.NoResourceExisted("CageStorage", nameof(storageName), storageName??"");

            var entity = await _cageStorageRepository.QuerySingleAsync(x => x.DeviceName == storageName);
            return ResponseDto<CageStorageDto>.Success(_mapper.Map<CageStorageDto>(entity));
        }

        /// <summary>
        /// Looks up a single row by the full triple, with layer 1 and car 0 as defaults. It checks
        /// existence first and then queries, so a missing row gives a not-found response rather
        /// than a null DTO.
        /// </summary>
        public async Task<IResponseDto<StorageInfoDto>> GetStorageInfoAsync(string storageName, int layer = 1, int carId = 0)
        {
            if (String.IsNullOrWhiteSpace(storageName))
                return ResponseDto<StorageInfoDto>.ArgumentIsNullOrEmpty(nameof(storageName));

            if (!await _storageInfoRepository.IsAnyAsync(x => x.Name == storageName 
                            && x.Layer == layer && x.CarId == carId))
                return ResponseDto<StorageInfoDto>.NoResourceExisted("StorageInfo", "StorageName/Layer/CarId",
                    String.Format("{0}/{1}/{2}", storageName, layer, carId));

            var entity = await _storageInfoRepository.QuerySingleAsync(x => x.Name == storageName 
                            && x.Layer == layer && x.CarId == carId);
            return ResponseDto<StorageInfoDto>.Success(_mapper.Map<StorageInfoDto>(entity));
        }
    }
}
