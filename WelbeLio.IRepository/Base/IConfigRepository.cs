using System.Threading.Tasks;

namespace WelbeLio.IRepository.Base
{
    /// <summary>
    /// 单行配置表的仓储
    /// </summary>
    public interface IConfigRepository<TEntity> : IBaseRepository<TEntity> where TEntity : class, new()
    {
        /// <summary>配置行, 没有时为 null</summary>
        Task<TEntity> GetConfigAsync();

        Task<bool> InsertConfigAsync(TEntity entity);

        /// <summary>用 entity 的值修改配置行 (保留其主键和创建信息)</summary>
        Task<bool> UpdateConfigAsync(TEntity entity);
    }
}
