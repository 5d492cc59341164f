// SqlSugarCore 中 SqlSugarClient 的替身 (此处无法获取该包): 只提供仓储用到的调用。
// SQL 操作由 linq2db 在 SQLite (Microsoft.Data.Sqlite) 上完成。表名、列名、主键、自增、
// 可空和忽略的列取自 SugarTable / SugarColumn (见 SugarMetadataReader.cs)。
// 每次调用都打开自己的 DataConnection, 因此一个客户端可同时服务后台线程和请求。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using LinqToDB;
using LinqToDB.Async;
using LinqToDB.Data;
using LinqToDB.DataProvider.SQLite;
using LinqToDB.Mapping;

namespace SqlSugar
{
    /// <summary>数据库客户端: 查询、插入、修改、删除和建表</summary>
    public class SqlSugarClient
    {
        private readonly DataOptions _options;

        /// <param name="connectionString">SQLite 连接字符串, 如 "Data Source=welbelio.db"</param>
        public SqlSugarClient(string connectionString)
        {
            // Only a bare SQLite connection string is accepted here, whereas SqlSugar's
            // SqlSugarClient is built from a ConnectionConfig that also names the database type.
            var mappingSchema = new MappingSchema();
            mappingSchema.AddMetadataReader(new SugarMetadataReader());
            _options = new DataOptions().UseSQLite(connectionString, SQLiteProvider.Microsoft).UseMappingSchema(mappingSchema);
        }

        internal DataConnection Open()
        {
            return new DataConnection(_options);
        }

        public SugarQueryable<T> Queryable<T>() where T : class
        {
            return new SugarQueryable<T>(this, q => q);
        }

        public int Insert<T>(T entity) where T : class
        {
            using var db = Open();
            return db.Insert(entity);
        }

        public async Task<int> InsertAsync<T>(T entity) where T : class
        {
            await using var db = Open();
            return await db.InsertAsync(entity);
        }

        /// <summary>按实体的主键修改该行</summary>
        public async Task<int> UpdateAsync<T>(T entity) where T : class
        {
            await using var db = Open();
            return await db.UpdateAsync(entity);
        }

        /// <summary>对满足 <paramref name="where"/> 的每一行设置 <paramref name="columns"/> 中给出的列</summary>
        public int Update<T>(Expression<Func<T, T>> columns, Expression<Func<T, bool>> where) where T : class
        {
            using var db = Open();
            return db.GetTable<T>().Where(where).Update(columns);
        }

        public async Task<int> UpdateAsync<T>(Expression<Func<T, T>> columns, Expression<Func<T, bool>> where) where T : class
        {
            await using var db = Open();
            return await db.GetTable<T>().Where(where).UpdateAsync(columns);
        }

        /// <summary>
        /// 把实体的值写入满足 <paramref name="where"/> 的第一行; 主键和 <paramref name="ignoreColumns"/>
        /// 保留该行原来的值 (这些值会复制到实体中)
        /// </summary>
        public async Task<int> UpdateWhereAsync<T>(T entity, Expression<Func<T, bool>> where, params string[] ignoreColumns) where T : class
        {
            await using var db = Open();
            var row = await db.GetTable<T>().Where(where).FirstOrDefaultAsync();
            if (row == null)
            {
                return 0;
            }
            foreach (var property in typeof(T).GetProperties())
            {
                if (property.GetCustomAttribute<SugarColumn>()?.IsPrimaryKey == true || ignoreColumns.Contains(property.Name))
                {
                    property.SetValue(entity, property.GetValue(row));
                }
            }
            return await db.UpdateAsync(entity);
        }

        public int Delete<T>(Expression<Func<T, bool>> where) where T : class
        {
            using var db = Open();
            return db.GetTable<T>().Delete(where);
        }

        public async Task<int> DeleteAsync<T>(Expression<Func<T, bool>> where) where T : class
        {
            await using var db = Open();
            return await db.GetTable<T>().DeleteAsync(where);
        }

        /// <summary>为程序集中每个带 [SugarTable] 的类创建尚不存在的表</summary>
        public void InitTables(Assembly assembly)
        {
            using var db = Open();
            var createTable = typeof(SqlSugarClient).GetMethod(nameof(CreateTable), BindingFlags.NonPublic | BindingFlags.Static);
            foreach (var type in assembly.GetTypes())
            {
                if (!type.IsClass || type.IsAbstract || type.GetCustomAttribute<SugarTable>() == null)
                {
                    continue;
                }
                createTable.MakeGenericMethod(type).Invoke(null, new object[] { db });
            }
        }

        private static void CreateTable<T>(DataConnection db) where T : class
        {
            // This only creates missing tables, and an existing table keeps its columns unchanged,
            // whereas SqlSugar's CodeFirst.InitTables also adds new columns to existing tables.
            db.CreateTable<T>(tableOptions: TableOptions.CreateIfNotExists);
        }
    }

    /// <summary>单表查询, 取结果时在自己的连接上执行</summary>
    public class SugarQueryable<T> where T : class
    {
        private readonly SqlSugarClient _client;
        private readonly Func<IQueryable<T>, IQueryable<T>> _query;

        internal SugarQueryable(SqlSugarClient client, Func<IQueryable<T>, IQueryable<T>> query)
        {
            _client = client;
            _query = query;
        }

        public SugarQueryable<T> Where(Expression<Func<T, bool>> predicate)
        {
            return new SugarQueryable<T>(_client, q => _query(q).Where(predicate));
        }

        public SugarQueryable<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> key)
        {
            return new SugarQueryable<T>(_client, q => _query(q).OrderByDescending(key));
        }

        public List<T> ToList()
        {
            return Run(q => q.ToList());
        }

        /// <summary>第一行, 没有时为 null</summary>
        public T First()
        {
            return Run(q => q.FirstOrDefault());
        }

        public bool Any()
        {
            return Run(q => q.Any());
        }

        public Task<List<T>> ToListAsync()
        {
            return RunAsync(q => q.ToListAsync());
        }

        /// <summary>第一行, 没有时为 null</summary>
        public Task<T> FirstAsync()
        {
            return RunAsync(q => q.FirstOrDefaultAsync());
        }

        public Task<bool> AnyAsync()
        {
            return RunAsync(q => q.AnyAsync());
        }

        /// <summary>取一页 (pageIndex 从 1 起), 全部行数写入 <paramref name="totalNumber"/></summary>
        public Task<List<T>> ToPageListAsync(int pageIndex, int pageSize, RefAsync<int> totalNumber)
        {
            return RunAsync(async q =>
            {
                totalNumber.Value = await q.CountAsync();
                return await q.Skip((Math.Max(pageIndex, 1) - 1) * pageSize).Take(pageSize).ToListAsync();
            });
        }

        private TResult Run<TResult>(Func<IQueryable<T>, TResult> execute)
        {
            using var db = _client.Open();
            return execute(_query(db.GetTable<T>()));
        }

        private async Task<TResult> RunAsync<TResult>(Func<IQueryable<T>, Task<TResult>> execute)
        {
            await using var db = _client.Open();
            return await execute(_query(db.GetTable<T>()));
        }
    }
}
