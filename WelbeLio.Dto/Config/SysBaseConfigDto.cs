/*
 * System settings: how many days of logs to keep, an automatic IP lookup switch, and DTU enable
 * and port.
 */
using System.ComponentModel.DataAnnotations;

namespace WelbeLio.Dto.Config
{
    public class SysBaseConfigDto
    {
        /// <summary>
        /// Must lie between 1 and 100 and defaults to 7, so 0 fails validation.
        /// </summary>
        [Range(1,100)]
        public int LogClearDays { get; set; } = 7;

        public bool AutoGetIpEnable { get; set; } = false;

        public bool DTUEnable { get; set; } = false;

        public string DTUPort { get; set; }
    }
}
