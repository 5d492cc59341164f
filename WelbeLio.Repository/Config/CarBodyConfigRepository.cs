/*
 * Per-car repository for CarBodyConfigEntity, addressing each car's row by its CarId column.
 */
using SqlSugar;
using WelbeLio.Entity.Config;
using WelbeLio.IRepository.Config;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.Config
{
    public class CarBodyConfigRepository : CarConfigRepository<CarBodyConfigEntity>, ICarBodyConfigRepository
    {
        public CarBodyConfigRepository(SqlSugarClient db) : base(db, x => x.CarId)
        {
        }
    }
}
