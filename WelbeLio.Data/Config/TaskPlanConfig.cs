/*
 * Keeps the task-scheduling configuration as one cached DTO backed by the row with Id 1.
 * ConfigInitAsync loads and maps that row when it exists; otherwise it inserts a seed row and
 * resets Config from a new DTO. Whichever branch runs, values reach Config only through
 * UpdateConfig, so the Config object is never replaced by this class.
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
    /// 任务调度配置。
    /// </summary>
    [SingleInstance]
    public class TaskPlanConfig : ITaskPlanConfig
    {
        private readonly IMapper _mapper;
        private readonly ITaskPlanConfigRepository _taskPlanConfigRepository;

        /// <summary>
        /// 任务调度配置。
        /// </summary>
        public TaskPlanConfigDto Config { get; set; } = new TaskPlanConfigDto();

        /// <summary>
        /// 构造器。
        /// </summary>
        /// <param name="mapper"></param>
        /// <param name="taskPlanConfigRepository"></param>
        public TaskPlanConfig(IMapper mapper, ITaskPlanConfigRepository taskPlanConfigRepository)
        {
            _mapper = mapper;
            _taskPlanConfigRepository = taskPlanConfigRepository;
        }

        /// <summary>
        /// 初始化字典表。
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ConfigInitAsync()
        {
            // Only Id 1 is checked; the presence of other rows still leads to an insert.
            bool isAny = await _taskPlanConfigRepository.IsAnyAsync(x => x.Id == 1);
            if (isAny)
            {
                TaskPlanConfigEntity entity = await _taskPlanConfigRepository.GetConfigAsync();
                // The mapped DTO is a separate object, and its values are applied onto Config by
                // UpdateConfig.
                TaskPlanConfigDto dto = _mapper.Map<TaskPlanConfigDto>(entity);
                UpdateConfig(dto);
                return true;
            }

            // The seed uses Id 1, which matches the existence check, so later inits take the load
            // branch.
            TaskPlanConfigEntity taskPlanConfig = new TaskPlanConfigEntity() { Id = 1, CreatorUserName = "admin", CreationTime = System.DateTime.Now };
            bool isSuccess = await _taskPlanConfigRepository.InsertConfigAsync(taskPlanConfig);
            if (!isSuccess)
            {
                // A failed insert returns false and leaves Config as it was at construction.
                return false;
            }
            // On success Config is reset from a new DTO rather than from the inserted entity.
            UpdateConfig(new TaskPlanConfigDto());
            return true;
        }

        /// <summary>
        /// 用指定参数替换字典表值。
        /// </summary>
        /// <param name="taskPlanConfig"></param>
        public void UpdateConfig(TaskPlanConfigDto taskPlanConfig)
        {
            // Config is the target object and is not reassigned, so existing references see the
            // updated values.
            ReflectHelper.UpdatePropertyVaule(Config, taskPlanConfig);
        }
    }
}
