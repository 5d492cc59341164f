// Cowboy.Sockets TCP 客户端的替身 (此处无法获取该包): 基于 System.Net.Sockets 的普通 TCP 客户端,
// 只提供调度程序用到的成员。每次读到的一块字节原样交给 dispatcher。
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Cowboy.Sockets
{
    /// <summary>接收客户端的连接 / 数据 / 断开事件</summary>
    public interface ITcpSocketSaeaClientMessageDispatcher
    {
        Task OnServerConnected(TcpSocketSaeaClient client);

        Task OnServerDataReceived(TcpSocketSaeaClient client, byte[] data, int offset, int count);

        Task OnServerDisconnected(TcpSocketSaeaClient client);
    }

    public class TcpSocketSaeaClientConfiguration
    {
        public int ReceiveBufferSize { get; set; } = 8192;
    }

    public class TcpSocketSaeaClient
    {
        private const int MaxBufferSize = 1024 * 1024;
        private readonly ITcpSocketSaeaClientMessageDispatcher _dispatcher;
        private readonly TcpSocketSaeaClientConfiguration _configuration;
        private Socket _socket;

        public TcpSocketSaeaClient(IPEndPoint remoteEndPoint, ITcpSocketSaeaClientMessageDispatcher dispatcher, TcpSocketSaeaClientConfiguration configuration = null)
        {
            RemoteEndPoint = remoteEndPoint;
            _dispatcher = dispatcher;
            _configuration = configuration ?? new TcpSocketSaeaClientConfiguration();
        }

        public IPEndPoint RemoteEndPoint { get; }

        public async Task Connect()
        {
            var socket = new Socket(RemoteEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
            await socket.ConnectAsync(RemoteEndPoint);
            _socket = socket;
            await _dispatcher.OnServerConnected(this);
            _ = Task.Run(() => ReceiveLoop(socket));
        }

        public async Task SendAsync(byte[] data)
        {
            var socket = _socket ?? throw new InvalidOperationException("The client is not connected.");
            await socket.SendAsync(data, SocketFlags.None);
        }

        public void Shutdown()
        {
            var socket = _socket;
            if (socket == null) return;
            try
            {
                socket.Shutdown(SocketShutdown.Both);
            }
            catch (SocketException)
            {
                // 连接已断开, 忽略, 直接关闭
            }
            socket.Close();
        }

        private async Task ReceiveLoop(Socket socket)
        {
            var buffer = new byte[Math.Clamp(_configuration.ReceiveBufferSize, 1024, MaxBufferSize)];
            try
            {
                int count;
                while ((count = await socket.ReceiveAsync(buffer, SocketFlags.None)) > 0)
                {
                    await _dispatcher.OnServerDataReceived(this, buffer, 0, count);
                }
            }
            catch (SocketException)
            {
                // 连接断开, 结束接收
            }
            catch (ObjectDisposedException)
            {
                // socket 已关闭 (Shutdown), 结束接收
            }
            if (_socket == socket) _socket = null;
            socket.Dispose();
            await _dispatcher.OnServerDisconnected(this);
        }
    }
}
