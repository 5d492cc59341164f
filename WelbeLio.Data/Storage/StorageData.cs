using AutoMapper;
using WelbeLio.Common.Attributes;
using WelbeLio.Common.Helpers;
using WelbeLio.Core.Models;
using WelbeLio.Core.Models.Task;
using WelbeLio.Dto.Storage;
using WelbeLio.Entity.AgvTask;
using WelbeLio.Entity.Storage;
using WelbeLio.IData.Storage;
using WelbeLio.IRepository.Storage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WelbeLio.Data.Storage
{
    /// <summary>
    /// Singleton caches: cage storages keyed by DeviceName, storage infos keyed by Name, Layer and
    /// CarId.
    /// </summary>
    [SingleInstance]
    public class StorageData : IStorageData
    {
        private readonly IMapper _mapper;
        private readonly ICageStorageRepository _cageStorageRepository;
        private readonly IStorageInfoRepository _storageInfoRepository;

        public List<CageStorageDto> CageStorageData { get; set; } = new List<CageStorageDto>();
        public List<StorageInfoDto> StorageInfoData { get; set; } = new List<StorageInfoDto>();

        public StorageData(IMapper mapper,
             ICageStorageRepository cageStorageRepository,
             IStorageInfoRepository storageInfoRepository)
        {
            _mapper = mapper;
            _cageStorageRepository = cageStorageRepository;
            _storageInfoRepository = storageInfoRepository;
        }

        /// <summary>
        /// Loads through upserts, so cached rows are merged with database rows. Rows absent from
        /// the database are not removed.
        /// </summary>
        public async Task DataInitAsync()
        {
            List<CageStorageEntity> cageStorageEntities = await _cageStorageRepository.QueryAsync();
            List<CageStorageDto> cageStorageDtos = _mapper.Map<List<CageStorageDto>>(cageStorageEntities);
            foreach (CageStorageDto cageStorage in cageStorageDtos)
            {
                UpdateOrAddCageStorage(cageStorage);
            }

            List<StorageInfoEntity> storageInfoEntities = await _storageInfoRepository.QueryAsync();
            List<StorageInfoDto> storageInfoDtos = _mapper.Map<List<StorageInfoDto>>(storageInfoEntities);
            foreach (StorageInfoDto storageInfo in storageInfoDtos)
            {
                // Passing the DTO's own Layer and CarId files each row under its own key.
                UpdateOrAddStorageInfo(storageInfo, storageInfo.Name, storageInfo.Layer, storageInfo.CarId);
            }
        }

        /// <summary>
        /// TaskInfo[1] is read as the pick task and TaskInfo[3] as the drop task. Each end node's
        /// BindCarIDs is a comma-separated list of ints. Both lists non-empty gives their
        /// intersection; one non-empty gives that list; neither gives null. Example: pick "1,2,3",
        /// drop "2,4" -&gt; [2].
        /// </summary>
        public List<int> GetBindCarIDs(TaskJson task)
        {
            try
            {
                List<int> pickBindCarIDs = new List<int>();
                List<int> dropBindCarIDS = new List<int>();
                // With fewer than two entries there is no pick step to read.
                if (task.TaskInfo.Count >= 2)
                {
                    PickTask pickTask = JsonConvert.DeserializeObject<PickTask>(task.TaskInfo[1].TaskMes.ToString());
                    CageStorageDto cageStorage = CageStorageData.Find(c => c.DeviceName == pickTask.EndNode);
                    if (cageStorage != null && !string.IsNullOrEmpty(cageStorage.BindCarIDs))
                    {
                        // An empty or non-numeric segment, as in "1,,2", throws and the catch
                        // turns the whole result into null.
                        cageStorage.BindCarIDs.Split(',').ToList().ForEach(id => pickBindCarIDs.Add(Convert.ToInt32(id)));
                    }
                }
                if (task.TaskInfo.Count >= 4)
                {
                    DropTask dropTask = JsonConvert.DeserializeObject<DropTask>(task.TaskInfo[3].TaskMes.ToString());
                    CageStorageDto cageStorage = CageStorageData.Find(c => c.DeviceName == dropTask.EndNode);
                    if (cageStorage != null && !string.IsNullOrEmpty(cageStorage.BindCarIDs))
                    {
                        cageStorage.BindCarIDs.Split(',').ToList().ForEach(id => dropBindCarIDS.Add(Convert.ToInt32(id)));
                    }
                }

                if (pickBindCarIDs.Count > 0 && dropBindCarIDS.Count > 0)
                {
                    // This is the only path that can return an empty list, when the two sets share
                    // no car.
                    return pickBindCarIDs.Intersect(dropBindCarIDS).ToList();
                }
                else if (pickBindCarIDs.Count == 0 && dropBindCarIDS.Count > 0)
                {
                    return dropBindCarIDS;
                }
                else if (pickBindCarIDs.Count > 0 && dropBindCarIDS.Count == 0)
                {
                    return pickBindCarIDs;
                }
                return null;
            }
            catch (Exception)
            {
                // Malformed task JSON, a null task or a bad id all end here as null.
                return null;
            }
        }

        public CageStorageDto GetCageStorage(string storageName)
        {
            CageStorageDto info = CageStorageData.FirstOrDefault(x => x.DeviceName == storageName);
            // A missing device gives a default DTO, never null.
            return info ?? new CageStorageDto();
        }

        public StorageInfoDto GetStorageInfo(string storageName, int layer = 1, int carId = 0)
        {
            StorageInfoDto info = StorageInfoData.FirstOrDefault(x => x.Name == storageName && x.Layer == layer && x.CarId == carId);
            return info ?? new StorageInfoDto();
        }


        /// <summary>
        /// Layer 0 is read as layer 1. A car-specific row wins, with the CarId 0 row as fallback.
        /// Returns null if either the storage info or the cage storage is missing.
        /// </summary>
        public TineMoveInfo GetTineMoveInfo(string storageName, int layer = 1,int carId = 0)
        {
            if (layer == 0) layer = 1;
            StorageInfoDto storageInfo = StorageInfoData.FirstOrDefault(c => c.Name == storageName && c.Layer==layer && c.CarId == carId);
            if (storageInfo == null)
            {
                storageInfo = StorageInfoData.FirstOrDefault(c => c.Name == storageName && c.Layer == layer && c.CarId == 0);
            }
            CageStorageDto cageStorageDto = CageStorageData.FirstOrDefault(c => c.DeviceName == storageName);
            if (storageInfo == null || cageStorageDto == null)
                return null;

            // Pick raises the tine from Height to Height + TineHeightDifference; drop runs the
            // reverse. Example: Height 500, difference 30 gives prepare pick 500, pick 530,
            // prepare drop 530, drop 500.
            if (cageStorageDto.EnableTineHeight)
            {
                return new TineMoveInfo()
                {
                    PreparePickTineHeight = storageInfo.Height,
                    PickTineHeight = storageInfo.Height + storageInfo.TineHeightDifference,

                    PrepareDropTineHeight = storageInfo.Height + storageInfo.TineHeightDifference,
                    DropTineHeight = storageInfo.Height,

                    PickTineForward = storageInfo.PickTineForward,
                    PickTineBack = storageInfo.PickTineBack,
                    DropTineForward = storageInfo.DropTineForward,
                    DropTineBack = storageInfo.DropTineBack
                };

            }
            else
            {
                // Height moves are disabled: all four heights are 0, while the forward and back
                // values still come from the storage info.
                int preparePickTineHeight = 0;
                int pickTineHeight = 0;
                int prepareDropTineHeight = 0;
                int dropTineHeight = 0;
                return new TineMoveInfo()
                {
                    PreparePickTineHeight = preparePickTineHeight,
                    PickTineHeight = pickTineHeight,

                    PrepareDropTineHeight = prepareDropTineHeight,
                    DropTineHeight = dropTineHeight,

                    PickTineForward = storageInfo.PickTineForward,
                    PickTineBack = storageInfo.PickTineBack,
                    DropTineForward = storageInfo.DropTineForward,
                    DropTineBack = storageInfo.DropTineBack
                };
            }
        }

        public void DeleteCageStorage(string storageName)
        {
            CageStorageData.RemoveAll(x => x.DeviceName == storageName);
        }

        public void DeleteStorageInfo(string storageName)
        {
            // Removes every layer and car row for that name.
            StorageInfoData.RemoveAll(x => x.Name == storageName);
        }

        public void UpdateOrAddCageStorage(CageStorageDto cageStorageDto)
        {
            bool has = CageStorageData.Any(x => x.DeviceName == cageStorageDto.DeviceName);
            if (has)
            {
                CageStorageDto storage = CageStorageData.FirstOrDefault(x => x.DeviceName == cageStorageDto.DeviceName);
                ReflectHelper.UpdatePropertyVaule(storage, cageStorageDto);
            }
            else
            {
                CageStorageData.Add(cageStorageDto);
            }

        }

        public void UpdateOrAddStorageInfo(StorageInfoDto storageInfoDto, string storageName, int layer = 1, int carId = 0)
        {

            // The key is the DTO's Name plus the layer and carId arguments. A new DTO is stored as
            // given.
            bool has = StorageInfoData.Any(x => x.Name == storageInfoDto.Name && x.Layer == layer && x.CarId ==carId);
            if (has)
            {
                StorageInfoDto storage = StorageInfoData.FirstOrDefault(x => x.Name == storageInfoDto.Name && x.Layer == layer && x.CarId == carId);
                ReflectHelper.UpdatePropertyVaule(storage, storageInfoDto);
            }
            else
            {
                StorageInfoData.Add(storageInfoDto);
            }
        }

    }
}
