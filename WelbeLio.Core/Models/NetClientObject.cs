/*
 * Bundles what is held for each connected car: its socket client, car settings and live state, the
 * current task and the collision task, row progress indices, collision data and a cancellation
 * source for task tracking.
 */
using Cowboy.Sockets;
using WelbeLio.Core.Models.Agv;

namespace WelbeLio.Core.Models
{
    public class NetClientObject
    {
        public int CarId { get; set; } 
        public bool IsConn { get; set; }
        public CarModel CarModel { get; set; }
        public CarObject CarObject { get; set; }

        public Task.TaskModel TaskModel { get; set; }
        public TcpSocketSaeaClient Client { get; set; }

        public int TaskRowIndex { get; set; }
        public int PickIndex { get; set; } 
        public int DropIndex { get; set; } 
        public int DoneIndex { get; set; } 
        public int NeedStopIndex { get; set; }  
        public int AgvReceiveTask { get; set; }  
        public Task.TaskModel CollionTaskModel { get; set; }  
        /// <summary>
        /// Each object gets its own fresh token source. A source cannot be reset once it is
        /// cancelled, so tracking again needs a new one assigned here.
        /// </summary>
        public System.Threading.CancellationTokenSource TrackTaskCts { get; set; } = new System.Threading.CancellationTokenSource();
        public AgvCollionModel AgvCollionModel { get; set; }

    }
}
