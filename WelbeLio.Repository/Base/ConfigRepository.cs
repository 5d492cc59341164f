/*
 * Repository base for tables that hold one configuration row, read as the first row and updated
 * without a key.
 */
using System.Threading.Tasks;
using SqlSugar;
using WelbeLio.IRepository.Base;

namespace WelbeLio.Repository.Base
{
    /// <summary>
    /// 单行配置表的仓储
    /// </summary>
    public abstract class ConfigRepository<TEntity> : BaseRepository<TEntity>, IConfigRepository<TEntity> where TEntity : class, new()
    {
        protected ConfigRepository(SqlSugarClient db) : base(db)
        {
        }

        public Task<TEntity> GetConfigAsync()
        {
            // Takes the first row with no ordering, since the table is meant to hold one row.
            return Db.Queryable<TEntity>().FirstAsync();
        }

        public Task<bool> InsertConfigAsync(TEntity entity)
        {
            return InsertAsync(entity);
        }

        public Task<bool> UpdateConfigAsync(TEntity entity)
        {
            // x => true matches every row, so with more than one row all of them take these
            // values.
            return UpdateByAsync(entity, x => true);
        }
    }
}
