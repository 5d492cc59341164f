/*
 * Exposes the current request's user name, and AspNetUser reads it through the HTTP context
 * accessor each time Name is read.
 */
using Microsoft.AspNetCore.Http;

namespace WelbeLio.Common.Auth
{
    /// <summary>
    /// 当前请求的用户
    /// </summary>
    public interface IUser
    {
        /// <summary>
        /// 用户名 (匿名请求为 null)
        /// </summary>
        string Name { get; }
    }

    public class AspNetUser : IUser
    {
        private readonly IHttpContextAccessor _accessor;

        public AspNetUser(IHttpContextAccessor accessor)
        {
            _accessor = accessor;
        }

        public string Name
        {
            get
            {
                // Null when there is no current context, no principal or no identity.
                return _accessor.HttpContext?.User?.Identity?.Name;
            }
        }
    }
}
