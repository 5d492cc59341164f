using System.Collections.Generic;
using System.Threading.Tasks;
using WelbeLio.Entity.Config;
using WelbeLio.IRepository.Base;

namespace WelbeLio.IRepository.Config
{
    /// <summary>
    /// 每车一行的配置 (按 CarId)
    /// </summary>
    public interface ICarBodyConfigRepository : IBaseRepository<CarBodyConfigEntity>
    {
        Task<List<CarBodyConfigEntity>> GetConfigsAsync();

        /// <summary>该车的配置, 没有时为 null</summary>
        Task<CarBodyConfigEntity> GetConfigAsync(int carId);

        Task<bool> InsertConfigAsync(CarBodyConfigEntity entity);

        /// <summary>修改 entity.CarId 那辆车的配置</summary>
        Task<bool> UpdateConfigAsync(CarBodyConfigEntity entity);
    }
}
