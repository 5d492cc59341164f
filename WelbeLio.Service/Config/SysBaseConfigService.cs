/*
 * Reads and updates the single system base configuration. The getter maps the repository result
 * directly into a Success response. Updates follow a database-first order: the mapped entity is
 * written through ISysBaseConfigRepository, and only a successful write is then applied to the
 * injected ISysBaseConfig object.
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
    public class SysBaseConfigService : ISysBaseConfigService
    {
        private readonly IUser _user;
        private readonly IMapper _mapper;
        private readonly ISysBaseConfig _sysBaseConfig;
        private readonly ISysBaseConfigRepository _sysBaseConfigRepository;
        public SysBaseConfigService(IUser user, IMapper mapper, ISysBaseConfig sysBaseConfig, ISysBaseConfigRepository sysBaseConfigRepository)
        {
            _user = user;
            _mapper = mapper;
            _sysBaseConfig = sysBaseConfig;
            _sysBaseConfigRepository = sysBaseConfigRepository;
        }

        public async Task<IResponseDto<SysBaseConfigDto>> GetSysBaseConfigAsync()
        {
            var entity = await _sysBaseConfigRepository.GetConfigAsync();
            return ResponseDto<SysBaseConfigDto>.Success(_mapper.Map<SysBaseConfigEntity,SysBaseConfigDto>(entity));
        }

        /// <summary>
        /// Null input returns ArgumentIsNullOrEmpty. Otherwise the DTO is mapped, stamped with the
        /// current user's name and written.
        /// </summary>
        public async Task<IResponseDto> UpdateSysBaseConfigAsync(SysBaseConfigDto sysBaseConfig)
        {
            if (sysBaseConfig == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(sysBaseConfig));
            }
            var entity = _mapper.Map<SysBaseConfigEntity>(sysBaseConfig);
            entity.ModifiedUserName = _user.Name;
            if (!await _sysBaseConfigRepository.UpdateConfigAsync(entity))
            {
                // Returning here skips UpdateConfig, so _sysBaseConfig keeps its previous values
                // whenever the repository update returns false.
                return ResponseDto.DbUpdateFailed();
            }
            // The config object receives the caller's DTO, not the entity that carries the stamped
            // modifier name.
            _sysBaseConfig.UpdateConfig(sysBaseConfig);
            return ResponseDto.Success();
        }
    }
} 
