/*
 * Task view returned to clients, with status and type typed as the AgvTaskStatus and TaskType
 * enums instead of the raw ints used in TaskDto.
 */
using WelbeLio.Common.Enums;
using System;

namespace WelbeLio.Dto.AgvTask
{
    public class TaskResponseDto
    {
        public string TaskId { get; set; }

        public int CarId { get; set; }

        public AgvTaskStatus TaskStatus { get; set; }

        public TaskType TaskType { get; set; }

        public int StatusUI { get; set; }

        /// <summary>
        /// The three timestamps are nullable, so a task that has not been created, started or
        /// finished reports null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? CreationTime { get; set; }

        public DateTime? StartTime { get; set; }

        public DateTime? EndTime { get; set; }

        public double AwaitTime { get; set; }
        public string PickNode { get; set; }
        public string DropNode { get; set; }

        public int Priority { get; set; }

        public double GoodsLength { get; set; }

        public string PlanPath { get; set; }

        /// <summary>
        /// Typed as object, so the serializer writes whatever value is assigned here, whether a
        /// string or a structured path.
        /// </summary>
        public object PlanLinePath { get; set; }

        public int TaskDoneIndex { get; set; }

        public int PickIndex { get; set; }
    }
}
