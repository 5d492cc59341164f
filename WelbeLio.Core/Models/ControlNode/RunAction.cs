/*
 * Pairs a run flag with the next point to head for.
 */
using WelbeLio.Common.BaseElement;

namespace WelbeLio.Core.Models.ControlNode
{
    public  class RunAction
    {
        public bool IsRunAction { get; set; }
        public Point NextPoint { get; set; }
    }
}
