/*
 * Charge status constants for CarObject.IsCharging: 0 means not charging and 1 means charging.
 */
namespace WelbeLio.Core.Models.Config.Car
{
    public static class CarConst
    {
        /// <summary>未充电 (CarObject.IsCharging)</summary>
        public const int ChargeStatus_No = 0;

        /// <summary>充电中</summary>
        public const int ChargeStatus_Yes = 1;
    }
}
