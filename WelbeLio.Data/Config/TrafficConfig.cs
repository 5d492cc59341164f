/*
 * Caches the traffic control configuration as a single DTO tied to the row with Id 1. When that
 * row exists, ConfigInitAsync maps it and applies it onto Config. When it does not, a seed row is
 * inserted, and Config is reset from a fresh DTO only if the insert succeeds. UpdateConfig changes
 * values on the existing Config object instead of replacing it.
 */
using AutoMapper;
using WelbeLio.Common.Attributes;
using WelbeLio.Common.Helpers;
using WelbeLio.Dto.Config;
using WelbeLio.Entity.Config;
using WelbeLio.IData.Config;
using System.Threading.Tasks;
using WelbeLio.IRepository.Config;

namespace WelbeLio.Data.Config
{
    /// <summary>
    /// 交通管制配置。
    /// </summary>
    [SingleInstance]
    public class TrafficConfig : ITrafficConfig
    {
        private readonly IMapper _mapper; 
        private readonly ITrafficConfigRepository _trafficConfigRespository;

        /// <summary>
        /// 交通管制配置。
        /// </summary>
        public TrafficConfigDto Config { get; set; } = new TrafficConfigDto();

        /// <summary>
        /// 构造器。
        /// </summary>
        /// <param name="mapper"></param>
        /// <param name="trafficConfigRespository"></param>
        public TrafficConfig(IMapper mapper, ITrafficConfigRepository trafficConfigRespository)
        {
            _mapper = mapper;
            _trafficConfigRespository = trafficConfigRespository;
        }

        /// <summary>
        /// 初始化字典表。
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ConfigInitAsync()
        {
            // The test is for Id 1 only; other rows in the table do not prevent the seed insert.
            bool isAny = await _trafficConfigRespository.IsAnyAsync(x => x.Id == 1);
            if (isAny)
            {
                TrafficConfigEntity entity = await _trafficConfigRespository.GetConfigAsync();
                // The mapped DTO is applied through UpdateConfig, so the Config instance stays the
                // same object.
                TrafficConfigDto dto = _mapper.Map<TrafficConfigDto>(entity);
                UpdateConfig(dto);
                return true;
            }

            // The seed row is given Id 1 so the existence check above finds it on the next start.
            TrafficConfigEntity trafficConfig = new TrafficConfigEntity() { Id = 1, CreatorUserName = "admin", CreationTime = System.DateTime.Now };
            bool isSuccess = await _trafficConfigRespository.InsertConfigAsync(trafficConfig);
            if (!isSuccess)
            {
                // When the insert fails, false is returned and Config keeps its construction-time
                // values.
                return false;
            }
            // Config is reset from a new DTO, not mapped from the entity that was just inserted.
            UpdateConfig(new TrafficConfigDto());
            return true;
        }

        /// <summary>
        /// 用指定参数替换缓存配置。
        /// </summary>
        /// <param name="trafficConfig"></param>
        public void UpdateConfig(TrafficConfigDto trafficConfig)
        {
            // Config is passed as the target and never reassigned, so any reference to it obtained
            // earlier stays current.
            ReflectHelper.UpdatePropertyVaule(Config, trafficConfig);
        }
    }
}
