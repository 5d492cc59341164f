// Stand-in for SqlSugarCore's attribute mapping (not served here): tells linq2db's MappingSchema the table and
// columns of every class with [SugarTable], read from SugarTable / SugarColumn.
using System;
using System.Linq.Expressions;
using System.Reflection;
using LinqToDB.Mapping;
using LinqToDB.Metadata;

namespace SqlSugar
{
    internal class SugarMetadataReader : IMetadataReader
    {
        private static readonly MappingAttribute[] None = Array.Empty<MappingAttribute>();

        public MappingAttribute[] GetAttributes(Type type)
        {
            var table = type.GetCustomAttribute<SugarTable>();
            return table == null ? None : new MappingAttribute[] { new TableAttribute(table.TableName) { IsColumnAttributeRequired = false } };
        }

        public MappingAttribute[] GetAttributes(Type type, MemberInfo memberInfo)
        {
            if (memberInfo is not PropertyInfo property || type.GetCustomAttribute<SugarTable>() == null)
            {
                return None;
            }
            var column = property.GetCustomAttribute<SugarColumn>() ?? new SugarColumn();
            if (column.IsIgnore)
            {
                return new MappingAttribute[] { new NotColumnAttribute() };
            }
            // ColumnDataType (a MySQL type name such as "mediumtext") is not used: SQLite takes the type from the property.
            var attribute = new ColumnAttribute(property.Name)
            {
                IsPrimaryKey = column.IsPrimaryKey,
                IsIdentity = column.IsIdentity,
                CanBeNull = column.IsNullable || !property.PropertyType.IsValueType || Nullable.GetUnderlyingType(property.PropertyType) != null,
            };
            return property.PropertyType.IsEnum
                ? new MappingAttribute[] { attribute, new ValueConverterAttribute { ValueConverter = EnumAsNumber(property.PropertyType) } }
                : new MappingAttribute[] { attribute };
        }

        // An enum column holds the enum's number; a plain cast also reads enums that declare no members.
        private static IValueConverter EnumAsNumber(Type enumType)
        {
            var numberType = Enum.GetUnderlyingType(enumType);
            var value = Expression.Parameter(enumType);
            var number = Expression.Parameter(numberType);
            return (IValueConverter)Activator.CreateInstance(typeof(ValueConverter<,>).MakeGenericType(enumType, numberType),
                Expression.Lambda(Expression.Convert(value, numberType), value), Expression.Lambda(Expression.Convert(number, enumType), number), false);
        }

        public MemberInfo[] GetDynamicColumns(Type type) => Array.Empty<MemberInfo>();

        public string GetObjectID() => "." + nameof(SugarMetadataReader) + ".";
    }
}
