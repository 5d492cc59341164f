/*
 * Manages user accounts through the repository: it adds, deletes and fetches users, changes
 * passwords and checks logins. Passwords are passed through MD5Encrypt.Encrypt32 before being
 * stored or compared, so the repository stores and matches the transformed value. Every method
 * reports bad input, missing or duplicate users and failed writes as IResponseDto results instead
 * of throwing.
 */
using AutoMapper;
using WelbeLio.Common.Helpers;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.Dto.System;
using WelbeLio.Entity.Auth;
using WelbeLio.IRepository.System;
using WelbeLio.IService.System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelbeLio.Service.System
{
	/// <summary>
	/// 用户服务
	/// </summary>
	public class UserService : IUserService
	{
		private readonly IMapper _mapper;
		private readonly IUserRepository _userRepository;

		/// <summary>
		/// 初始化
		/// </summary>
		public UserService(IMapper mapper, IUserRepository userRepository)
		{
			_mapper = mapper;
			_userRepository = userRepository;
		}

		public async Task<IResponseDto> AddUserAsync(UserLoginDto user)
		{
			if (user == null)
			{
				return ResponseDto.ArgumentIsNullOrEmpty(nameof(user));
			}
			if (string.IsNullOrWhiteSpace(user.UserName))
			{
				return ResponseDto.FieldIsNullOrEmpty(nameof(user.UserName));
			}

			// A UserName that already exists is rejected with ResourceExisted before anything is
			// inserted.
			if (await _userRepository.IsAnyAsync(x => x.UserName == user.UserName))
			{
				return ResponseDto.ResourceExisted("User", "UserName", user.UserName);
			}

			// The caller's DTO is overwritten in place with the transformed password, so the
			// entity mapped from it on the next line receives that value.
			user.Password = MD5Encrypt.Encrypt32(user.Password);
			var entity = _mapper.Map<UserEntity>(user);
			if (!await _userRepository.InsertAsync(entity))
			{
				return ResponseDto.DbInsertFailed();
			}

			return ResponseDto.Success();
		}

		public async Task<IResponseDto> DeleteUserAsync(string userName)
		{
			if (string.IsNullOrWhiteSpace(userName))
			{
				return ResponseDto.ArgumentIsNullOrEmpty(nameof(userName));
			}
			// An unknown user is reported as not found; a false from DeleteAsync becomes
			// DbDeleteFailed.
			if (!await _userRepository.IsAnyAsync(x => x.UserName == userName))
			{
				return ResponseDto.NoResourceExisted("User", nameof(userName), userName);
			}
			var res = await _userRepository.DeleteAsync(x => x.UserName == userName);
			if (!res)
			{
				return ResponseDto.DbDeleteFailed();
			}
			return ResponseDto.Success();
		}

		/// <summary>
		/// 修改密码
		/// </summary>
		public async Task<IResponseDto> ModifyPwdAsync(string userName, UserModifyPwdDto userModifyPwd)
		{
			if (string.IsNullOrWhiteSpace(userName))
			{
				return ResponseDto.ArgumentIsNullOrEmpty(nameof(userName));
			}

			if (userModifyPwd == null)
			{
				return ResponseDto.ArgumentIsNullOrEmpty(nameof(userModifyPwd));
			}

			// Both passwords are transformed on the DTO itself, so the old one can be matched
			// directly against the stored value inside the query.
			userModifyPwd.OldPassword = MD5Encrypt.Encrypt32(userModifyPwd.OldPassword);
			userModifyPwd.NewPassword = MD5Encrypt.Encrypt32(userModifyPwd.NewPassword);

			var userEntity = await _userRepository.QuerySingleAsync(x => x.UserName == userName && x.Password == userModifyPwd.OldPassword);
			// A null here covers both an unknown user and a wrong old password, and the 4001
			// message does not say which.
			if (userEntity == null)
			{
				return ResponseDto.Fail(4001, $"user:{userName} or password is wrong");
			}

			userEntity.Password = userModifyPwd.NewPassword;

			if (!await _userRepository.UpdateAsync(userEntity))
			{
				return ResponseDto.DbUpdateFailed();
			}

			return ResponseDto.Success();
		}

		public async Task<IResponseDto<UserLoginDto>> GetUserAsync(string userName)
		{
			if (string.IsNullOrWhiteSpace(userName))
			{
				return ResponseDto<UserLoginDto>.ArgumentIsNullOrEmpty(nameof(userName));
			}

			var user = await _userRepository.QuerySingleAsync(x => x.UserName == userName);
			if (user == null)
			{
				// The error names the userName parameter as the field that was searched on.
				return ResponseDto<UserLoginDto>.NoResourceExisted("User", nameof(userName), userName);
			}

			return ResponseDto<UserLoginDto>.Success(_mapper.Map<UserLoginDto>(user));
		}


		public async Task<IResponseDto<IEnumerable<UserLoginDto>>> GetUsersAsync()
		{
			var users = await _userRepository.QueryAsync();
			// Unlike the error listing, an empty user table gives NoResourceExisted instead of an
			// empty Success.
			if (users == null || users.Count == 0)
			{
				return ResponseDto<IEnumerable<UserLoginDto>>.NoResourceExisted("User");
			}

			return ResponseDto<IEnumerable<UserLoginDto>>.Success(_mapper.Map<IEnumerable<UserLoginDto>>(users));
		}

		public async Task<IResponseDto> LoginAsync(UserLoginDto user)
		{
			if (user == null)
			{
				return ResponseDto.ArgumentIsNullOrEmpty(nameof(user));
			}
			if (string.IsNullOrWhiteSpace(user.UserName))
			{
				return ResponseDto.FieldIsNullOrEmpty(nameof(user.UserName));
			}

			if (!await _userRepository.IsAnyAsync(x => x.UserName == user.UserName))
			{
				return ResponseDto.NoResourceExisted("User", "UserName", user.UserName);
			}

			user.Password = MD5Encrypt.Encrypt32(user.Password);
			// The user is fetched again after the existence check, and the null check below still
			// handles a record that is gone by then.
			var userEntity = await _userRepository.QuerySingleAsync(x => x.UserName == user.UserName);
			if (userEntity == null)
			{
				return ResponseDto.NoResourceExisted("User", "UserName", user.UserName);
			}
			// The transformed input is compared with the stored value, and a mismatch returns the
			// same 4001 code as ModifyPwdAsync; Success carries no user data.
			if (user.Password != userEntity.Password)
			{
				return ResponseDto.Fail(4001, $"user:{user.UserName} or password is wrong");
			}

			return ResponseDto.Success();
		}
	}
}
