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

        public Task<List<CarBodyConfigEntity>> GetConfigsAsync()
        {
            return QueryAsync();
        }

        public Task<CarBodyConfigEntity> GetConfigAsync(int carId)
        {
            return QuerySingleAsync(x => x.CarId == carId);
        }

        public Task<bool> InsertConfigAsync(CarBodyConfigEntity entity)
        {
            return InsertAsync(entity);
        }

        public Task<bool> UpdateConfigAsync(CarBodyConfigEntity entity)
        {
            return UpdateByAsync(entity, x => x.CarId == entity.CarId);
        }
    }
}
