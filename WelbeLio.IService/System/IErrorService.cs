/*
 * Asynchronous contract for system errors: list all of them, and delete or close one by its
 * integer Id, each result wrapped in IResponseDto.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.Dto.System;

namespace WelbeLio.IService.System
{
    /// <summary>
    /// 系统错误服务
    /// </summary>
    public interface IErrorService
    {
        Task<IResponseDto<IEnumerable<ErrorDto>>> GetErrorsAsync();
        Task<IResponseDto> DeleteErrorAsync(int Id);
        Task<IResponseDto> CloseErrorAsync(int Id);
    }
}
