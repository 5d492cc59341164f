using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using WelbeLio.Core.Utility;
using Xunit;

namespace WelbeLio.Tests
{
    public class ReceiveIPcsTests
    {
        private static void Announce(string id, string ip)
        {
            using var udp = new UdpClient();
            // The JSON is built by string concatenation with the field name IPAdress as the
            // receiver's entries expose it; id and ip go in unescaped.
            byte[] data = Encoding.UTF8.GetBytes("{\"ID\":\"" + id + "\",\"IPAdress\":\"" + ip + "\"}");
            udp.Send(data, data.Length, "127.0.0.1", 7788);
        }

        private static bool WaitFor(Func<bool> done)
        {
            // Polls up to 100 times with 50 ms sleeps, about 5 seconds, and returns a last check,
            // so a success on the final round still counts.
            for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(50);
            return done();
        }

        [Fact]
        public void CollectsAnnouncedIPsOnceUntilClosed()
        {
            var server = new ServerReceiveIPcs();
            try
            {
                Announce("10", "127.0.0.10");
                Announce("1", "127.0.0.11");
                Announce("10", "127.0.0.10");
                Announce("1", "127.0.0.12");
                Assert.True(WaitFor(() => server.GetIPList().ToList().Any(x => x.IPAdress == "127.0.0.12")));
                Assert.Equal(new[] { "10:127.0.0.10", "1:127.0.0.12" }, server.GetIPList().Select(x => x.ID + ":" + x.IPAdress));
            }
            finally
            {
                server.Close();
            }
            Announce("2", "127.0.0.13");
            // 300 ms leaves time for the datagram to arrive; after Close it must not show up in
            // the list.
            Thread.Sleep(300);
            Assert.DoesNotContain(server.GetIPList(), x => x.ID == "2");
            new ServerReceiveIPcs().Close(); // 端口已释放
        }
    }
}
