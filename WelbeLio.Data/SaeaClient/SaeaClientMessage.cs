/*
 * Turns the Cowboy.Sockets SAEA client dispatcher callbacks into three .NET events, so other code
 * can subscribe to connect, receive and disconnect without implementing the dispatcher. Each
 * callback raises its event synchronously with a SaeaMessageArgs wrapping the client, then awaits
 * an already completed task.
 */
using Cowboy.Sockets;
using WelbeLio.Common.Attributes;
using WelbeLio.Core.SaeaClient;
using WelbeLio.IData.SaeaClient;
using System;
using System.Threading.Tasks;

namespace WelbeLio.Data.SaeaClient
{
    [SingleInstance]
    public class SaeaClientMessage : ISaeaClientMessage, ITcpSocketSaeaClientMessageDispatcher
    {
        public event EventHandler<SaeaMessageArgs> OnConnected;
        public event EventHandler<SaeaMessageArgs> OnDataReceived;
        public event EventHandler<SaeaMessageArgs> OnDisconnected;

        public async Task OnServerConnected(TcpSocketSaeaClient client)
        {
            // The null-conditional Invoke skips raising when no handler is subscribed.
            OnConnected?.Invoke(this, new SaeaMessageArgs() { Client = client });
            await Task.CompletedTask;
        }

        public async Task OnServerDataReceived(TcpSocketSaeaClient client, byte[] data, int offset, int count)
        {
            // The buffer reference is passed on as is, so handlers should read only Count bytes
            // starting at Offset.
            OnDataReceived?.Invoke(this, new SaeaMessageArgs() { Client = client ,Data = data, Offset = offset, Count = count });
            await Task.CompletedTask;
        }

        public async Task OnServerDisconnected(TcpSocketSaeaClient client)
        {
            OnDisconnected?.Invoke(this, new SaeaMessageArgs() { Client = client });
            await Task.CompletedTask;
        }
    }
}
