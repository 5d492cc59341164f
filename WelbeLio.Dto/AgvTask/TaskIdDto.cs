/*
 * Request bodies naming a task by a required string id, plus a variant that adds an IsForce flag.
 */
using System.ComponentModel.DataAnnotations;

namespace WelbeLio.Dto.AgvTask
{
    public class TaskIdDto
    {
        [Required]
        public string TaskId { get; set; }
    }


    /// <summary>
    /// Inherits the required TaskId, and IsForce is false unless the client sends it.
    /// </summary>
    public class TaskIdForceDto:TaskIdDto
    {
        public bool IsForce { get; set; } = false;
    }

}
