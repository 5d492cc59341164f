/*
 * Keeps one row per control node name holding the task id, the flag address and separate read and
 * write flags. Each setter updates the node's row first and inserts one only when that update
 * matched nothing. The getters look a row up by node and task together and read a missing row as
 * 0.
 */
using SqlSugar;
using WelbeLio.Entity.ControlNode;
using WelbeLio.IRepository.ControlNode;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.ControlNode
{
    /// <summary>
    /// 与外部 PLC 交换读/写标志: 程序写 0 (清) / 1 (请求), PLC 完成后写 2; 控制点还没有行时插入一行
    /// </summary>
    public class ControlNodeInterfaceRepository : BaseRepository<ControlNodeInterfaceEntity>, IControlNodeInterfaceRepository
    {
        public ControlNodeInterfaceRepository(SqlSugarClient db) : base(db)
        {
        }

        public bool UpdateReadFlag(string nodeName, string taskId, int readFlag, string flagAddress)
        {
            // Matches on node name only, so the row is taken over by the new task id and address;
            // WriteFlag is left untouched.
            if (Update(x => new ControlNodeInterfaceEntity { TaskID = taskId, ReadFlag = readFlag, FlagAddress = flagAddress }, x => x.NodeName == nodeName))
            {
                return true;
            }
            // No row existed for this node, so one is inserted; WriteFlag keeps the entity's
            // default value.
            return Insert(new ControlNodeInterfaceEntity { NodeName = nodeName, TaskID = taskId, ReadFlag = readFlag, FlagAddress = flagAddress });
        }

        public int QueryReadFlag(string nodeName, string taskId)
        {
            // The task id must match as well, so a row still holding another task's id reads as 0,
            // the same as no row.
            return QuerySingle(x => x.NodeName == nodeName && x.TaskID == taskId)?.ReadFlag ?? 0;
        }

        public bool UpdateWriteFlag(string nodeName, string taskId, int writeFlag, string flagAddress)
        {
            // Same upsert as UpdateReadFlag, but it sets WriteFlag and leaves ReadFlag untouched.
            if (Update(x => new ControlNodeInterfaceEntity { TaskID = taskId, WriteFlag = writeFlag, FlagAddress = flagAddress }, x => x.NodeName == nodeName))
            {
                return true;
            }
            return Insert(new ControlNodeInterfaceEntity { NodeName = nodeName, TaskID = taskId, WriteFlag = writeFlag, FlagAddress = flagAddress });
        }

        public int QueryWriteFlag(string nodeName, string taskId)
        {
            // 0 both when the node has no row and when the row belongs to another task.
            return QuerySingle(x => x.NodeName == nodeName && x.TaskID == taskId)?.WriteFlag ?? 0;
        }
    }
}
