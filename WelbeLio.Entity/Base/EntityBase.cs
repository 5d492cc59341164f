using System;
using SqlSugar;

namespace WelbeLio.Entity.Base
{
    /// <summary>
    /// 创建审计 实体基类(sqlSugar 不兼容泛型  所以拆开简化实现)
    /// </summary>
    public abstract class EntityAudit : IEntityCreate, IEntityModify
    {
        /// <summary>
        /// 唯一ID
        /// </summary>
        [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
        public int Id { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string CreatorUserName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public DateTime? CreationTime { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string ModifiedUserName { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public DateTime? LastModificationTime { get; set; }
    }

    /// <summary>
    /// 基础实体
    /// </summary>
    public abstract class EntityBase: IEntity<int>
    {
        /// <summary>
        /// 唯一ID
        /// </summary>
        [SugarColumn(IsPrimaryKey = true, IsIdentity = true)]
        public int Id { get; set; }
    }

    /// <summary>
    /// 创建审计 实体基类
    /// </summary>
    public abstract class EntityCreate : EntityBase, IEntityCreate
    {
        /// <summary>
        /// 创建人
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public string CreatorUserName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [SugarColumn(IsNullable = true)]
        public DateTime? CreationTime { get; set; }
    }
}
