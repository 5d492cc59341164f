/*
 * Links a customer task type to a dispatcher task type, with a description, a task priority and a
 * car priority.
 */
namespace WelbeLio.Dto.Config
{
    public class TaskTypeConfigDto
    {
        public int CustomerTaskType { get; set; }

        public int DispatcherTaskType { get; set; }

        public string Description { get; set; }

        public int TaskPriority { get; set; }

        /// <summary>
        /// Held as a string, so the code that reads it has to parse it.
        /// </summary>
        public string CarPriority { get; set; }
    }
}
