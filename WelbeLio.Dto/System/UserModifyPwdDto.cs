/*
 * Password change request: a required user name and required old and new passwords, each of at
 * most 20 characters.
 */
using System.ComponentModel.DataAnnotations;


namespace WelbeLio.Dto.System
{
    public class UserModifyPwdDto
    {
        [Required]
        public string UserName { get; set; }


        [Required]
        [MaxLength(20)]
        public string OldPassword { get; set; }


        [Required]
        [MaxLength(20)]
        public string NewPassword { get; set; }

    }
}
