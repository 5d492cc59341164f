/*
 * Keeps an in-memory list of per-car body dimension records keyed by CarId, loads it from the
 * repository, and lets callers edit it. ConfigInitAsync reads every stored row, maps the rows with
 * AutoMapper and passes them to BatchAddConfigs, which sends each one through AddConfig. AddConfig
 * works as an upsert: a new CarId is appended, and an existing one is handed to UpdateConfig,
 * which edits the cached entry in place through ReflectHelper. Lookups return the cached object
 * itself when it is found, and otherwise fall back to a new DTO or to fixed numbers. Nothing in
 * this class writes back to the repository.
 */
using AutoMapper;
using WelbeLio.Common.Attributes;
using WelbeLio.Common.Helpers;
using WelbeLio.Dto.Config;
using WelbeLio.Entity.Base;
using WelbeLio.Entity.Config;
using WelbeLio.IData.Config;
using WelbeLio.IRepository.Base;
using WelbeLio.IRepository.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WelbeLio.Data.Config
{
    /// <summary>
    /// 小车尺寸配置。
    /// </summary>
    [SingleInstance]
    public class CarBodyConfig : ICarBodyConfig
    {
        private readonly IMapper _mapper;
        private readonly ICarBodyConfigRepository _carBodyConfigRepository;

        /// <summary>
        /// 参数配置表。
        /// </summary>
        public List<CarBodyConfigDto> Configs { get; set; } = new List<CarBodyConfigDto>();

        /// <summary>
        /// 初始化一个参数集合。
        /// </summary>
        public CarBodyConfig(IMapper mapper, ICarBodyConfigRepository carBodyConfigRepository)
        {
            _mapper = mapper;
            _carBodyConfigRepository = carBodyConfigRepository;
        }

        /// <summary>
        /// 初始化小车主要配置。
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ConfigInitAsync()
        {
            // When the table is empty, Configs is left as it is and the method still returns true,
            // so an empty list counts as a successful initialisation.
            bool isAny = await _carBodyConfigRepository.IsAnyAsync();
            if (isAny)
            {
                IEnumerable<CarBodyConfigEntity> entitys = await _carBodyConfigRepository.GetConfigsAsync();
                IEnumerable<CarBodyConfigDto> dtos = _mapper.Map<IEnumerable<CarBodyConfigDto>>(entitys);
                // Going through BatchAddConfigs instead of assigning the list means a second init
                // updates cached entries rather than duplicating them.
                BatchAddConfigs(dtos);
                return true;
            }
            return true;
        }

        /// <summary>
        /// 新增一个小车车体参数。
        /// </summary>
        /// <param name="config"></param>
        public void AddConfig(CarBodyConfigDto config)
        {
            // Upsert check: with car 3 already cached, adding another CarId 3 record updates that
            // entry, so Configs keeps one entry per CarId as long as additions come through here.
            bool isExisted = Configs.Any(x => x.CarId == config.CarId);
            if (isExisted)
            {
                UpdateConfig(config, config.CarId);
            }
            else
            {
                Configs.Add(config);
            }
        }

        /// <summary>
        /// 批量新增小车车体参数。
        /// </summary>
        /// <param name="configs"></param>
        public void BatchAddConfigs(IEnumerable<CarBodyConfigDto> configs)
        {
            foreach (var config in configs)
            {
                // Input order decides duplicates: if two records share CarId 5, the first is
                // appended and the values of the second are then applied onto it.
                AddConfig(config);
            }
        }

        /// <summary>
        /// 删除一个小车车体参数。
        /// </summary>
        /// <param name="carId"></param>
        public void DeleteConfig(int carId)
        {
            bool isExisted = Configs.Any(x => x.CarId == carId);
            if (isExisted)
            {
                // RemoveAll drops every entry with this id, so duplicates added directly to
                // Configs are also removed; an absent id leaves the list unchanged.
                Configs.RemoveAll(x => x.CarId == carId);
            }
        }

        /// <summary>
        /// 批量删除小车车体参数。
        /// </summary>
        /// <param name="carIds"></param>
        public void BatchDeleteConfigs(IEnumerable<int> carIds)
        {
            foreach (var carId in carIds)
            {
                // Each id is handled on its own, and ids that are not cached are skipped without
                // error.
                DeleteConfig(carId);
            }
        }

        /// <summary>
        /// 更新一个小车车体参数。
        /// </summary>
        /// <param name="config"></param>
        /// <param name="carId"></param>
        public void UpdateConfig(CarBodyConfigDto config, int carId)
        {
            // The match uses config.CarId, and when no cached entry has that id nothing happens,
            // so this method never inserts.
            bool isExisted = Configs.Any(x => x.CarId == config.CarId);
            if (isExisted)
            {
                var source = Configs.FirstOrDefault(x => x.CarId == config.CarId);
                // The cached entry goes in first and the incoming config second, along with a list
                // naming "CarId". The list entry itself cannot be swapped by this call, so any
                // change lands on the same object that the getters have already handed out.
                ReflectHelper.UpdatePropertyVaule(source, config, new List<string> { "CarId" });
            }
        }

        /// <summary>
        /// 批量更新小车车体参数。
        /// </summary>
        /// <param name="configs"></param>
        /// <param name="keys"></param>
        public void BatchUpdateConfigs(IEnumerable<CarBodyConfigDto> configs, IEnumerable<int> keys)
        {
            foreach (var config in configs)
            {
                // Records whose CarId is not cached are ignored here, whereas BatchAddConfigs
                // would append them.
                UpdateConfig(config, config.CarId);
            }
        }

        /// <summary>
        /// 根据小车编号获取该小车的车体参数。
        /// </summary>
        /// <param name="key">小车编号。</param>
        /// <returns></returns>
        public CarBodyConfigDto GetConfig(int key)
        {
            // On a hit the live cached object is returned, so edits made by the caller change the
            // cache directly.
            var carBodyConfig = Configs.FirstOrDefault(x => x.CarId == key);
            // On a miss a fresh DTO with default fields, CarId included, is returned and is not
            // added to Configs.
            return carBodyConfig ?? new CarBodyConfigDto();
        }

        /// <summary>
        /// 获取指定小车编号车体宽度。
        /// </summary>
        /// <param name="carId"></param>
        /// <returns></returns>
        public int GetCarWidth(int carId)
        {
            var carBodyConfig = Configs.FirstOrDefault(x => x.CarId == carId);
            // The dimension getters never fail for an unknown car; here a missing entry yields
            // 1000.
            return carBodyConfig?.Width ?? 1000;
        }

        /// <summary>
        /// 获取指定小车编号车体长度。
        /// </summary>
        /// <param name="carId"></param>
        /// <returns></returns>
        public int GetCarLength(int carId)
        {
            var carBodyConfig = Configs.FirstOrDefault(x => x.CarId == carId);
            // A missing entry yields 2300.
            return carBodyConfig?.Length ?? 2300;
        }

        /// <summary>
        /// 获取指定小车编号车体中心点到车头距离。
        /// </summary>
        /// <param name="carId"></param>
        /// <returns></returns>
        public int GetCenterToHeader(int carId)
        {
            var carBodyConfig = Configs.FirstOrDefault(x => x.CarId == carId);
            // A missing entry yields 1800.
            return carBodyConfig?.CenterToHeader ?? 1800;
        }

        /// <summary>
        /// 获取指定小车编号车体中心点到车尾距离。
        /// </summary>
        /// <param name="carId"></param>
        /// <returns></returns>
        public int GetCenterToTail(int carId)
        {
            var carBodyConfig = Configs.FirstOrDefault(x => x.CarId == carId);
            // A missing entry yields 500.
            return carBodyConfig?.CenterToTail ?? 500;
        }

        /// <summary>
        /// 根据小车编号获取该小车的车体参数。
        /// </summary>
        /// <param name="carId"></param>
        /// <returns></returns>
        public CarBodyConfigDto GetCarBodyConfig(int carId)
        {
            var carBodyConfig = Configs.FirstOrDefault(x => x.CarId == carId);
            if (carBodyConfig == null)
            {
                // Unlike GetConfig, this fallback carries the requested CarId, but it is still not
                // stored in Configs.
                carBodyConfig = new CarBodyConfigDto() { CarId = carId };
            }
            return carBodyConfig;
        }
    }
}
