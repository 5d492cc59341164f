/*
 * Sets and reads the read and write flags, each keyed by node name and task id. The updates return
 * success, and the queries return the flag value as an int.
 */
using WelbeLio.Entity.ControlNode;
using WelbeLio.IRepository.Base;

namespace WelbeLio.IRepository.ControlNode
{
    /// <summary>
    /// 与外部 PLC 交换读/写标志的表 (每个控制点一行)
    /// </summary>
    public interface IControlNodeInterfaceRepository : IBaseRepository<ControlNodeInterfaceEntity>
    {
        /// <summary>写控制点的任务号、读标志和地址</summary>
        bool UpdateReadFlag(string nodeName, string taskId, int readFlag, string flagAddress);

        /// <summary>控制点该任务的读标志 (无行时 0)</summary>
        int QueryReadFlag(string nodeName, string taskId);

        /// <summary>
        /// Write-flag twin of UpdateReadFlag, with the same parameters.
        /// </summary>
        bool UpdateWriteFlag(string nodeName, string taskId, int writeFlag, string flagAddress);

        int QueryWriteFlag(string nodeName, string taskId);
    }
}
