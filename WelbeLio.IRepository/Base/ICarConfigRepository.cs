using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelbeLio.IRepository.Base
{
    /// <summary>
    /// 每车一行的配置 (按 CarId)
    /// </summary>
    public interface ICarConfigRepository<TEntity> : IBaseRepository<TEntity> where TEntity : class, new()
    {
        Task<List<TEntity>> GetConfigsAsync();

        /// <summary>该车的配置, 没有时为 null</summary>
        Task<TEntity> GetConfigAsync(int carId);

        Task<bool> InsertConfigAsync(TEntity entity);

        /// <summary>修改 entity 那辆车的配置</summary>
        Task<bool> UpdateConfigAsync(TEntity entity);
    }
}
