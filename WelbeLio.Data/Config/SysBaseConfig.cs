/*
 * Holds the single cached system base configuration, loaded from the row with Id 1 or seeded when
 * that row is missing. ConfigInitAsync maps the stored row onto Config, or inserts a new entity
 * and resets Config from a fresh DTO. UpdateConfig applies values onto the existing Config object
 * instead of replacing it.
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
    /// 系统基础配置。
    /// </summary>
    [SingleInstance]
    public class SysBaseConfig : ISysBaseConfig
    {
        private readonly IMapper _mapper;
        private readonly ISysBaseConfigRepository _sysBaseConfigRepository;

        /// <summary>
        /// 系统基础配置。
        /// </summary>
        public SysBaseConfigDto Config { get; set; } = new SysBaseConfigDto();

        /// <summary>
        /// 构造器。
        /// </summary>
        /// <param name="mapper"></param>
        /// <param name="sysBaseConfigRepository"></param>
        public SysBaseConfig(IMapper mapper, ISysBaseConfigRepository sysBaseConfigRepository)
        { 
            _mapper = mapper;
            _sysBaseConfigRepository = sysBaseConfigRepository;
        }

        /// <summary>
        /// 初始化字典表。
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ConfigInitAsync()
        {
            // The existence check looks only for Id 1, so rows with other ids still lead to an
            // insert.
            bool isAny = await _sysBaseConfigRepository.IsAnyAsync(x => x.Id == 1);
            if (isAny)
            {
                SysBaseConfigEntity entity = await _sysBaseConfigRepository.GetConfigAsync();
                // The mapped DTO is applied onto Config rather than assigned to it, so the Config
                // instance stays the same for the lifetime of this object.
                SysBaseConfigDto dto = _mapper.Map<SysBaseConfigDto>(entity);
                UpdateConfig(dto);
                return true;
            }

            // The entity is inserted with no fields set here, so whether the next start finds Id 1
            // depends on what the repository or database assigns.
            bool isSuccess = await _sysBaseConfigRepository.InsertConfigAsync(new SysBaseConfigEntity());
            if (!isSuccess)
            {
                // A failed insert leaves Config at its initial values and returns false to the
                // caller.
                return false;
            }
            // Config is reset from a new DTO, not from the entity that was just inserted.
            UpdateConfig(new SysBaseConfigDto());
            return true;
        }

        /// <summary>
        /// 用指定参数替换字典表值。
        /// </summary>
        /// <param name="sysBaseConfig"></param>
        public void UpdateConfig(SysBaseConfigDto sysBaseConfig)
        {
            // Config is the target and is never reassigned, so callers holding it see the new
            // values.
            ReflectHelper.UpdatePropertyVaule(Config, sysBaseConfig);
        }
    }
}
