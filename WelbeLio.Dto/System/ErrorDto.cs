using System;
using System.ComponentModel.DataAnnotations;


namespace WelbeLio.Dto.System
{
    /// <summary>
    /// Error record with a required id, a vehicle, a level that defaults to 1, a task id, a code
    /// and message, status ints, a suggestion, a creator and the solve time.
    /// </summary>
    public class ErrorDto
    {
        [Required]
        public int Id { get; set; }
        public int CarId { get; set; }
        public int Level { get; set; } = 1;
        public string TaskId { get; set; }
        public string Code { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Set to local DateTime.Now when the object is built, so a record deserialized without
        /// this key gets the time of deserialization.
        /// </summary>
        public DateTime CreateDate { get; set; } = DateTime.Now;
        public int IsClosed { get; set; }
        public int IsDelete { get; set; }
        public int State { get; set; }
        public string Suggestion { get; set; }
        public string CreateBy { get; set; }
        /// <summary>
        /// Nullable, so an unsolved error carries null here.
        /// </summary>
        public DateTime? SolvedTime { get; set; }
    }
}
