/*
 * Builds paged responses through static factories. Success fills in every paging field and the
 * data, while Fail sets only the code and message. TData must be a reference type with a
 * parameterless constructor, so value types cannot be used.
 */
using System.Collections.Generic;

namespace WelbeLio.Dto.ResponseDto
{
    /// <summary>
    ///     page response format
    /// </summary>
    /// <typeparam name="TData"></typeparam>
    public class PageResponseDto<TData> where TData : class, new()
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public int CurrentPage { get; set; }
        public int PageSize { get; set; }
        /// <summary>
        /// The caller supplies TotalPages and TotalCounts, because Success copies them as given and
        /// does not derive them from the data.
        /// </summary>
        public int TotalPages { get; set; }
        public int TotalCounts { get; set; }
        public IEnumerable<TData> Data { get; set; }

        /// <summary>
        ///     200 success
        /// </summary>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="totalPages"></param>
        /// <param name="totalCounts"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static PageResponseDto<TData> Success(int currentPage, int pageSize, int totalPages, int totalCounts,
            IEnumerable<TData> data)
        {
            // Sets code 200 and message "success" itself, so the caller passes only paging values
            // and data.
            return new PageResponseDto<TData>
            {
                Code = 200,
                PageSize = pageSize,
                CurrentPage = currentPage,
                TotalPages = totalPages,
                TotalCounts = totalCounts,
                Message = "success",
                Data = data
            };
        }


        /// <summary>
        ///     fail
        /// </summary>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static PageResponseDto<TData> Fail(int code, string msg)
        {
            // The paging fields keep their int default of 0, and Data is set to null.
            return new PageResponseDto<TData>
            {
                Code = code,
                Message = msg,
                Data = null
            };
        }

        /// <summary>
        ///     4005 Resource is not existed
        /// </summary>
        /// <param name="resourceType"></param>
        /// <returns></returns>
        public static PageResponseDto<TData> NoResourceExisted(string resourceType)
        {
            // Uses code 4005 with the type name put into the message. For example, "Task" gives
            // "Task does not exist".
            return Fail(4005, $"{resourceType} does not exist");
        }
    }
}
