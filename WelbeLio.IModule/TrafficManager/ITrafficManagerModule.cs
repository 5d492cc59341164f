namespace WelbeLio.IModule.TrafficManager
{
    /// <summary>
    /// 交通管制模块
    /// </summary>
    public interface ITrafficManagerModule
    {
        /// <summary>
        /// 初始化栅格地图并启动管制线程
        /// </summary>
        void Start();
    }
}
