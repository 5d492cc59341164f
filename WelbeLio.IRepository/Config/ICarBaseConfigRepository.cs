/*
 * Per-car base configuration repository with no members of its own.
 */
using WelbeLio.Entity.Config;
using WelbeLio.IRepository.Base;

namespace WelbeLio.IRepository.Config
{
    public interface ICarBaseConfigRepository : ICarConfigRepository<CarBaseConfigEntity>
    {
    }
}
