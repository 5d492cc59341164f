/*
 * Reads and updates the single task plan configuration. The getter returns NoResourceExisted when
 * the repository has no entity, and otherwise returns the mapped DTO. The updater maps the DTO,
 * adds the modifier name and local time, and writes it through ITaskPlanConfigRepository. Only
 * after that write succeeds does it apply the same DTO to the injected ITaskPlanConfig object.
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
    public class TaskPlanConfigService : ITaskPlanConfigService
    {
        private readonly IUser _user;
        private readonly IMapper _mapper;
        private readonly ITaskPlanConfig _taskPlanConfig;
        private readonly ITaskPlanConfigRepository _taskPlanConfigRepository;
        public TaskPlanConfigService(IUser user, IMapper mapper, ITaskPlanConfig taskPlanConfig, ITaskPlanConfigRepository taskPlanConfigRepository)
        {
            _user = user;
            _mapper = mapper;
            _taskPlanConfig = taskPlanConfig;
            _taskPlanConfigRepository = taskPlanConfigRepository;
        }

        public async Task<IResponseDto<TaskPlanConfigDto>> GetTaskPlanConfigAsync()
        {
            var entity = await _taskPlanConfigRepository.GetConfigAsync();
            if (entity == null)
            {
                return ResponseDto<TaskPlanConfigDto>.NoResourceExisted("TaskPlanConfig");
            }
            return ResponseDto<TaskPlanConfigDto>.Success(_mapper.Map<TaskPlanConfigEntity,TaskPlanConfigDto>(entity));
        }

        /// <summary>
        /// Null input returns ArgumentIsNullOrEmpty, and the repository is never called in that
        /// case.
        /// </summary>
        public async Task<IResponseDto> UpdateTaskPlanConfigAsync(TaskPlanConfigDto taskPlanConfig)
        {
            if (taskPlanConfig == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(taskPlanConfig));
            }
            var entity = _mapper.Map<TaskPlanConfigEntity>(taskPlanConfig);
            entity.ModifiedUserName = _user.Name;
            entity.LastModificationTime = DateTime.Now;
            // When the update returns false the method exits with DbUpdateFailed, and
            // _taskPlanConfig is left as it was.
            if (!await _taskPlanConfigRepository.UpdateConfigAsync(entity))
            {
                return ResponseDto.DbUpdateFailed();
            }
            // Receives the caller's DTO rather than the entity, so the audit fields stamped above
            // are not part of it.
            _taskPlanConfig.UpdateConfig(taskPlanConfig);
            return ResponseDto.Success();
        }
    }
} 
