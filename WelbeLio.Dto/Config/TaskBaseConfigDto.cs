/*
 * Task behaviour settings: an idle interval, charge and standby node radii, and switches for
 * several fork, standby and turn behaviours.
 */
using System.ComponentModel.DataAnnotations;

namespace WelbeLio.Dto.Config
{
    public class TaskBaseConfigDto
    {
        /// <summary>
        /// Limited to 0 to 600 and defaults to 5. The other fields in this class have no range
        /// check.
        /// </summary>
        [Range(0, 600)]
        public double FreeIntervalTime { get; set; } = 5;

        public double ChargeNodeRadius { get; set; } = 500;

        public double StandByNodeRadius { get; set; } = 500;

        public bool PickBackTineDownEnable { get; set; } = false;

        public bool StandByDeleteEnable { get; set; } = false;

        public bool CheakleaveEnable { get; set; } = false;

        public bool TineDownEnable { get; set; } = false;

        public bool GlobalTurnAheadEnable { get; set; } = false;

        /// <summary>
        /// Defaults to 0, next to GlobalTurnAheadEnable, which defaults to false.
        /// </summary>
        public double GlobalTurnAheadRadius { get; set; } = 0;
    }
}
