/*
 * Single-row traffic config repository that adds a synchronous GetConfig beside the inherited
 * async GetConfigAsync.
 */
using WelbeLio.Entity.Config;
using WelbeLio.IRepository.Base;

namespace WelbeLio.IRepository.Config
{
    public interface ITrafficConfigRepository : IConfigRepository<TrafficConfigEntity>
    {
        /// <summary>配置行, 没有时为 null</summary>
        TrafficConfigEntity GetConfig();
    }
}
