/*
 * Map line between two points, tagged with its map and floor, with type, traffic, direction and
 * speed settings plus stop, rotation, accuracy and vehicle id fields. It is exposed through the
 * IMap and IFloor interfaces.
 */
using System.ComponentModel.DataAnnotations;
using WelbeLio.Common.Attributes;
using WelbeLio.Common.Interface.Map;

namespace WelbeLio.Dto.Map
{
    public class LineDto : IMap,IFloor
    {
        [Required]
        public string LineName { get; set; }

        [Required]
        public string MapName { get; set; }

        /// <summary>
        /// StartPoint and EndPoint are strings checked by the Point attribute.
        /// </summary>
        [Point]
        public string StartPoint { get; set; }

        [Point]
        public string EndPoint { get; set; }

        public int LineType { get; set; }

        public int TrafficType { get; set; }

        public int Direction { get; set; }

        /// <summary>
        /// SD and Floor both fall back to 1 when not supplied.
        /// </summary>
        public int SD { get; set; } = 1;
        public int Floor { get; set; } = 1;

        public string LineColor { get; set; }

        public double LineThick { get; set; }

        /// <summary>
        /// Allows 0 to 9999 with a default of 50, while MinSpeed allows only 0 to 100 with a
        /// default of 3. Nothing checks the two against each other.
        /// </summary>
        [Range(0, 9999)]
        public double MaxSpeed { get; set; } = 50;
         
        [Range(0,100)]
        public double MinSpeed { get; set; } = 3;

        public int AnticollisionType { get; set; }

        public int NeedStop { get; set; }

        public int Rotation { get; set; }

        /// <summary>
        /// Falls back to 2 when not supplied.
        /// </summary>
        public int TargetAccuracy { get; set; } = 2;

        /// <summary>
        /// Vehicle ids are held in one string, so the code that reads it has to parse it.
        /// </summary>
        public string CarIds { get; set; }

        public int MapNum { get; set; }
    }
}
