/*
 * Lists system errors and lets a client delete or close one by its integer id. Each action
 * forwards to IErrorService and returns the service's result unchanged.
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
    /// 系统错误接口: api/error
    /// </summary>
    [ApiController]
    [Route("api/error")]
    public class ErrorController : ControllerBase
    {
        private readonly IErrorService _errorService;

        public ErrorController(IErrorService errorService)
        {
            _errorService = errorService;
        }

        /// <summary>
        /// 获取错误列表
        /// </summary>
        [HttpGet]
        public Task<IResponseDto<IEnumerable<ErrorDto>>> GetAll()
        {
            // The list is fetched with no filter or paging parameters.
            return _errorService.GetErrorsAsync();
        }

        /// <summary>
        /// 删除错误
        /// </summary>
        [HttpDelete("{id:int}")]
        public Task<IResponseDto> Delete([FromRoute] int id)
        {
            // Delete and Close address an error by the same id. Closing is a POST to a /close
            // sub-route, and the service decides how the two differ.
            return _errorService.DeleteErrorAsync(id);
        }

        /// <summary>
        /// 关闭错误
        /// </summary>
        [HttpPost("{id:int}/close")]
        public Task<IResponseDto> Close([FromRoute] int id)
        {
            return _errorService.CloseErrorAsync(id);
        }
    }
}
