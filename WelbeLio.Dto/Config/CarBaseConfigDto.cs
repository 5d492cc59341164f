/*
 * Base settings for one vehicle: its id, network address and port, charge and standby nodes,
 * charge angle, fork travel height, line colour and arc back length.
 */
using WelbeLio.Common.Attributes;
using System.ComponentModel.DataAnnotations;

namespace WelbeLio.Dto.Config
{
    public class CarBaseConfigDto
    {
        [PositiveInteger]
        public int CarId { get; set; }

        [RegularExpression(@"^(25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[0-9]{1,2})(\.(25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[0-9]{1,2})){3}$",
           ErrorMessage = "无效的IP地址")]
        [Required]
        public string Ip { get; set; }

        /// <summary>
        /// Falls back to 8182 when no port is given. A supplied port must pass PositiveInteger.
        /// </summary>
        [PositiveInteger]
        public int Port { get; set; } = 8182;

        public string ChargeNode { get; set; }

        public string StandByNode { get; set; }

        public double ChargeAngle { get; set; }

        /// <summary>
        /// Falls back to 300 when not supplied.
        /// </summary>
        public int WalkTineHeight { get; set; } = 300;


        public string LineColor { get; set; }

        public int ArcBackLength { get; set; } 
    }
}
