using System.Collections.Generic;
using System.Threading.Tasks;
using WelbeLio.Entity.Config;
using WelbeLio.IRepository.Base;

namespace WelbeLio.IRepository.Config
{
    /// <summary>
    /// 每车一行的配置 (按 CarId)
    /// </summary>
    public interface ICarBaseConfigRepository : IBaseRepository<CarBaseConfigEntity>
    {
        Task<List<CarBaseConfigEntity>> GetConfigsAsync();

        /// <summary>该车的配置, 没有时为 null</summary>
        Task<CarBaseConfigEntity> GetConfigAsync(int carId);

        Task<bool> InsertConfigAsync(CarBaseConfigEntity entity);

        /// <summary>修改 entity.CarId 那辆车的配置</summary>
        Task<bool> UpdateConfigAsync(CarBaseConfigEntity entity);
    }
}
