/*
 * Handles storage locations and their two kinds of attached data, cage slots and storage info, all
 * addressed by storage name with no map in the route. Every action forwards to IStorageService.
 * New locations are posted as NodeDto, and a map is named only when deleting all of its locations.
 * The info routes also take a layer and a car id from the query string, and these are passed along
 * with the name when info is read or updated.
 */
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
    /// 存储接口: api/storage (库位节点), api/storage/cage (笼位), api/storage/info (库位信息)
    /// </summary>
    [ApiController]
    [Route("api/storage")]
    public class StorageController : ControllerBase
    {
        /// <summary>
        /// This single service serves every storage, cage and info action.
        /// </summary>
        private readonly IStorageService _storageService;

        public StorageController(IStorageService storageService)
        {
            _storageService = storageService;
        }

        /// <summary>
        /// 添加库位
        /// </summary>
        [HttpPost]
        public Task<IResponseDto> Add([FromBody] NodeDto nodeDto)
        {
            return _storageService.AddStorageAsync(nodeDto);
        }

        /// <summary>
        /// 删除库位
        /// </summary>
        [HttpDelete("{storageName}")]
        public Task<IResponseDto> Delete([FromRoute] string storageName)
        {
            // The literal batch outranks {storageName} in routing, so DELETE api/storage/batch
            // goes to BatchDelete.
            return _storageService.DeleteStorageAsync(storageName);
        }

        /// <summary>
        /// 批量删除库位
        /// </summary>
        [HttpDelete("batch")]
        public Task<IResponseDto> BatchDelete([FromBody] IEnumerable<string> storageNames)
        {
            // Unlike BatchDeleteInfo, this batch delete takes bare storage names rather than DTOs.
            return _storageService.BatchDeleteStorageAsync(storageNames);
        }

        /// <summary>
        /// 删除地图下所有库位
        /// </summary>
        [HttpDelete("map/{mapName}")]
        public Task<IResponseDto> DeleteByMap([FromRoute] string mapName)
        {
            // The route map/{mapName} has two segments, so it never collides with the one-segment
            // {storageName} route.
            return _storageService.DeleteStorageByMapAsync(mapName);
        }

        /// <summary>
        /// 获取笼位
        /// </summary>
        [HttpGet("cage/{storageName}")]
        public Task<IResponseDto<CageStorageDto>> GetCage([FromRoute] string storageName)
        {
            return _storageService.GetCageStorageAsync(storageName);
        }

        /// <summary>
        /// 更新笼位
        /// </summary>
        [HttpPut("cage/{storageName}")]
        public Task<IResponseDto> UpdateCage([FromRoute] string storageName, [FromBody] CageStorageDto cageStorage)
        {
            // The arguments are in a different order than in the route: the service takes the DTO
            // first and the storage name second.
            return _storageService.UpdateCageStorageAsync(cageStorage, storageName);
        }

        /// <summary>
        /// 批量更新笼位
        /// </summary>
        [HttpPut("cage/batch")]
        public Task<IResponseDto> BatchUpdateCage([FromBody] IEnumerable<CageStorageDto> cageStorages)
        {
            // No storage name comes from the route here, so anything that selects the records must
            // be inside the DTOs. cage/batch is a literal and outranks cage/{storageName}.
            return _storageService.BatchUpdateCageStorageAsync(cageStorages);
        }

        /// <summary>
        /// 获取库位信息
        /// </summary>
        [HttpGet("info/{storageName}")]
        public Task<IResponseDto<StorageInfoDto>> GetInfo([FromRoute] string storageName, [FromQuery] int layer = 1, [FromQuery] int carId = 0)
        {
            // layer and carId fall back to 1 and 0 when the query omits them. For example, GET
            // info/A1 calls the service with (A1, 1, 0), while info/A1?layer=2 passes (A1, 2, 0).
            return _storageService.GetStorageInfoAsync(storageName, layer, carId);
        }

        /// <summary>
        /// 添加库位信息
        /// </summary>
        [HttpPost("info")]
        public Task<IResponseDto> AddInfo([FromBody] StorageInfoDto storageInfo)
        {
            return _storageService.AddStorageInfoAsync(storageInfo);
        }

        /// <summary>
        /// 更新库位信息
        /// </summary>
        [HttpPut("info/{storageName}")]
        public Task<IResponseDto> UpdateInfo([FromRoute] string storageName, [FromBody] StorageInfoDto storageInfo, [FromQuery] int layer = 1, [FromQuery] int carId = 0)
        {
            // Uses the same query defaults as GetInfo, and again the DTO comes before the name in
            // the service call.
            return _storageService.UpdateStorageInfoAsync(storageInfo, storageName, layer, carId);
        }

        /// <summary>
        /// 删除库位信息
        /// </summary>
        [HttpDelete("info/{storageName}")]
        public Task<IResponseDto> DeleteInfo([FromRoute] string storageName)
        {
            // No layer or car id is taken here, so unlike get and update this call is not narrowed
            // by them.
            return _storageService.DeleteStorageInfoAsync(storageName);
        }

        /// <summary>
        /// 批量添加库位信息
        /// </summary>
        [HttpPost("info/batch")]
        public Task<IResponseDto> BatchAddInfo([FromBody] IEnumerable<StorageInfoDto> storageInfos)
        {
            return _storageService.BatchAddStorageInfoAsync(storageInfos);
        }

        /// <summary>
        /// 批量更新库位信息
        /// </summary>
        [HttpPut("info/batch")]
        public Task<IResponseDto> BatchUpdateInfo([FromBody] IEnumerable<StorageInfoDto> storageInfos)
        {
            // PUT info/batch routes here rather than to UpdateInfo because the literal segment
            // outranks {storageName}.
            return _storageService.BatchUpdateStorageInfoAsync(storageInfos);
        }

        /// <summary>
        /// 批量删除库位信息
        /// </summary>
        [HttpDelete("info/batch")]
        public Task<IResponseDto> BatchDeleteInfo([FromBody] IEnumerable<StorageInfoDto> storageInfos)
        {
            // The list of StorageInfoDto is read from the DELETE request body.
            return _storageService.BatchDeleteStorageInfoAsync(storageInfos);
        }
    }
}
