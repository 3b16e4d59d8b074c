// Part of the device stand-in (see Device.cs): its Modbus TCP server, UDP scan responder and serial
// side on a pseudo-terminal.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace VAEMDevice
{
    /// <summary>Modbus TCP on the device's address and port; listens again after a restart.</summary>
    public class ModbusServer : IDisposable
    {
        readonly Device device;
        readonly List<TcpClient> clients = new List<TcpClient>();
        TcpListener listener;
        bool disposed;

        public ModbusServer(Device device)
        {
            this.device = device;
            device.Restarted += () =>
            {
                Close();
                Thread.Sleep(1000);
                try
                {
                    if (!disposed) Listen();
                }
                catch (SocketException e)
                {
                    Console.WriteLine("Cannot listen on " + device.Address + ":" + device.Port + ": " + e.Message);
                }
            };
            Listen();
        }

        void Listen()
        {
            listener = new TcpListener(device.Address, device.Port);
            listener.Start();
            Console.WriteLine("Modbus TCP on " + device.Address + ":" + device.Port);
            TcpListener current = listener;
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = current.AcceptTcpClient();
                        lock (clients) clients.Add(client);
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
        }

        void Close()
        {
            listener.Stop();
            lock (clients)
            {
                clients.ForEach(c => c.Close());
                clients.Clear();
            }
        }

        public void Dispose()
        {
            disposed = true;
            Close();
        }

        static void ReadFully(Stream stream, byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int n = stream.Read(buffer, offset, count);
                if (n <= 0) throw new EndOfStreamException();
                offset += n;
                count -= n;
            }
        }

        void Serve(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                while (true)
                {
                    byte[] header = new byte[6];
                    ReadFully(stream, header, 0, 6);
                    byte[] body = new byte[header[4] << 8 | header[5]];
                    ReadFully(stream, body, 0, body.Length);
                    // Any function code other than 0x17 is answered here as a read of input
                    // registers (0x04). A server that follows the Modbus standard answers a
                    // function it does not support with an exception response.
                    byte[] reply = body[1] == 0x17 ? Object(body) : Registers(body);
                    byte[] frame = new byte[6 + reply.Length];
                    Array.Copy(header, frame, 4);
                    frame[4] = (byte)(reply.Length >> 8);
                    frame[5] = (byte)reply.Length;
                    reply.CopyTo(frame, 6);
                    stream.Write(frame, 0, frame.Length);
                    device.RestartIfRequested();
                }
            }
            catch (Exception)
            {
                client.Close();
            }
        }

        // body starts at the unit identifier: [1] 0x17, [11] read/write, [12] width, [13..14]
        // index, [15] subindex, [17..24] value
        byte[] Object(byte[] body)
        {
            ushort index = (ushort)(body[13] << 8 | body[14]);
            byte subindex = body[15];
            ulong value = 0;
            for (int i = 17; i < 25; i++) value = value << 8 | body[i];
            bool known = body[11] == 1 ? device.Write(index, subindex, value) : device.Read(index, subindex, out value);
            byte[] reply = new byte[17];
            reply[0] = body[0];
            reply[1] = 0x17;
            reply[2] = 14;
            Array.Copy(body, 11, reply, 3, 5);
            reply[8] = known ? (byte)0 : (byte)2;
            for (int i = 0; i < 8; i++) reply[16 - i] = known ? (byte)(value >> (8 * i)) : (byte)0;
            return reply;
        }

        // body: [1] 0x04, [2..3] start register, [4..5] count
        byte[] Registers(byte[] body)
        {
            // Neither the start address nor the count is checked here. Under the Modbus standard,
            // a server answers a read quantity outside 1..125 with exception code 3 instead of
            // data.
            int start = body[2] << 8 | body[3], count = body[4] << 8 | body[5];
            byte[] info = device.InfoRegisters();
            byte[] reply = new byte[3 + 2 * count];
            reply[0] = body[0];
            reply[1] = 0x04;
            reply[2] = (byte)(2 * count);
            for (int r = 0; r < count; r++)
            {
                int register = start + r;
                ushort word = register < 25 ? (ushort)(info[2 * register] << 8 | info[2 * register + 1]) : device.TraceRegister(register);
                reply[3 + 2 * r] = (byte)(word >> 8);
                reply[4 + 2 * r] = (byte)word;
            }
            return reply;
        }
    }

    /// <summary>Answers "VAEMNetscan." frames on UDP port 7508 of the device's address.</summary>
    public class ScanResponder : IDisposable
    {
        readonly UdpClient udp;

        public ScanResponder(Device device)
        {
            udp = new UdpClient(new IPEndPoint(device.Address, 7508));
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        IPEndPoint sender = null;
                        byte[] request = udp.Receive(ref sender);
                        if (request.Length < 14 || Encoding.ASCII.GetString(request, 0, 12) != "VAEMNetscan." || request[13] != 0x10) continue;
                        byte[] reply = new byte[255];
                        Array.Copy(request, reply, 13);
                        reply[13] = 0x90;
                        for (int i = 0; i < 8; i++) reply[18 + i] = (byte)(device.Mac >> (8 * i));
                        BitConverter.GetBytes(Device.ToUInt32(device.Address)).CopyTo(reply, 32);
                        BitConverter.GetBytes(0xFFFFFF00u).CopyTo(reply, 36);
                        BitConverter.GetBytes((ushort)device.Port).CopyTo(reply, 44);
                        BitConverter.GetBytes((ushort)1).CopyTo(reply, 48);
                        BitConverter.GetBytes((ushort)2).CopyTo(reply, 50);
                        BitConverter.GetBytes((ushort)3).CopyTo(reply, 52);
                        udp.Send(reply, reply.Length, sender);
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            udp.Close();
        }
    }

    /// <summary>
    /// The serial side on a pseudo-terminal whose slave is linked at the given path. The device
    /// keeps the slave open itself, so the program may close and open the port again.
    /// </summary>
    public class SerialSide : IDisposable
    {
        [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
        [DllImport("libc")] static extern int grantpt(int fd);
        [DllImport("libc")] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
        [DllImport("libc")] static extern int close(int fd);
        [DllImport("libc")] static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] static extern int tcsetattr(int fd, int action, byte[] termios);
        [DllImport("libc")] static extern void cfmakeraw(byte[] termios);
        [DllImport("libc")] static extern int symlink(string target, string path);

        const int O_RDWR = 2, O_NOCTTY = 0x100;
        static readonly Regex Command = new Regex(@"^([RW])U(08|16|32|64):I(\d+)S(\d+)(?:V(\d+))?$");

        readonly Device device;
        readonly string link;
        readonly int master, slave;
        readonly List<byte> input = new List<byte>();

        public SerialSide(Device device, string link)
        {
            this.device = device;
            this.link = link;
            master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0) throw new IOException("no pseudo-terminal");
            string name = Marshal.PtrToStringAnsi(ptsname(master));
            slave = open(name, O_RDWR | O_NOCTTY);
            byte[] termios = new byte[256];
            tcgetattr(slave, termios);
            cfmakeraw(termios);
            tcsetattr(slave, 0, termios);
            File.Delete(link);
            symlink(name, link);
            Console.WriteLine("Serial on " + link + " (" + name + ")");
            new Thread(Run) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            File.Delete(link);
            close(slave);
            close(master);
        }

        void Send(string text)
        {
            Send(Encoding.ASCII.GetBytes(text));
        }

        void Send(byte[] data)
        {
            write(master, data, (IntPtr)data.Length);
        }

        void Run()
        {
            byte[] buffer = new byte[4096];
            while (true)
            {
                int n = (int)read(master, buffer, (IntPtr)buffer.Length);
                if (n <= 0) return;
                input.AddRange(buffer.Take(n));
                while (Handle()) { }
            }
        }

        /// <summary>Handles one complete command or frame at the start of the input, if there is one.</summary>
        bool Handle()
        {
            if (input.Count == 0) return false;
            byte first = input[0];
            if (device.Bootloader && (first == 'E' || first == 'W' || first == 'Q'))
            {
                int length = first == 'Q' ? 3 : first == 'E' ? 7 : input.Count >= 6 ? 8 + input[5] : int.MaxValue;
                if (input.Count < length) return false;
                byte[] frame = input.Take(length).ToArray();
                input.RemoveRange(0, length);
                bool accepted = device.Bootload(frame);
                if (first != 'Q') Send(accepted ? new byte[] { 0xFC, 0xCF, 0x63 } : new byte[] { 0x15, 0x15, 0x15 });
                return true;
            }
            if (first == 20)
            {
                input.RemoveAt(0);
                Send(device.Info);
                return true;
            }
            int end = input.IndexOf(0x0D);
            if (end < 0) return false;
            string line = Encoding.ASCII.GetString(input.Take(end).ToArray()).Trim();
            input.RemoveRange(0, end + 1);
            if (line == "ReadTrace")
            {
                Send(device.TraceText() + "\n\r>");
                return true;
            }
            Match m = Command.Match(line);
            if (!m.Success)
            {
                Send("E9\n\r>");
                return true;
            }
            ushort index = ushort.Parse(m.Groups[3].Value);
            byte subindex = byte.Parse(m.Groups[4].Value);
            if (m.Groups[1].Value == "R")
            {
                ulong value;
                Send(device.Read(index, subindex, out value) ? "V" + value + "\n\r>" : "E2\n\r>");
            }
            else
            {
                Send(device.Write(index, subindex, ulong.Parse(m.Groups[5].Value)) ? "E0\n\r>" : "E2\n\r>");
                device.RestartIfRequested();
            }
            return true;
        }
    }
}
