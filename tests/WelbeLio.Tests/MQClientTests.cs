/*
 * Runs against a live RabbitMQ broker through MQClient and stops at once if Connect returns false.
 * A topic message must reach a subscriber on the same client, and an RPC request must be answered
 * by a responder registered on the same queue name. After Disconnect, the same client must connect
 * and publish again.
 */
using System;
using System.Threading.Tasks;
using WelbeLio.Module.Communication;
using Xunit;

namespace WelbeLio.Tests
{
    /// <summary>
    /// 需要本机 RabbitMQ 及用户 welbelio / welbelio (.ci/rabbitmq.sh 启动)
    /// </summary>
    public class MQClientTests
    {
        private const string ConnString = "host=localhost;username=welbelio;password=welbelio;timeout=10";

        public class Ping { public string Text { get; set; } }

        public class Pong { public string Text { get; set; } }

        [Fact]
        public async Task PublishSubscribeByTopicAndRpc()
        {
            var mq = new MQClient();
            Assert.True(mq.Connect(ConnString), "no RabbitMQ on localhost: run .ci/rabbitmq.sh");
            try
            {
                // The Guid makes the text unique, so a message left on the topic from an earlier
                // run cannot complete the wait; only an exact match calls TrySetResult.
                string msg = "AGV1 到达 " + Guid.NewGuid();
                // RunContinuationsAsynchronously keeps the awaiting test code from running inline
                // on the subscriber's callback thread when TrySetResult is called.
                var received = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
                Assert.True(mq.SubscribeWithTopic("welbelio.test.topic", m => { if (m == msg) received.TrySetResult(m); }, "WelbeLioTest"));
                Assert.True(await mq.PublishWithTopicAsync("welbelio.test.topic", msg, "WelbeLioTest"));
                // WaitAsync caps the wait at 10 seconds and throws TimeoutException when it runs
                // out, which fails the test.
                Assert.Equal(msg, await received.Task.WaitAsync(TimeSpan.FromSeconds(10)));

                // The responder appends " pong" to the request's text, so "ping" must come back as
                // "ping pong" within 15 seconds.
                Assert.True(mq.RPCResponse<Ping, Pong>(p => Task.FromResult(new Pong { Text = p.Text + " pong" }), "welbelio.test.rpc"));
                Pong pong = await mq.RPCRequest<Ping, Pong>(new Ping { Text = "ping" }, "welbelio.test.rpc").WaitAsync(TimeSpan.FromSeconds(15));
                Assert.Equal("ping pong", pong.Text);

                //断开后可再连接
                mq.Disconnect();
                Assert.True(mq.Connect(ConnString));
                Assert.True(await mq.PublishWithTopicAsync("welbelio.test.topic", msg, "WelbeLioTest"));
            }
            finally
            {
                // Runs even when an assertion throws, so the connection is always let go. On the
                // success path Disconnect is reached twice.
                mq.Disconnect();
            }
        }
    }
}
