/*
 * Names a straight segment given by a start and an end point.
 */
using WelbeLio.Common.BaseElement;

namespace WelbeLio.Core.Models
{
    public class LinePath
    {
        public string LineName { get; set; }
        public Point Start { get; set; }
        public Point End { get; set; }
    }
}
