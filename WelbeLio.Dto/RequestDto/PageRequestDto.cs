/*
 * Paging input read from JSON keys "page" and "pageSize", with defaults of page 1 and 10 per page.
 */
using Newtonsoft.Json;

namespace WelbeLio.Dto.RequestDto
{
    /// <summary>
    ///     Page query format
    /// </summary>
    public class PageRequestDto
    {
        /// <summary>
        /// Upper bound applied by the PageSize setter.
        /// </summary>
        private const int MaxPageSize = 100;
        private int _pageSize = 10;

        [JsonProperty("page")] public int Page { get; set; } = 1;


        [JsonProperty("pageSize")]
        public int PageSize
        {
            get => _pageSize;
            // Values above 100 are cut to 100. For example, 250 is stored as 100, while 0 or
            // negative values are kept as given.
            set => _pageSize = value > MaxPageSize ? MaxPageSize : value;
        }
    }
}
