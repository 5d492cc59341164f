/*
 * Generic single-table data access that every repository here derives from. It wraps one injected
 * SqlSugarClient and offers query, insert, update and delete in synchronous and asynchronous
 * forms. Each write turns the affected-row count into a bool that is true when at least one row
 * changed. Subclasses build their own lookups from the protected Db, UpdateByAsync and
 * CurrentMapName.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SqlSugar;
using WelbeLio.Entity.Base;
using WelbeLio.Entity.Map;
using WelbeLio.IRepository.Base;

namespace WelbeLio.Repository.Base
{
    /// <summary>
    /// 仓储基类: 单表的查询/增/删/改
    /// </summary>
    public abstract class BaseRepository<TEntity> : IBaseRepository<TEntity> where TEntity : class, new()
    {
        /// <summary>
        /// One client shared by every call of this repository and its subclasses; it is never
        /// replaced after construction.
        /// </summary>
        protected readonly SqlSugarClient Db;

        protected BaseRepository(SqlSugarClient db)
        {
            Db = db;
        }

        /// <summary>
        /// A null predicate checks the whole table, so IsAnyAsync() is true as soon as the table
        /// has any row.
        /// </summary>
        public Task<bool> IsAnyAsync(Expression<Func<TEntity, bool>> predicate = null)
        {
            return Where(predicate).AnyAsync();
        }

        /// <summary>
        /// Loads the whole table synchronously with no filter.
        /// </summary>
        public List<TEntity> Query()
        {
            return Db.Queryable<TEntity>().ToList();
        }

        public Task<List<TEntity>> QueryAsync(Expression<Func<TEntity, bool>> predicate = null)
        {
            return Where(predicate).ToListAsync();
        }

        public TEntity QuerySingle(Expression<Func<TEntity, bool>> predicate)
        {
            // Returns the first matching row; callers across these repositories treat the result
            // as null when nothing matches.
            return Where(predicate).First();
        }

        public Task<TEntity> QuerySingleAsync(Expression<Func<TEntity, bool>> predicate)
        {
            return Where(predicate).FirstAsync();
        }

        public Task<List<TEntity>> QueryPageListAsync(int page, int pageSize, RefAsync<int> totalCount)
        {
            // No filter or ordering is applied, so the order of rows across pages is up to the
            // database.
            return Db.Queryable<TEntity>().ToPageListAsync(page, pageSize, totalCount);
        }

        public bool Insert(TEntity entity)
        {
            // False when nothing was written.
            return Db.Insert(entity) > 0;
        }

        public async Task<bool> InsertAsync(TEntity entity)
        {
            return await Db.InsertAsync(entity) > 0;
        }

        public async Task<bool> UpdateAsync(TEntity entity)
        {
            return await Db.UpdateAsync(entity) > 0;
        }

        public bool Update(Expression<Func<TEntity, TEntity>> columns, Expression<Func<TEntity, bool>> where)
        {
            // The columns expression is an object initializer naming only the columns to set; it
            // returns false when the where clause matched no row, which callers use to fall back
            // to an insert.
            return Db.Update(columns, where) > 0;
        }

        public async Task<bool> UpdateAsync(Expression<Func<TEntity, TEntity>> columns, Expression<Func<TEntity, bool>> where)
        {
            return await Db.UpdateAsync(columns, where) > 0;
        }

        public bool Delete(Expression<Func<TEntity, bool>> where)
        {
            return Db.Delete(where) > 0;
        }

        public async Task<bool> DeleteAsync(Expression<Func<TEntity, bool>> where)
        {
            return await Db.DeleteAsync(where) > 0;
        }

        /// <summary>
        /// 用 entity 的值修改满足条件的那一行, 保留该行的主键和创建人/创建时间
        /// </summary>
        protected async Task<bool> UpdateByAsync(TEntity entity, Expression<Func<TEntity, bool>> where)
        {
            // The where clause, not the entity's key, selects the rows, so every matching row
            // takes the entity's values; false means no row matched.
            return await Db.UpdateWhereAsync(entity, where, nameof(EntityAudit.CreatorUserName), nameof(EntityAudit.CreationTime)) > 0;
        }

        /// <summary>
        /// 当前地图名 (map_current), 未设置时为 null
        /// </summary>
        protected string CurrentMapName
        {
            get
            {
                // Runs a query on each read, takes the first row, and gives null when the table is
                // empty.
                return Db.Queryable<CurrentMapEntity>().First()?.MapName;
            }
        }

        /// <summary>
        /// Shared by IsAnyAsync, QueryAsync and the single-row queries so that a null predicate
        /// means no filter.
        /// </summary>
        private SugarQueryable<TEntity> Where(Expression<Func<TEntity, bool>> predicate)
        {
            if (predicate == null)
            {
                return Db.Queryable<TEntity>();
            }
            return Db.Queryable<TEntity>().Where(predicate);
        }
    }
}
