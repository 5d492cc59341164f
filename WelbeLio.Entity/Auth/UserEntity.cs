using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.Auth
{
    /// <summary>
    /// 系统用户实体
    /// </summary>
    [SugarTable("system_user")]
    public class UserEntity : EntityBase
    {
        /// <summary>
        /// 用户名
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string UserName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string Password { get; set; }

        /// <summary>
        /// 权限等级 0=admin 1=门店用户
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public int Role { get; set; }

    }
}
