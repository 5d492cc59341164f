namespace WelbeLio.Entity.Base
{
    /// <summary>
    /// 实体标记
    /// </summary>
    public interface IEntity
    {
    }
}
