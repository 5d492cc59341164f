/*
 * Holds the car clients. It adds or updates one from a car's base config and removes one by car
 * id. It finds one by car id or by IP and port, and builds its heartbeat record.
 */
using System.Collections.Generic;
using WelbeLio.Core.Models;
using WelbeLio.Dto.Agv;
using WelbeLio.Dto.Config;

namespace WelbeLio.IData.Agv
{
    public interface IAgvData
    {
        List<NetClientObject> NetClientObjects { get; set; }

        void AddNetClientObject(CarBaseConfigDto config);

        void DeleteNetClientObject(int carId);

        void UpdateNetClientObject(CarBaseConfigDto config);

        NetClientObject GetNetClientObjectByCarId(int carId);

        NetClientObject GetNetClientObjectByCarIpPort(string ip, int port);

        AgvHeartbeatDto GetAgvHeartbeat(NetClientObject netClientObject);
    }
}
