/*
 * Reads and updates the single charge configuration. Updates are written to the database through
 * IChargeConfigRepository and then mirrored into the injected IChargeConfig object. The getter
 * maps the stored entity to a DTO, or reports NoResourceExisted when the repository returns null.
 * The updater stamps the modifier's name and local time before writing.
 */
using AutoMapper;
using WelbeLio.Common.Auth;
using WelbeLio.IData.Config;
using WelbeLio.IService.Config;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;
using System;
using System.Threading.Tasks;
using WelbeLio.IRepository.Config;
using WelbeLio.Entity.Config;

namespace WelbeLio.Service.Config
{
    public class ChargeConfigService : IChargeConfigService
    {
        private readonly IUser _user;
        private readonly IMapper _mapper;
        private readonly IChargeConfig _chargeConfig;
        private readonly IChargeConfigRepository _chargeConfigRepository;
        public ChargeConfigService(IUser user, IMapper mapper, IChargeConfig chargeConfig, IChargeConfigRepository chargeConfigRepository)
        {
            _user = user;
            _mapper = mapper;
            _chargeConfig = chargeConfig;
            _chargeConfigRepository = chargeConfigRepository;
        }

        public async Task<IResponseDto<ChargeConfigDto>> GetChargeConfigAsync()
        {
            var entity = await _chargeConfigRepository.GetConfigAsync();
            if (entity == null)
            {
                return ResponseDto<ChargeConfigDto>.NoResourceExisted("ChargeConfig");
            }
            return ResponseDto<ChargeConfigDto>.Success(_mapper.Map<ChargeConfigEntity,ChargeConfigDto>(entity));
        }

        /// <summary>
        /// A null DTO is rejected before mapping. The audit fields are set on the mapped entity
        /// only, not on the DTO that is later passed to UpdateConfig.
        /// </summary>
        public async Task<IResponseDto> UpdateChargeConfigAsync(ChargeConfigDto chargeConfig)
        {
            if (chargeConfig == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(chargeConfig));
            }
            var entity = _mapper.Map<ChargeConfigEntity>(chargeConfig);
            entity.ModifiedUserName = _user.Name;
            entity.LastModificationTime = DateTime.Now;
            if (!await _chargeConfigRepository.UpdateConfigAsync(entity))
            {
                return ResponseDto.DbUpdateFailed();
            }
            // Runs only after the repository reports success, so a failed database write leaves
            // _chargeConfig unchanged.
            _chargeConfig.UpdateConfig(chargeConfig);
            return ResponseDto.Success();
        }
    }
}
