/*
 * Login request with a required user name and a required password of at most 20 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace WelbeLio.Dto.System
{
    public class UserLoginDto
    {
        [Required]
        public string UserName { get; set; }


        [Required]
        [MaxLength(20)]
        public string Password { get; set; }

    }
}
