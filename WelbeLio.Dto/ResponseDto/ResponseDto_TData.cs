namespace WelbeLio.Dto.ResponseDto
{
    /// <summary>
    ///     response format
    /// </summary>
    /// <typeparam name="TData"></typeparam>
    public class ResponseDto<TData> : IResponseDto<TData>
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public TData Data { get; set; }

        /// <summary>
        ///     200 successful
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static IResponseDto<TData> Success(TData data)
        {
            return new ResponseDto<TData>
            {
                Code = 200,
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
        public static IResponseDto<TData> Fail(int code, string msg)
        {
            // Data is default(TData): null for reference types, zero or false for value types.
            return new ResponseDto<TData>
            {
                Code = code,
                Message = msg,
                Data = default
            };
        }


        public static IResponseDto<TData> DbQueryFailed()
        {
            return Fail(513, "database query failed");
        }

        /// <summary>
        ///     4002 is NullOrEmpty
        /// </summary>
        /// <param name="argumentName"></param>
        /// <returns></returns>
        public static IResponseDto<TData> ArgumentIsNullOrEmpty(string argumentName)
        {
            // Codes and messages match the non-generic ResponseDto helpers, so both response types
            // report a given failure the same way.
            return Fail(4002, $"Argument: [{argumentName}] is NullOrEmpty");
        }

        /// <summary>
        ///     4003 is NullOrEmpty
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static IResponseDto<TData> FieldIsNullOrEmpty(string fieldName)
        {
            return Fail(4003, $"Field: [{fieldName}] is NullOrEmpty");
        }

        /// <summary>
        ///     4004 is Existed
        /// </summary>
        /// <param name="resourceType"></param>
        /// <param name="resourceKey"></param>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        public static IResponseDto<TData> ResourceExisted(string resourceType, string resourceKey, string resourceName)
        {
            return Fail(4004, $"[{resourceType}] : [{resourceKey}] = [{resourceName}] already exist");
        }

        /// <summary>
        ///     4005 does not exist
        /// </summary>
        /// <param name="resourceType"></param>
        /// <param name="resourceKey"></param>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        public static IResponseDto<TData> NoResourceExisted(string resourceType, string resourceKey, string resourceName)
        {
            // Same 4005 code as the one-argument overload. Only the message tells them apart.
            return Fail(4005, $"[{resourceType}] : [{resourceKey}] = [{resourceName}] does not exist");
        }

        /// <summary>
        ///     4005 does not exist
        /// </summary>
        /// <param name="resourceType"></param>
        /// <returns></returns>
        public static IResponseDto<TData> NoResourceExisted(string resourceType)
        {
            return Fail(4005, $"[{resourceType}] does not exist");
        }
    }
}
