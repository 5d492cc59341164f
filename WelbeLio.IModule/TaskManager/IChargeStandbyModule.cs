/*
 * Switches for automatic charging and standby, plus the call that initializes that automation.
 */
namespace WelbeLio.IModule.TaskManager
{
    /// <summary>
    /// 自动充电与自动待命
    /// </summary>
    public interface IChargeStandbyModule
    {
        bool AutoChargeEnable { get; set; }

        bool AutoStandbyEnable { get; set; }

        void AutoChargeAndStandByInit();
    }
}
