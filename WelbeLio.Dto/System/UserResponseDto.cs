/*
 * User info returned to clients: the user name and an integer role.
 */
namespace WelbeLio.Dto.System
{
    public class UserResponseDto
    {
        public string UserName { get; set; }

        public int Role { get; set; }
    }
}
