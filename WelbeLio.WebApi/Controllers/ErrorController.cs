using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.Dto.System;
using WelbeLio.IService.System;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 系统错误: api/error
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

        [HttpGet]
        public Task<IResponseDto<IEnumerable<ErrorDto>>> GetAll() => _errorService.GetErrorsAsync();

        [HttpDelete("{id:int}")]
        public Task<IResponseDto> Delete([FromRoute] int id) => _errorService.DeleteErrorAsync(id);

        [HttpPost("{id:int}/close")]
        public Task<IResponseDto> Close([FromRoute] int id) => _errorService.CloseErrorAsync(id);
    }
}
