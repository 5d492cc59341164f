/*
 * SqlSugar maps each role to a system_role row; Id comes from EntityBase, and both text columns
 * may be null.
 */
using WelbeLio.Entity.Base;
using SqlSugar;

namespace WelbeLio.Entity.Auth
{
    /// <summary>
    /// 角色实体
    /// </summary>
    [SugarTable("system_role")]
    public class RoleEntity : EntityBase
    {
        [SugarColumn(IsNullable = true)]
        public string RoleName { get; set; }

        [SugarColumn(IsNullable = true)]
        public string Description { get; set; }
    }
}
