/*
 * Charging thresholds as percentages, each limited by Range to 0 to 100, plus an idle auto-charge
 * switch and a shared charge node with its vehicle ids.
 */
using System.ComponentModel.DataAnnotations;

namespace WelbeLio.Dto.Config
{
    public class ChargeConfigDto
    {
        /// <summary>
        /// Default limits are 30 for work, 70 for allowing work and 50 for free auto-charge. A
        /// value such as 120 fails validation.
        /// </summary>
        [Range(0, 100)]
        public double MinWorkElectricity { get; set; } = 30;

        [Range(0, 100)]
        public double AllowWorkPowerThreshold { get; set; } = 70;

        public bool FreeAutoChargeEnable { get; set; } = false;

        [Range(0, 100)]
        public double FreeAutoChargeThreshold { get; set; } = 50;

        public string ShareChargeNode { get; set; }

        /// <summary>
        /// Vehicle ids are held in one string, so the code that reads it has to parse it.
        /// </summary>
        public string ShareCarIds { get; set; }
    }
}
