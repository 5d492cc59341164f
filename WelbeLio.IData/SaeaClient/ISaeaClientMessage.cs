/*
 * A Cowboy.Sockets client message dispatcher that also raises events on connect, on received data
 * and on disconnect, each carrying SaeaMessageArgs.
 */
using System;
using Cowboy.Sockets;
using WelbeLio.Core.SaeaClient;

namespace WelbeLio.IData.SaeaClient
{
    /// <summary>
    /// 小车TCP连接的连接/数据/断开事件
    /// </summary>
    public interface ISaeaClientMessage : ITcpSocketSaeaClientMessageDispatcher
    {
        event EventHandler<SaeaMessageArgs> OnConnected;

        event EventHandler<SaeaMessageArgs> OnDataReceived;

        event EventHandler<SaeaMessageArgs> OnDisconnected;
    }
}
