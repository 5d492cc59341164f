/*
 * Asynchronous contract for user accounts keyed by user name: add, delete, change a password,
 * fetch one or all users, and log in with a UserLoginDto, each result wrapped in IResponseDto.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.Dto.System;

namespace WelbeLio.IService.System
{
    /// <summary>
    /// 用户服务
    /// </summary>
    public interface IUserService
    {
        Task<IResponseDto> AddUserAsync(UserLoginDto user);
        Task<IResponseDto> DeleteUserAsync(string userName);
        Task<IResponseDto> ModifyPwdAsync(string userName, UserModifyPwdDto userModifyPwd);
        Task<IResponseDto<UserLoginDto>> GetUserAsync(string userName);
        Task<IResponseDto<IEnumerable<UserLoginDto>>> GetUsersAsync();
        Task<IResponseDto> LoginAsync(UserLoginDto user);
    }
}
