/*
 * SqlSugar maps each error to a system_error row holding its car, task, code, message, level,
 * state and audit names and times; it declares its own identity key rather than inheriting one
 * from the entity base classes.
 */
using SqlSugar;
using System;

namespace WelbeLio.Entity.System
{
    [SugarTable("system_error")]
    public class ErrorEntity
    {
        [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
        public int Id { get; set; }

        [SugarColumn(IsNullable = true)]
        public int CarId { get; set; }
        [SugarColumn(IsNullable = true)]
        public string TaskId { get; set; }
        public string Code { get; set; }
        [SugarColumn(IsNullable = true)]
        public string Message { get; set; }
        public int IsClosed { get; set; }
        public int IsDelete { get; set; }
        public int Level { get; set; }
        public int State { get; set; }
        [SugarColumn(IsNullable = true)]
        public string Suggestion { get; set; }
        /// <summary>
        /// Nullable, so it stays null until a solve time is set.
        /// </summary>
        [SugarColumn(IsNullable = true, ColumnDataType = "datetime")]
        public DateTime? SolvedTime { get; set; }
        /// <summary>
        /// Both dates default to the local time at construction, so a new record gets its creation
        /// moment unless one is assigned.
        /// </summary>
        [SugarColumn(IsNullable = true, ColumnDataType = "datetime")]
        public DateTime CreateDate { get; set; } = DateTime.Now;
        public string CreateBy { get; set; }
        public string ModifyBy { get; set; }
        [SugarColumn(IsNullable = true, ColumnDataType = "datetime")]
        public DateTime ModifyDate { get; set; } = DateTime.Now;
    }
}
