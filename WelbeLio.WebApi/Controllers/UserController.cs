/*
 * Serves user accounts at api/user: listing, fetching, adding and deleting users by name, logging
 * in and changing a password. Every action forwards to IUserService and returns its response
 * object, so validation and password checks live there.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.Dto.System;
using WelbeLio.IService.System;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 用户接口: api/user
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

        /// <summary>
        /// 获取用户列表
        /// </summary>
        [HttpGet]
        public Task<IResponseDto<IEnumerable<UserLoginDto>>> GetAll()
        {
            // The list, Add and Login all use UserLoginDto, the type that MappingProfile maps both
            // ways with UserEntity.
            return _userService.GetUsersAsync();
        }

        /// <summary>
        /// 获取用户
        /// </summary>
        [HttpGet("{userName}")]
        public Task<IResponseDto<UserLoginDto>> Get([FromRoute] string userName)
        {
            return _userService.GetUserAsync(userName);
        }

        /// <summary>
        /// 添加用户
        /// </summary>
        [HttpPost]
        public Task<IResponseDto> Add([FromBody] UserLoginDto user)
        {
            return _userService.AddUserAsync(user);
        }

        /// <summary>
        /// 删除用户
        /// </summary>
        [HttpDelete("{userName}")]
        public Task<IResponseDto> Delete([FromRoute] string userName)
        {
            return _userService.DeleteUserAsync(userName);
        }

        /// <summary>
        /// 用户登录
        /// </summary>
        [HttpPost("login")]
        public Task<IResponseDto> Login([FromBody] UserLoginDto user)
        {
            // Login answers POST api/user/login, while a GET on that path still reaches Get for a
            // user named login. Its result carries no typed data.
            return _userService.LoginAsync(user);
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        [HttpPut("{userName}/password")]
        public Task<IResponseDto> ModifyPwd([FromRoute] string userName, [FromBody] UserModifyPwdDto userModifyPwd)
        {
            // The account is named by the route, and the body DTO is passed alongside it.
            return _userService.ModifyPwdAsync(userName, userModifyPwd);
        }
    }
}
