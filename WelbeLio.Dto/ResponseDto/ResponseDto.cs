namespace WelbeLio.Dto.ResponseDto
{
    /// <summary>
    /// Response without data. The static helpers fix the code for each failure kind, and callers
    /// tell outcomes apart by Code.
    /// </summary>
    public class ResponseDto : IResponseDto
    {
        public int Code { get; set; }
        public string Message { get; set; }
      

        /// <summary>
        ///     200 successful
        /// </summary>
        /// <returns></returns>
        public static IResponseDto Success()
        {
            return new ResponseDto
            {
                Code = 200,
                Message = "success"
            };
        }
     
        /// <summary>
        /// Base for the named failures below. Both code and message are stored as given, with no
        /// check that the code is one of the listed ones.
        /// </summary>
        public static IResponseDto Fail(int code, string msg)
        {
            return new ResponseDto
            {
                Code = code,
                Message = msg
            };
        }

        /// <summary>
        ///     4002 is NullOrEmpty
        /// </summary>
        /// <param name="argumentName"></param>
        /// <returns></returns>
        public static IResponseDto ArgumentIsNullOrEmpty(string argumentName)
        {
            // 4002 and 4003 share a message pattern. They differ only in the code and the
            // "Argument"/"Field" prefix.
            return Fail(4002, $"Argument: [{argumentName}] is NullOrEmpty");
        }

        /// <summary>
        ///     4003 is NullOrEmpty
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public static IResponseDto FieldIsNullOrEmpty(string fieldName)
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
        public static IResponseDto ResourceExisted(string resourceType, string resourceKey, string resourceName)
        {
            // The three parts fill the text in order, e.g. ("Map", "MapName", "A") gives "[Map] :
            // [MapName] = [A] already exist".
            return Fail(4004, $"[{resourceType}] : [{resourceKey}] = [{resourceName}] already exist");
        }

        /// <summary>
        ///     4005 does not exist
        /// </summary>
        /// <param name="resourceType"></param>
        /// <param name="resourceKey"></param>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        public static IResponseDto NoResourceExisted(string resourceType, string resourceKey, string resourceName)
        {
            // Uses 4005, the same code as the single-argument overload. Only the message shows
            // which form was used.
            return Fail(4005, $"[{resourceType}] : [{resourceKey}] = [{resourceName}] does not exist");
        }

        /// <summary>
        ///     4005 does not exist
        /// </summary>
        /// <param name="resourceType"></param>
        /// <returns></returns>
        public static IResponseDto NoResourceExisted(string resourceType)
        {
            return Fail(4005, $"[{resourceType}] does not exist");
        }

        /// <summary>
        ///     4006 InVaild
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static IResponseDto FieldInvalid(string fieldName, string value)
        {
            // The value is placed in the message verbatim. A null value appears as empty brackets.
            return Fail(4006, $"[{fieldName}] = [{value}] is not vaild");
        }

        /// <summary>
        ///     5001 database insert failed
        /// </summary>
        /// <returns></returns>
        public static IResponseDto DbInsertFailed()
        {
            // The 5001–5003 codes carry fixed messages with no detail about the cause.
            return Fail(5001, "Database insert failed");
        }

        /// <summary>
        ///     5002 database delete failed
        /// </summary>
        /// <returns></returns>
        public static IResponseDto DbDeleteFailed()
        {
            return Fail(5002, "Database delete failed");
        }

        /// <summary>
        ///     5003 database update failed
        /// </summary>
        /// <returns></returns>
        public static IResponseDto DbUpdateFailed()
        {
            return Fail(5003, "Database update failed");
        }
    }
}
