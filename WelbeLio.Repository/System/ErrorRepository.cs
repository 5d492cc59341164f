/*
 * Plain repository for system error rows, with all behaviour from BaseRepository.
 */
using SqlSugar;
using WelbeLio.Entity.System;
using WelbeLio.IRepository.System;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.System
{
    public class ErrorRepository : BaseRepository<ErrorEntity>, IErrorRepository
    {
        public ErrorRepository(SqlSugarClient db) : base(db)
        {
        }
    }
}
