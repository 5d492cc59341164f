/*
 * Handles create, read, update, delete and paged listing of per-vehicle base configuration keyed
 * by CarId, stored through the config repository. Each write first checks whether a row with that
 * CarId exists, then writes the row. Only after the database write succeeds does it pass the same
 * DTO to the config holder and the AGV data object, so both follow the stored state. Reads come
 * from the repository alone and are mapped back to DTOs. Failures are returned as response objects
 * rather than thrown.
 */
using AutoMapper;
using WelbeLio.Common.Auth;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.RequestDto;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.Entity.Config;
using WelbeLio.IData.Agv;
using WelbeLio.IData.Config;
using WelbeLio.IRepository.Config;
using WelbeLio.IService.Config;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelbeLio.Service.Config
{
    /// <summary>
    /// Agv基本配置
    /// </summary>
    public class CarBaseConfigService : ICarBaseConfigService
    {
        private readonly IUser _user;
        private readonly IMapper _mapper;
        /// <summary>
        /// Receives add, update and delete calls for network client objects, each made only after
        /// the matching repository write succeeds.
        /// </summary>
        private readonly IAgvData _agvData;
        /// <summary>
        /// Kept in step with the repository by the three write methods; the read methods in this
        /// class never consult it.
        /// </summary>
        private readonly ICarBaseConfig _carBaseConfig;
        private readonly ICarBaseConfigRepository _carBaseConfigRepository;
        public CarBaseConfigService(IUser user,
                                IMapper mapper,
                                IAgvData agvData,
                                ICarBaseConfig carBaseConfig,
                                ICarBaseConfigRepository carBaseConfigRepository)
        {
            _user = user;
            _mapper = mapper;
            _agvData = agvData;
            _carBaseConfig = carBaseConfig;
            _carBaseConfigRepository = carBaseConfigRepository;
        }

        /// <summary>
        /// 添加Agv配置
        /// </summary>
        /// <param name="carBaseConfig">Agv配置信息</param>
        /// <returns>结果</returns>
        public async Task<IResponseDto> AddCarBaseConfigAsync(CarBaseConfigDto carBaseConfig)
        {
            // CarId acts as the unique key: a second config for the same car is rejected before
            // any mapping or insert takes place.
            if (await _carBaseConfigRepository.IsAnyAsync(x => x.CarId == carBaseConfig.CarId))
            {
                return ResponseDto.ResourceExisted("CarBaseConfig", nameof(CarBaseConfigEntity.CarId), carBaseConfig.CarId.ToString());
            }
            CarBaseConfigEntity cbce = _mapper.Map<CarBaseConfigEntity>(carBaseConfig);
            // Audit fields are filled here rather than taken from the DTO, using the current user
            // and local server time.
            cbce.CreatorUserName = _user.Name;
            cbce.CreationTime = DateTime.Now;
            if (!await _carBaseConfigRepository.InsertConfigAsync(cbce))
            {
                return ResponseDto.DbInsertFailed();
            }
            // Runs only after the insert succeeded, so a failed insert leaves the holder and the
            // network clients untouched; both calls receive the original DTO, not the mapped
            // entity.
            _carBaseConfig.AddConfig(carBaseConfig);
            _agvData.AddNetClientObject(carBaseConfig);

            return ResponseDto.Success();
        }
        /// <summary>
        /// 删除Agv配置
        /// </summary>
        /// <param name="carId">Agv车编号</param>
        /// <returns>结果</returns>
        public async Task<IResponseDto> DeleteCarBaseConfigAsync(int carId)
        {
            if (!await _carBaseConfigRepository.IsAnyAsync(x => x.CarId == carId))
            {
                return ResponseDto.NoResourceExisted("CarBaseConfig", nameof(carId), carId.ToString());
            }
            if (!await _carBaseConfigRepository.DeleteAsync(x => x.CarId == carId))
            {
                return ResponseDto.DbDeleteFailed();
            }
            _carBaseConfig.DeleteConfig(carId);
            _agvData.DeleteNetClientObject(carId);
            return ResponseDto.Success();
        }
        /// <summary>
        /// 修改Agv配置
        /// </summary>
        /// <param name="carBaseConfig">Agv配置信息</param>
        /// <returns>结果</returns>
        public async Task<IResponseDto> UpdateCarBaseConfigAsync(CarBaseConfigDto carBaseConfig)
        {
            if (!await _carBaseConfigRepository.IsAnyAsync(x => x.CarId == carBaseConfig.CarId))
            {
                return ResponseDto.NoResourceExisted("CarBaseConfig", nameof(CarBaseConfigEntity.CarId), carBaseConfig.CarId.ToString());
            }
            CarBaseConfigEntity cbce = _mapper.Map<CarBaseConfigEntity>(carBaseConfig);
            if (!await _carBaseConfigRepository.UpdateConfigAsync(cbce))
            {
                return ResponseDto.DbUpdateFailed();
            }
            _carBaseConfig.UpdateConfig(carBaseConfig, carBaseConfig.CarId);
            _agvData.UpdateNetClientObject(carBaseConfig);

            return ResponseDto.Success();
        }
        /// <summary>
        /// 得到一个Agv的配置
        /// </summary>
        /// <param name="carId">Agv编号</param>
        /// <returns>结果</returns>
        public async Task<IResponseDto<CarBaseConfigDto>> GetCarBaseConfigAsync(int carId)
        {
            if (!await _carBaseConfigRepository.IsAnyAsync(x => x.CarId == carId))
            {
                return ResponseDto<CarBaseConfigDto>.NoResourceExisted("CarBaseConfig", nameof(carId), carId.ToString());
            }
            // A null check follows the existence check because the row can disappear between the
            // two queries; both cases produce the same not-found response.
            CarBaseConfigEntity cbce = await _carBaseConfigRepository.GetConfigAsync(carId);
            if (cbce == null)
            {
                return ResponseDto<CarBaseConfigDto>.NoResourceExisted("CarBaseConfig", nameof(carId), carId.ToString());
            }
            return ResponseDto<CarBaseConfigDto>.Success(_mapper.Map<CarBaseConfigDto>(cbce));
        }
        /// <summary>
        /// 分页查询配置信息
        /// </summary>
        /// <param name="pageRequest">页码信息</param>
        /// <returns>结果</returns>
        public async Task<PageResponseDto<CarBaseConfigDto>> GetCarBaseConfigsAsync(PageRequestDto pageRequest)
        {
            // A null request yields a page response that carries only the code and message of the
            // argument error, with no paging data.
            if (pageRequest == null)
            {
                IResponseDto responseDto = ResponseDto.ArgumentIsNullOrEmpty(nameof(pageRequest));
                return new PageResponseDto<CarBaseConfigDto>()
                {
                    Code = responseDto.Code,
                    Message = responseDto.Message,
                };
            }
            // SqlSugar's RefAsync lets the async query write the total row count back, since async
            // methods cannot take ref parameters.
            RefAsync<int> totalNums = 0;

            List<CarBaseConfigEntity> res = await _carBaseConfigRepository.QueryPageListAsync(pageRequest.Page, pageRequest.PageSize, totalNums);
            // A null or empty page is replaced by an empty list, so the mapper and the response
            // always get a collection.
            if (res == null || res.Count == 0)
            {
                res = new List<CarBaseConfigEntity>();
            }
            IEnumerable<CarBaseConfigDto> resDtos = _mapper.Map<IEnumerable<CarBaseConfigDto>>(res);
            // Example: 23 total rows with PageSize 10 gives 23 / 10.0 = 2.3, rounded up to 3
            // pages; the double cast keeps the division from truncating to 2.
            int totalPages = (int)Math.Ceiling((int)totalNums / (double)pageRequest.PageSize);
            return PageResponseDto<CarBaseConfigDto>.Success(pageRequest.Page, pageRequest.PageSize, totalPages, (int)totalNums, resDtos);
        }
    }
}
