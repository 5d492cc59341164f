/*
 * Handles AGV task requests: it validates and stores new move and charge tasks, removes or
 * archives tasks, pages through live and historical tasks, and hands runtime control of tasks to
 * the task manager module. New tasks are checked against both the live task repository and the
 * history repository, then converted to a TaskJson, serialized, and inserted as a TaskEntity.
 * Deleting a pending task moves its row from the task repository into history with status Deleted,
 * while a running task is passed to the task manager module. Batch methods call the single-task
 * methods one by one and merge their failure messages. The dispatcher on/off flag is kept on the
 * task manager module, so the switch and read methods share its state.
 */
using AutoMapper;
using WelbeLio.Common.Auth;
using WelbeLio.Common.Enums;
using WelbeLio.Dto.AgvTask;
using WelbeLio.Dto.RequestDto;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.Entity.AgvTask;
using WelbeLio.IData.Config;
using WelbeLio.IModule.TaskManager;
using WelbeLio.IRepository.AgvTask;
using WelbeLio.IService.AgvTask;
using WelbeLio.Module.TaskManager;
using Newtonsoft.Json;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace WelbeLio.Service.AgvTask
{
    /// <summary>
    /// 任务管理实现
    /// </summary>
    public class TaskService : ITaskService
    {
        /// <summary>
        /// Supplies the user name stamped on each inserted task as CreatorUserName.
        /// </summary>
        private readonly IUser _user;
        private readonly IMapper _mapper;
        private readonly ITaskRepository _taskRepository;
        private readonly ITaskHistoryRepository _taskHistoryRepository;
        /// <summary>
        /// Runtime controller for tasks already in progress; the pause, restore, reset, reassign,
        /// force-complete and running-task delete calls go through it, and it also holds the
        /// dispatcher flag.
        /// </summary>
        private readonly ITaskManagerModule _taskManagerModule;
        /// <summary>
        /// Per-car settings, read here only to find a car's charge node.
        /// </summary>
        private readonly ICarBaseConfig _carBaseConfig;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="user"></param>
        /// <param name="mapper"></param>
        /// <param name="taskRepository"></param>
        /// <param name="taskHistoryRepository"></param>
        /// <param name="taskManagerModule"></param>
        /// <param name="carBaseConfig"></param>
        public TaskService(IUser user, IMapper mapper, ITaskRepository taskRepository, ITaskHistoryRepository taskHistoryRepository, ITaskManagerModule taskManagerModule, ICarBaseConfig carBaseConfig)
        {
            _user = user;
            _mapper = mapper;
            _taskRepository = taskRepository;
            _taskHistoryRepository = taskHistoryRepository;
            _taskManagerModule = taskManagerModule;
            _carBaseConfig = carBaseConfig;
        }

        /// <summary>
        /// 发送单个任务
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public async Task<IResponseDto> CreateTaskAsync(TaskCreateDto task)
        {
            // Any exception below, including one from TaskHelper or a repository, is turned into a
            // 5011 failure that carries the exception message.
            try
            {
                if (task == null)
                {
                    return ResponseDto.ArgumentIsNullOrEmpty(nameof(task));
                }

                //TaskId不能为空
                if (string.IsNullOrWhiteSpace(task.TaskId))
                {
                    var resultTmp = ResponseDto.FieldIsNullOrEmpty(nameof(task.TaskId));
                    // Failure messages start with the TaskId and CarId, so the entries merged by
                    // BatchCreateTaskAsync still show which task each one belongs to.
                    string strTmp = "TaskId=null,CarId =" + task.CarId + "," + resultTmp.Message;
                    return ResponseDto.Fail(resultTmp.Code, strTmp);
                }

                //节点列表不能为空
                if (task.NodeList == null || task.NodeList.Count == 0)
                {
                    var resultTmp = ResponseDto.FieldIsNullOrEmpty(nameof(task.NodeList));
                    string strTmp = "TaskId=" + task.TaskId + ",CarId =" + task.CarId + "," + resultTmp.Message;
                    return ResponseDto.Fail(resultTmp.Code, strTmp);
                }

                //查询是否已经存在该TaskId
                bool isTaskExist = await  _taskRepository.IsAnyAsync(x => x.TaskId == task.TaskId);
                bool isHistoryExist = await _taskHistoryRepository.IsAnyAsync(x => x.TaskId == task.TaskId);
                if (isTaskExist || isHistoryExist)
                {
                    var resultTmp = ResponseDto.ResourceExisted("Task", nameof(task.TaskId), task.TaskId);
                    string strTmp = "TaskId=" + task.TaskId + ",CarId =" + task.CarId + "," + resultTmp.Message;
                    return ResponseDto.Fail(resultTmp.Code, strTmp);
                }

                //任务转换更新
                TaskJson taskJson = TaskHelper.GetTaskJson(task);
                // A null conversion result is reported as 5011 "task parse error", the same code
                // the exception handler uses.
                if (taskJson == null)
                {
                    var resultTmp = ResponseDto.Fail(5011, "task parse error");
                    string strTmp = "TaskId=" + task.TaskId + ",CarId =" + task.CarId + "," + resultTmp.Message;
                    return ResponseDto.Fail(resultTmp.Code, strTmp);
                }

                string taskStr = JsonConvert.SerializeObject(taskJson);
                // Every backslash is removed from the serialized text, so the stored TaskJson and
                // the text passed to GetPickNode and GetDropNode contain no escape backslashes.
                taskStr = taskStr.Replace("\\", "");

                var pickNode = TaskHelper.GetPickNode(taskStr);
                var dropNode = TaskHelper.GetDropNode(taskStr);

                //插入任务
                //任务相关信息
                TaskEntity taskEntity = new TaskEntity
                {
                    TaskId = taskJson.TaskId,
                    TaskType = TaskType.Move,
                    GoodsLength = task.GoodsLength,
                    CustomerTaskType = 0,
                    CarId = task.CarId,
                    Priority = task.Priority,
                    TaskJson = taskStr,
                    AwaitTime = task.AwaitTime,
                    PickNode = pickNode,
                    DropNode = dropNode,
                    CreatorUserName = _user.Name,
                    CreationTime = DateTime.Now
                };

                var res = await _taskRepository.InsertAsync(taskEntity);
                if (!res)
                {
                    var resultTmp = ResponseDto.DbInsertFailed();
                    string strTmp = "TaskId=" + taskJson.TaskId + ",CarId =" + task.CarId + "," + resultTmp.Message;
                    return ResponseDto.Fail(resultTmp.Code, strTmp);
                }

                return ResponseDto.Success();
            }
            catch (Exception ex)
            {
                return ResponseDto.Fail(5011, ex.Message);
            }
        }

        /// <summary>
        /// 批量发送任务
        /// </summary>
        /// <param name="tasks"></param>
        /// <returns></returns>
        public async Task<IResponseDto> BatchCreateTaskAsync(IEnumerable<TaskCreateDto> tasks)
        {
            // Only a null sequence is rejected here; an empty sequence runs no iterations and
            // returns Success.
            if (tasks == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(tasks));
            }

            var isAllSuccess = true;
            var errorMsg = string.Empty;
            // A failed task does not stop the loop, so every task is attempted. Only tasks that
            // fail add to errorMsg.
            foreach (var task in tasks)
            {
                var result = await CreateTaskAsync(task);
                if (result.Code != 200)
                {
                    // Each message ends with "|". For example, two failures A and B produce
                    // "A|B|", and that whole string is returned with code 5011.
                    errorMsg = errorMsg + result.Message + "|";
                    isAllSuccess = false;
                }
            }

            if (!isAllSuccess)
            {
                return ResponseDto.Fail(5011, errorMsg);
            }

            return ResponseDto.Success();
        }

        /// <summary>
        /// 删除任务
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public async Task<IResponseDto> DeleteTaskAsync(string taskId)
        {
            if (string.IsNullOrWhiteSpace(taskId))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(taskId));
            }

            // The live repository is searched first. A TaskId found only in history is reported as
            // already deleted (4011), which the caller can tell apart from a TaskId that is
            // unknown everywhere.
            var isExist = await _taskRepository.IsAnyAsync(x => x.TaskId == taskId);
            if (!isExist)
            {
                var isHistoryExist = await _taskHistoryRepository.IsAnyAsync(x => x.TaskId == taskId);
                if (isHistoryExist)
                {
                    return ResponseDto.Fail(4011, "task:" + taskId + " has been deleted");
                }
                return ResponseDto.NoResourceExisted("Task", nameof(taskId), taskId);
            }

            // A row that passed IsAnyAsync but is gone by this query is reported as not existing.
            var task = await _taskRepository.QuerySingleAsync(x => x.TaskId == taskId);
            if (task == null)
            {
                return ResponseDto.NoResourceExisted("Task", nameof(taskId), taskId);
            }

            // Going through ToString lets the stored status be read as AgvTaskStatus. Any value
            // the switch below does not name falls to the default branch, which returns 4011
            // "unknown taskStatus".
            var result = Enum.TryParse<AgvTaskStatus>(task.TaskStatus.ToString(), out var taskStatus);
            if (!result)
            {
                return ResponseDto.Fail(4011, string.Format("unknown taskStatus:{0}", task.TaskStatus));
            }

            switch (taskStatus)
            {
                // Only a pending task is archived here. Its live row is deleted first, and the
                // history copy is inserted after that.
                case AgvTaskStatus.Pending:
                    //从任务列表里删除，增加到任务历史中
                    var res1 = await _taskRepository.DeleteAsync(x => x.TaskId == taskId);
                    if (!res1)
                    {
                        return ResponseDto.DbDeleteFailed();
                    }
                    // The status is set before mapping, so the history copy is stored with Deleted
                    // instead of Pending.
                    task.TaskStatus = AgvTaskStatus.Deleted;
                    var taskHistory = _mapper.Map<TaskHistoryEntity>(task);
                    var res2 = await _taskHistoryRepository.InsertTaskHistory(taskHistory);
                    if (!res2)
                    {
                        return ResponseDto.DbInsertFailed();
                    }
                    return ResponseDto.Success();
                case AgvTaskStatus.Completed:
                    return ResponseDto.Fail(4011, "task:" + taskId + " has done");
                // A running task is deleted through the task manager module, and no repository row
                // is changed in this method. A false result from the module becomes a 5011
                // failure.
                case AgvTaskStatus.Going:
                    //任务立即删除
                    var res3 = await _taskManagerModule.DeleteTaskAsync(taskId);
                    if (!res3)
                    {
                        return ResponseDto.Fail(5011, "task:" + taskId + " delete failed");
                    }
                    return ResponseDto.Success();
                default:
                    return ResponseDto.Fail(4011, string.Format("unknown taskStatus:{0}", task.TaskStatus));
            }
        }

        /// <summary>
        /// 批量删除任务
        /// </summary>
        /// <param name="tasks"></param>
        /// <returns></returns>
        public async Task<IResponseDto> BatchDeleteTaskAsync(IEnumerable<TaskCreateDto> tasks)
        {
            if (tasks == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(tasks));
            }

            //去重
            var taskIds = tasks.Select(x => x.TaskId).Distinct();

            if (taskIds == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(taskIds));
            }

            var isAllSuccess = true;
            var errorMsg = string.Empty;
            // As in BatchCreateTaskAsync, every id is attempted. Here failure messages are joined
            // with "," instead of "|", and the result is returned as a single 5011.
            foreach (var taskId in taskIds)
            {
                var result = await DeleteTaskAsync(taskId);
                if (result.Code != 200)
                {
                    errorMsg = errorMsg + result.Message + ",";
                    isAllSuccess = false;
                }
            }
            if (!isAllSuccess)
            {
                return ResponseDto.Fail(5011, errorMsg);
            }

            return ResponseDto.Success();
        }

        /// <summary>
        /// 获取未完成任务列表
        /// </summary>
        /// <param name="pageRequest"></param>
        /// <returns></returns>
        public async Task<PageResponseDto<TaskResponseDto>> GetUnDoneTaskListAsync(PageRequestDto pageRequest)
        {
            // RefAsync lets SqlSugar's async paging query write the total row count back into this
            // variable.
            RefAsync<int> totalCounts = 0;
            var data = await _taskRepository.QueryPageListAsync(pageRequest.Page, pageRequest.PageSize, totalCounts);
            var res = _mapper.Map<IEnumerable<TaskResponseDto>>(data);
            // The page count is the ceiling of total rows over page size. For example, 45 rows
            // with PageSize 10 give 4.5, which becomes 5.
            var totalPages = (int)Math.Ceiling((int)totalCounts / (double)pageRequest.PageSize);
            return PageResponseDto<TaskResponseDto>.Success(pageRequest.Page, pageRequest.PageSize, totalPages, (int)totalCounts, res);
        }

        /// <summary>
        /// 获取完成任务列表
        /// </summary>
        /// <param name="pageRequest"></param>
        /// <returns></returns>
        public async Task<PageResponseDto<TaskResponseDto>> GetTaskHistoryListAsync(PageRequestDto pageRequest)
        {
            RefAsync<int> totalCounts = 0;
            var data = await _taskHistoryRepository.GetTaskHistoryAsync(pageRequest.Page, pageRequest.PageSize, totalCounts);

            // Unlike the unfinished-task list, an empty or null history page returns
            // NoResourceExisted instead of an empty Success page.
            if (data == null || data.Count() == 0)
            {
                return PageResponseDto<TaskResponseDto>.NoResourceExisted("TaskHistory");
            }
            var res = _mapper.Map<IEnumerable<TaskResponseDto>>(data);
            var totalPages = (int)Math.Ceiling((int)totalCounts / (double)pageRequest.PageSize);
            return PageResponseDto<TaskResponseDto>.Success(pageRequest.Page, pageRequest.PageSize, totalPages, (int)totalCounts, res);
        }

        /// <summary>
        /// 删除任务历史记录
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public async Task<IResponseDto> DeleteTaskHistoryAsync(string taskId)
        {
            if (string.IsNullOrWhiteSpace(taskId))
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(taskId));
            }

            // The row is deleted only after an existence check and a single-row lookup both find
            // it. A row that disappears between those two calls yields NoResourceExisted rather
            // than a delete attempt.
            var historyExist = await _taskHistoryRepository.IsAnyAsync(x => x.TaskId == taskId);
            if (historyExist)
            {
                var task = await _taskHistoryRepository.QuerySingleAsync(x => x.TaskId == taskId);
                if (task == null)
                {
                    return ResponseDto.NoResourceExisted("TaskHistory", nameof(taskId), taskId);
                }

                var res = await _taskHistoryRepository.DeleteAsync(x => x.TaskId == taskId);
                if (!res)
                {
                    return ResponseDto.DbDeleteFailed();
                }
                return ResponseDto.Success();
            }

            return ResponseDto.NoResourceExisted("TaskHistory", nameof(taskId), taskId);
        }

        /// <summary>
        /// 下发充电任务
        /// </summary>
        /// <param name="carId"></param>
        /// <returns></returns>
        public async Task<IResponseDto> CreateChargeTaskAsync(int carId)
        {
            //获取充电位的网络节点名
            var dropNode = _carBaseConfig.GetConfig(carId).ChargeNode;

            //构建TaskJson
            string taskId = "TCG_" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
            // This move message is serialized on its own and placed as a string inside
            // TaskInfoMes, so the outer serialization escapes its quotes before the backslashes
            // are removed below.
            var taskMes = new MoveTask
            {
                EndNode = dropNode,
                Type = 8,
                Direction = 1
            };
            var taskInfoMes = new TaskInfoMes
            {
                Index = 0,
                GeneralType = "Move",
                TaskMes = JsonConvert.SerializeObject(taskMes)
            };
            // The TaskJson holds exactly one step at index 0, tagged TaskType.Charge.
            var taskJson = new TaskJson
            {
                TaskId = taskId,
                CarId = carId,
                TaskType = TaskType.Charge,
                TaskInfo = new List<TaskInfoMes> { taskInfoMes }
            };

            string taskStr = JsonConvert.SerializeObject(taskJson);
            taskStr = taskStr.Replace("\\", "");

            //插入任务
            //任务相关信息
            TaskEntity taskEntity = new TaskEntity
            {
                TaskId = taskJson.TaskId,
                TaskType = taskJson.TaskType,
                CarId = carId,
                MoveNode = taskMes.EndNode,
                PickNode = string.Empty,
                DropNode = dropNode,
                TaskJson = taskStr,
                CreationTime = DateTime.Now,
                CreatorUserName = _user.Name
            };

            var res = await _taskRepository.InsertAsync(taskEntity);
            if (!res)
            {
                return ResponseDto.DbInsertFailed();
            }

            return ResponseDto.Success();
        }

        /// <summary>
        /// 暂停任务
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public async Task<IResponseDto> PauseTaskAsync(string taskId)
        {
            // This method and the four below are thin wrappers. Each passes the request straight
            // to the task manager module and maps a false result to 5011 with a message naming the
            // task and the action.
            var result = await _taskManagerModule.PauseTaskAsync(taskId);
            if (!result)
            {
                return ResponseDto.Fail(5011, "task:" + taskId + " pause failed");
            }

            return ResponseDto.Success();
        }

        /// <summary>
        /// 任务重新分配
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        public async Task<IResponseDto> ReAssignTaskAsync(TaskIdForceDto task)
        {
            // The force flag from the DTO is passed to the module unchanged, and its meaning is
            // decided there.
            var result = await _taskManagerModule.ReAssignTaskAsync(task.TaskId, task.IsForce);
            if (!result)
            {
                return ResponseDto.Fail(5011, "task:" + task.TaskId + " reassign failed");
            }

            return ResponseDto.Success();
        }

        /// <summary>
        /// 任务重置
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public async Task<IResponseDto> ResetTaskAsync(string taskId)
        {
            // The TaskId is not checked against the repositories here; whether it exists is left
            // to the module.
            var result = await _taskManagerModule.ResetTaskAsync(taskId);
            if (!result)
            {
                return ResponseDto.Fail(5011, "task:" + taskId + " reset failed");
            }

            return ResponseDto.Success();
        }

        /// <summary>
        /// 强制完成任务
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public async Task<IResponseDto> ForceCompleteTaskAsync(string taskId)
        {
            // Success here depends only on the module's boolean result, so any repository change
            // for the completed task happens inside the module.
            var result = await _taskManagerModule.ForceCompleteTaskAsync(taskId);
            if (!result)
            {
                return ResponseDto.Fail(5011, "task:" + taskId + " forceComplete failed");
            }

            return ResponseDto.Success();
        }

        /// <summary>
        /// 从暂停中恢复任务
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public async Task<IResponseDto> RestoreTaskAsync(string taskId)
        {
            // This resumes a task paused through PauseTaskAsync, and it uses the same 5011 failure
            // convention.
            var result = await _taskManagerModule.RestoreTaskAsync(taskId);
            if (!result)
            {
                return ResponseDto.Fail(5011, "task:" + taskId + " restore failed");
            }

            return ResponseDto.Success();
        }

        /// <summary>
        /// 切换任务下发状态
        /// </summary>
        /// <param name="taskSwitch"></param>
        /// <returns></returns>
        public async Task<IResponseDto> SwitchDispatcherStatus(TaskSwitchDto taskSwitch)
        {
            if (taskSwitch == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(taskSwitch));
            }

            // The flag is written directly onto the task manager module, so
            // GetSwitchDispatcherStatus reads back the value set here.
            _taskManagerModule.DispatcherStatus = taskSwitch.IsSwitchOn;
            // Nothing is awaited besides this already-completed task, so the method finishes
            // synchronously while keeping its async signature.
            await Task.CompletedTask;
            return ResponseDto.Success();
        }

        /// <summary>
        /// 获取任务切换状态
        /// </summary>
        /// <returns></returns>
        public IResponseDto<bool> GetSwitchDispatcherStatus()
        {
            // This returns the module's current dispatcher flag as the data of a Success response.
            return ResponseDto<bool>.Success(_taskManagerModule.DispatcherStatus);
        }
    }
}
