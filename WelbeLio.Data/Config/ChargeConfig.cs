/*
 * Holds one cached charge configuration record, loaded from the row with Id 1 or created on the
 * first start. ConfigInitAsync either maps the stored row onto Config, or inserts a seed row and
 * then resets Config from a fresh DTO. Within this class, UpdateConfig is the only path that
 * changes Config's values, and it always works on the same object.
 */
using AutoMapper;
using WelbeLio.Common.Attributes;
using WelbeLio.Common.Helpers;
using WelbeLio.Dto.Config;
using WelbeLio.Entity.Config;
using WelbeLio.IData.Config;
using WelbeLio.IRepository.Config;
using System.Threading.Tasks;

namespace WelbeLio.Data.Config
{
    /// <summary>
    /// 系统充电配置。
    /// </summary>
    [SingleInstance]
    public class ChargeConfig : IChargeConfig
    {
        private readonly IMapper _mapper;
        private readonly IChargeConfigRepository _chargeConfigRepository;

        /// <summary>
        /// 系统充电配置。
        /// </summary>
        public ChargeConfigDto Config { get; set; } = new ChargeConfigDto();

        /// <summary>
        /// 构造器。
        /// </summary>
        /// <param name="mapper"></param>
        /// <param name="chargeConfigRepository"></param>
        public ChargeConfig(IMapper mapper, IChargeConfigRepository chargeConfigRepository)
        {
            _mapper = mapper;
            _chargeConfigRepository = chargeConfigRepository;
        }

        /// <summary>
        /// 初始化字典表。
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ConfigInitAsync()
        {
            // Only the row with Id 1 counts; rows with other ids do not prevent the seed insert
            // below.
            bool isAny = await _chargeConfigRepository.IsAnyAsync(x => x.Id == 1);
            if (isAny)
            {
                // Which row GetConfigAsync returns is up to the repository; the check above only
                // ensures that row 1 exists.
                ChargeConfigEntity entity = await _chargeConfigRepository.GetConfigAsync();
                ChargeConfigDto dto = _mapper.Map<ChargeConfigDto>(entity);
                UpdateConfig(dto);
                return true;
            }

            // The seed uses Id 1 so that the next start finds it through the check above.
            ChargeConfigEntity chargeConfig = new ChargeConfigEntity() { Id = 1, CreatorUserName = "admin", CreationTime = System.DateTime.Now };
            bool isSuccess = await _chargeConfigRepository.InsertConfigAsync(chargeConfig);
            if (!isSuccess)
            {
                // If the insert fails, Config keeps its construction-time values and the caller
                // gets false.
                return false;
            }
            // Config is reset from a new DTO, not mapped from the inserted entity.
            UpdateConfig(new ChargeConfigDto());
            return true;
        }

        /// <summary>
        /// 用指定参数替换字典表值。
        /// </summary>
        /// <param name="chargeConfig"></param>
        public void UpdateConfig(ChargeConfigDto chargeConfig)
        {
            // Config is passed as the target and never reassigned, so references to it that are
            // already held stay current.
            ReflectHelper.UpdatePropertyVaule(Config, chargeConfig);
        }
    }
}
