/*
 * A value type that groups a line's ordered points with its name, type, floor and reversibility.
 */
using WelbeLio.Common.BaseElement;
using System.Collections.Generic;

namespace WelbeLio.Core.Models
{
    public struct LineNode
    {
        public List<Point> nodes;
        public bool reversible;
        public string name;
        public int type;
        public int floor;
    }
}
