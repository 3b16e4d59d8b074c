/*
 * Holds one device object, a Zallevia.VAEM, and passes each UI request to it, mostly with one call
 * each. The object is built over Modbus TCP at start-up and rebuilt over TCP or RS232 by
 * SwitchConnectionType. The class also keeps state of its own: the rate and port of the last
 * serial connect, the address and port of the last TCP connect, the devices found by the last
 * scan, valves keyed by ID, and isBusy, which StartValves sets and StopValves checks. NetworkScan
 * must run before GetConnectionInfo. Runtime commands check IsConnected first and, without a
 * connection, do nothing or return -1 or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Zallevia.Communication;
using VAEM.Objects;

namespace VAEM
{
    internal static class Controller
    {
        #region STATIC FIELDS

        /// <summary>
        /// This is built during static initialization, so a NETWORK_SCAN_ADDRESS setting that
        /// IPAddress.Parse rejects makes the first use of Controller throw
        /// TypeInitializationException.
        /// </summary>
        private static Zallevia.VAEM vaem = new Zallevia.VAEM(CreateModbusTCP());
        private static List<DeviceInNet> devices = new List<DeviceInNet>();
        /// <summary>
        /// A list of pairs rather than a dictionary, so the same ID can be added more than once,
        /// and GetValve returns the first match.
        /// </summary>
        private static List<KeyValuePair<int, Valve>> valves = new List<KeyValuePair<int, Valve>>();

        /// <summary>
        /// Starts true to match the TCP device object created above; SwitchConnectionType keeps the
        /// two in step.
        /// </summary>
        private static bool isIpConnected = true;
        public static bool isBusy = false;

        private static int baudrate;
        private static string ComPortName = null;
        private static string actualIpAddress = null;
        private static string actualModbusPort = null;

        public static string UILang = null;

        #endregion

        #region USER INTERFACE

        /// <summary>
        /// Throws ArgumentOutOfRangeException when no valve was added under that key, because
        /// valve[0] is then read from an empty list.
        /// </summary>
        public static Valve GetValve(byte key)
        {
            List<Valve> valve = (from kvp in valves where kvp.Key == key select kvp.Value).ToList();
            return valve[0];
        }

        public static void AddValve(Valve valve)
        {
            valves.Add(new KeyValuePair<int, Valve>(valve.ID, valve));
        }

        public static List<Valve> GetAllValves()
        {
            // Distinct lists the same Valve object only once, even if it was added more than once.
            return (from kvp in valves select kvp.Value).Distinct().ToList();
        }

        public static void SwitchConnectionType(bool isIpConnected)
        {
            // Every call after this, including IsConnected and the ConnectedValves bits, goes to
            // the new device object.
            if (isIpConnected)
            {
                vaem = new Zallevia.VAEM(CreateModbusTCP());
            }
            else
            {
                vaem = new Zallevia.VAEM(new Device_RS232());
            }
            Controller.isIpConnected = isIpConnected;
        }

        /// <summary>
        /// The network scan goes to the address in the settings, the broadcast address by default.
        /// </summary>
        private static Device_ModbusTCP CreateModbusTCP()
        {
            Device_ModbusTCP device = new Device_ModbusTCP();
            device.SearchDeviceinNetAddress = IPAddress.Parse(Properties.Settings.Default.NETWORK_SCAN_ADDRESS);
            return device;
        }

        public static bool IsConnected()
        {
            return vaem.IsConnected;
        }

        public static bool IsTcp()
        {
            return isIpConnected;
        }

        /// <summary>
        /// Always try 115200 first, then 57600, then 19200, then 9600.
        /// </summary>
        public static void Connect(string port)
        {
            int[] bauds = new int[] { 115200, 57600, 19200, 9600 };
            // Any exception moves on to the next rate, including one from the bootloader check or
            // the trace selection after the link came up. If every vaem.Connect call fails,
            // nothing is thrown and baudrate and ComPortName keep their earlier values.
            foreach (int baud in bauds)
            {
                try
                {
                    vaem.Connect(port, baud);
                    baudrate = baud;
                    ComPortName = port;
                    // In bootloader mode the trace valve is neither read nor selected.
                    if (!IsBootloaderMode())
                    {
                        SelectTraceData(RequestTraceValve());
                    }
                    break;
                }
                catch
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// Tries to reestablish a connection, which has been lost e.g. by the disconnection of the cable.
        /// </summary>
        public static void Connect()
        {
            if (!IsConnected())
            {
                // Reuses the port name from the last successful serial connect and runs the same
                // four-rate search.
                Connect(ComPortName);
            }
        }

        public static void Connect(IPAddress address, int port)
        {
            try
            {
                // Exceptions are swallowed, so a caller sees a failure only through IsConnected;
                // the last-connected address and port change only on success.
                vaem.Connect(address, port);
                actualIpAddress = address.ToString();
                actualModbusPort = port.ToString();
            }
            catch
            {
            }
        }

        public static void Disconnect()
        {
            if (IsConnected())
            {
                vaem.Disconnect();
            }
        }

        public static string[] NetworkScan()
        {
            // The list is kept so that GetConnectionInfo can look a device up by the index of its
            // name here; the names are MAC addresses with colons, in scan order.
            devices = vaem.SearchDeviceInNetwork();
            string[] deviceNames = new string[devices.Count];
            int i = 0;
            foreach (DeviceInNet device in devices)
            {
                deviceNames[i] = Utils.ULongToMAC(device.MACaddress);
                i++;
            }
            return deviceNames;
        }

        public static void Restart()
        {
            vaem.Restart();
        }

        public static string[] GetConnectionInfo(int index)
        {
            string[] data = new string[2];
            // The address is a 32-bit integer with its first octet in the high byte. On a
            // little-endian machine GetBytes gives the low byte first and Reverse restores the
            // octet order, so 0xC0A80001 becomes 192.168.0.1.
            data[0] = new IPAddress(BitConverter.GetBytes(devices[index].ConnectionInfo.IPaddress).Reverse().ToArray()).ToString();
            data[1] = devices[index].ConnectionInfo.ModbusPort.ToString();
            return data;
        }

        public static void ConnectValve(int id, bool connected)
        {
            // IDs 0 to 7 map to the eight connected-valve bits; any other ID is ignored here and
            // reads as false in IsValveConnected.
            switch (id)
            {
                case 0: vaem.ConnectedValves.Bit00_Valve1 = connected; break;
                case 1: vaem.ConnectedValves.Bit01_Valve2 = connected; break;
                case 2: vaem.ConnectedValves.Bit02_Valve3 = connected; break;
                case 3: vaem.ConnectedValves.Bit03_Valve4 = connected; break;
                case 4: vaem.ConnectedValves.Bit04_Valve5 = connected; break;
                case 5: vaem.ConnectedValves.Bit05_Valve6 = connected; break;
                case 6: vaem.ConnectedValves.Bit06_Valve7 = connected; break;
                case 7: vaem.ConnectedValves.Bit07_Valve8 = connected; break;
            }
        }

        public static bool IsValveConnected(int id)
        {
            switch (id)
            {
                case 0: return vaem.ConnectedValves.Bit00_Valve1;
                case 1: return vaem.ConnectedValves.Bit01_Valve2;
                case 2: return vaem.ConnectedValves.Bit02_Valve3;
                case 3: return vaem.ConnectedValves.Bit03_Valve4;
                case 4: return vaem.ConnectedValves.Bit04_Valve5;
                case 5: return vaem.ConnectedValves.Bit05_Valve6;
                case 6: return vaem.ConnectedValves.Bit06_Valve7;
                case 7: return vaem.ConnectedValves.Bit07_Valve8;
                default: return false;
            }
        }

        public static ulong GetValueUInt64(ushort index, byte subindex)
        {
            return vaem.GetValueUint64(index, subindex);
        }

        public static uint GetValueUInt32(ushort index, byte subindex)
        {
            return vaem.GetValueUint32(index, subindex);
        }

        public static ushort GetValueUInt16(ushort index, byte subindex)
        {
            return vaem.GetValueUint16(index, subindex);
        }

        public static byte GetValueUInt08(ushort index, byte subindex)
        {
            return vaem.GetValueUint08(index, subindex);
        }

        public static int GetBaudrate()
        {
            return baudrate;
        }

        public static string GetComPort()
        {
            return ComPortName;
        }

        public static int GetTcpPortIst()
        {
            return vaem.GetTcpPortIst();
        }

        public static int GetTcpPortSoll()
        {
            return vaem.GetTcpPortSoll();
        }

        public static string GetIpAddressLastConnected()
        {
            return actualIpAddress;
        }

        public static string GetModbusPortLastConnected()
        {
            return actualModbusPort;
        }

        public static string GetMacAddress()
        {
            return Utils.ULongToMAC(vaem.GetMacId());
        }

        public static string GetDeviceIpIst()
        {
            // Uses the same byte reversal as GetConnectionInfo to turn the device's 32-bit address
            // into dotted form.
            return new IPAddress(BitConverter.GetBytes(vaem.GetIpAddressIst()).Reverse().ToArray()).ToString();
        }

        public static string GetDeviceIpSoll()
        {
            return new IPAddress(BitConverter.GetBytes(vaem.GetIpAddressSoll()).Reverse().ToArray()).ToString();
        }

        public static int GetTcpTimeoutIst()
        {
            return vaem.GetTcpTimeoutIst();
        }

        public static int GetTcpTimeoutSoll()
        {
            return vaem.GetTcpTimeoutSoll();
        }

        public static ushort GetRatedVoltage(byte id)
        {
            return vaem.GetRatedVoltage(id);
        }
        public static ushort GetInrushCurrent(byte id)
        {
            return vaem.GetInrushCurrent(id);
        }
        public static ushort GetHoldingCurrent(byte id)
        {
            return vaem.GetHoldingCurrent(id);
        }
        public static uint GetActuationTime(byte id)
        {
            return vaem.GetActuationTime(id);
        }
        public static uint GetInrushTime(byte id)
        {
            return vaem.GetInrushTime(id);
        }
        public static uint GetTau(byte id)
        {
            return vaem.GetTau(id);
        }
        public static uint GetDelayTime(byte id)
        {
            return vaem.GetDelayTime(id);
        }

        public static void SetValueUInt64(ushort index, byte subindex, ulong value)
        {
            vaem.SetValueUint64(index, subindex, value);
        }

        public static void SetValueUInt32(ushort index, byte subindex, uint value)
        {
            vaem.SetValueUint32(index, subindex, value);
        }

        public static void SetValueUInt16(ushort index, byte subindex, ushort value)
        {
            vaem.SetValueUint16(index, subindex, value);
        }

        public static void SetValueUInt08(ushort index, byte subindex, byte value)
        {
            vaem.SetValueUint08(index, subindex, value);
        }

        public static void SetTcpTimeoutSoll(ushort timeout)
        {
            vaem.SetTcpTimeoutSoll(timeout);
        }

        public static void SetTcpPortSoll(ushort port)
        {
            vaem.SetTcpPortSoll(port);
        }

        public static void SetDeviceIpSoll(uint address)
        {
            vaem.SetIpAddressSoll(address);
        }

        public static void SetRatedVoltage(byte id, ushort value)
        {
            vaem.SetRatedVoltage(id, value);
        }

        public static void SetInrushCurrent(byte id, ushort value)
        {
            vaem.SetInrushCurrent(id, value);
        }

        public static void SetHoldingCurrent(byte id, ushort value)
        {
            vaem.SetHoldingCurrent(id, value);
        }

        public static void SetActuationTime(byte id, uint value)
        {
            vaem.SetActuationTime(id, value);
        }

        public static void SetInrushTime(byte id, uint value)
        {
            vaem.SetInrushTime(id, value);
        }

        public static void SetTau(byte id, uint value)
        {
            vaem.SetTau(id, value);
        }

        public static void SetDelayTime(byte id, uint value)
        {
            vaem.SetDelayTime(id, value);
        }

        public static void SaveFlash()
        {
            vaem.SaveFlash();
        }

        public static void LoadDefaults()
        {
            vaem.LoadDefaults();
        }

        public static void LoadData(string fileName, bool withTCPData)
        {
            // PathOfFDF is static on Zallevia.VAEM, while NameOfFDF belongs to the current device
            // object, so both are set from the one file name before each read or write.
            Zallevia.VAEM.PathOfFDF = System.IO.Path.GetDirectoryName(fileName);
            vaem.NameOfFDF = System.IO.Path.GetFileName(fileName);
            vaem.GetDataFromFDF(withTCPData);
        }

        public static void SaveData(string fileName, bool withTCPData)
        {
            Zallevia.VAEM.PathOfFDF = System.IO.Path.GetDirectoryName(fileName);
            vaem.NameOfFDF = System.IO.Path.GetFileName(fileName);
            vaem.SaveDataToFDF(withTCPData);
        }

        public static void SetControlword(Controlword ctrlwrd)
        {
        }

        public static Statusword GetStatusword()
        {
            return new Statusword(Convert.ToUInt16(vaem.StatusWordBits.StatusWordBits));
        }

        public static uint GetZalleviaPartNumber()
        {
            return vaem.GetZalleviaPartNumber();
        }

        public static string GetProductKey()
        {
            return vaem.ProductKey;
        }

        public static ushort GetFirmwareVersionMajor()
        {
            return vaem.GetFirmwareVersionMajor();
        }

        public static ushort GetFirmwareVersionMinor()
        {
            return vaem.GetFirmwareVersionMinor();
        }

        public static ushort GetFirmwareVersionPatch()
        {
            return vaem.GetFirmwareVersionPatch();
        }

        public static uint GetProductType()
        {
            return vaem.GetProductType();
        }

        public static string GetInfoVAEM()
        {
            return vaem.GetInfoVAEM();
        }

        public static bool IsTcpType()
        {
            // Over serial in bootloader mode the device info is not read, and the answer is false.
            if (IsTcp() || !IsBootloaderMode())
            {
                // Takes the first word of the info text and drops its first five characters; this
                // throws when the text has no space or the word is shorter than five characters.
                string type = vaem.GetInfoVAEM().Substring(0, vaem.GetInfoVAEM().IndexOf(' ')).Substring(5);
                // Each model name is accepted with or without the hyphen; only the second pair
                // gives true, and unknown names give false.
                if (type.Equals("VS8RS2") || type.Equals("V-S8RS2"))
                {
                    return false;
                }
                else if (type.Equals("VS8EPRS2") || type.Equals("V-S8EPRS2"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region BOOTLOADER
        public static void StartBootloader()
        {
            // Passes 129 to SetFirmwareDownloadReady, restarts the device, then blocks the calling
            // thread for 500 ms before returning.
            vaem.SetFirmwareDownloadReady(129);
            vaem.Restart();
            System.Threading.Thread.Sleep(500);
        }

        public static void StopBootloader()
        {
            vaem.QuitBootloaderMode();
            System.Threading.Thread.Sleep(500);
        }

        public static void DownloadFirmware(string filePath)
        {
            vaem.DownloadFirmware(filePath);
        }

        public static bool IsBootloaderMode()
        {
            return vaem.IsBootloaderMode();
        }

        public static uint GetFirmwareDownloadCount()
        {
            return vaem.firmwareDownloadCount;
        }

        public static uint GetFirmwareDownloadSize()
        {
            return vaem.downloadingFirmwareSize;
        }
        #endregion

        #region RUNTIME COMMANDS AND METHODS

        public static void StartValves()
        {
            if (IsConnected())
            {
                // Within this class isBusy is only ever set to true, and StopValves acts only once
                // it is set.
                isBusy = true;
                // Writing true and then false pulses the Start bit once per call; StopValves and
                // ResetError pulse their bits the same way.
                vaem.ControlWordBits.Bit00_Start = true;
                vaem.ControlWordBits.Bit00_Start = false;
            }
        }

        public static void StopValves()
        {
            if (IsConnected() & isBusy)
            {
                vaem.ControlWordBits.Bit02_Stop = true;
                vaem.ControlWordBits.Bit02_Stop = false;
            }
        }

        public static void SelectTraceData(byte id)
        {
            if (IsConnected())
            {
                vaem.SelectTraceValve(id);
            }
        }

        public static byte RequestTraceValve()
        {
            byte id = 0;
            // Reads subindexes 0 to 7 of index 0x2B and returns the first one that reads 1; if
            // none does, 0 is returned.
            for (byte i = 0; i < 8; i++)
            {
                if (Controller.GetValueUInt08(0x2B, i) == 1)
                {
                    id = i;
                    break;
                }
            }
            return id;
        }

        public static void SetOperationMode(int mode)
        {
            if (IsConnected())
            {
                // Convert.ToByte throws OverflowException for a mode outside 0 to 255;
                // SetErrorHandling does the same.
                vaem.SetOperationMode(Convert.ToByte(mode));
            }
        }

        public static int GetOperationMode()
        {
            if (IsConnected())
            {
                return vaem.GetOperationMode();
            }
            else
            {
                return -1;
            }
        }

        public static void SetErrorHandling(int mode)
        {
            if (IsConnected())
            {
                vaem.SetErrorHandling(Convert.ToByte(mode));
            }
        }

        public static int GetErrorHandling()
        {
            if (IsConnected())
            {
                return vaem.GetSettingErrorHandling();
            }
            else
            {
                return -1;
            }
        }

        public static ushort[] GetTraceData()
        {
            if (IsConnected())
            {
                try
                {
                    // A failed read returns null, just as a missing connection does, so callers
                    // must handle null in both cases.
                    return vaem.GetTraceData();
                }
                catch
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        public static void ResetError()
        {
            if (IsConnected())
            {
                vaem.ControlWordBits.Bit03_Reset = true;
                vaem.ControlWordBits.Bit03_Reset = false;
            }
        }

        #endregion
    }
}
