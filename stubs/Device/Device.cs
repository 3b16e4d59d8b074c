// Stand-in for the valve controller device, for this machine only. It is not the device: it keeps
// the objects the program reads and writes, answers Modbus TCP (function 0x17 objects, 0x04 input
// registers) on a loopback address, the UDP network scan, and the serial commands and bootloader on
// a pseudo-terminal, in the frames the project's library sends (see shared DEVICE.md). Start and
// stop pulse a busy phase that records a trace computed from the traced valve's parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace VAEMDevice
{
    public class Device
    {
        public const uint FlashEnd = 0x7FFFF;
        const string ProductKey = "PK-0000-0001";

        static readonly byte[] ParameterIndex = { 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A };
        // rated voltage mV, inrush mA, holding mA, inrush time, tau, actuation time, delay (0.2 ms)
        static readonly ulong[] ParameterDefault = { 24000, 300, 100, 100, 50, 500, 0 };

        public readonly object Sync = new object();
        readonly Dictionary<uint, ulong> objects = new Dictionary<uint, ulong>();
        readonly Dictionary<uint, ulong> flash = new Dictionary<uint, ulong>();
        readonly HashSet<int> absentValves;
        bool busy, fault;
        int busyRun;

        public bool Bootloader { get; private set; }
        public ushort[] Trace { get; private set; } = new ushort[0];
        /// <summary>Firmware records written in the bootloader, by address.</summary>
        public readonly SortedDictionary<uint, byte[]> Written = new SortedDictionary<uint, byte[]>();
        /// <summary>Raised after a restart outside the bootloader, to listen at the new address.</summary>
        public event Action Restarted;

        public Device(IPAddress address, int port, IEnumerable<int> absentValves)
        {
            this.absentValves = new HashSet<int>(absentValves);
            LoadDefaults();
            foreach (ushort index in new ushort[] { 0x01, 0x0B, 0x0C, 0x0D, 0x10, 0x11, 0x2D })
            {
                objects[Key(index, 0)] = 0;
            }
            objects[Key(0x12, 0)] = 0x0002A2000001;
            objects[Key(0x13, 0)] = 0x03;
            objects[Key(0x25, 0)] = 1000001;
            objects[Key(0x26, 0)] = 1;
            objects[Key(0x26, 1)] = 2;
            objects[Key(0x26, 2)] = 3;
            objects[Key(0x27, 0)] = 2;
            for (byte valve = 0; valve < 8; valve++)
            {
                objects[Key(0x2B, valve)] = valve == 0 ? 1u : 0u;
            }
            objects[Key(0x36, 0)] = objects[Key(0x37, 0)] = (ulong)port;
            objects[Key(0x38, 0)] = objects[Key(0x39, 0)] = 1000;
            objects[Key(0x3C, 0)] = objects[Key(0x3D, 0)] = ToUInt32(address);
        }

        /// <summary>The factory parameters of every valve, in use and in flash.</summary>
        void LoadDefaults()
        {
            for (int p = 0; p < ParameterIndex.Length; p++)
            {
                for (byte valve = 0; valve < 8; valve++)
                {
                    flash[Key(ParameterIndex[p], valve)] = objects[Key(ParameterIndex[p], valve)] = ParameterDefault[p];
                }
            }
        }

        static uint Key(ushort index, byte subindex)
        {
            return (uint)(index << 8 | subindex);
        }

        public static uint ToUInt32(IPAddress address)
        {
            byte[] b = address.GetAddressBytes();
            return (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
        }

        public IPAddress Address
        {
            get
            {
                uint ip = (uint)objects[Key(0x3D, 0)];
                return new IPAddress(new[] { (byte)(ip >> 24), (byte)(ip >> 16), (byte)(ip >> 8), (byte)ip });
            }
        }

        public int Port
        {
            get { return (int)objects[Key(0x37, 0)]; }
        }

        public ulong Mac
        {
            get { return objects[Key(0x12, 0)]; }
        }

        public string Info
        {
            get
            {
                string info = Bootloader ? "VAEM-V-S8EPRS2 BL 1.0" : string.Format("VAEM-V-S8EPRS2 V{0}.{1}.{2}", objects[Key(0x26, 0)], objects[Key(0x26, 1)], objects[Key(0x26, 2)]);
                return ProductKey + info + "\r\n>";
            }
        }

        bool Active(int valve)
        {
            return ((objects[Key(0x13, 0)] >> valve) & 1) == 1;
        }

        public bool Read(ushort index, byte subindex, out ulong value)
        {
            lock (Sync)
            {
                if (index == 0x02 && subindex == 0)
                {
                    value = (busy ? 1u : 0u) | (fault ? 8u : 16u) | (objects[Key(0x0C, 0)] & 3) << 6;
                    for (int valve = 0; valve < 8; valve++)
                    {
                        if (Active(valve) && !absentValves.Contains(valve))
                        {
                            value |= 1u << (8 + valve);
                        }
                    }
                    return true;
                }
                return objects.TryGetValue(Key(index, subindex), out value);
            }
        }

        /// <summary>Writes an object and does what the device does on it; false for an unknown object.</summary>
        public bool Write(ushort index, byte subindex, ulong value)
        {
            lock (Sync)
            {
                uint key = Key(index, subindex);
                if (!objects.ContainsKey(key))
                {
                    return false;
                }
                ulong old = objects[key];
                objects[key] = value;
                if (index == 0x01)
                {
                    ulong rising = value & ~old;
                    if ((rising & 1) != 0) Start();
                    if ((rising & 4) != 0) busy = false;
                    if ((rising & 8) != 0) fault = false;
                }
                else if (index == 0x0B && value == 99999)
                {
                    foreach (uint k in flash.Keys.ToList()) flash[k] = objects[k];
                }
                else if (index == 0x0D && value == 99999)
                {
                    LoadDefaults();
                }
                return true;
            }
        }

        /// <summary>Restart after the reply to the write of 0x11 has gone out.</summary>
        public void RestartIfRequested()
        {
            lock (Sync)
            {
                if (objects[Key(0x11, 0)] != 1) return;
                objects[Key(0x11, 0)] = 0;
                busy = false;
                if (objects[Key(0x10, 0)] == 0x81)
                {
                    objects[Key(0x10, 0)] = 0;
                    Bootloader = true;
                    return;
                }
                objects[Key(0x37, 0)] = objects[Key(0x36, 0)];
                objects[Key(0x39, 0)] = objects[Key(0x38, 0)];
                objects[Key(0x3D, 0)] = objects[Key(0x3C, 0)];
            }
            Restarted?.Invoke();
        }

        void Start()
        {
            if (busy) return;
            busy = true;
            for (int valve = 0; valve < 8; valve++)
            {
                if (Active(valve) && absentValves.Contains(valve)) fault = true;
            }
            byte traced = 0;
            for (byte valve = 0; valve < 8; valve++)
            {
                if (objects[Key(0x2B, valve)] == 1) traced = valve;
            }
            int samples = (int)Math.Min(objects[Key(0x09, traced)], 1000);
            ulong inrushTime = objects[Key(0x07, traced)];
            Trace = Enumerable.Range(0, samples).Select(i => (ushort)objects[Key((ushort)(i < (int)inrushTime ? 0x05 : 0x06), traced)]).ToArray();
            int run = ++busyRun;
            new Timer(_ => { lock (Sync) if (busyRun == run) busy = false; }, null, 1500, Timeout.Infinite);
        }

        public ushort TraceRegister(int register)
        {
            lock (Sync)
            {
                if (register == 0x32) return (ushort)Trace.Length;
                int i = register - 0x33;
                return i >= 0 && i < Trace.Length ? Trace[i] : (ushort)0;
            }
        }

        /// <summary>Input registers 0..24: the product key and the info text, two bytes each.</summary>
        public byte[] InfoRegisters()
        {
            byte[] data = new byte[50];
            Encoding.ASCII.GetBytes(Info).CopyTo(data, 0);
            return data;
        }

        public string TraceText()
        {
            ushort[] trace = Trace.Length > 0 ? Trace : new ushort[] { 0 };
            return "ReadTrace " + (trace.Length - 1) + ":" + string.Join(";", trace) + ";End";
        }

        /// <summary>CRC-16, polynomial 0x1021, start 0xFFFF, most significant bit first.</summary>
        public static ushort Crc(IEnumerable<byte> data)
        {
            ushort crc = 0xFFFF;
            foreach (byte b in data)
            {
                crc ^= (ushort)(b << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
                }
            }
            return crc;
        }

        /// <summary>One bootloader frame (E, W or Q with its CRC); true when it is accepted.</summary>
        public bool Bootload(byte[] frame)
        {
            int n = frame.Length;
            if (Crc(frame.Take(n - 2)) != (frame[n - 2] << 8 | frame[n - 1])) return false;
            lock (Sync)
            {
                if (frame[0] == 'Q')
                {
                    Bootloader = false;
                    return true;
                }
                uint address = (uint)(frame[1] << 24 | frame[2] << 16 | frame[3] << 8 | frame[4]);
                if (frame[0] == 'E')
                {
                    if (address > FlashEnd) return false;
                    foreach (uint a in Written.Keys.Where(a => a >= address && a < address + 2048).ToList()) Written.Remove(a);
                    return true;
                }
                byte[] data = frame.Skip(6).Take(frame[5]).ToArray();
                if (address + data.Length - 1 > FlashEnd) return false;
                Written[address] = data;
                return true;
            }
        }
    }
}
