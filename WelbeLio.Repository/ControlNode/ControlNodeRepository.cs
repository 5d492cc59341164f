/*
 * Plain repository for control node rows, with all behaviour from BaseRepository.
 */
using SqlSugar;
using WelbeLio.Entity.ControlNode;
using WelbeLio.IRepository.ControlNode;
using WelbeLio.Repository.Base;

namespace WelbeLio.Repository.ControlNode
{
    public class ControlNodeRepository : BaseRepository<ControlNodeEntity>, IControlNodeRepository
    {
        public ControlNodeRepository(SqlSugarClient db) : base(db)
        {
        }
    }
}
