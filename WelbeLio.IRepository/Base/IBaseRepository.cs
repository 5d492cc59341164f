/*
 * Declares generic single-table data access, with filters and column updates passed as expression
 * trees that a query provider can translate. Most operations have both sync and async forms, and
 * every write reports success as a bool.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SqlSugar;

namespace WelbeLio.IRepository.Base
{
    /// <summary>
    /// 仓储基接口: 单表的查询/增/删/改
    /// </summary>
    public interface IBaseRepository<TEntity> where TEntity : class, new()
    {
        /// <summary>有无满足条件的行 (无条件: 表中有无行)</summary>
        Task<bool> IsAnyAsync(Expression<Func<TEntity, bool>> predicate = null);

        /// <summary>
        /// Takes no filter at all, unlike QueryAsync, whose predicate is optional.
        /// </summary>
        List<TEntity> Query();

        /// <summary>满足条件的行 (无条件: 全部)</summary>
        Task<List<TEntity>> QueryAsync(Expression<Func<TEntity, bool>> predicate = null);

        /// <summary>满足条件的第一行, 没有时为 null</summary>
        TEntity QuerySingle(Expression<Func<TEntity, bool>> predicate);

        Task<TEntity> QuerySingleAsync(Expression<Func<TEntity, bool>> predicate);

        /// <summary>分页 (page 从 1 起), totalCount 返回总行数</summary>
        Task<List<TEntity>> QueryPageListAsync(int page, int pageSize, RefAsync<int> totalCount);

        bool Insert(TEntity entity);

        Task<bool> InsertAsync(TEntity entity);

        /// <summary>按主键修改整行</summary>
        Task<bool> UpdateAsync(TEntity entity);

        /// <summary>修改满足条件的行的指定列: Update(x => new T { A = a }, x => x.Id == id)</summary>
        bool Update(Expression<Func<TEntity, TEntity>> columns, Expression<Func<TEntity, bool>> where);

        Task<bool> UpdateAsync(Expression<Func<TEntity, TEntity>> columns, Expression<Func<TEntity, bool>> where);

        /// <summary>
        /// Rows to delete are chosen only by the predicate, because this interface has no delete by
        /// entity or by key.
        /// </summary>
        bool Delete(Expression<Func<TEntity, bool>> where);

        Task<bool> DeleteAsync(Expression<Func<TEntity, bool>> where);
    }
}
