/*
 * Per-car repository for CarBaseConfigEntity, addressing each car's row by its CarId column.
 */
using SqlSugar;
using WelbeLio.Entity.Config;
using WelbeLio.IRepository.Config;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.Config
{
    public class CarBaseConfigRepository : CarConfigRepository<CarBaseConfigEntity>, ICarBaseConfigRepository
    {
        public CarBaseConfigRepository(SqlSugarClient db) : base(db, x => x.CarId)
        {
        }
    }
}
