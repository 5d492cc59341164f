/*
 * Control-node repository that uses only the inherited base operations.
 */
using WelbeLio.Entity.ControlNode;
using WelbeLio.IRepository.Base;

namespace WelbeLio.IRepository.ControlNode
{
    public interface IControlNodeRepository : IBaseRepository<ControlNodeEntity>
    {
    }
}
