namespace WelbeLio.IModule.SaeaClient
{
    /// <summary>
    /// 小车 TCP 消息处理 (连接/数据/断开)
    /// </summary>
    public interface ISaeaClientMessageModule
    {
        /// <summary>
        /// 订阅连接消息
        /// </summary>
        void Init();
    }
}
