/*
 * Manages per-car body configuration records keyed by CarId and keeps the database and the
 * injected ICarBodyConfig object in step. Each write method first validates its input and checks
 * whether the CarId exists through the repository. It then maps between CarBodyConfigDto and
 * CarBodyConfigEntity with AutoMapper. Only after the repository reports success does it apply the
 * same change to _carBodyConfig, so a failed write returns an error response and leaves that
 * object untouched. Reads go to the repository alone and return mapped DTOs, and the paging totals
 * are computed here.
 */
using AutoMapper;
using WelbeLio.Common.Auth;
using WelbeLio.Dto.Config;
using WelbeLio.Dto.RequestDto;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.Entity.Config;
using WelbeLio.IData.Config;
using WelbeLio.IRepository.Config;
using WelbeLio.IService.Config;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace WelbeLio.Service.Config
{
    public class CarBodyConfigService : ICarBodyConfigService
    {
        /// <summary>
        /// Supplies the name that is stamped into the creator audit field when a record is added.
        /// </summary>
        private readonly IUser _user;
        private readonly IMapper _mapper;
        private readonly ICarBodyConfig _carBodyConfig;
        private readonly ICarBodyConfigRepository _carBodyConfigRepository;
        public CarBodyConfigService(IUser user, IMapper mapper, ICarBodyConfig carBodyConfig, ICarBodyConfigRepository carBodyConfigRepository)
        {
            _user = user;
            _mapper = mapper;
            _carBodyConfig = carBodyConfig;
            _carBodyConfigRepository = carBodyConfigRepository;
        }

        /// <summary>
        /// Rejects a null DTO, and rejects a CarId that already has a row, so this path never
        /// inserts a second config for the same car. On success, the current user's name and the
        /// local time are stamped onto the entity before the insert.
        /// </summary>
        public async Task<IResponseDto> AddCarBodyConfigAsync(CarBodyConfigDto carBodyConfig)
        {
            if (carBodyConfig == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(carBodyConfig));
            }
            else if (await _carBodyConfigRepository.IsAnyAsync(x => x.CarId == carBodyConfig.CarId))
            {
                return ResponseDto.ResourceExisted(nameof(carBodyConfig), nameof(carBodyConfig.CarId), carBodyConfig.CarId.ToString());
            }

            var entity = _mapper.Map<CarBodyConfigEntity>(carBodyConfig);
            entity.CreatorUserName = _user.Name;
            entity.CreationTime = DateTime.Now;
            // The AddConfig call below runs only when the insert returns true, so a failed insert
            // never reaches the in-memory config.
            if (!await _carBodyConfigRepository.InsertConfigAsync(entity))
            {
                return ResponseDto.DbInsertFailed();
            }
            _carBodyConfig.AddConfig(carBodyConfig);
            return ResponseDto.Success();
        }

        /// <summary>
        /// Returns NoResourceExisted when no row matches carId, so deleting a missing car is
        /// reported as an error rather than treated as a no-op.
        /// </summary>
        public async Task<IResponseDto> DeleteCarBodyConfigAsync(int carId)
        {
            if (!await _carBodyConfigRepository.IsAnyAsync(x => x.CarId == carId))
            {
                return ResponseDto.NoResourceExisted("CarBodyConfig",nameof(carId), carId.ToString());
            }
            else if (!await _carBodyConfigRepository.DeleteAsync(x => x.CarId == carId))
            {
                return ResponseDto.DbDeleteFailed();
            }
            // Reached only after the repository delete succeeded, so the config object never loses
            // an entry that is still stored.
            _carBodyConfig.DeleteConfig(carId);
            return ResponseDto.Success();
        }

        /// <summary>
        /// There is no existence check here, so whether an unknown CarId fails depends on
        /// UpdateConfigAsync, whose false result becomes DbUpdateFailed.
        /// </summary>
        public async Task<IResponseDto> UpdateCarBodyConfigAsync(CarBodyConfigDto carBodyConfig)
        {
            if (carBodyConfig == null)
            {
                return ResponseDto.ArgumentIsNullOrEmpty(nameof(carBodyConfig));
            }
            var entity = _mapper.Map<CarBodyConfigEntity>(carBodyConfig);
            if (!await _carBodyConfigRepository.UpdateConfigAsync(entity))
            {
                return ResponseDto.DbUpdateFailed();
            }
            // The config object receives the original DTO together with its CarId, not the mapped
            // entity.
            _carBodyConfig.UpdateConfig(carBodyConfig,carBodyConfig.CarId);
            return ResponseDto.Success();
        }

        /// <summary>
        /// A failed existence check and a null fetch both produce the same NoResourceExisted
        /// response, so callers cannot tell the two apart.
        /// </summary>
        public async Task<IResponseDto<CarBodyConfigDto>> GetCarBodyConfigAsync(int carId)
        {
            if (!await _carBodyConfigRepository.IsAnyAsync(x=>x.CarId==carId))
            {
                return ResponseDto<CarBodyConfigDto>.NoResourceExisted("CarBodyConfig", nameof(carId), carId.ToString());
            }
            var entity = await _carBodyConfigRepository.GetConfigAsync(carId);
            if (entity == null)
            {
                return ResponseDto<CarBodyConfigDto>.NoResourceExisted("CarBodyConfig", nameof(carId), carId.ToString());
            }
            return ResponseDto<CarBodyConfigDto>.Success(_mapper.Map<CarBodyConfigEntity,CarBodyConfigDto>(entity));

        }

        public async Task<PageResponseDto<CarBodyConfigDto>> GetCarBodyConfigsAsync(PageRequestDto pageRequest)
        {
            if (pageRequest == null)
            {
                // A null request becomes a page response that carries only the code and message of
                // the argument error, with no paging data.
                var res = ResponseDto.ArgumentIsNullOrEmpty(nameof(pageRequest));
                return new PageResponseDto<CarBodyConfigDto>()
                {
                    Code = res.Code,
                    Message = res.Message,
                };
            }
            // SqlSugar's RefAsync lets the awaited repository call hand back the total row count,
            // which is read after the await.
            RefAsync<int> totalNums = 0;
            var entities = await _carBodyConfigRepository.QueryPageListAsync(pageRequest.Page, pageRequest.PageSize, totalNums);
            // An empty page, including a page number past the last one, is reported as
            // NoResourceExisted rather than as an empty success page.
            if (entities == null || entities.Count == 0)
            {
                return PageResponseDto<CarBodyConfigDto>.NoResourceExisted("CarBodyConfig");
            }
            var dtos = _mapper.Map<IEnumerable<CarBodyConfigDto>>(entities);
            // Page count rounds up: for example, 45 rows with PageSize 10 gives 4.5, which becomes
            // 5 pages. The calculation assumes PageSize is positive.
            var totalPageNums = (int)Math.Ceiling((double)totalNums / pageRequest.PageSize);
            return PageResponseDto<CarBodyConfigDto>.Success(pageRequest.Page, pageRequest.PageSize, totalPageNums, totalNums, dtos);
        }
    }
} 
