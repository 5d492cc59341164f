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
        protected readonly SqlSugarClient Db;

        protected BaseRepository(SqlSugarClient db)
        {
            Db = db;
        }

        public Task<bool> IsAnyAsync(Expression<Func<TEntity, bool>> predicate = null) => Where(predicate).AnyAsync();

        public List<TEntity> Query() => Db.Queryable<TEntity>().ToList();

        public Task<List<TEntity>> QueryAsync(Expression<Func<TEntity, bool>> predicate = null) => Where(predicate).ToListAsync();

        public TEntity QuerySingle(Expression<Func<TEntity, bool>> predicate) => Where(predicate).First();

        public Task<TEntity> QuerySingleAsync(Expression<Func<TEntity, bool>> predicate) => Where(predicate).FirstAsync();

        public Task<List<TEntity>> QueryPageListAsync(int page, int pageSize, RefAsync<int> totalCount)
            => Db.Queryable<TEntity>().ToPageListAsync(page, pageSize, totalCount);

        public bool Insert(TEntity entity) => Db.Insert(entity) > 0;

        public async Task<bool> InsertAsync(TEntity entity) => await Db.InsertAsync(entity) > 0;

        public async Task<bool> UpdateAsync(TEntity entity) => await Db.UpdateAsync(entity) > 0;

        public bool Update(Expression<Func<TEntity, TEntity>> columns, Expression<Func<TEntity, bool>> where) => Db.Update(columns, where) > 0;

        public async Task<bool> UpdateAsync(Expression<Func<TEntity, TEntity>> columns, Expression<Func<TEntity, bool>> where)
            => await Db.UpdateAsync(columns, where) > 0;

        public bool Delete(Expression<Func<TEntity, bool>> where) => Db.Delete(where) > 0;

        public async Task<bool> DeleteAsync(Expression<Func<TEntity, bool>> where) => await Db.DeleteAsync(where) > 0;

        /// <summary>
        /// 用 entity 的值修改满足条件的那一行, 保留该行的主键和创建人/创建时间
        /// </summary>
        protected async Task<bool> UpdateByAsync(TEntity entity, Expression<Func<TEntity, bool>> where)
            => await Db.UpdateWhereAsync(entity, where, nameof(EntityAudit.CreatorUserName), nameof(EntityAudit.CreationTime)) > 0;

        /// <summary>
        /// 当前地图名 (map_current), 未设置时为 null
        /// </summary>
        protected string CurrentMapName => Db.Queryable<CurrentMapEntity>().First()?.MapName;

        private SugarQueryable<TEntity> Where(Expression<Func<TEntity, bool>> predicate)
            => predicate == null ? Db.Queryable<TEntity>() : Db.Queryable<TEntity>().Where(predicate);
    }
}
