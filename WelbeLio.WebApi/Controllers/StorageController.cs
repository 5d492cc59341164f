using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using WelbeLio.Dto.Map;
using WelbeLio.Dto.ResponseDto;
using WelbeLio.Dto.Storage;
using WelbeLio.IService.Storage;

namespace WelbeLio.WebApi.Controllers
{
    /// <summary>
    /// 存储: api/storage (库位节点), api/storage/cage (笼位), api/storage/info (库位信息)
    /// </summary>
    [ApiController]
    [Route("api/storage")]
    public class StorageController : ControllerBase
    {
        private readonly IStorageService _storageService;

        public StorageController(IStorageService storageService)
        {
            _storageService = storageService;
        }

        [HttpPost]
        public Task<IResponseDto> Add([FromBody] NodeDto nodeDto) => _storageService.AddStorageAsync(nodeDto);

        [HttpDelete("{storageName}")]
        public Task<IResponseDto> Delete([FromRoute] string storageName) => _storageService.DeleteStorageAsync(storageName);

        [HttpDelete("batch")]
        public Task<IResponseDto> BatchDelete([FromBody] IEnumerable<string> storageNames) => _storageService.BatchDeleteStorageAsync(storageNames);

        [HttpDelete("map/{mapName}")]
        public Task<IResponseDto> DeleteByMap([FromRoute] string mapName) => _storageService.DeleteStorageByMapAsync(mapName);

        [HttpGet("cage/{storageName}")]
        public Task<IResponseDto<CageStorageDto>> GetCage([FromRoute] string storageName) => _storageService.GetCageStorageAsync(storageName);

        [HttpPut("cage/{storageName}")]
        public Task<IResponseDto> UpdateCage([FromRoute] string storageName, [FromBody] CageStorageDto cageStorage) => _storageService.UpdateCageStorageAsync(cageStorage, storageName);

        [HttpPut("cage/batch")]
        public Task<IResponseDto> BatchUpdateCage([FromBody] IEnumerable<CageStorageDto> cageStorages) => _storageService.BatchUpdateCageStorageAsync(cageStorages);

        [HttpGet("info/{storageName}")]
        public Task<IResponseDto<StorageInfoDto>> GetInfo([FromRoute] string storageName, [FromQuery] int layer = 1, [FromQuery] int carId = 0) => _storageService.GetStorageInfoAsync(storageName, layer, carId);

        [HttpPost("info")]
        public Task<IResponseDto> AddInfo([FromBody] StorageInfoDto storageInfo) => _storageService.AddStorageInfoAsync(storageInfo);

        [HttpPut("info/{storageName}")]
        public Task<IResponseDto> UpdateInfo([FromRoute] string storageName, [FromBody] StorageInfoDto storageInfo, [FromQuery] int layer = 1, [FromQuery] int carId = 0) => _storageService.UpdateStorageInfoAsync(storageInfo, storageName, layer, carId);

        [HttpDelete("info/{storageName}")]
        public Task<IResponseDto> DeleteInfo([FromRoute] string storageName) => _storageService.DeleteStorageInfoAsync(storageName);

        [HttpPost("info/batch")]
        public Task<IResponseDto> BatchAddInfo([FromBody] IEnumerable<StorageInfoDto> storageInfos) => _storageService.BatchAddStorageInfoAsync(storageInfos);

        [HttpPut("info/batch")]
        public Task<IResponseDto> BatchUpdateInfo([FromBody] IEnumerable<StorageInfoDto> storageInfos) => _storageService.BatchUpdateStorageInfoAsync(storageInfos);

        [HttpDelete("info/batch")]
        public Task<IResponseDto> BatchDeleteInfo([FromBody] IEnumerable<StorageInfoDto> storageInfos) => _storageService.BatchDeleteStorageInfoAsync(storageInfos);
    }
}
