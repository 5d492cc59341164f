/*
 * Reads and updates the single traffic configuration record. Reads come from the repository and
 * are mapped to a DTO. Updates are stamped with the current user and time and written to the
 * repository, and only after a successful write are they passed on to the injected ITrafficConfig.
 */
using System.Threading.Tasks;
using AutoMapper;
using WelbeLio.Common.Auth;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.Entity.Config;
using WelbeLio.IData.Config;
using WelbeLio.IRepository.Config;
using WelbeLio.IService.Config;

namespace WelbeLio.Service.Config
{
    public class TrafficConfigService:ITrafficConfigService
    {   
        private readonly IUser _user;
        private readonly IMapper _mapper;
        private readonly ITrafficConfig _trafficConfig;
        private readonly ITrafficConfigRepository _trafficConfigRepository;

        public TrafficConfigService(
            IUser user,
            IMapper mapper,
            ITrafficConfig trafficConfig,
            ITrafficConfigRepository trafficConfigRepository)
        {
            _user = user;
            _mapper = mapper;
            _trafficConfig = trafficConfig;
            _trafficConfigRepository = trafficConfigRepository;
        }

        public async Task<IResponseDto<TrafficConfigDto>> GetTrafficConfigAsync()
        {
            var trafficConfigEntity = await _trafficConfigRepository.GetConfigAsync();
            if (trafficConfigEntity == null)
            {
                return ResponseDto<TrafficConfigDto>.NoResourceExisted("TrafficConfig");
            }
            return ResponseDto<TrafficConfigDto>.Success(_mapper.Map<TrafficConfigDto>(trafficConfigEntity));
        }

        public async Task<IResponseDto> UpdateTrafficConfigAsync(TrafficConfigDto traffiConfig)
        {
            if (traffiConfig== null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(traffiConfig));
            }
            // The whole DTO is mapped to an entity, and the modification audit fields are then set
            // here, replacing any values the DTO brought.
            var entity = _mapper.Map<TrafficConfigEntity>(traffiConfig);
            entity.ModifiedUserName = _user.Name;
            entity.LastModificationTime = global::System.DateTime.Now;

            // UpdateConfigAsync takes no filter, so the repository decides which stored record is
            // the configuration.
            if (!await _trafficConfigRepository.UpdateConfigAsync(entity))
            {
                return ResponseDto.DbUpdateFailed();
            }
            // This comes after the database write so that a failed update leaves ITrafficConfig
            // unchanged. It is given the original DTO, not the stamped entity.
            _trafficConfig.UpdateConfig(traffiConfig);
            return ResponseDto.Success();
        }
    }
}
