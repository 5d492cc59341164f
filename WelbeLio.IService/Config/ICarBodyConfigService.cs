/*
 * Declares per-car body configuration management. Add and update take a full DTO, delete and the
 * single read take a car id, and the list is paged through PageRequestDto.
 */
using System.Threading.Tasks;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.RequestDto;
using WelbeLio.Dto.ResponseDto;

namespace WelbeLio.IService.Config
{
    /// <summary>
    /// Agv车体配置服务
    /// </summary>
    public interface ICarBodyConfigService
    {
        Task<IResponseDto> AddCarBodyConfigAsync(CarBodyConfigDto carBodyConfig);
        Task<IResponseDto> DeleteCarBodyConfigAsync(int carId);
        Task<IResponseDto> UpdateCarBodyConfigAsync(CarBodyConfigDto carBodyConfig);
        Task<IResponseDto<CarBodyConfigDto>> GetCarBodyConfigAsync(int carId);
        Task<PageResponseDto<CarBodyConfigDto>> GetCarBodyConfigsAsync(PageRequestDto pageRequest);
    }
}
