/*
 * Two config holders: one keeps a single Config value, the other keeps many keyed by TKey. Both
 * load asynchronously through ConfigInitAsync, which reports success as a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelbeLio.IData.Config
{
    /// <summary>
    /// 单条配置 (字典表)
    /// </summary>
    public interface IConfigBase<TDto>
    {
        TDto Config { get; set; }

        Task<bool> ConfigInitAsync();

        void UpdateConfig(TDto config);
    }

    /// <summary>
    /// 按键 (小车编号) 存放的多条配置
    /// </summary>
    public interface IConfigsBase<TDto, TKey>
    {
        Task<bool> ConfigInitAsync();

        void AddConfig(TDto config);

        void DeleteConfig(TKey key);

        void UpdateConfig(TDto config, TKey key);

        TDto GetConfig(TKey key);
    }
}
