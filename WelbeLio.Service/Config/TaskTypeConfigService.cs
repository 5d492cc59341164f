/*
 * Manages task type configuration records through a repository and returns every outcome as a
 * response DTO rather than throwing. Add and update identify a record by its pair of dispatcher
 * and customer task types, while delete and single get use its numeric Id. Each write first checks
 * existence, so a missing or duplicate record is reported as a resource error, and only a failed
 * database write gives a Db*Failed response. Writes stamp the current user's name and local time.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using WelbeLio.Common.Auth;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.Entity.Config;
using WelbeLio.IRepository.Config;
using WelbeLio.IService.Config;

namespace WelbeLio.Service.Config
{
    public class TaskTypeConfigService:ITaskTypeConfigService
    {
        private readonly IUser _user;
        private readonly IMapper _mapper;
        private readonly ITaskTypeConfigRepository _taskTypeConfigRepository;

        public TaskTypeConfigService(
            IUser user,
            IMapper mapper,
            ITaskTypeConfigRepository taskTypeConfigRepository)
        {
            
            _user = user;
            _mapper = mapper;
            _taskTypeConfigRepository = taskTypeConfigRepository;
        }

        public async Task<IResponseDto> AddTaskTypeConfigAsync(TaskTypeConfigDto taskTypeConfig)
        {
            if (taskTypeConfig == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(taskTypeConfig));
            }
            // The pair of task types must be unique, so a DTO whose DispatcherTaskType and
            // CustomerTaskType both match an existing row is rejected before mapping. For example,
            // if a row with DispatcherTaskType 2 and CustomerTaskType 5 exists, a second add with
            // 2 and 5 is refused, but one with 3 and 5 is accepted.
            if (await _taskTypeConfigRepository.IsAnyAsync(x =>
                x.DispatcherTaskType == taskTypeConfig.DispatcherTaskType &&
                x.CustomerTaskType == taskTypeConfig.CustomerTaskType))
            {
                // Only CustomerTaskType is named in the error, although the match was made on both
                // task types.
                return ResponseDto.ResourceExisted("TaskTypeConfig", nameof(taskTypeConfig.CustomerTaskType),
                    taskTypeConfig.CustomerTaskType.ToString());
            }

            // The mapped entity gets creator audit fields here, so values for them in the DTO are
            // replaced.
            var taskTypeConfigEntity = _mapper.Map<TaskTypeConfigEntity>(taskTypeConfig);
            taskTypeConfigEntity.CreatorUserName = _user.Name;
            taskTypeConfigEntity.CreationTime = global::System.DateTime.Now;
            if (!await _taskTypeConfigRepository.InsertAsync(taskTypeConfigEntity))
            {
                return ResponseDto.DbInsertFailed();
            }
            return ResponseDto.Success();
        }

        public async Task<IResponseDto> DeleteTaskTypeConfigAsync(int id)
        {

            // Checking first means an unknown id returns NoResourceExisted, and DbDeleteFailed is
            // kept for a delete that the repository reports as failed.
            if (!await _taskTypeConfigRepository.IsAnyAsync(x => x.Id == id))
            {
                return ResponseDto.NoResourceExisted("TaskTypeConfig", nameof(id), id.ToString());
            }
            if (!await _taskTypeConfigRepository.DeleteAsync(x => x.Id == id))
            {
                return ResponseDto.DbDeleteFailed();
            }
            return ResponseDto.Success();
        }

        public async Task<IResponseDto> UpdateTaskTypeConfigAsync(TaskTypeConfigDto taskTypeConfig)
        {

            if (taskTypeConfig == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(taskTypeConfig));
            }

            // Update finds the row by the task type pair, not by Id, so any Id in the DTO plays no
            // part in choosing the row.
            if (!await _taskTypeConfigRepository.IsAnyAsync(x =>
                x.DispatcherTaskType == taskTypeConfig.DispatcherTaskType &&
                x.CustomerTaskType == taskTypeConfig.CustomerTaskType))
            {
                return ResponseDto.NoResourceExisted("TaskTypeConfig",
                    nameof(taskTypeConfig.CustomerTaskType), taskTypeConfig.CustomerTaskType.ToString());
            }

            // Both task types are written back with the same values used in the filter, so this
            // method cannot move a row to a different pair; only priorities, description and
            // modification audit fields take new values.
            if (!await _taskTypeConfigRepository.UpdateAsync(x => new TaskTypeConfigEntity()
            {
                CarPriority = taskTypeConfig.CarPriority,
                Description = taskTypeConfig.Description,
                CustomerTaskType = taskTypeConfig.CustomerTaskType,
                DispatcherTaskType = taskTypeConfig.DispatcherTaskType,
                TaskPriority = taskTypeConfig.TaskPriority,
                LastModificationTime = global::System.DateTime.Now,
                ModifiedUserName = _user.Name
            },x=>x.DispatcherTaskType == taskTypeConfig.DispatcherTaskType && x.CustomerTaskType == taskTypeConfig.CustomerTaskType))
            {
                return ResponseDto.DbUpdateFailed();
            }
            return ResponseDto.Success();
        }

        public async Task<IResponseDto<TaskTypeConfigDto>> GetTaskTypeConfigAsync(int id)
        {
            if (!await _taskTypeConfigRepository.IsAnyAsync(x => x.Id == id))
            {
                return ResponseDto<TaskTypeConfigDto>.NoResourceExisted("TaskTypeConfig",nameof(id), id.ToString());
            }

            // The second null check handles a row that is gone by the time this query runs, even
            // though the existence check passed.
            var entity = await _taskTypeConfigRepository.QuerySingleAsync(x => x.Id == id);
            if (entity == null)
            {
                return ResponseDto<TaskTypeConfigDto>.NoResourceExisted("TaskTypeConfig", nameof(id), id.ToString());
            }
            return ResponseDto<TaskTypeConfigDto>.Success(_mapper.Map<TaskTypeConfigDto>(entity));
        }

        public async Task<IResponseDto<IEnumerable<TaskTypeConfigDto>>> GetTaskTypeConfigsAsync()
        {
            // Only a null result is an error. An empty collection is not null, so it maps to a
            // successful empty list.
            var entity = await _taskTypeConfigRepository.QueryAsync();
            if (entity == null)
            {
                return ResponseDto<IEnumerable<TaskTypeConfigDto>>.NoResourceExisted("TaskTypeConfig");
            }
            return ResponseDto<IEnumerable<TaskTypeConfigDto>>.Success(_mapper.Map<IEnumerable<TaskTypeConfigDto>>(entity));
        }
    }
}
