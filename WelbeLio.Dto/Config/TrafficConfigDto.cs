/*
 * Traffic control settings: a stop rate, a collision distance and a capacity stop distance, plus
 * display and storage avoidance flags.
 */
using System.ComponentModel.DataAnnotations;

namespace WelbeLio.Dto.Config
{
    public class TrafficConfigDto
    {
        /// <summary>
        /// Must lie between 0 and 1 and defaults to 0.8.
        /// </summary>
        [Range(0, 1)]
        public double StopRate { get; set; } = 0.8;

        public int CollisionDistance { get; set; } = 9000;

        public int CapacityStopDistance { get; set; } = 3000;

        public bool IsShowCollisionRegion { get; set; } = false;

        public bool StorageAvoidMainRoad { get; set; }
    }
}
