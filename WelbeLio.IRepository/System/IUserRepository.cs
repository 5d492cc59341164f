/*
 * User repository that uses only the inherited base operations.
 */
using WelbeLio.Entity.Auth;
using WelbeLio.IRepository.Base;

namespace WelbeLio.IRepository.System
{
    public interface IUserRepository : IBaseRepository<UserEntity>
    {
    }
}
