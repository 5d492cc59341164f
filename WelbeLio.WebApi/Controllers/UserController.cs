using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.Dto.System;
using WelbeLio.IService.System;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 用户: api/user
    /// </summary>
    [ApiController]
    [Route("api/user")]
    public class UserController : ControllerBase
    {
        private readonly IUserService _userService;

        public UserController(IUserService userService)
        {
            _userService = userService;
        }

        [HttpGet]
        public Task<IResponseDto<IEnumerable<UserLoginDto>>> GetAll() => _userService.GetUsersAsync();

        [HttpGet("{userName}")]
        public Task<IResponseDto<UserLoginDto>> Get([FromRoute] string userName) => _userService.GetUserAsync(userName);

        [HttpPost]
        public Task<IResponseDto> Add([FromBody] UserLoginDto user) => _userService.AddUserAsync(user);

        [HttpDelete("{userName}")]
        public Task<IResponseDto> Delete([FromRoute] string userName) => _userService.DeleteUserAsync(userName);

        [HttpPost("login")]
        public Task<IResponseDto> Login([FromBody] UserLoginDto user) => _userService.LoginAsync(user);

        [HttpPut("{userName}/password")]
        public Task<IResponseDto> ModifyPwd([FromRoute] string userName, [FromBody] UserModifyPwdDto userModifyPwd) => _userService.ModifyPwdAsync(userName, userModifyPwd);
    }
}
