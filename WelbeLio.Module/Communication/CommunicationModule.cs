/*
 * Sends commands to AGV cars over TCP sockets: connecting, dispatching and deleting tasks,
 * force-completing them, pausing and resuming, slowing down, re-planning and confirming
 * completion. Each operation has a carId overload that looks up the car's NetClientObject through
 * IAgvData and forwards to the NetClientObject overload, which does the work. Most commands build
 * a TaskModel with a single code field set, serialize it to JSON, encode it as UTF-8 and send it
 * once over the object's TcpSocketSaeaClient. SendTask, DeleteTask and RestoreTaskPause instead
 * resend until state on the NetClientObject shows the car's answer, or until about 10 seconds
 * pass. Connect must have created the client, and IsConn must be true, before the commands that
 * check them are called. Every failure is rethrown as a plain Exception whose message carries the
 * car id and, where known, the task id.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Cowboy.Sockets;
using WelbeLio.Common;
using WelbeLio.Core.Models;
using WelbeLio.Core.Models.Task;
using WelbeLio.IData.Agv;
using WelbeLio.IData.SaeaClient;
using WelbeLio.IModule.Communication;
using Newtonsoft.Json;

namespace WelbeLio.Module.Communication
{
    /// <summary>
    /// 小车通信module
    /// </summary>
    public class CommunicationModule : ICommunicationModule
    {
        /// <summary>
        /// Source of the per-car NetClientObject. Every carId overload resolves its car through it.
        /// </summary>
        private readonly IAgvData _agvData;
        /// <summary>
        /// Handler passed into each TcpSocketSaeaClient that Connect creates, so every car client
        /// built here reports its socket events to the same object.
        /// </summary>
        private readonly ISaeaClientMessage _saeaClientMessage;
        public CommunicationModule(IAgvData agvData, ISaeaClientMessage saeaClientMessage)
        {
            _agvData = agvData;
            _saeaClientMessage = saeaClientMessage;
        }

        /// <summary>
        /// 连接小车
        /// </summary>
        /// <param name="carId">小车id</param>
        /// <returns>true连接成功,false连接失败</returns>
        public async Task<bool> Connect(int carId)
        {
            // The lookup result is not checked in any carId overload. A null car object reaches
            // the overload below, which throws ArgumentNullException and then wraps it.
            var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
            return await this.Connect(netClientObject);
        }

        /// <summary>
        /// 连接小车
        /// </summary>
        /// <param name="netClientObject">小车对象</param>
        /// <returns>true连接成功,false连接失败</returns>
        public async Task<bool> Connect(NetClientObject netClientObject)
        {
            // Starts at 0 so the error message still has a car number when netClientObject is
            // null.
            var carId = 0;
            try
            {
                if(netClientObject==null)
                {
                    throw new ArgumentNullException(nameof(netClientObject));
                }
                carId = netClientObject.CarId;
                // A new client is built when none exists or when the current one targets a
                // different endpoint than CarModel. For example, if CarModel.Port changes from
                // 5000 to 5001 with the same Ip, the port test alone forces a rebuild. The address
                // is compared as text, so a differently formatted string for the same address also
                // counts as a change.
                if (netClientObject.Client == null
                    || netClientObject.Client?.RemoteEndPoint.Address.ToString() != netClientObject.CarModel.Ip
                    || netClientObject.Client?.RemoteEndPoint.Port != netClientObject.CarModel.Port
                    )
                {
                    var tcpSocketSaeaClientConfiguration = new TcpSocketSaeaClientConfiguration() { ReceiveBufferSize = int.MaxValue };
                    // IPAddress.Parse throws on a malformed Ip. The catch below turns that into
                    // the wrapped connection error.
                    var ipEndPoint = new IPEndPoint(IPAddress.Parse(netClientObject.CarModel.Ip), netClientObject.CarModel.Port);
                    // The old client is shut down before its reference is overwritten, so the
                    // socket to the previous endpoint is closed rather than left open.
                    netClientObject.Client?.Shutdown(); //关闭旧地址的连接
                    netClientObject.Client = new TcpSocketSaeaClient(ipEndPoint, _saeaClientMessage, tcpSocketSaeaClientConfiguration);
                }
                // Connect is also called when the existing client was kept, so reconnecting an
                // unchanged car reuses the same client object. The method only ever returns true;
                // every failure leaves as an exception.
                await netClientObject.Client.Connect();
                return true;
            }
            catch (Exception ex)
            {
                // Only ex.Message is carried over. Callers get a plain Exception with no
                // InnerException, so the original exception type is not available to them.
                throw new Exception($"车辆连接异常! 车辆编号:{carId} {ex.Message}");
            }
        }

        /// <summary>
        /// 任务下发至车辆
        /// </summary>
        /// <param name="taskId">任务编号</param>
        /// <param name="taskData">任务数据</param>
        /// <param name="carId">车辆id</param>
        /// <returns>true发送成功,false发送失败</returns>
        public async Task<bool> SendTask(string taskId,string taskData,int carId)
        {
            var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
            return await this.SendTask(taskId, taskData, netClientObject);
        }

        /// <summary>
        /// 任务下发至车辆
        /// </summary>
        /// <param name="taskId">任务编号</param>
        /// <param name="taskData">任务数据</param>
        /// <param name="netClientObject">车辆对象</param>
        /// <returns>true发送成功,false发送失败</returns>
        public async Task<bool> SendTask(string taskId, string taskData, NetClientObject netClientObject)
        {
            var carId = 0;
            try
            {
                if (netClientObject == null)
                {
                    throw new ArgumentNullException(nameof(netClientObject));
                }
                carId = netClientObject.CarId;
                // IsConn is a flag kept on the car object and is not read from the socket here. A
                // missing client and a false flag both fail before anything is sent.
                if (netClientObject.Client == null || !netClientObject.IsConn)
                {
                    throw new Exception("车辆未连接!");
                }
                // The payload is the caller's taskData string sent as-is in UTF-8. Unlike the
                // other commands, no TaskModel is built here.
                await netClientObject.Client.SendAsync(Encoding.UTF8.GetBytes(taskData));
                //等500毫秒未收到反馈再下发
                await Task.Delay(500);
                //10秒超时
                var endTime = DateTime.Now.AddSeconds(10);
                // After the 500 ms wait, the task is resent every 100 ms while AgvReceiveTask is
                // still 0. The deadline is set after that wait, so a car that never answers is
                // retried for about 10.5 s in total, roughly 100 resends, and then the method
                // returns false.
                while (netClientObject.AgvReceiveTask == 0 && DateTime.Now < endTime)
                {
                    await netClientObject.Client.SendAsync(Encoding.UTF8.GetBytes(taskData));
                    await Task.Delay(100);
                }
                // Only the value 1 counts as accepted. Resetting it to 0 makes the next SendTask
                // to this car wait for a fresh answer instead of seeing this one. Any other
                // nonzero value ends the loop at once, returns false and is left unchanged.
                if (netClientObject.AgvReceiveTask == 1)
                {
                    netClientObject.AgvReceiveTask = 0;
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception($"任务下发至车辆异常! 任务编号:{taskId},车辆编号:{carId} \r\n 异常描述:{ex.Message}");
            }
        }

        /// <summary>
        /// 任务删除
        /// </summary>
        /// <param name="taskId">任务编号</param>
        /// <param name="carId">车辆id</param>
        /// <returns>true删除成功,false删除失败</returns>
        public async Task<bool> DeleteTask(string taskId,int carId)
        {
            var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
            return await this.DeleteTask(taskId, netClientObject);
        }

        /// <summary>
        /// 任务删除
        /// </summary>
        /// <param name="taskId">任务编号</param>
        /// <param name="netClientObject">车辆对象</param>
        /// <returns>true删除成功,false删除失败</returns>
        public async Task<bool> DeleteTask(string taskId, NetClientObject netClientObject)
        {
            var carId = 0;
            try
            {
                if (netClientObject == null)
                {
                    throw new ArgumentNullException(nameof(netClientObject));
                }
                carId = netClientObject.CarId;
                if (netClientObject.Client == null || !netClientObject.IsConn)
                {
                    throw new Exception("车辆未连接!");
                }
                // TaskDo 4 marks deletion. The other TaskDo codes sent from here are 2 for
                // force-complete and 3 for re-plan.
                var taskModel = new TaskModel() { TaskDo = 4, TaskID = taskId };
                var jsonData = JsonConvert.SerializeObject(taskModel);
                //10秒超时
                var endTime = DateTime.Now.AddSeconds(10);
                // The deadline is set before this first send and there is no initial delay.
                // Deletion counts as confirmed once the car's reported CarObject.TaskID is empty.
                await netClientObject.Client.SendAsync(Encoding.UTF8.GetBytes(jsonData));

                // Resends every 100 ms while the car still reports a task id. If TaskID is already
                // empty, one send is made and the method returns true.
                while (!string.IsNullOrEmpty(netClientObject.CarObject.TaskID) && DateTime.Now < endTime)
                {
                    await netClientObject.Client.SendAsync(Encoding.UTF8.GetBytes(jsonData));
                    await Task.Delay(100);
                }

                // A timeout throws instead of returning false, so this method either returns true
                // or throws.
                if (!string.IsNullOrEmpty(netClientObject.CarObject.TaskID) && DateTime.Now >= endTime)
                {
                    throw new Exception($"任务删除失败,删除超时,最大限时10秒");
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception($"任务删除异常! 任务编号: [{taskId}] ,车辆编号: [{carId}]  \r\n 异常描述:{ex.Message}");
            }
        }

        /// <summary>
        /// 任务强制完成
        /// </summary>
        /// <param name="taskId">任务编号</param>
        /// <param name="carId">车辆id</param>
        /// <returns>true强制完成成功,false强制完成失败</returns>
        public async Task<bool> ForceCompleteTask(string taskId, int carId)
        {
            var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
            return await this.ForceCompleteTask(taskId, netClientObject);
        }
        /// <summary>
        /// 任务强制完成
        /// </summary>
        /// <param name="taskId">任务编号</param>
        /// <param name="netClientObject">车辆对象</param>
        /// <returns>true强制完成成功,false强制完成失败</returns>
        public async Task<bool> ForceCompleteTask(string taskId, NetClientObject netClientObject)
        {
            var carId = 0;
            try
            {
                if (netClientObject == null)
                {
                    throw new ArgumentNullException(nameof(netClientObject));
                }
                carId = netClientObject.CarId;
                if (netClientObject.Client == null || !netClientObject.IsConn)
                {
                    throw new Exception("车辆未连接!");
                }
                // TaskDo 2 is force-complete. It is sent once with no wait for an answer, so true
                // only means SendAsync finished.
                var taskModel = new TaskModel() { TaskDo = 2, TaskID = taskId };
                var jsonData = JsonConvert.SerializeObject(taskModel);
                await netClientObject.Client.SendAsync(Encoding.UTF8.GetBytes(jsonData));
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception($"任务强制完成异常! 任务编号:{taskId},车辆编号:{carId} \r\n 异常描述:{ex.Message}");
            }
        }

        /// <summary>
        /// 暂停小车----充电桩专用暂停
        /// </summary>
        /// <param name="carId">车辆id</param>
        /// <returns>true暂停成功,false暂停失败</returns>
        public async Task<bool> PauseAGV(int carId)
        {
            var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
            return await this.PauseAGV(netClientObject);
        }
        /// <summary>
        /// 暂停小车---手动暂停
        /// </summary>
        /// <param name="carId">车辆id</param>
        /// <returns>true暂停成功,false暂停失败</returns>
        public async Task<bool> HandPauseAGV(int carId)
        {
            var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
            return await this.HandPauseAGV(netClientObject);
        }

        /// <summary>
        /// 暂停小车----充电桩专用暂停
        /// </summary>
        /// <param name="netClientObject">车辆对象</param>
        /// <returns>true暂停成功,false暂停失败</returns>
        public async Task<bool> PauseAGV(NetClientObject netClientObject)
        {
            var carId = 0;
            var taskId = string.Empty;
            try
            {
                if (netClientObject == null)
                {
                    throw new ArgumentNullException(nameof(netClientObject));
                }
                carId = netClientObject.CarId;
                // The task id is read only for the error message. It is read before the connection
                // check so that a "not connected" error still names the task.
                taskId = netClientObject.CarModel != null ? netClientObject.CarModel.TaskId : string.Empty;
                if (netClientObject.Client == null || !netClientObject.IsConn)
                {
                    throw new Exception("车辆未连接!");
                }
                // The ToPause codes form pairs: 1 is the charging-station pause and 2 its resume
                // in RestorePauseAGV; 3 is the manual pause and 4 its resume in
                // HandRestorePauseAGV. A pause should be undone with the resume of the same pair.
                var taskModel = new TaskModel() { ToPause = 1 };
                var jsonData = JsonConvert.SerializeObject(taskModel);
                await netClientObject.Client.SendAsync(Encoding.UTF8.GetBytes(jsonData));
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception($"车辆暂停异常! 任务编号:{taskId},车辆编号:{carId} \r\n 异常描述:{ex.Message}");
            }
        }

        /// <summary>
        /// 暂停小车---手动暂停
        /// </summary>
        /// <param name="netClientObject">车辆对象</param>
        /// <returns>true暂停成功,false暂停失败</returns>
        public async Task<bool> HandPauseAGV(NetClientObject netClientObject)
        {
            var carId = 0;
            var taskId = string.Empty;
            try
            {
                if (netClientObject == null)
                {
                    throw new ArgumentNullException(nameof(netClientObject));
                }
                carId = netClientObject.CarId;
                taskId = netClientObject.CarModel != null ? netClientObject.CarModel.TaskId : string.Empty;
                if (netClientObject.Client == null || !netClientObject.IsConn)
                {
                    throw new Exception("车辆未连接!");
                }
                // Manual pause, code 3. Like the charging-station pause, it is sent once with no
                // wait for an answer.
                var taskModel = new TaskModel() { ToPause = 3 };
                var jsonData = JsonConvert.SerializeObject(taskModel);
                await netClientObject.Client.SendAsync(Encoding.UTF8.GetBytes(jsonData));
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception($"车辆暂停异常! 任务编号:{taskId},车辆编号:{carId} \r\n 异常描述:{ex.Message}");
            }
        }

        /// <summary>
        /// 恢复暂停小车---充电桩专用恢复暂停
        /// </summary>
        /// <param name="carId">车辆id</param>
        /// <returns>true恢复暂停成功,false恢复暂停失败</returns>
        public async Task<bool> RestorePauseAGV(int carId)
        {
            var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
            return await this.RestorePauseAGV(netClientObject);
        }
        /// <summary>
        /// 恢复暂停小车---手动恢复暂停
        /// </summary>
        /// <param name="carId">车辆id</param>
        /// <returns>true恢复暂停成功,false恢复暂停失败</returns>
        public async Task<bool> HandRestorePauseAGV(int carId)
        {
            var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
            return await this.HandRestorePauseAGV(netClientObject);
        }

        /// <summary>
        /// 恢复暂停小车---充电桩恢复暂停
        /// </summary>
        /// <param name="netClientObject">车辆对象</param>
        /// <returns>true恢复暂停成功,false恢复暂停失败</returns>
        public async Task<bool> RestorePauseAGV(NetClientObject netClientObject)
        {
            var carId = 0;
            var taskId = string.Empty;
            try
            {
                if (netClientObject == null)
                {
                    throw new ArgumentNullException(nameof(netClientObject));
                }
                carId = netClientObject.CarId;
                taskId = netClientObject.CarModel != null ? netClientObject.CarModel.TaskId : string.Empty;
                if (netClientObject.Client == null || !netClientObject.IsConn)
                {
                    throw new Exception("车辆未连接!");
                }
                // Code 2 resumes a pause made by PauseAGV (code 1).
                var taskModel = new TaskModel() { ToPause = 2 };
                var jsonData = JsonConvert.SerializeObject(taskModel);
                await netClientObject.Client.SendAsync(Encoding.UTF8.GetBytes(jsonData));
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception($"车辆暂停恢复异常! 任务编号:{taskId},车辆编号:{carId} \r\n 异常描述:{ex.Message}");
            }
        }

        /// <summary>
        /// Resumes a manual pause by sending ToPause 4, the counterpart of HandPauseAGV's code 3.
        /// It is sent once, and the error message carries CarModel.TaskId when CarModel is set.
        /// </summary>
        public async Task<bool> HandRestorePauseAGV(NetClientObject netClientObject)
        {
            var carId = 0;
            var taskId = string.Empty;
            try
            {
                if (netClientObject == null)
                {
                    throw new ArgumentNullException(nameof(netClientObject));
                }
                carId = netClientObject.CarId;
                taskId = netClientObject.CarModel != null ? netClientObject.CarModel.TaskId : string.Empty;
                if (netClientObject.Client == null || !netClientObject.IsConn)
                {
                    throw new Exception("车辆未连接!");
                }
                var taskModel = new TaskModel() { ToPause = 4 };
                var jsonData = JsonConvert.SerializeObject(taskModel);
                await netClientObject.Client.SendAsync(Encoding.UTF8.GetBytes(jsonData));
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception($"车辆暂停恢复异常! 任务编号:{taskId},车辆编号:{carId} \r\n 异常描述:{ex.Message}");
            }
        }

        /// <summary>
        /// 任务暂停 (NeedStop 1 暂停, RestoreTaskPause 发 2 取消暂停)
        /// </summary>
        /// <param name="carId">车辆id</param>
        /// <returns>true暂停成功,false暂停失败</returns>
        public async Task<bool> PauseTask(int carId)
        {
            // This operation has no NetClientObject overload. The lookup and the null check happen
            // here, and a missing car object is reported as "not connected" rather than as
            // ArgumentNullException.
            var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
            // With null-conditional access, taskId is null when the car or its CarModel is
            // missing. The error message then shows an empty task number.
            var taskId = netClientObject?.CarModel?.TaskId;
            try
            {
                if (netClientObject == null || netClientObject.Client == null || !netClientObject.IsConn)
                {
                    throw new Exception("车辆未连接!");
                }
                // NeedStop 1 requests a task pause. It is sent once with no wait for an answer;
                // RestoreTaskPause sends 2 to undo it.
                var jsonData = JsonConvert.SerializeObject(new TaskModel() { NeedStop = 1 });
                await netClientObject.Client.SendAsync(Encoding.UTF8.GetBytes(jsonData));
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception($"任务暂停异常! 任务编号:{taskId},车辆编号:{carId} \r\n 异常描述:{ex.Message}");
            }
        }

        /// <summary>
        /// 恢复任务暂停
        /// </summary>
        /// <param name="carId">车辆id</param>
        /// <returns>true恢复暂停成功,false恢复暂停失败</returns>
        public async Task<bool> RestoreTaskPause(int carId)
        {
            var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
            return await this.RestoreTaskPause(netClientObject);
        }
        /// <summary>
        /// 恢复任务暂停
        /// </summary>
        /// <param name="netClientObject">车辆对象</param>
        /// <returns>true恢复暂停成功,false恢复暂停失败</returns>
        public async Task<bool> RestoreTaskPause(NetClientObject netClientObject)
        {
            var carId = 0;
            var taskId = string.Empty;
            try
            {
                if (netClientObject == null)
                {
                    throw new ArgumentNullException(nameof(netClientObject));
                }
                carId = netClientObject.CarId;
                taskId = netClientObject.CarModel != null ? netClientObject.CarModel.TaskId : string.Empty;
                // There is no connection check here. A null Client makes SendAsync throw a
                // NullReferenceException, which is wrapped by the catch below.
                var startTime = DateTime.Now;
                // This do-while sends NeedStop 2, waits 200 ms and then reads the car's reported
                // NeedStop, so at least one send always happens. If the car reports 2 after the
                // first send, the method returns true after about 200 ms. If it keeps reporting 1,
                // it loops until 10 s have passed since startTime (about 50 sends) and then
                // returns false.
                do
                {
                    var taskModel = new TaskModel() { NeedStop = 2 };
                    var jsonData = JsonConvert.SerializeObject(taskModel);
                    await netClientObject.Client.SendAsync(Encoding.UTF8.GetBytes(jsonData));
                    await Task.Delay(200);
                    if (netClientObject.CarObject.NeedStop != 1)//1是要暂停，2要取消暂停
                    {
                        return true;
                    }
                } while (DateTime.Now - startTime < TimeSpan.FromSeconds(10));

                return false;
            }
            catch (Exception ex)
            {
                throw new Exception($"任务暂停恢复异常! 任务编号:{taskId},车辆编号:{carId} \r\n 异常描述:{ex.Message}");
            }
        }

        /// <summary>
        /// 车辆减速
        /// </summary>
        /// <param name="carId">车辆id</param>
        /// <returns>true减速成功,false减速失败</returns>
        public async Task<bool> SlowDownAGV(int carId)
        {
            var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
            return await this.SlowDownAGV(netClientObject);
        }
        /// <summary>
        /// 车辆减速
        /// </summary>
        /// <param name="netClientObject">车辆对象</param>
        /// <returns>true减速成功,false减速失败</returns>
        public async Task<bool> SlowDownAGV(NetClientObject netClientObject)
        {
            var carId = 0;
            var taskId = string.Empty;
            try
            {
                if (netClientObject == null)
                {
                    throw new ArgumentNullException(nameof(netClientObject));
                }
                carId = netClientObject.CarId;
                taskId = netClientObject.CarModel != null ? netClientObject.CarModel.TaskId : string.Empty;
                if (netClientObject.Client == null || !netClientObject.IsConn)
                {
                    throw new Exception("车辆未连接!");
                }
                // SlowDown 3 requests a slowdown; RestoreSlowAGV sends 4 to end it. Both are sent
                // once with no wait for an answer.
                var model = new TaskModel() { SlowDown = 3 };
                var jsonData = JsonConvert.SerializeObject(model);
                await netClientObject.Client.SendAsync(Encoding.UTF8.GetBytes(jsonData));
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception($"车辆减速异常! 任务编号:{taskId},车辆编号:{carId} \r\n 异常描述:{ex.Message}");
            }
        }

        /// <summary>
        /// 恢复车辆减速
        /// </summary>
        /// <param name="carId">车辆id</param>
        /// <returns>true恢复减速成功,false恢复减速失败</returns>
        public async Task<bool> RestoreSlowAGV(int carId)
        {
            var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
            return await this.RestoreSlowAGV(netClientObject);
        }
        /// <summary>
        /// 恢复车辆减速
        /// </summary>
        /// <param name="netClientObject">车辆对象</param>
        /// <returns>true恢复减速成功,false恢复减速失败</returns>
        public async Task<bool> RestoreSlowAGV(NetClientObject netClientObject)
        {
            var carId = 0;
            // This method never fills taskId, so its error message always shows an empty task
            // number.
            var taskId = string.Empty;
            try
            {
                if (netClientObject == null)
                {
                    throw new ArgumentNullException(nameof(netClientObject));
                }
                carId = netClientObject.CarId;
                if (netClientObject.Client == null || !netClientObject.IsConn)
                {
                    throw new Exception("车辆未连接!");
                }
                var model = new TaskModel() { SlowDown = 4 };
                var jsonData = JsonConvert.SerializeObject(model);
                await netClientObject.Client.SendAsync(Encoding.UTF8.GetBytes(jsonData));
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception($"车辆减速恢复异常! 任务编号:{taskId},车辆编号:{carId} \r\n 异常描述:{ex.Message}");
            }
        }

        /// <summary>
        /// 任务二次规划
        /// </summary>
        /// <param name="taskId">任务编号</param>
        /// <param name="carId">车辆id</param>
        /// <param name="taskModel">二次规划任务信息</param>
        /// <returns></returns>
        public async Task RePlanTask(string taskId, int carId, TaskModel taskModel)
        {
            var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
            await this.RePlanTask(taskId, netClientObject, taskModel);
        }
        /// <summary>
        /// 任务二次规划
        /// </summary>
        /// <param name="taskId">任务编号</param>
        /// <param name="netClientObject">车辆对象</param>
        /// <param name="taskModel">二次规划任务信息</param>
        /// <returns></returns>
        public async Task RePlanTask(string taskId, NetClientObject netClientObject, TaskModel taskModel)
        {
            var carId = 0;
            try
            {
                if (netClientObject == null)
                {
                    throw new ArgumentNullException(nameof(netClientObject));
                }
                carId = netClientObject.CarId;
                if (netClientObject.Client == null || !netClientObject.IsConn)
                {
                    throw new Exception("车辆未连接!");
                }
                // The null check on taskModel comes after the connection check. With no
                // connection, the error is "not connected" even when taskModel is also null.
                if (taskModel == null)
                {
                    throw new ArgumentNullException(nameof(taskModel));
                }
                // The caller's TaskModel is changed in place: its TaskID and TaskDo are
                // overwritten, and the caller sees these values after the call.
                taskModel.TaskID = taskId;
                taskModel.TaskDo = 3; //任务二次规划
                var jsonData = JsonConvert.SerializeObject(taskModel);
                await netClientObject.Client.SendAsync(Encoding.UTF8.GetBytes(jsonData));
            }
            catch (Exception ex)
            {
                throw new Exception($"任务二次规划异常! 任务编号:{taskId},车辆编号:{carId} \r\n 异常描述:{ex.Message}");
            }
        }

        /// <summary>
        /// 任务完成反馈
        /// </summary>
        /// <param name="taskId">任务id</param>
        /// <param name="carId">车辆id</param>
        /// <returns>true完成反馈成功,false完成反馈失败</returns>
        public async Task<bool> TaskDoneHandBack(string taskId, int carId)
        {
            var netClientObject = _agvData.GetNetClientObjectByCarId(carId);
            return await this.TaskDoneHandBack(taskId, netClientObject);
        }
        /// <summary>
        /// 任务完成反馈
        /// </summary>
        /// <param name="taskId">任务id</param>
        /// <param name="netClientObject">车辆对象</param>
        /// <returns>true完成反馈成功,false完成反馈失败</returns>
        public async Task<bool> TaskDoneHandBack(string taskId, NetClientObject netClientObject)
        {
            var carId = 0;
            try
            {
                if (netClientObject == null)
                {
                    throw new ArgumentNullException(nameof(netClientObject));
                }
                carId = netClientObject.CarId;
                if (netClientObject.Client == null || !netClientObject.IsConn)
                {
                    throw new Exception("车辆未连接!");
                }
                // ReceiveTaskDone 1 confirms the car's completed task. The taskId parameter is not
                // sent; it is used only in the error message.
                var model = new TaskModel() { ReceiveTaskDone = 1 };
                var jsonData = JsonConvert.SerializeObject(model);
                await netClientObject.Client.SendAsync(Encoding.UTF8.GetBytes(jsonData));
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception($"任务完成反馈异常! 任务编号:{taskId},车辆编号:{carId} \r\n 异常描述:{ex.Message}");
            }
        }
    }
}
