/*
 * Event data for received bytes: a slice of Data starting at Offset and running for Count bytes,
 * together with the client it came from.
 */
using Cowboy.Sockets;
using System;

namespace WelbeLio.Core.SaeaClient
{
    public class SaeaMessageArgs : EventArgs
    {
        public TcpSocketSaeaClient Client { get; set; }
        public byte[] Data { get; set; }
        public int Offset { get; set; }
        public int Count { get; set; }
    }
}
