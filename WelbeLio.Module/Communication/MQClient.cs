/*
 * Holds one process-wide EasyNetQ bus for RabbitMQ topic publish/subscribe and RPC
 * request/response. The bus is created by Connect, or on demand by the publish, subscribe and RPC
 * methods using ConnString when Bus is null. It is built from its own ServiceCollection-based
 * provider, and Disconnect disposes that provider and clears Bus so the next call builds a new
 * one. Whether the bus is connected is judged only by the status of its Producer connection.
 * ConnectTest probes a connection string with a separate, short-lived bus and leaves the shared
 * one untouched.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using EasyNetQ;
using EasyNetQ.Persistent;
using EasyNetQ.Topology;
using Microsoft.Extensions.DependencyInjection;

namespace WelbeLio.Module.Communication
{
    /// <summary>
    /// MQ 客户端, 单例
    /// </summary>
    public class MQClient
    {
        /// <summary>
        /// Set on the first read of Instance and kept for the life of the process.
        /// </summary>
        private static MQClient instance = null;
        private static readonly object lockObject = new object();

        public static MQClient Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists. The inner check stops
                // two threads that both saw null from each creating an instance.
                if (instance == null)
                {
                    lock (lockObject)
                    {
                        if (instance == null)
                        {
                            instance = new MQClient();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// bus 实例
        /// </summary>
        public IBus Bus { get; set; }

        /// <summary>
        /// bus 所属的服务容器 (EasyNetQ 8 的 bus 由它创建, 释放它即断开连接)
        /// </summary>
        private ServiceProvider busProvider;

        /// <summary>
        /// Fallback used by the publish, subscribe and RPC methods when Bus is null. Connect
        /// overwrites it only when it creates a new bus.
        /// </summary>
        public String ConnString { get; set; } = "host=127.0.0.1;virtualHost=/;username=mquser;password=YOUR_PASSWORD";

        /// <summary>
        /// 测试是否链接
        /// </summary>
        /// <param name="connStr"></param>
        public bool ConnectTest(string connStr)
        {
            try
            {
                if (String.IsNullOrEmpty(connStr))
                {
                    return false;
                }
                // The probe bus gets its own provider, which is disposed right after the status is
                // read, whether or not the connection succeeded.
                IBus idus = CreateBus(connStr, out ServiceProvider testBusProvider);
                bool isConnected = idus != null && IsConnected(idus);
                //测试用的 bus 随其服务容器释放
                testBusProvider.DisposeAsync().AsTask().GetAwaiter().GetResult();
                return isConnected;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 连接消息队列
        /// </summary>
        /// <param name="connString"></param>
        /// <returns></returns>
        public bool Connect(string connString)
        {
            try
            {
                if (string.IsNullOrEmpty(connString))
                {
                    return false;
                }

                // When a bus already exists, connString is ignored and ConnString is not updated;
                // only the existing bus's status is returned. To switch servers, call Disconnect
                // first.
                if (Bus == null)
                {
                    ConnString = connString;
                    // Bus stays set even when this first attempt failed. Later Connect calls then
                    // only re-read the status, and the publish, subscribe and RPC methods skip
                    // reconnecting and use this bus directly.
                    Bus = CreateBus(connString, out busProvider);
                    if (Bus != null && IsConnected(Bus)) return true;
                    else return false;
                }
                else
                {
                    return IsConnected(Bus);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        public void Disconnect()
        {

            // Disposing the provider also disposes the bus it created.
            busProvider?.DisposeAsync().AsTask().GetAwaiter().GetResult();
            //再次连接时新建 bus
            busProvider = null;
            Bus = null;
        }

        /// <summary>
        /// 按主题发布消息
        /// </summary>
        /// <param name="topic">路由</param>
        /// <param name="exchangeName">交换器</param>
        /// <param name="msg">消息内容</param>
        /// <returns>true发布成功,false未连接</returns>
        public async Task<bool> PublishWithTopicAsync(string topic, string msg, string exchangeName = "AGVDispatcher")
        {
            try
            {
                if (this.Bus == null)
                {
                    if (!this.Connect(this.ConnString))
                    {
                        return false;
                    }
                }
                // The exchange is declared on every publish as a durable topic exchange. RabbitMQ
                // accepts repeated declarations that use the same settings.
                Exchange exchange = await Bus.Advanced.ExchangeDeclareAsync(exchangeName, "topic", durable: true);

                // The message is sent with the mandatory flag set, using empty MessageProperties.
                // Its body is encoded with Encoding.Default, the same encoding SubscribeWithTopic
                // uses to decode.
                await Bus.Advanced.PublishAsync(exchange, topic, true, new MessageProperties(), Encoding.Default.GetBytes(msg));
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 按主题订阅消息
        /// </summary>
        /// <param name="topic">路由</param>
        /// <param name="action">消息处理</param>
        /// <param name="exchangeName">交换器</param>
        /// <returns>true订阅成功,false未连接</returns>
        public bool SubscribeWithTopic(string topic, Action<string> action, string exchangeName = "AGVDispatcher")
        {
            try
            {
                if (this.Bus == null)
                {
                    if (!this.Connect(this.ConnString))
                    {
                        return false;
                    }
                }

                Exchange exchange = Bus.Advanced.ExchangeDeclareAsync(exchangeName, "topic", durable: true).GetAwaiter().GetResult();
                // The queue is named after the topic and bound with the topic as routing key. All
                // subscribers to one topic therefore share one durable queue and receive messages
                // in turn rather than each getting a copy.
                Queue queue = Bus.Advanced.QueueDeclareAsync(topic, durable: true).GetAwaiter().GetResult();
                Bus.Advanced.BindAsync(exchange, queue, topic).GetAwaiter().GetResult();
                // Each call adds another consumer. The body is decoded with Encoding.Default and
                // passed to action.
                Bus.Advanced.ConsumeAsync(queue, ((body, properties, info) => action(Encoding.Default.GetString(body.Span)))).GetAwaiter().GetResult();
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 注册RPC响应
        /// </summary>
        /// <param name="func">请求处理</param>
        /// <param name="queueName">队列名称</param>
        /// <typeparam name="TRequest">请求类型</typeparam>
        /// <typeparam name="TResponse">响应类型</typeparam>
        /// <returns>true注册成功,false未连接</returns>
        public bool RPCResponse<TRequest, TResponse>(Func<TRequest, Task<TResponse>> func, string queueName)
            where TRequest : class
            where TResponse : class
        {
            try
            {
                if (this.Bus == null)
                {
                    if (!this.Connect(this.ConnString))
                    {
                        return false;
                    }
                }

                // The handler is registered on queueName, and the cancellation token EasyNetQ
                // provides is not passed to func.
                Bus.Rpc.RespondAsync<TRequest, TResponse>((request, token) => func(request),
                            cfg => cfg.WithQueueName(queueName)).GetAwaiter().GetResult();

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 发送RPC请求
        /// </summary>
        /// <param name="request">请求内容</param>
        /// <param name="queueName">队列名称</param>
        /// <typeparam name="TRequest">请求类型</typeparam>
        /// <typeparam name="TResponse">响应类型</typeparam>
        /// <returns>响应内容,未连接时为默认值</returns>
        public async Task<TResponse> RPCRequest<TRequest, TResponse>(TRequest request, string queueName)
            where TRequest : class
            where TResponse : class
        {
            try
            {
                if (this.Bus == null)
                {
                    if (!this.Connect(this.ConnString))
                    {
                        // Because TResponse is a reference type, the default here is null, which
                        // is what callers receive when no connection can be made.
                        return default(TResponse);
                    }
                }

                return await Bus.Rpc.RequestAsync<TRequest, TResponse>(request, cfg => cfg.WithQueueName(queueName));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 创建 bus (EasyNetQ 8: 由 ServiceCollection 创建, 连接延迟到首次使用, 此处先尝试连接)
        /// </summary>
        private static IBus CreateBus(string connStr, out ServiceProvider provider)
        {
            // Each bus gets a fresh container. The caller receives the provider and owns its
            // disposal.
            provider = new ServiceCollection().AddEasyNetQ(connStr).Services.BuildServiceProvider();
            IBus bus = provider.GetRequiredService<IBus>();
            try
            {
                // The connection is attempted at once instead of on first use. A failure is
                // swallowed and the bus is still returned.
                bus.Advanced.EnsureConnectedAsync(PersistentConnectionType.Producer).GetAwaiter().GetResult();
            }
            catch (Exception)
            {
                // 连不上时忽略: 由调用方用 IsConnected 判断是否已连接
            }
            return bus;
        }

        private static bool IsConnected(IBus bus)
        {
            // Only the Producer connection is checked, so a consumer-side connection problem does
            // not show here.
            return bus.Advanced.GetConnectionStatus(PersistentConnectionType.Producer).State == PersistentConnectionState.Connected;
        }

    }

}
