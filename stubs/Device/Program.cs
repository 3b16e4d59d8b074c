// Command line of the device stand-in (see Device.cs):
//   mono VAEMDevice.exe [--address 127.0.0.1] [--port 502] [--serial /dev/ttyUSB9] [--absent 3,5]
// --absent names valves (1..8) that are not present; starting with one of them active sets the
// fault bit. It runs until it is stopped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;

namespace VAEMDevice
{
    static class Program
    {
        static int Main(string[] args)
        {
            Dictionary<string, string> options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                options[args[i]] = args[i + 1];
            }
            string value;
            IPAddress address = IPAddress.Parse(options.TryGetValue("--address", out value) ? value : "127.0.0.1");
            int port = options.TryGetValue("--port", out value) ? int.Parse(value) : 502;
            IEnumerable<int> absent = options.TryGetValue("--absent", out value) ? value.Split(',').Select(v => int.Parse(v) - 1) : new int[0];

            Device device = new Device(address, port, absent);
            new ModbusServer(device);
            new ScanResponder(device);
            if (options.TryGetValue("--serial", out value))
            {
                new SerialSide(device, value);
            }
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
