// Stand-in for SqlSugarCore's SqlSugarClient (not served here): only the calls the repositories make.
// The SQL work is done by linq2db over SQLite (Microsoft.Data.Sqlite). Table and column names, key, identity,
// nullable and ignored columns come from SugarTable / SugarColumn (SugarMetadataReader.cs).
// Every call opens its own DataConnection, so one client serves background threads and requests at the same time.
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
    /// <summary>Database client: queries, insert, update, delete and table creation.</summary>
    public class SqlSugarClient
    {
        private readonly DataOptions _options;

        /// <param name="connectionString">SQLite connection string, e.g. "Data Source=welbelio.db".</param>
        public SqlSugarClient(string connectionString)
        {
            var mappingSchema = new MappingSchema();
            mappingSchema.AddMetadataReader(new SugarMetadataReader());
            _options = new DataOptions().UseSQLite(connectionString, SQLiteProvider.Microsoft).UseMappingSchema(mappingSchema);
        }

        internal DataConnection Open() => new DataConnection(_options);

        public SugarQueryable<T> Queryable<T>() where T : class => new SugarQueryable<T>(this, q => q);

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

        /// <summary>Updates the row with the entity's key.</summary>
        public async Task<int> UpdateAsync<T>(T entity) where T : class
        {
            await using var db = Open();
            return await db.UpdateAsync(entity);
        }

        /// <summary>Sets the columns given in <paramref name="columns"/> on every row matching <paramref name="where"/>.</summary>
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
        /// Writes the entity's values into the first row matching <paramref name="where"/>; the key and
        /// <paramref name="ignoreColumns"/> keep the row's values (they are copied into the entity).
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

        /// <summary>Creates the missing table of every class with [SugarTable] in the assembly.</summary>
        public void InitTables(Assembly assembly)
        {
            using var db = Open();
            var createTable = typeof(SqlSugarClient).GetMethod(nameof(CreateTable), BindingFlags.NonPublic | BindingFlags.Static);
            foreach (var type in assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && t.GetCustomAttribute<SugarTable>() != null))
            {
                createTable.MakeGenericMethod(type).Invoke(null, new object[] { db });
            }
        }

        private static void CreateTable<T>(DataConnection db) where T : class
        {
            db.CreateTable<T>(tableOptions: TableOptions.CreateIfNotExists);
        }
    }

    /// <summary>A query on one table, run on its own connection when a result is asked for.</summary>
    public class SugarQueryable<T> where T : class
    {
        private readonly SqlSugarClient _client;
        private readonly Func<IQueryable<T>, IQueryable<T>> _query;

        internal SugarQueryable(SqlSugarClient client, Func<IQueryable<T>, IQueryable<T>> query)
        {
            _client = client;
            _query = query;
        }

        public SugarQueryable<T> Where(Expression<Func<T, bool>> predicate) => new SugarQueryable<T>(_client, q => _query(q).Where(predicate));

        public SugarQueryable<T> OrderByDescending<TKey>(Expression<Func<T, TKey>> key) => new SugarQueryable<T>(_client, q => _query(q).OrderByDescending(key));

        public List<T> ToList() => Run(q => q.ToList());

        /// <summary>The first row, or null.</summary>
        public T First() => Run(q => q.FirstOrDefault());

        public bool Any() => Run(q => q.Any());

        public Task<List<T>> ToListAsync() => RunAsync(q => q.ToListAsync());

        /// <summary>The first row, or null.</summary>
        public Task<T> FirstAsync() => RunAsync(q => q.FirstOrDefaultAsync());

        public Task<bool> AnyAsync() => RunAsync(q => q.AnyAsync());

        /// <summary>One page (pageIndex from 1) and the count of all rows in <paramref name="totalNumber"/>.</summary>
        public Task<List<T>> ToPageListAsync(int pageIndex, int pageSize, RefAsync<int> totalNumber) => RunAsync(async q =>
        {
            totalNumber.Value = await q.CountAsync();
            return await q.Skip((Math.Max(pageIndex, 1) - 1) * pageSize).Take(pageSize).ToListAsync();
        });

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
