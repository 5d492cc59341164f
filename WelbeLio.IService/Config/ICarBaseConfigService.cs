/*
 * Declares per-car base configuration management. Add and update take a full DTO, delete and the
 * single read take a car id, and the list is paged through PageRequestDto.
 */
using System.Threading.Tasks;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.RequestDto;
using WelbeLio.Dto.ResponseDto;

namespace WelbeLio.IService.Config
{
    /// <summary>
    /// Agv基本配置服务
    /// </summary>
    public interface ICarBaseConfigService
    {
        Task<IResponseDto> AddCarBaseConfigAsync(CarBaseConfigDto carBaseConfig);
        Task<IResponseDto> DeleteCarBaseConfigAsync(int carId);
        Task<IResponseDto> UpdateCarBaseConfigAsync(CarBaseConfigDto carBaseConfig);
        Task<IResponseDto<CarBaseConfigDto>> GetCarBaseConfigAsync(int carId);
        Task<PageResponseDto<CarBaseConfigDto>> GetCarBaseConfigsAsync(PageRequestDto pageRequest);
    }
}
