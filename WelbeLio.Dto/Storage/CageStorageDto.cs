/*
 * Storage device settings: a required device name, a type string, bound vehicle ids, a layer count
 * and switches for fork height, stopping and arc back.
 */
using System.ComponentModel.DataAnnotations;

namespace WelbeLio.Dto.Storage
{
    public class CageStorageDto
    {
        [Required]
        public string DeviceName { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Vehicle ids are held in one string, so the code that reads it has to parse it.
        /// </summary>
        public string BindCarIDs { get; set; }

        public int TotalLayer { get; set; } = 1;  // 总层数
        /// <summary>
        /// Defaults to true, unlike the other flags here, which default to false.
        /// </summary>
        public bool EnableTineHeight { get; set; } = true; // 允许调整货叉高度
        public bool PickNeedStop { get; set; } // 取货是否需要停车

        public bool DropNeedStop { get; set; } // 放货是否需要停车

        public bool ArcBackEnable { get; set; } // 是否允许无规划退货
    }
}
