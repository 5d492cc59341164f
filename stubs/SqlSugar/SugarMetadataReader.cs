// SqlSugarCore 特性映射的替身 (此处无法获取该包): 从 SugarTable / SugarColumn 读出每个带 [SugarTable] 的类的
// 表和列, 告诉 linq2db 的 MappingSchema。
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
            // 不使用 ColumnDataType (MySQL 类型名, 如 "mediumtext"): SQLite 按属性类型建列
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

        // 枚举列存枚举的数值; 直接强制转换, 没有声明成员的枚举也能读出
        private static IValueConverter EnumAsNumber(Type enumType)
        {
            var numberType = Enum.GetUnderlyingType(enumType);
            var value = Expression.Parameter(enumType);
            var number = Expression.Parameter(numberType);
            return (IValueConverter)Activator.CreateInstance(typeof(ValueConverter<,>).MakeGenericType(enumType, numberType),
                Expression.Lambda(Expression.Convert(value, numberType), value), Expression.Lambda(Expression.Convert(number, enumType), number), false);
        }

        public MemberInfo[] GetDynamicColumns(Type type)
        {
            return Array.Empty<MemberInfo>();
        }

        public string GetObjectID()
        {
            return "." + nameof(SugarMetadataReader) + ".";
        }
    }
}
