/*
 * Reads and updates the single task base configuration. Reads map the stored entity to a DTO, or
 * return NoResourceExisted when the repository yields null. Writes stamp the current user and
 * local time on the mapped entity, persist it through ITaskBaseConfigRepository, and only then
 * push the DTO into the injected ITaskBaseConfig object.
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
    public class TaskBaseConfigService : ITaskBaseConfigService
    {
        private readonly IUser _user;
        private readonly IMapper _mapper;
        private readonly ITaskBaseConfig _taskBaseConfig;
        private readonly ITaskBaseConfigRepository _taskBaseConfigRepository;
        public TaskBaseConfigService(IUser user, IMapper mapper, ITaskBaseConfig taskBaseConfig, ITaskBaseConfigRepository taskBaseConfigRepository)
        { 
            _user = user;
            _mapper = mapper;
            _taskBaseConfig = taskBaseConfig;
            _taskBaseConfigRepository = taskBaseConfigRepository;
        }

        public async Task<IResponseDto<TaskBaseConfigDto>> GetTaskBaseConfigAsync()
        {
            var entity = await _taskBaseConfigRepository.GetConfigAsync();
            if (entity == null )
            {
                return ResponseDto<TaskBaseConfigDto>.NoResourceExisted("TaskBaseConfig");
            }
            return ResponseDto<TaskBaseConfigDto>.Success(_mapper.Map<TaskBaseConfigEntity,TaskBaseConfigDto>(entity));
        }

        /// <summary>
        /// A null argument returns ArgumentIsNullOrEmpty before anything is mapped or written.
        /// </summary>
        public async Task<IResponseDto> UpdateTaskBaseConfigAsync(TaskBaseConfigDto taskBaseConfig)
        {
            if (taskBaseConfig == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(taskBaseConfig));
            }
            var entity = _mapper.Map<TaskBaseConfigEntity>(taskBaseConfig);
            entity.ModifiedUserName = _user.Name;
            entity.LastModificationTime = DateTime.Now;
            // A false result stops here with DbUpdateFailed, so the in-memory config is not
            // changed when the database write fails.
            if  (!await _taskBaseConfigRepository.UpdateConfigAsync(entity))
            {
                return ResponseDto.DbUpdateFailed();
            }
            // The unstamped DTO is handed over, so the audit name and time exist only on the
            // stored entity.
            _taskBaseConfig.UpdateConfig(taskBaseConfig);
            return ResponseDto.Success();
        }
    }
} 
