/*
 * Keeps car base configuration DTOs in an in-memory list keyed by CarId, loaded from the
 * repository at startup and then kept current through add, update and delete calls.
 * ConfigInitAsync checks whether the repository has any rows, maps the entities to DTOs with
 * AutoMapper and passes them to BatchAddConfigs. Because each add goes through AddConfig, a CarId
 * seen twice is merged into the existing entry instead of being added again. GetConfig returns an
 * empty DTO instead of null when nothing matches.
 */
using AutoMapper;
using WelbeLio.Common.Attributes;
using WelbeLio.Common.Helpers;
using WelbeLio.Dto.Config;
using WelbeLio.Entity.Config;
using WelbeLio.IData.Config;
using WelbeLio.IRepository.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WelbeLio.Data.Config
{
    [SingleInstance]
    public class CarBaseConfig : ICarBaseConfig, IConfigsBase<CarBaseConfigDto, int>
    {
        private readonly IMapper _mapper;
        private readonly ICarBaseConfigRepository _carBaseConfigRepository;
        /// <summary>
        /// Entries added through AddConfig stay unique by CarId, because a repeated CarId updates
        /// the stored entry instead of appending.
        /// </summary>
        public List<CarBaseConfigDto> Configs { get; set; } = new List<CarBaseConfigDto>();

        public CarBaseConfig(IMapper mapper, ICarBaseConfigRepository carBaseConfigRepository)
        {
            _mapper = mapper;
            _carBaseConfigRepository = carBaseConfigRepository;
        }

        /// <summary>
        /// Loaded rows are merged into whatever Configs already holds, and the result is true
        /// whether or not the repository had any rows.
        /// </summary>
        public async Task<bool> ConfigInitAsync()
        {
            bool isAny = await _carBaseConfigRepository.IsAnyAsync();
            if (isAny)
            {
                IEnumerable<CarBaseConfigEntity> entitys = await _carBaseConfigRepository.GetConfigsAsync();
                IEnumerable<CarBaseConfigDto> dtos = _mapper.Map<IEnumerable<CarBaseConfigDto>>(entitys);
                BatchAddConfigs(dtos);
                return true;
            }
            return true;
        }

        /// <summary>
        /// Upsert: on a CarId match the stored object's properties are overwritten from config and
        /// config itself is not stored; otherwise config is stored as given.
        /// </summary>
        public void AddConfig(CarBaseConfigDto config)
        {
            bool has = Configs.Any(x => x.CarId == config.CarId);
            if (has)
            {
                UpdateConfig(config, config.CarId);
            }
            else
            {
                Configs.Add(config);
            }
        }

        public void BatchAddConfigs(IEnumerable<CarBaseConfigDto> configs)
        {
            foreach (CarBaseConfigDto config in configs)
            {
                AddConfig(config);
            }
        }

        /// <summary>
        /// RemoveAll drops every entry with this CarId, and an unknown id changes nothing.
        /// </summary>
        public void DeleteConfig(int carId)
        {
            bool has = Configs.Any(x => x.CarId == carId);
            if (has)
            {
                Configs.RemoveAll(x => x.CarId == carId);
            }
        }

        public void BatchDeleteConfigs(IEnumerable<int> carIds)
        {
            foreach (int carId in carIds)
            {
                DeleteConfig(carId);
            }
        }

        /// <summary>
        /// Values are copied onto the first stored entry whose CarId equals config.CarId, with
        /// CarId in ignoreProp so the key is not overwritten; nothing happens when no entry
        /// matches.
        /// </summary>
        public void UpdateConfig(CarBaseConfigDto config, int carId)
        {
            bool has = Configs.Any(x => x.CarId == config.CarId);
            if (has)
            {
                CarBaseConfigDto _config = Configs.FirstOrDefault(x => x.CarId == config.CarId);
                ReflectHelper.UpdatePropertyVaule(_config, config,ignoreProp:new List<string>() { "CarId" });
            }
        }

        /// <summary>
        /// Each config is matched by its own CarId.
        /// </summary>
        public void BatchUpdateConfigs(IEnumerable<CarBaseConfigDto> configs, IEnumerable<int> keys)
        {
            foreach (CarBaseConfigDto config in configs)
            {
                UpdateConfig(config, config.CarId);
            }
        }

        /// <summary>
        /// The fallback DTO is newly created on each miss and is not added to Configs, so callers
        /// never receive null.
        /// </summary>
        public CarBaseConfigDto GetConfig(int key)
        {
            CarBaseConfigDto config = Configs.FirstOrDefault(x => x.CarId == key);
            return config ?? new CarBaseConfigDto(); ;
        }
    }
}
