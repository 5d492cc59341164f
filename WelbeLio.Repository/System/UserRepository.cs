/*
 * Plain repository for user rows, with all behaviour from BaseRepository.
 */
using SqlSugar;
using WelbeLio.Entity.Auth;
using WelbeLio.IRepository.System;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.System
{
    public class UserRepository : BaseRepository<UserEntity>, IUserRepository
    {
        public UserRepository(SqlSugarClient db) : base(db)
        {
        }
    }
}
