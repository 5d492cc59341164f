using System.Collections.Generic;
using System.Threading.Tasks;
using SqlSugar;
using WelbeLio.Entity.Config;
using WelbeLio.IRepository.Config;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.Config
{
    public class CarBaseConfigRepository : BaseRepository<CarBaseConfigEntity>, ICarBaseConfigRepository
    {
        public CarBaseConfigRepository(SqlSugarClient db) : base(db)
        {
        }

        public Task<List<CarBaseConfigEntity>> GetConfigsAsync()
        {
            return QueryAsync();
        }

        public Task<CarBaseConfigEntity> GetConfigAsync(int carId)
        {
            return QuerySingleAsync(x => x.CarId == carId);
        }

        public Task<bool> InsertConfigAsync(CarBaseConfigEntity entity)
        {
            return InsertAsync(entity);
        }

        public Task<bool> UpdateConfigAsync(CarBaseConfigEntity entity)
        {
            return UpdateByAsync(entity, x => x.CarId == entity.CarId);
        }
    }
}
