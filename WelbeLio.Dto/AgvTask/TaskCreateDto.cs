/*
 * Request body for creating a task. The task id and an ordered list of TaskNodeDto entries are
 * required, and type, count, priority and wait time are optional.
 */
using WelbeLio.Common.Attributes;
using WelbeLio.Common.Enums;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace WelbeLio.Dto.AgvTask
{
    public class TaskCreateDto
    {
        [Required]
        public string TaskId { get; set; }

        public int CarId { get; set; }

        /// <summary>
        /// Without a value from the client, the task type falls back to Dispersed, the count to 1
        /// and the wait time to 0.
        /// </summary>
        public TaskType TaskType { get; set; } = TaskType.Dispersed;

        public int Count { get; set; } = 1;

        public int Priority { get; set; } 

        public double GoodsLength { get; set; }

        public double AwaitTime { get; set; } = 0;

        [Required]
        public List<TaskNodeDto> NodeList { get; set; }
    }
}
