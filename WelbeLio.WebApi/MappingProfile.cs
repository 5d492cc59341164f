/*
 * Defines the AutoMapper maps between stored entities and API DTOs. Program registers this profile
 * with AddProfile, and the resulting mapper converts only in the directions declared here. Maps
 * with ReverseMap work both ways, and properties are matched by name under AutoMapper's
 * conventions.
 */
using AutoMapper;
using WelbeLio.Dto.Agv;
using WelbeLio.Dto.AgvTask;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.Map;
using WelbeLio.Dto.Storage;
using WelbeLio.Dto.System;
using WelbeLio.Entity.Agv;
using WelbeLio.Entity.AgvTask;
using WelbeLio.Entity.Auth;
using WelbeLio.Entity.Config;
using WelbeLio.Entity.Map;
using WelbeLio.Entity.Storage;
using WelbeLio.Entity.System;

namespace WelbeLio.WebApi
{
    /// <summary>
    /// 服务、数据类和模块所用的实体/Dto映射
    /// </summary>
    public class MappingProfile : Profile
    {
        public MappingProfile()
        {
            CreateMap<NodeEntity, NodeDto>().ReverseMap();
            CreateMap<LineEntity, LineDto>().ReverseMap();
            CreateMap<TurnAheadEntity, TurnAheadDto>().ReverseMap();
            CreateMap<CapacityEntity, CapacityDto>().ReverseMap();
            // These maps run one way only: a MapAddDto can become a MapEntity and a MapEntity can
            // become a MapDto, but neither converts back.
            CreateMap<MapAddDto, MapEntity>();
            CreateMap<MapEntity, MapDto>();
            CreateMap<CageStorageEntity, CageStorageDto>().ReverseMap();
            CreateMap<StorageInfoEntity, StorageInfoDto>().ReverseMap();
            CreateMap<SysBaseConfigEntity, SysBaseConfigDto>().ReverseMap();
            CreateMap<TaskBaseConfigEntity, TaskBaseConfigDto>().ReverseMap();
            CreateMap<TaskPlanConfigEntity, TaskPlanConfigDto>().ReverseMap();
            CreateMap<ChargeConfigEntity, ChargeConfigDto>().ReverseMap();
            CreateMap<TrafficConfigEntity, TrafficConfigDto>().ReverseMap();
            CreateMap<CarBaseConfigEntity, CarBaseConfigDto>().ReverseMap();
            CreateMap<CarBodyConfigEntity, CarBodyConfigDto>().ReverseMap();
            CreateMap<TaskTypeConfigEntity, TaskTypeConfigDto>().ReverseMap();
            CreateMap<UserEntity, UserLoginDto>().ReverseMap();
            CreateMap<ErrorEntity, ErrorDto>().ReverseMap();
            // This entity-to-entity map copies a task's matching columns into its history row, and
            // task responses can be built from either table.
            CreateMap<TaskEntity, TaskHistoryEntity>();
            CreateMap<TaskEntity, TaskResponseDto>();
            CreateMap<TaskHistoryEntity, TaskResponseDto>();
            // Heartbeats only flow inward, from DTO to entity.
            CreateMap<AgvHeartbeatDto, AgvHeartbeatEntity>();
        }
    }
}
