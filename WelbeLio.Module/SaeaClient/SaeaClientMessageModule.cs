/*
 * Keeps each AGV's connection state and latest status in step with the socket client's events by
 * mapping every callback's remote endpoint to a stored NetClientObject through IAgvData. Init
 * wires the connect, data and disconnect events, so it must run before any traffic is handled.
 * Incoming JSON is decoded into a CarObject and sent to exactly one of three paths: task-accepted
 * flag, task-completion hand-off to the task manager, or a status update. Each handler swallows
 * its own exceptions, so bad data or an unknown endpoint is silently ignored.
 */
using AutoMapper;
using Cowboy.Sockets;
using WelbeLio.Core.Models.Agv;
using WelbeLio.Core.SaeaClient;
using WelbeLio.IData.Agv;
using WelbeLio.IData.SaeaClient;
using WelbeLio.IModule.SaeaClient;
using WelbeLio.IModule.TaskManager;
using Newtonsoft.Json;
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using WelbeLio.Core.Models;
using WelbeLio.Core;
using WelbeLio.Common;

namespace WelbeLio.Module.SaeaClient
{
    public class SaeaClientMessageModule : ISaeaClientMessageModule
    {
        #region 相关服务
        readonly IAgvData _agvData;
        readonly ISaeaClientMessage _saeaClientMessage;
        readonly ITaskManagerModule _taskManagerModule;
        #endregion

        #region 构造方法与属性
        public SaeaClientMessageModule(IAgvData agvData, ISaeaClientMessage saeaClientMessage, ITaskManagerModule taskManagerModule)
        {
            _agvData = agvData;
            _saeaClientMessage = saeaClientMessage;
            _taskManagerModule = taskManagerModule;
        }
        #endregion

        #region socket回调函数
        /// <summary>
        /// 初始化服务
        /// </summary>
        public void Init()
        {
            // Each call adds another set of handlers, so calling Init twice would process every
            // event twice.
            _saeaClientMessage.OnConnected += async (s, e) => { await OnServerConnected(e.Client); };
            _saeaClientMessage.OnDataReceived += async (s, e) => { await OnServerDataReceived(e.Client, e.Data, e.Offset, e.Count); };
            _saeaClientMessage.OnDisconnected += async (s, e) => { await OnServerDisconnected(e.Client); };
        }
        /// <summary>
        /// 有链接上来执行
        /// </summary>
        /// <param name="client"></param>
        private async Task OnServerConnected(TcpSocketSaeaClient client)
        {
            try
            {
                var agv = GetNetClientObject(client);
                if (agv == null) return;
                agv.IsConn = true;
                // A fresh connection resets all three timestamps so staleness is measured from
                // now.
                agv.CarModel.RecevieCarDataTime = DateTime.Now;
                agv.CarModel.OnLineTime = DateTime.Now;
                agv.CarModel.TaskDataTime = DateTime.Now;
                await Task.CompletedTask;
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 数据到达执行
        /// </summary>
        /// <param name="client"></param>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        private async Task OnServerDataReceived(TcpSocketSaeaClient client, byte[] buffer, int offset, int count)
        {
            Thread.Sleep(1);
            //接收到的数据
            var message = Encoding.UTF8.GetString(buffer, offset, count);
            // This clears only the method's own parameter; the caller's array is untouched.
            buffer = null;
            try
            {
                // Malformed JSON throws here and falls into the empty catch, so the message is
                // dropped.
                var msgModel = JsonConvert.DeserializeObject<CarObject>(message);
                var agv = GetNetClientObject(client);
                if (agv == null) return;
                // ReceiveTask is checked first, so a message with both ReceiveTask and TaskDone
                // set to 1 only marks the task as received and never reports completion.
                if (msgModel.ReceiveTask == 1)
                    agv.AgvReceiveTask = 1;
                else if (msgModel.TaskDone == 1)
                {
                    await _taskManagerModule.TaskExecuteDone(msgModel.TaskID, agv);
                }
                else
                {

                    // The whole status object is replaced, not merged, with the latest report.
                    agv.CarObject = msgModel;

                    agv.CarModel.OnLineTime = DateTime.Now;
                    agv.CarModel.RecevieCarDataTime = DateTime.Now;

                    // The done index is also copied to the current task, when one exists.
                    agv.DoneIndex = msgModel.TaskDoneIndex;
                    if (agv.TaskModel != null)
                        agv.TaskModel.TaskDoneIndex = msgModel.TaskDoneIndex;

                    // Null, empty or whitespace ErrorCode gives false.
                    agv.CarObject.ErrorCodeHave = !string.IsNullOrWhiteSpace(msgModel.ErrorCode);

                    // TaskDataTime advances only for status reports that carry a non-blank TaskID.
                    if (!string.IsNullOrWhiteSpace(msgModel.TaskID))
                        agv.CarModel.TaskDataTime = DateTime.Now;
                }
                await Task.CompletedTask;
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 有链接断开执行
        /// </summary>
        /// <param name="client"></param>
        private async Task OnServerDisconnected(TcpSocketSaeaClient client)
        {
            try
            {
                var agv = GetNetClientObject(client);
                if (agv == null) return;
                // Only the flag is cleared; the timestamps keep their last values.
                if (agv.IsConn == true)
                    agv.IsConn = false;
                await Task.CompletedTask;
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 从Socket获取AGV IP
        /// </summary>
        /// <param name="tcpSocketSaeaClient">Socket</param>
        /// <returns></returns>
        private NetClientObject GetNetClientObject(TcpSocketSaeaClient tcpSocketSaeaClient)
        {
            string ipString = tcpSocketSaeaClient.RemoteEndPoint.Address.ToString();
            string ip = ipString.Substring(ipString.LastIndexOf(':') + 1);
            int carPort = tcpSocketSaeaClient.RemoteEndPoint.Port;
            // The lookup uses the remote port as well as the IP, and callers treat a null result
            // as an unknown client.
            return _agvData.GetNetClientObjectByCarIpPort(ip, carPort);

        }
        #endregion

    }
}
