using System;
using SqlSugar;

namespace WelbeLio.Entity.Base
{
    #region 创建审计

    /// <summary>
    /// 创建审计
    /// </summary>
    public interface IEntityCreate : IEntity
    {
        /// <summary>
        /// 创建人
        /// </summary>
        string CreatorUserName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        DateTime? CreationTime { get; set; }
    }

    /// <summary>
    /// 创建审计
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    public interface IEntityCreate<TKey> : IEntity<TKey>, IEntity where TKey : struct
    {
        /// <summary>
        /// 创建人
        /// </summary>
        TKey? CreatorId { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        string CreatorUserName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        DateTime? CreationTime { get; set; }
    }
    #endregion

    #region 修改审计
    /// <summary>
    /// 修改审计
    /// </summary>
    public interface IEntityModify : IEntity
    {
        /// <summary>
        /// 修改人
        /// </summary>
        string ModifiedUserName { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        DateTime? LastModificationTime { get; set; }
    }

    /// <summary>
    /// 修改审计
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    public interface IEntityModify<TKey> : IEntity<TKey>, IEntity where TKey : struct
    {
        /// <summary>
        /// 修改人
        /// </summary>
        TKey? LastModifierId { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        string ModifiedUserName { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        DateTime? LastModificationTime { get; set; }
    }
    #endregion

    #region 泛型实体

    /// <summary>
    /// 基础实体 - 泛型
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    public interface IEntity<TKey> : IEntity
    {
        /// <summary>
        /// 编号
        /// </summary>
        TKey Id { get; set; }
    }
    #endregion
}
