/*
 * Holds the shared list of pending tasks and a buffer of AGV error reports that a background loop
 * writes to the error table. Changes to UnDoneTasks are forwarded as TasksChangedEvent, so
 * listeners need not subscribe to the collection directly. Producers call EnqueueErrs; nothing
 * reaches the database until PushBufferToDBThreadInit has started the drain loop. Each drain
 * either refreshes a matching open error or inserts a new one, then marks the error's task as in
 * exception.
 */
using AutoMapper;
using WelbeLio.Common.Attributes;
using WelbeLio.Common.Helpers;
using WelbeLio.Core.Models;
using WelbeLio.Core.Models.Agv;
using WelbeLio.Dto.AgvTask;
using WelbeLio.Dto.System;
using WelbeLio.IData.AgvTask;
using WelbeLio.IRepository.AgvTask;
using WelbeLio.IRepository.System;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

namespace WelbeLio.Data.AgvTask
{
    /// <summary>
    /// Task单例
    /// </summary>
    [SingleInstanceAttribute]
    public class AgvTaskData : IAgvTaskData
    {
        private readonly IMapper _mapper;


        /// <summary>
        /// Used only by the drain loop, to flag a task's UI status as exception.
        /// </summary>
        private ITaskRepository _taskRepository;
        /// <summary>
        /// Target of the drain loop's lookups, updates and inserts, and the source read by
        /// GetEnqueueErrsAsync.
        /// </summary>
        private IErrorRepository _errorRepository;



        /// <summary>
        /// 等待中任务
        /// </summary>
        public AsyncObservableCollection<TaskResponseDto> UnDoneTasks { get; set; } = new AsyncObservableCollection<TaskResponseDto>();
        /// <summary>
        /// 小车异常ErrCode缓冲区
        /// </summary>
        private ConcurrentQueue<ErrorDto> _AvgErrsBuffer { get; set; } = new ConcurrentQueue<ErrorDto>();

        public AgvTaskData
            (

             IMapper mapper,
            ITaskRepository taskRepository, IErrorRepository errorRepository)
        {
            _mapper = mapper;
            _errorRepository = errorRepository;
            // Hooked up before anything can add tasks, so every change to UnDoneTasks raises
            // TasksChangedEvent.
            UnDoneTasks.CollectionChanged += UnDoneTasks_CollectionChanged;
            _taskRepository = taskRepository;


        }
        /// <summary>
        /// 暴露属性绑定任务变化事件
        /// </summary>
        public event EventHandler TasksChangedEvent;

        /// <summary>
        /// 加入缓冲区
        /// </summary>
        /// <param name="err"></param>
        public void EnqueueErrs(ErrorDto err)
        { _AvgErrsBuffer.Enqueue(err); }

        /// <summary>
        /// 启动消费线程up
        /// </summary>
        public void PushBufferToDBThreadInit()
        {
            // Each call starts another loop, so this is meant to be called once. The delegate is
            // an async lambda, so after its first await the loop runs on thread-pool threads
            // rather than this thread.
            Thread thread = new Thread(async () =>
            {
                while (true)
                {
                    // Polls once a second and drains the whole queue on each pass.
                    Thread.Sleep(1000);
                    //数据库一时出错时不结束消费线程, 下一轮继续
                    try
                    {
                        if (_AvgErrsBuffer != null && _AvgErrsBuffer.Count >= 1)
                        {
                            while (_AvgErrsBuffer.TryDequeue(out var err))
                            {
                                if (err != null)
                                {
                                    // An error counts as a duplicate when Code, TaskId and Message
                                    // match an error that is not closed. A repeat report then only
                                    // refreshes the modify fields of the first match and adds no
                                    // new row.
                                    var errList = await _errorRepository.QueryAsync(x => x.Code == err.Code && x.TaskId == err.TaskId && x.IsClosed != 1 && x.Message == err.Message);
                                    if (errList != null && errList.Count > 0)
                                    {
                                        errList[0].ModifyDate = DateTime.Now;
                                        errList[0].ModifyBy = "Interface";
                                        await _errorRepository.UpdateAsync(errList[0]);
                                    }
                                    else
                                    {
                                        var entity = _mapper.Map<WelbeLio.Entity.System.ErrorEntity>(err);
                                        entity.CreateDate = System.DateTime.Now;
                                        entity.CreateBy = "Interface";
                                        entity.ModifyDate = entity.CreateDate;
                                        entity.ModifyBy = "Interface";
                                        await _errorRepository.InsertAsync(entity);
                                    }

                                    // Errors with no TaskId are stored but change no task.
                                    if (!string.IsNullOrEmpty(err.TaskId))
                                        await _taskRepository.UpdateAsync(x => new WelbeLio.Entity.AgvTask.TaskEntity() { StatusUI = (int)AgvStatusUIEnum.exception }, x => x.TaskId == err.TaskId);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

            })
            { IsBackground = true };
            thread.Start();
        }
        /// <summary>
        /// Reads stored errors that are not deleted from the repository, not the queue, so reports
        /// still waiting in the buffer are not included.
        /// </summary>
        public async Task<List<WelbeLio.Entity.System.ErrorEntity>> GetEnqueueErrsAsync()
        {
            return await _errorRepository.QueryAsync(x => x.IsDelete != 1);
        }
        /// <summary>
        /// 绑定任务变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UnDoneTasks_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Passes the collection as sender together with the original change arguments. With no
            // subscribers nothing happens.
            TasksChangedEvent?.Invoke(sender, e);
        }
    }
}
