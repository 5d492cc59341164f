/*
 * Single-row repository for SysBaseConfigEntity, with all behaviour from ConfigRepository.
 */
using SqlSugar;
using WelbeLio.Entity.Config;
using WelbeLio.IRepository.Config;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.Config
{
    public class SysBaseConfigRepository : ConfigRepository<SysBaseConfigEntity>, ISysBaseConfigRepository
    {
        public SysBaseConfigRepository(SqlSugarClient db) : base(db)
        {
        }
    }
}
