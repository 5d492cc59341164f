// A stand-in AGV (device) for the dispatcher: no AGV is at hand, so this is one simulated AGV. It listens on a TCP port
// of 127.0.0.1; the dispatcher connects to it as to a real AGV (CommunicationModule, SaeaClientMessageModule). It sends
// its CarObject status as JSON, one message per write, sends ReceiveTask = 1 for a TaskModel that carries task rows,
// drives along the rows' coordinates at a constant speed reporting TaskDoneIndex, and at the end sends TaskDone = 1 with
// the TaskID until the dispatcher answers ReceiveTaskDone = 1. It obeys pause / restore (ToPause 1/2 by the dispatcher,
// 3/4 by hand), slow down (SlowDown 3/4), task stop / go on (NeedStop 1/2; a row with NeedStop = 1 stops at its end),
// delete (TaskDo 4), force complete (TaskDo 2) and new rows for the running task (TaskDo 3). The battery drains as it
// drives and charges while it sits at the end of a charge task (rows with ChargeLine = 1). A row that carries a control node
// (ControlNodeName, StrategyNo, CurrentStepNo) is reported in the status once the AGV has done it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using WelbeLio.Core.Models.Agv;
using WelbeLio.Core.Models.Task;

namespace WelbeLio.Simulator
{
    public class AgvSimulator
    {
        /// <summary>The AGV's state, as it reports it (position in mm, angle in degrees, battery in %)</summary>
        public CarObject Car { get; } = new CarObject();
        /// <summary>Driving speed in mm/s (half of it while slowed down)</summary>
        public double Speed { get; set; } = 1000;
        /// <summary>Status message interval in ms</summary>
        private const int StatusIntervalMs = 200;
        /// <summary>Battery % used per metre driven</summary>
        private const double DrainPerMetre = 0.05;
        /// <summary>Battery % charged per second on the charger</summary>
        private const double ChargePerSecond = 1;

        private readonly object _lock = new object();
        private TcpListener _listener;
        private TcpClient _client;
        private volatile bool _stopped;
        private List<TaskRow> _rows;
        private int _row, _leg;
        private bool _slow, _autoPause, _handPause;
        private string _doneTaskId, _lastDoneTaskId;
        private DateTime _doneSent;

        public AgvSimulator(int carId, double x, double y, double angle, double battery)
        {
            Car.CarID = carId;
            Car.CarX = x;
            Car.CarY = y;
            Car.CarAngle = angle;
            Car.Electricity = battery;
            Car.TaskID = "";
        }

        public void Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            new Thread(RunLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _stopped = true;
            _listener.Stop();
            lock (_lock) _client?.Close();
        }

        /// <summary>One dispatcher at a time: a new connection replaces the old one</summary>
        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    var client = _listener.AcceptTcpClient();
                    client.NoDelay = true;
                    lock (_lock)
                    {
                        _client?.Close();
                        _client = client;
                    }
                    new Thread(() => ReadLoop(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) when (_stopped)
            {
            }
        }

