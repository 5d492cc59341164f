/*
 * Declares the commands sent to cars, each asynchronous and returning a bool. Most take a car id,
 * some take a NetClientObject, and several come in both forms. The pause and slow-down commands
 * each pair with a restore command, and pause and restore also have Hand-prefixed variants.
 */
using System.Threading.Tasks;
using WelbeLio.Core.Models;

namespace WelbeLio.IModule.Communication
{
    /// <summary>
    /// 小车通信模块
    /// </summary>
    public interface ICommunicationModule
    {
        Task<bool> Connect(int carId);

        Task<bool> Connect(NetClientObject netClientObject);

        /// <summary>
        /// SendTask has no car-id form, so the caller must already hold the car's NetClientObject.
        /// </summary>
        Task<bool> SendTask(string taskId, string taskData, NetClientObject netClientObject);

        Task<bool> DeleteTask(string taskId, int carId);

        Task<bool> DeleteTask(string taskId, NetClientObject netClientObject);

        Task<bool> ForceCompleteTask(string taskId, int carId);

        Task<bool> PauseAGV(int carId);

        Task<bool> PauseAGV(NetClientObject netClientObject);

        Task<bool> HandPauseAGV(int carId);

        Task<bool> RestorePauseAGV(int carId);

        Task<bool> RestorePauseAGV(NetClientObject netClientObject);

        Task<bool> HandRestorePauseAGV(int carId);

        Task<bool> PauseTask(int carId);

        Task<bool> RestoreTaskPause(int carId);

        Task<bool> SlowDownAGV(int carId);

        Task<bool> RestoreSlowAGV(int carId);

        Task<bool> TaskDoneHandBack(string taskId, int carId);
    }
}
