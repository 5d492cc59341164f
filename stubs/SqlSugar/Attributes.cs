// Stand-in for SqlSugarCore (not served here): the table/column attributes and RefAsync<T>
// that the entities and repositories use. The SQL work is done by SqlSugarClient in this folder.
using System;

namespace SqlSugar
{
    /// <summary>Table name of an entity.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class SugarTable : Attribute
    {
        public SugarTable(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; }
    }

    /// <summary>Column options of a property.</summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class SugarColumn : Attribute
    {
        public bool IsPrimaryKey { get; set; }

        public bool IsIdentity { get; set; }

        public bool IsNullable { get; set; }

        public bool IsIgnore { get; set; }

        public string ColumnDataType { get; set; }
    }

    /// <summary>A value an async method hands back through an argument (e.g. a page's total count).</summary>
    public class RefAsync<T>
    {
        public RefAsync() { }

        public RefAsync(T value)
        {
            Value = value;
        }

        public T Value { get; set; }

        public static implicit operator RefAsync<T>(T value) => new RefAsync<T>(value);

        public static implicit operator T(RefAsync<T> value) => value.Value;

        public override string ToString() => Value?.ToString();
    }
}
