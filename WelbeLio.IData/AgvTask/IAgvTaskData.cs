/*
 * Holds unfinished tasks in an observable list, queues errors and starts the buffer-to-database
 * thread.
 */
using WelbeLio.Core.Models;
using WelbeLio.Dto.AgvTask;
using WelbeLio.Dto.System;

namespace WelbeLio.IData.AgvTask
{
    public interface IAgvTaskData
    {
        AsyncObservableCollection<TaskResponseDto> UnDoneTasks { get; set; }

        void EnqueueErrs(ErrorDto err);

        void PushBufferToDBThreadInit();
    }
}
