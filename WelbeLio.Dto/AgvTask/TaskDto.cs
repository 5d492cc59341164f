/*
 * Flat task record whose status and type are plain ints and whose plan, path and node data are
 * strings, next to progress indices and start and end times.
 */
using System;

namespace WelbeLio.Dto.AgvTask
{
    public class TaskDto
    {
        public string TaskId { get; set; }
        public int CarId { get; set; }
        public int TaskStatus { get; set; }
        public int StatusUI { get; set; }
        public int TaskType { get; set; }
        public int CustomerTaskType { get; set; }
        /// <summary>
        /// TaskJson, PlanPath and PlanLinePath are kept as raw strings, so any structure inside
        /// them has to be parsed by the code that reads this record.
        /// </summary>
        public string TaskJson { get; set; }
        public string PlanPath { get; set; }
        public string PlanLinePath { get; set; }
        /// <summary>
        /// StartTime and EndTime are not nullable, so a task that has not started or finished shows
        /// DateTime.MinValue (0001-01-01) rather than null.
        /// </summary>
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string MoveNode { get; set; }
        public string PickNode { get; set; }
        public string DropNode { get; set; }
        public string OrderString { get; set; }
        /// <summary>
        /// TaskDoneIndex, NeedStopIndex, PickIndex and DropIndex are plain ints with no range check
        /// here, so they are not checked against the length of any path.
        /// </summary>
        public int TaskDoneIndex { get; set; }
        public int NeedStopIndex { get; set; }
        public int PickIndex { get; set; }
        public int DropIndex { get; set; }
        public int Priority { get; set; }
    }
}
