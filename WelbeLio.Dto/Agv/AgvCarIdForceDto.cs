/*
 * Vehicle-id request that adds an IsForce flag, which is false unless the client sends it.
 */
namespace WelbeLio.Dto.Agv
{
    public class AgvCarIdForceDto:AgvCarIdDto
    {
        public bool IsForce { get; set; } = false;
    }
}
