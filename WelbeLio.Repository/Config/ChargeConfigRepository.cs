/*
 * Single-row repository for ChargeConfigEntity, with all behaviour from ConfigRepository.
 */
using SqlSugar;
using WelbeLio.Entity.Config;
using WelbeLio.IRepository.Config;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.Config
{
    public class ChargeConfigRepository : ConfigRepository<ChargeConfigEntity>, IChargeConfigRepository
    {
        public ChargeConfigRepository(SqlSugarClient db) : base(db)
        {
        }
    }
}
