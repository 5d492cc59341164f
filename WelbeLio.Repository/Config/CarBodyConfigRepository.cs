using System.Collections.Generic;
using System.Threading.Tasks;
using SqlSugar;
using WelbeLio.Entity.Config;
using WelbeLio.IRepository.Config;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.Config
{
    public class CarBodyConfigRepository : BaseRepository<CarBodyConfigEntity>, ICarBodyConfigRepository
    {
        public CarBodyConfigRepository(SqlSugarClient db) : base(db)
        {
        }

        public Task<List<CarBodyConfigEntity>> GetConfigsAsync() => QueryAsync();

        public Task<CarBodyConfigEntity> GetConfigAsync(int carId) => QuerySingleAsync(x => x.CarId == carId);

        public Task<bool> InsertConfigAsync(CarBodyConfigEntity entity) => InsertAsync(entity);

        public Task<bool> UpdateConfigAsync(CarBodyConfigEntity entity) => UpdateByAsync(entity, x => x.CarId == entity.CarId);
    }
}
