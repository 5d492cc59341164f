/*
 * Works per car id: connect, join or leave the dispatcher, two kinds each of pause and restore,
 * slow down and restore speed, and reassign, optionally by force. The Task<bool> calls report
 * success, and a separate call starts the heartbeat caching thread.
 */
using System.Threading.Tasks;

namespace WelbeLio.IModule.AgvManager
{
    /// <summary>
    /// 车辆管理模块
    /// </summary>
    public interface IAgvManagerModule
    {
        /// <summary>
        /// 缓存 AGV 心跳到数据库 (后台线程)
        /// </summary>
        void CacheAgvHeartbeatDataThreadInit();

        Task<bool> Connect(int carId);

        void JoinDispatcher(int carId);

        void LostDispatcher(int carId);

        Task<bool> PauseAGV(int carId);

        Task<bool> HandPauseAGV(int carId);

        Task<bool> RestorePauseAGV(int carId);

        Task<bool> HandRestorePauseAGV(int carId);

        Task<bool> SlowDownAGV(int carId);

        Task<bool> RestoreSlowAGV(int carId);

        Task<bool> ReAssignCarAsync(int carId, bool IsForce);
    }
}
