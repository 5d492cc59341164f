/*
 * Status snapshot of one vehicle, mapped to and from JSON through Newtonsoft attributes, so each
 * property is tied to an explicit key rather than to its C# name. It holds identity and connection
 * details (id, ip, port), pose and motion (x, y, angle, speed), charge level, the current task id
 * and a set of state flags and codes.
 */
using Newtonsoft.Json;

namespace WelbeLio.Dto.Agv
{
    public class AgvHeartbeatDto
    {
        [JsonProperty("carId")]
        public int CarId { get; set; }

        [JsonProperty("ip")]
        public string Ip { get; set; }

        [JsonProperty("port")]
        public int Port { get; set; }

        [JsonProperty("isConn")]
        public bool IsConn { get; set; }

        [JsonProperty("x")]
        public double X { get; set; }

        [JsonProperty("y")]
        public double Y { get; set; }

        /// <summary>
        /// The C# name is Aangle, but the JSON key is "angle", so renaming the property leaves the
        /// wire format unchanged.
        /// </summary>
        [JsonProperty("angle")]
        public double Aangle { get; set; }

        [JsonProperty("speed")]
        public double Speed { get; set; }

        [JsonProperty("electricity")]
        public double Electricity { get; set; }
        [JsonProperty("taskId")]
        public string TaskId { get; set; }
        [JsonProperty("carStatus")]
        public int CarStatus { get; set; }
        /// <summary>
        /// From here on several keys are PascalCase ("StatusUI", "DropNode", "IsCrashStop",
        /// "LineColor", "AgvCollion", "TrfficStop") while the rest are camelCase. When serializing,
        /// Newtonsoft writes these exact spellings, so a consumer must use them as they stand.
        /// </summary>
        [JsonProperty("StatusUI")]
        public int StatusUI { get; set; }
        [JsonProperty("isDispatcher")]
        public bool IsDispatcher { get; set; } = false;
        [JsonProperty("isPause")]
        public bool IsPause { get; set; } = false;
        [JsonProperty("isCharging")]
        public bool IsCharging { get; set; }
        [JsonProperty("isStandby")]
        public bool IsStandby { get; set; }
        [JsonProperty("haveGoods")]
        public bool HaveGoods { get; set; }
        [JsonProperty("carModel")]
        public int CarModel { get; set; }
        [JsonProperty("isException")]
        public bool IsException { get; set; }
        [JsonProperty("errorCode")]
        public string ErrorCode { get; set; }
        [JsonProperty("goodsLength")]
        public double GoodsLength { get; set; } = 0D;
        /// <summary>
        /// Defaults to an empty string, not null, so a heartbeat built without a drop node still
        /// carries a string value.
        /// </summary>
        [JsonProperty("DropNode")]
        public string DropNode { get; set; } = "";
        [JsonProperty("IsCrashStop")]
        public bool IsCrashStop { get; set; }
        [JsonProperty("LineColor")]
        public string LineColor { get; set; }
        [JsonProperty("AgvCollion")]
        public string AgvCollion { get; set; }
        [JsonProperty("TrfficStop")]
        public bool TrfficStop { get; set; }   
    }
}
