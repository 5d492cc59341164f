/*
 * Caches one task-handling configuration record in memory, taken from the row with Id 1. On init,
 * an existing row is mapped to a DTO and applied onto Config. If the row is missing, a seed row
 * with Id 1 is inserted and Config is reset from a new DTO. UpdateConfig is how this class changes
 * Config, and it keeps the same instance.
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
    /// 任务处理配置。
    /// </summary>
    [SingleInstance]
    public class TaskBaseConfig : ITaskBaseConfig
    {
        private readonly IMapper _mapper;
        private readonly ITaskBaseConfigRepository _taskBaseConfigRepository;

        /// <summary>
        /// 任务处理配置。
        /// </summary>
        public TaskBaseConfigDto Config { get; set; } = new TaskBaseConfigDto();

        /// <summary>
        /// 构造器。
        /// </summary>
        /// <param name="mapper"></param>
        /// <param name="taskBaseConfigRepository"></param>
        public TaskBaseConfig(IMapper mapper, ITaskBaseConfigRepository taskBaseConfigRepository)
        {
            _mapper = mapper;
            _taskBaseConfigRepository = taskBaseConfigRepository;
        }

        /// <summary>
        /// 初始化字典表。
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ConfigInitAsync()
        {
            // The check covers only Id 1; other rows do not stop the seed insert.
            bool isAny = await _taskBaseConfigRepository.IsAnyAsync(x => x.Id == 1);
            if (isAny)
            {
                TaskBaseConfigEntity entity = await _taskBaseConfigRepository.GetConfigAsync();
                // Applying the DTO through UpdateConfig keeps Config as the same object rather
                // than swapping in the mapped one.
                TaskBaseConfigDto dto = _mapper.Map<TaskBaseConfigDto>(entity);
                UpdateConfig(dto);
                return true;
            }

            // The seed row is given Id 1 so that the existence check finds it on the next init and
            // the insert is not repeated.
            TaskBaseConfigEntity config = new TaskBaseConfigEntity() { Id = 1, CreatorUserName = "admin", CreationTime = System.DateTime.Now };
            bool isSuccess = await _taskBaseConfigRepository.InsertConfigAsync(config);
            if (!isSuccess)
            {
                // If the insert fails, Config keeps its initial values and false is returned.
                return false;
            }
            // After a successful insert, Config is reset from a fresh DTO instead of being mapped
            // from the seed entity.
            UpdateConfig(new TaskBaseConfigDto());
            return true;
        }

        /// <summary>
        /// 用指定参数替换字典表值。
        /// </summary>
        /// <param name="config"></param>
        public void UpdateConfig(TaskBaseConfigDto config)
        {
            // Config is passed as the target and never reassigned, so references handed out
            // earlier remain valid.
            ReflectHelper.UpdatePropertyVaule(Config, config);
        }
    }
}
