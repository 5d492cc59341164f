/*
 * Response contracts: a code and message, and a generic variant that adds a typed Data payload.
 */
namespace WelbeLio.Dto.ResponseDto
{
    public interface IResponseDto
    {
        int Code { get; set; }
        string Message { get; set; }
    }

    public interface IResponseDto<TData> : IResponseDto
    {
        TData Data { get; set; }
    }
}
