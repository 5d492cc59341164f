/*
 * Keeps an in-memory registry of AGV connections, one NetClientObject per CarId, and turns each
 * entry into a heartbeat DTO for display. Entries come either ready-made or from a
 * CarBaseConfigDto, in which case a TcpSocketSaeaClient is built for the car's IP and port, with
 * the shared message handler. Adding an existing CarId falls through to the update path, and a
 * config update swaps in a new client only when the endpoint changes. GetAgvHeartbeat flattens the
 * connection, car and collision state into one DTO, derives a UI status from it and writes that
 * status back to the car's current task.
 */
using AutoMapper;
using Cowboy.Sockets;
using WelbeLio.Common.Attributes;
using WelbeLio.Common.Helpers;
using WelbeLio.Core.Helpers;
using WelbeLio.Core.Models;
using WelbeLio.Core.Models.Agv;
using WelbeLio.Dto.Agv;
using WelbeLio.Dto.Config;
using WelbeLio.IData.Agv;
using WelbeLio.IData.SaeaClient;
using WelbeLio.IRepository.AgvTask;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace WelbeLio.Data.Agv
{
    [SingleInstanceAttribute]
    public class AgvData : IAgvData
    {
        /// <summary>
        /// Shared message handler given to every TcpSocketSaeaClient this class creates, so all
        /// cars' socket messages go to the same object.
        /// </summary>
        private readonly ISaeaClientMessage _saeaClientMessage;

        /// <summary>
        /// Used only by GetAgvHeartbeat, to copy the derived UI status onto the car's task record.
        /// </summary>
        private readonly ITaskRepository _taskRepository;

        /// <summary>
        /// 小车链接
        /// </summary>
        public List<NetClientObject> NetClientObjects { get; set; } = new List<NetClientObject>();

        public AgvData(ISaeaClientMessage saeaClientMessage, ITaskRepository taskRepository)
        {
            _saeaClientMessage = saeaClientMessage;
            _taskRepository = taskRepository;

        }

        /// <summary>
        /// 添加小车节点
        /// </summary>
        /// <param name="netClientObject">小车实体</param>
        public void AddNetClientObject(NetClientObject netClientObject)
        {
            // CarId is the key. A duplicate is merged into the stored entry, so the object already
            // in the list stays and the passed one is never added.
            if (NetClientObjects.Any(x => x.CarId == netClientObject.CarId))
            {
                // The update excludes CarId from the copy, so the stored entry keeps its key.
                UpdateNetClientObject(netClientObject);
            }
            else
            {
                NetClientObjects.Add(netClientObject);
            }

        }

        /// <summary>
        /// 添加小车节点
        /// </summary>
        /// <param name="config">小车配置</param>
        public void AddNetClientObject(CarBaseConfigDto config)
        {
            // The client is only built here, not connected; NetClientObject.IsConn is left at its
            // default.
            var _ClientConfig = new TcpSocketSaeaClientConfiguration { ReceiveBufferSize = int.MaxValue };
            // IPAddress.Parse throws FormatException if config.Ip is not a literal IP address, so
            // a host name cannot be used.
            var endPoint = new IPEndPoint(IPAddress.Parse(config.Ip), config.Port);

            var client = new TcpSocketSaeaClient(endPoint, _saeaClientMessage, _ClientConfig);
            var netClientObject = new NetClientObject() { CarId = config.CarId, CarModel = new CarModel() { CarId = config.CarId, Ip = config.Ip, Port = config.Port }, CarObject = new CarObject(), Client = client };

            // If the CarId is already registered, this goes through the update path and the stored
            // entry is overwritten with this freshly built client and car state.
            this.AddNetClientObject(netClientObject);
        }

        /// <summary>
        /// 根据小车Id删除小车节点
        /// </summary>
        /// <param name="carId">小车Id</param>
        public void DeleteNetClientObject(int carId)
        {
            // An unknown carId does nothing.
            if (NetClientObjects.Any(x => x.CarId == carId))
            {
                var net_list = NetClientObjects.Where(x => x.CarId == carId).ToList();
                for (int i = 0; i < net_list.Count(); i++)
                {
                    // Each matching client is shut down before removal, so no socket stays open
                    // for a car that is no longer listed.
                    net_list[i]?.Client.Shutdown();
                }
                NetClientObjects.RemoveAll(x => x.CarId == carId);
            }
        }

        /// <summary>
        /// 更新小车节点
        /// </summary>
        /// <param name="netClientObject">小车实体</param>
        public void UpdateNetClientObject(NetClientObject netClientObject)
        {
            if (NetClientObjects.Any(x => x.CarId == netClientObject.CarId))
            {
                var oldNetClientObject = NetClientObjects.FirstOrDefault(x => x.CarId == netClientObject.CarId);
                // Properties are copied from the new object onto the stored one, not swapped, so
                // code holding the old reference sees the new values.
                ReflectHelper.UpdatePropertyVaule<NetClientObject, NetClientObject>(oldNetClientObject, netClientObject, new List<string> { "CarId" });
            }
        }

        /// <summary>
        /// 更新小车节点
        /// </summary>
        /// <param name="config">小车配置</param>
        public void UpdateNetClientObject(CarBaseConfigDto config)
        {
            if (NetClientObjects.Any(x => x.CarId == config.CarId))
            {
                var oldNetClientObject = NetClientObjects.FirstOrDefault(x => x.CarId == config.CarId);
                // The condition reduces to "IP or port differs". With the same IP and port 5000
                // changed to 5001 the client is rebuilt; with both unchanged nothing happens, and
                // the existing connection is kept.
                if ((oldNetClientObject.CarModel.Ip != config.Ip) || ((oldNetClientObject.CarModel.Ip == config.Ip) && (oldNetClientObject.CarModel.Port != config.Port)))
                {
                    oldNetClientObject.CarModel.Ip = config.Ip;
                    oldNetClientObject.CarModel.Port = config.Port;

                    // Same client setup as the config-based AddNetClientObject, pointed at the new
                    // endpoint.
                    var _ClientConfig = new TcpSocketSaeaClientConfiguration { ReceiveBufferSize = int.MaxValue };
                    var endPoint = new IPEndPoint(IPAddress.Parse(config.Ip), config.Port);

                    var client = new TcpSocketSaeaClient(endPoint, _saeaClientMessage, _ClientConfig);

                    //关闭旧地址的连接
                    oldNetClientObject.Client?.Shutdown();
                    // The old client is shut down before the new one is stored, so only one socket
                    // per car is live. The new client is marked not connected because it has not
                    // connected yet.
                    oldNetClientObject.Client = client;
                    oldNetClientObject.IsConn = false;
                }

            }
        }

        /// <summary>
        /// 获取近程安调节点
        /// </summary>
        /// <param name="carId">小车Id</param>
        /// <returns>小车实体</returns>
        public NetClientObject GetNetClientObjectByCarId(int carId)
        {
            // Returns null when no car has this Id.
            return NetClientObjects?.FirstOrDefault(x => x.CarId == carId);
        }

        /// <summary>
        /// 获取近程安调节点
        /// </summary>
        /// <returns>小车实体</returns>
        public NetClientObject GetNetClientObjectByCarIpPort(string ip, int port)
        {
            // Both IP and port must match, since several cars can share an IP on different ports.
            return NetClientObjects.FirstOrDefault(x => x.CarModel.Ip == ip && x.CarModel.Port == port);
        }

        /// <summary>
        /// Builds the heartbeat from the entry's CarModel, CarObject, TaskModel and
        /// AgvCollionModel. CarModel and CarObject are read without null checks; TaskModel and
        /// AgvCollionModel may be null.
        /// </summary>
        public AgvHeartbeatDto GetAgvHeartbeat(NetClientObject netClientObject)
        {
            // Collision points are joined as "X,Y%" per point, so points (1,2) and (3,4) give
            // "1,2%3,4%". The string stays empty when there is no collision model or list.
            var AgvCollion = "";
            if (netClientObject.AgvCollionModel != null && netClientObject.AgvCollionModel.CollionList != null)
            {
                foreach (var item in netClientObject.AgvCollionModel.CollionList)
                    AgvCollion += $"{item.X},{item.Y}%";
            }

            // The car reports its flags as integers; only the value 1 counts as true. An exception
            // is any non-empty ErrorCode.
            var AgvHeartbeat = new AgvHeartbeatDto()
            {
                CarId = netClientObject.CarId,
                Ip = netClientObject.CarModel.Ip,
                Port = netClientObject.CarModel.Port,
                IsConn = netClientObject.IsConn,
                X = netClientObject.CarObject.CarX,
                Y = netClientObject.CarObject.CarY,
                Speed = netClientObject.CarObject.CarSpeed,
                Aangle = netClientObject.CarObject.CarAngle,
                CarModel = netClientObject.CarObject.CarModel,
                CarStatus = netClientObject.CarModel.CarStatus,
                Electricity = netClientObject.CarObject.Electricity,
                ErrorCode = netClientObject.CarObject.ErrorCode,
                HaveGoods = netClientObject.CarObject.HaveGoods == 1,
                IsCharging = netClientObject.CarObject.IsCharging == 1,
                IsDispatcher = netClientObject.CarModel.IsDispatcher,
                IsException = !string.IsNullOrEmpty(netClientObject.CarObject.ErrorCode),
                IsPause = netClientObject.CarObject.IsPause == 1,
                IsStandby = netClientObject.CarModel.IsStandby,
                TaskId = netClientObject.CarObject.TaskID,
                IsCrashStop = netClientObject.CarObject.IsCrashStop,
                AgvCollion = AgvCollion,
                GoodsLength = netClientObject.TaskModel == null ? 0 : netClientObject.TaskModel.GoodsLength,
                TrfficStop = netClientObject.AgvCollionModel == null ? false : netClientObject.AgvCollionModel.Stop
            };

            // Status is chosen by priority: exception, then crash stop, then pause, then offline,
            // otherwise normal. A paused car that is also disconnected shows as paused.
            var StatusUI = (int)AgvStatusUIEnum.normal;
            if (AgvHeartbeat.IsException)
                StatusUI = (int)AgvStatusUIEnum.exception;
            else
            {
                if (AgvHeartbeat.IsCrashStop)
                    StatusUI = (int)AgvStatusUIEnum.crash;
                else
                {
                    if (AgvHeartbeat.IsPause)
                        StatusUI = (int)AgvStatusUIEnum.puase;
                    else
                    {
                        if (!AgvHeartbeat.IsConn)
                            StatusUI = (int)AgvStatusUIEnum.offline;
                    }
                }
            }

            AgvHeartbeat.StatusUI = StatusUI;
            // The task update is not awaited, so the heartbeat is returned without waiting for the
            // write. Cars without a TaskId skip it.
            if (!string.IsNullOrEmpty(AgvHeartbeat.TaskId))
                _taskRepository.UpdateAsync(x => new WelbeLio.Entity.AgvTask.TaskEntity() { StatusUI = StatusUI }, x => x.TaskId == AgvHeartbeat.TaskId);
            return AgvHeartbeat;
        }
    }
}
