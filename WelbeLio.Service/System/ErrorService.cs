/*
 * Serves stored error records: it lists them as ErrorDto objects, deletes one by Id, or marks one
 * closed. The delete and close methods first call IsAnyAsync, so an unknown Id gets a
 * NoResourceExisted response before any write reaches the repository. A false result from the
 * repository write is turned into a DB failure response.
 */
using AutoMapper;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.Dto.System;
using WelbeLio.Entity.System;
using WelbeLio.IRepository.System;
using WelbeLio.IService.System;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelbeLio.Service.System
{
	public class ErrorService : IErrorService
	{
		private readonly IMapper _mapper;
		private readonly IErrorRepository _errorRepository;
		public ErrorService(IMapper mapper, IErrorRepository errorRepository)
		{
			_mapper = mapper;
			_errorRepository = errorRepository;
		}
		public async Task<IResponseDto<IEnumerable<ErrorDto>>> GetErrorsAsync()
		{
			var list = await _errorRepository.QueryAsync();
			// A null or empty result becomes an empty list, so the caller gets Success with an
			// empty sequence rather than a failure.
			if (list == null || list.Count == 0)
			{
				list = new List<ErrorEntity>();
			}
			return ResponseDto<IEnumerable<ErrorDto>>.Success(_mapper.Map<IEnumerable<ErrorDto>>(list));
		}
		public async Task<IResponseDto> DeleteErrorAsync(int Id)
		{
			if (!await _errorRepository.IsAnyAsync(x => x.Id == Id))
			{
				return ResponseDto.NoResourceExisted("system_error", "Id", Id.ToString());
			}
			else
			{
				var res = await _errorRepository.DeleteAsync(x => x.Id == Id);
				if (!res)
				{
					return ResponseDto.DbDeleteFailed();
				}
				return ResponseDto.Success();
			}
		}
		public async Task<IResponseDto> CloseErrorAsync(int Id)
		{
			if (!await _errorRepository.IsAnyAsync(x => x.Id == Id))
			{
				return ResponseDto.NoResourceExisted("system_error", "Id", Id.ToString());
			}
			else
			{
				var entity = await _errorRepository.QuerySingleAsync(x => x.Id == Id);
				// Closing keeps the record and changes its state: IsClosed is set to 1, and the
				// modify stamp records local time with the fixed actor "Interface".
				entity.IsClosed = 1;
				entity.ModifyDate = DateTime.Now;
				entity.ModifyBy = "Interface";
				var res = await _errorRepository.UpdateAsync(entity);
				if (!res)
				{
					return ResponseDto.DbUpdateFailed();
				}
				return ResponseDto.Success();
			}
		}
	}
}
