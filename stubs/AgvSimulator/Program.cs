// Starts one stand-in AGV for the dispatcher (see AgvSimulator.cs) on 127.0.0.1:PORT, e.g.
//   dotnet run --project stubs/AgvSimulator -- --port 6001 --car-id 1 --x 1000 --y 1000
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace WelbeLio.Simulator
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
                options[args[i].TrimStart('-')] = args[i + 1];
            double Option(string name, double value)
            {
                return options.TryGetValue(name, out var text) ? double.Parse(text, CultureInfo.InvariantCulture) : value;
            }
            if (!options.ContainsKey("port"))
            {
                Console.WriteLine("usage: AgvSimulator --port PORT [--car-id 1] [--x 0 --y 0 (mm)] [--angle 0 (degrees)] [--battery 100 (%)] [--speed 1000 (mm/s)]");
                return 1;
            }
            int port = (int)Option("port", 0);
            var agv = new AgvSimulator((int)Option("car-id", 1), Option("x", 0), Option("y", 0), Option("angle", 0), Option("battery", 100))
            {
                Speed = Option("speed", 1000)
            };
            agv.Start(port);
            Console.WriteLine($"AGV {agv.Car.CarID} listening on 127.0.0.1:{port}");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
