namespace WelbeLio.Common.Interface.Map
{
    /// <summary>
    /// 属于某张地图
    /// </summary>
    public interface IMap
    {
        /// <summary>
        /// Name of the map this object belongs to; floors use IFloor.
        /// </summary>
        string MapName { get; set; }
    }

    /// <summary>
    /// 属于某个楼层
    /// </summary>
    public interface IFloor
    {
        int Floor { get; set; }
    }
}
