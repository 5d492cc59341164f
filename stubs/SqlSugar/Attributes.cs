// SqlSugarCore 的替身 (此处无法获取该包): 实体和仓储用到的表/列特性以及 RefAsync<T>。
// SQL 操作由本目录的 SqlSugarClient 完成。
using System;

namespace SqlSugar
{
    /// <summary>实体对应的表名</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class SugarTable : Attribute
    {
        public SugarTable(string tableName)
        {
            TableName = tableName;
        }

        public string TableName { get; }
    }

    /// <summary>属性对应的列选项</summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class SugarColumn : Attribute
    {
        /// <summary>
        /// Only five column options exist here, while SqlSugar's own SugarColumn also offers
        /// ColumnName, Length and others.
        /// </summary>
        public bool IsPrimaryKey { get; set; }

        public bool IsIdentity { get; set; }

        public bool IsNullable { get; set; }

        public bool IsIgnore { get; set; }

        public string ColumnDataType { get; set; }
    }

    /// <summary>异步方法通过参数带回的值 (如分页查询的总行数)</summary>
    public class RefAsync<T>
    {
        public RefAsync(T value)
        {
            Value = value;
        }

        public T Value { get; set; }

        public static implicit operator RefAsync<T>(T value)
        {
            return new RefAsync<T>(value);
        }

        public static implicit operator T(RefAsync<T> value)
        {
            return value.Value;
        }
    }
}
