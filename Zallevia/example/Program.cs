using System;
using System.Net;
using Zallevia;
using Zallevia.Communication;

namespace ZalleviaExample
{
    /// <summary>
    /// Connects a VAEM over Modbus TCP and prints its info text, the parameters of valve 1 and the
    /// status word. Usage: ZalleviaExample.exe [address] [port]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            IPAddress address = IPAddress.Parse(args.Length > 0 ? args[0] : "127.0.0.1");
            int port = args.Length > 1 ? int.Parse(args[1]) : 502;

            VAEM vaem = new VAEM(new Device_ModbusTCP());
            vaem.Connect(address, port);
            Console.WriteLine("Info: " + vaem.GetInfoVAEM());
            Console.WriteLine("Valve 1: rated voltage " + vaem.GetRatedVoltage(0) + " mV, inrush current " + vaem.GetInrushCurrent(0)
                + " mA, holding current " + vaem.GetHoldingCurrent(0) + " mA, actuation time " + vaem.GetActuationTime(0));
            Console.WriteLine("Status word: 0x" + ((ushort)vaem.StatusWordBits.StatusWordBits).ToString("X4"));
            vaem.Disconnect();
        }
    }
}