        /// <summary>The dispatcher's messages may arrive split or joined: each complete JSON object is acted on as soon as
        /// its last byte has arrived (the braces are counted outside strings)</summary>
        private void ReadLoop(TcpClient client)
        {
            try
            {
                var stream = client.GetStream();
                var decoder = Encoding.UTF8.GetDecoder();
                var bytes = new byte[4096];
                var chars = new char[Encoding.UTF8.GetMaxCharCount(bytes.Length)];
                var text = new StringBuilder();
                int depth = 0, count;
                bool inString = false, escaped = false;
                while ((count = stream.Read(bytes, 0, bytes.Length)) > 0)
                {
                    int charCount = decoder.GetChars(bytes, 0, count, chars, 0);
                    for (int i = 0; i < charCount; i++)
                    {
                        char c = chars[i];
                        if (depth == 0 && c != '{')
                        {
                            continue;
                        }
                        text.Append(c);
                        if (inString)
                        {
                            if (escaped)
                            {
                                escaped = false;
                            }
                            else
                            {
                                escaped = c == '\\';
                                inString = c != '"';
                            }
                        }
                        else if (c == '"')
                        {
                            inString = true;
                        }
                        else if (c == '{')
                        {
                            depth++;
                        }
                        else if (c == '}' && --depth == 0)
                        {
                            var message = JsonConvert.DeserializeObject<TaskModel>(text.ToString());
                            text.Clear();
                            lock (_lock)
                            {
                                Handle(message);
                            }
                        }
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is JsonException)
            {
                // connection closed or broken: the dispatcher connects again
            }
            client.Close();
        }

        private void Handle(TaskModel m)
        {
            if (m.TaskRows != null && m.TaskRows.Count > 0)
            {
                // a new task, or new rows for the running one (TaskDo 3); a repeat of the running or just done task is only acknowledged
                if (m.TaskID != _lastDoneTaskId && (m.TaskDo == 3 || m.TaskID != Car.TaskID))
                {
                    _rows = m.TaskRows.OrderBy(r => r.Index).ToList();
                    _row = _leg = 0;
                    Car.TaskID = m.TaskID;
                    Car.TaskDoneIndex = 0;
                    Car.NeedStop = 0;
                    Car.IsCharging = 0;
                }
                if (m.TaskDo != 3)
                    Send(new CarObject { CarID = Car.CarID, TaskID = m.TaskID, ReceiveTask = 1 });
            }
            if (m.TaskDo == 4)
                Clear();
            if (m.TaskDo == 2 && _rows != null && m.TaskID == Car.TaskID)
                Finish();
            if (m.ToPause == 1 || m.ToPause == 2)
                _autoPause = m.ToPause == 1;
            if (m.ToPause == 3 || m.ToPause == 4)
                _handPause = m.ToPause == 3;
            Car.IsPause = _autoPause || _handPause ? 1 : 0;
            Car.PauseReason = _autoPause ? 1 : _handPause ? 3 : 0;
            if (m.SlowDown == 3 || m.SlowDown == 4)
                _slow = m.SlowDown == 3;
            if (m.NeedStop == 1 || m.NeedStop == 2)
                Car.NeedStop = m.NeedStop == 1 ? 1 : 0; // 1 stop the task where it is, 2 go on (also after a row with NeedStop = 1)
            if (m.ReceiveTaskDone == 1)
                _doneTaskId = null;
        }

        private void RunLoop()
        {
            var last = DateTime.Now;
            while (!_stopped)
            {
                Thread.Sleep(StatusIntervalMs);
                var now = DateTime.Now;
                lock (_lock)
                {
                    Step((now - last).TotalSeconds);
                    // one message a tick: the task done (again each second until answered), else the status
                    if (_doneTaskId != null && (now - _doneSent).TotalSeconds >= 1)
                    {
                        Send(new CarObject { CarID = Car.CarID, TaskID = _doneTaskId, TaskDone = 1 });
                        _doneSent = now;
                    }
                    else
                    {
                        Send(Car);
                    }
                }
                last = now;
            }
        }

        private void Step(double seconds)
        {
            if (Car.IsCharging == 1)
                Car.Electricity = Math.Min(100, Car.Electricity + ChargePerSecond * seconds);
            double budget = Speed * (_slow ? 0.5 : 1) * seconds, distance = budget;
            while (_rows != null && Car.IsPause == 0 && Car.NeedStop != 1)
            {
                if (_row == _rows.Count)
                {
                    if (_rows.Any(r => r.ChargeLine == 1))
                        Car.IsCharging = 1;
                    Finish();
                    break;
                }
                var row = _rows[_row];
                if (row.X1 != 0 || row.Y1 != 0 || row.X2 != 0 || row.Y2 != 0)
                {
                    // a driving row: to its start, then to its end
                    if (!DriveTo(_leg == 0 ? row.X1 : row.X2, _leg == 0 ? row.Y1 : row.Y2, row.Direction, ref distance))
                        break;
                    if (_leg++ == 0)
                        continue;
                }
                if (row.TineUpDown != 0)
                    Car.HaveGoods = row.TineUpDown == 2 ? 1 : 0; // 2 pick, 1 drop
                Car.TaskDoneIndex = row.Index;
                if (!string.IsNullOrEmpty(row.ControlNodeName))
                {
                    // reports the control node step reached; the dispatcher runs its actions, then answers NeedStop = 2
                    Car.ControlNodeName = row.ControlNodeName;
                    Car.StrategyNo = row.StrategyNo;
                    Car.CurrentStepNo = row.CurrentStepNo;
                }
                if (row.NeedStop == 1)
                    Car.NeedStop = 1; // waits for NeedStop = 2
                _row++;
                _leg = 0;
            }
            Car.CarSpeed = seconds > 0 ? (budget - distance) / seconds : 0;
        }

        /// <summary>Drives straight toward (x, y) by at most distance; true once there</summary>
        private bool DriveTo(double x, double y, int direction, ref double distance)
        {
            double dx = x - Car.CarX, dy = y - Car.CarY, length = Math.Sqrt(dx * dx + dy * dy);
            if (length == 0)
                return true;
            Car.CarAngle = Math.IEEERemainder(Math.Atan2(dy, dx) * 180 / Math.PI + (direction == -1 ? 180 : 0), 360);
            double step = Math.Min(length, distance);
            Car.CarX = step == length ? x : Car.CarX + dx / length * step;
            Car.CarY = step == length ? y : Car.CarY + dy / length * step;
            Car.Electricity = Math.Max(0, Car.Electricity - step / 1000 * DrainPerMetre);
            distance -= step;
            return step == length;
        }

        private void Finish()
        {
            _doneTaskId = _lastDoneTaskId = Car.TaskID;
            _doneSent = DateTime.MinValue;
            Clear();
        }

        private void Clear()
        {
            _rows = null;
            Car.TaskID = "";
            Car.TaskDoneIndex = 0;
            Car.NeedStop = 0;
        }

        private void Send(CarObject message)
        {
            var client = _client;
            if (client == null || !client.Connected)
                return;
            try
            {
                var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(message));
                client.GetStream().Write(bytes, 0, bytes.Length);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                // the dispatcher is gone: it connects again
            }
        }
    }
}
