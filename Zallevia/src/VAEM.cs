using System;
using System.IO.Ports;
using System.Threading;
using System.IO;
using Zallevia.Communication;
using System.Linq;
using System.Collections.Generic;

namespace Zallevia
{
	/// <summary>
	/// VAEM class.
	/// </summary>
	public class VAEM : VAEM_API
	{
		public string NameOfFDF = "VAEM.fdf";
		public static string PathOfFDF = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

		public uint firmwareDownloadCount;
		public uint downloadingFirmwareSize;

		protected bool bootloaderMode = false;
		public string ProductKey;

		/// <summary>
		/// SearchDeviceInNetwork.
		/// </summary>
		/// <value>List of DeviceInNet.</value>
		public List<DeviceInNet> SearchDeviceInNetwork()
		{
			List<DeviceInNet> DeviceList = new List<DeviceInNet>();
            // Exact type match, so a class derived from Device_ModbusTCP is rejected here too.
            if (_objectDevice.GetType() == typeof(Device_ModbusTCP))
                DeviceList = ((Device_ModbusTCP)_objectDevice).SearchDeviceInNetwork("VAEMNetscan.");
            else
                throw new Exception("Error. Not device with TCP communication!");
            return DeviceList;
		}
		//
		/// <summary>
		/// Get the VAEM Mac ID.
		/// </summary>
		/// <value>MAC-ID made by VAEM CP controller.</value>
		public ulong GetMacId()
		{
			return _objectDevice.GetValueUint64(0x12, 0x00);
		}
		//
		/// <summary>
		/// Set required IP address of VAEM CP controller connected via TCP communication.
		/// </summary>
		/// <remarks>
		/// IP address in uint32. Example: IP = 192.168.0.5
		///						      uint32 = (c0a80005)hex = (3232236037)dec
		/// with 
		/// (c0)hex = (192)dec; (a8)hex = (168)dec; (00)hex = (0)dec;(05)hex = (5)dec
		/// </remarks>
		/// <value>New IP address in uint32</value>
		public void SetIpAddressSoll(uint IPaddress)
		{
			_objectDevice.SetValueUint32(0x3c, 0x00, IPaddress);
		}
		//
		/// <summary>
		/// Gets the required IP address of VAEM CP controller connected via TCP communication.
		/// </summary>
		/// <returns>Required IP address.</returns>
		/// <remarks>
		/// IP address in uint32. Example: IP = 192.168.0.5
		///						      int32 = (c0a80005)hex = (3232236037)dec
		/// with 
		/// (c0)hex = (192)dec; (a8)hex = (168)dec; (00)hex = (0)dec;(05)hex = (5)dec
		/// </remarks>
		public uint GetIpAddressSoll()
		{
			return _objectDevice.GetValueUint32(0x3c, 0x00);
		}
		//
        /// <summary>
        /// Gets the actual IP address of VAEM CP controller connected via TCP communication.
        /// </summary>
        /// <returns>Actual IP address.</returns>
        /// <remarks>
        /// IP address in uint32. Example: IP = 192.168.0.5
        ///						      int32 = (c0a80005)hex = (3232236037)dec
        /// with 
        /// (c0)hex = (192)dec; (a8)hex = (168)dec; (00)hex = (0)dec;(05)hex = (5)dec
        /// </remarks>
		public uint GetIpAddressIst()
		{
			return _objectDevice.GetValueUint32(0x3d, 0x00);
		}
		//
		/// <summary>
		/// Sets the required TCP port of VAEM CP controller connected via TCP communication to Soll value.
		/// </summary>
		/// <param name="port">New TCP port soll value.</param>
		public void SetTcpPortSoll(ushort port)
		{
            _objectDevice.SetValueUint16(0x36, 0x00, port);
		}
		//
		/// <summary>
		/// Gets the required TCP port  of VAEM CP controller connected via TCP communication.
		/// </summary>
		/// <returns>The required TCP port.</returns>
		public ushort GetTcpPortSoll()
		{
			return _objectDevice.GetValueUint16(0x36, 0x00);
		}
		//
		/// <summary>
		/// Gets the actual TCP port of VAEM CP controller connected via TCP communication.
		/// </summary>
		/// <returns>The actual TCP port.</returns>
		public ushort GetTcpPortIst()
		{
			return _objectDevice.GetValueUint16(0x37, 0x00);
		}
		//
		/// <summary>
		/// Sets the required TCP timeout of VAEM CP controller connected via TCP communication to Soll value.
		/// </summary>
		/// <param name="timeout">New TCP timeout soll value.</param>
		public void SetTcpTimeoutSoll(ushort timeout)
		{
			_objectDevice.SetValueUint16(0x38, 0x00, timeout);
		}
		//
		/// <summary>
		/// Gets the required TCP timeout of VAEM CP controller connected via TCP communication.
		/// </summary>
		/// <returns>The required TCP timeout.</returns>
		public ushort GetTcpTimeoutSoll()
		{
			return _objectDevice.GetValueUint16(0x38, 0x00);
		}
		//
		/// <summary>
		/// Gets the actual TCP timeout of VAEM CP controller connected via TCP communication.
		/// </summary>
		/// <returns>The actual TCP timeout.</returns>
		public ushort GetTcpTimeoutIst()
		{
			return _objectDevice.GetValueUint16(0x39, 0x00);
		}
		//
		/// <summary>
        /// Sets the error handling and operating mode of VAEM CP controller connected via TCP communication.
		/// </summary>
		/// <param name="mode">New mode.</param>
		public void SetErrorHandling(byte mode)
		{
			_objectDevice.SetValueUint08(0x2d, 0x00, mode);
		}
		//
		/// <summary>
		/// Gets the mode of VAEM CP controller connected via TCP communication.
		/// </summary>
		/// <returns>The error handling and operating mode.</returns>
		public byte GetSettingErrorHandling()
		{
			return _objectDevice.GetValueUint08(0x2d, 0x00);
		}
		//
		/// <summary>
        /// Checks if it is bootloader mode. (Applis for VAEM CP controller connected via RS232 communication).
		/// </summary>
		/// <returns>true: bootloader mode; false: normal operating mode.</returns>
		public bool IsBootloaderMode()
		{
			if (_objectDevice.GetType() == typeof(Device_RS232))
			{
				Device_RS232 RS232Device = (Device_RS232)_objectDevice;
				string PruefungString = "";		
				// This searches an empty string, so nIndex starts at -1 and the loop runs at least
				// once.
				int nIndex = PruefungString.LastIndexOf("BL");		//Test, if "BL"
				DateTime tEnd = DateTime.Now.AddMilliseconds(2000);

				bootloaderMode = false;
				// Ends on a found "BL", on any non-empty info string, or after about 2000 ms; an
				// empty reply keeps polling until the deadline.
				while (nIndex < 0)
				{
					// Under the port's lock, so a reply another thread is waiting for is not taken.
					lock (Device_RS232._syncRoot)
					{
						PruefungString += RS232Device.RS232.ReadExisting();
					}
					if (nIndex > -1)
					{
						if (RS232Device.RS232.ReadChar() == (char)3)
						{
							RS232Device.RS232.Write("");
							bootloaderMode = true;
							break;
						}
						else
						{
							throw new Exception("A char of RS232 is existing, but not able to detect bootloader mode!Try again please!");
						}
					}
					else
					{
						// GetInfoVAEM throws if no "VAEM" appears in the reply, so that exception
						// ends this loop too.
						PruefungString = GetInfoVAEM();
						if (PruefungString != "")
						{
							nIndex = PruefungString.LastIndexOf("BL");
							if (nIndex > -1)
							{
								bootloaderMode = true;
								break;
							}
							else
							{
								break;
							}
						}
					}
					if (DateTime.Now > tEnd)
					{
						break;
					}
				}
				return bootloaderMode;
			}
			else
			{
				throw new Exception("Error. Not device with RS232 communication!");
			}
		}
		//
		/// <summary>
		/// Setup RS 232 bus for firmware downloading process.
		/// </summary>
        /// <param name="ucBootloaderMode">Activation of firmware downloading: 0x81: DownloadReady</param>
        public void SetFirmwareDownloadReady(byte ucBootloaderMode)
		{
            if (_objectDevice.GetType() == typeof(Device_RS232))
            {
                // Only 0x81 is accepted; any other value throws before anything is written to the
                // device.
                if (ucBootloaderMode == 0x81)
                {
                    try
                    {
                        _objectDevice.SetValueUint08(0x10, 0x00, ucBootloaderMode);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("SetFirmwareDownloadReady error! " + ex.ToString());
                    }
                }
                else
                {
                    throw new Exception("SetFirmwareDownloadReady: bootloader mode value error!");
                }
            }
            else
            {
                throw new Exception("Error. Not device with RS232 communication!");
            }
		}
		//
		/// <summary>
		/// Restart the VAEM.
		/// </summary>
		public void Restart()
		{
			// Failures are swallowed, probably because the device can drop the link while it
			// restarts, so the caller gets no report of a failed write.
			try
			{
				_objectDevice.SetValueUint08(0x11, 0x00, 0x01);
			}
			catch
			{
			}
		}
		//
		/// <summary>
		/// Quit the bootloader mode of VAEM.
		/// </summary>
		public void QuitBootloaderMode()
		{
			if(_objectDevice.GetType() == typeof(Device_RS232))
			{
				Device_RS232 RS232Device = (Device_RS232)_objectDevice;
				CRC_Calculation crc = new CRC_Calculation();
				// Sends nothing unless bootloaderMode was set earlier, which only IsBootloaderMode
				// does.
				if (bootloaderMode)
				{
					// 0x51 is 'Q', so the CRC covers exactly the command byte written below.
					crc.CRC_AddByte(0x51);
					byte[] crcValueBytes = BitConverter.GetBytes(crc.CRC_GetValue());
					// BitConverter gives little-endian on usual platforms; reversing sends the CRC
					// high byte first, as the write and erase frames do.
					Array.Reverse(crcValueBytes);

					RS232Device.RS232.Write("Q");
					RS232Device.RS232.Write(crcValueBytes, 0, 2);
					RS232Device.RS232.DiscardInBuffer();
				}
			}
			else
			{
				throw new Exception("Error. Not device with RS232 communication!");
			}
		}
		//

        public void DownloadFirmware(string addressFWfile)
        {
            if (_objectDevice.GetType() == typeof(Device_RS232))
            {
                Device_RS232 RS232Device = (Device_RS232)_objectDevice;

                // With a 3000 ms read timeout, a missing acknowledgement ends in a
                // TimeoutException, which is wrapped below.
                RS232Device.RS232.ReadTimeout = 3000;
                StreamReader reader = null;
                CRC_Calculation crc = new CRC_Calculation();
                string line = null, streamAddress, addressByte;
                uint EraseStartAddress = 0;
                byte[] StreamAddressBytes;
                string startAddress = "";
                string sData = "";
                byte downloadBytesCounter;
                byte[] DownloadByte = new byte[16];
                ushort crcCheckValue;
                int nPosition = -1;
                try
                {
                    reader = System.IO.File.OpenText(addressFWfile);

                    if (reader != null)
                    {
                        downloadingFirmwareSize = GetFirmwareSize(addressFWfile);
                        firmwareDownloadCount = 0;  //Downloaded firmware size.
                    }

                    // Only S3 records (4-byte address) are sent; S0, S5, S7 and any other line are
                    // skipped.
                    while ((line = reader.ReadLine()) != null)
                    {
                        line = line.Trim();
                        if (line.IndexOf("S3") == 0)
                        {
                            // S3 layout: "S3", 2 hex count, 8 hex address, data, 2 hex checksum.
                            // Example "S30D0000800001020304050607082A": count 0x0D, address
                            // 0x00008000.
                            streamAddress = line.Substring(4, 8);
                            EraseStartAddress = Convert.ToUInt32(streamAddress, 16);
                            // startAddress is empty only before the first S3 record, so flash is
                            // erased once, starting at the first record's address.
                            if (startAddress == "")
                            {
                                EraseFwOnFlash(EraseStartAddress);
                            }
                            RS232Device.RS232.Write("W");
                            crc.CRC_Reset();
                            crc.CRC_AddByte(0x57);
                            StreamAddressBytes = HexToBytes(streamAddress);
                            RS232Device.RS232.Write(StreamAddressBytes, 0, 4);
                            crc.CRC_AddLong(EraseStartAddress);
                            startAddress = line.Substring(2, 2);
                            // The count includes the 4 address bytes and 1 checksum byte, so 0x0D
                            // leaves 8 data bytes. A count below 5 makes Convert.ToByte throw.
                            downloadBytesCounter = Convert.ToByte(Convert.ToByte(startAddress, 16) - 5);
                            RS232Device.RS232.Write(new byte[] { downloadBytesCounter }, 0, 1);
                            crc.CRC_AddByte(downloadBytesCounter);
                            // Drops the 12-character header and the trailing 2-character checksum,
                            // leaving only the data hex.
                            sData = line.Substring(12, line.Length - 14);
                            DownloadByte = Enumerable.Range(0, sData.Length).Where(x => x % 2 == 0).Select(x => Convert.ToByte(sData.Substring(x, 2), 16)).ToArray();
                            for (int x = 0; x < downloadBytesCounter; x++)
                            {
                                RS232Device.RS232.Write(new byte[] { DownloadByte[x] }, 0, 1);
                                crc.CRC_AddByte(DownloadByte[x]);
                            }
                            crcCheckValue = crc.CRC_GetValue();
                            // Write frame: 'W', 4 address bytes, length byte, data, then the CRC
                            // high byte and low byte, all covered by one CRC.
                            RS232Device.RS232.Write(new byte[] { Convert.ToByte(crcCheckValue >> 8) }, 0, 1);
                            RS232Device.RS232.Write(new byte[] { Convert.ToByte(crcCheckValue & 0xFF) }, 0, 1);

                            Thread.Sleep(20);
                            nPosition = -1;
                            addressByte = null;
                            while (nPosition < 0)
                            {
                                // Reads until at least 6 hex characters (3 bytes) are collected;
                                // the acknowledgement FC CF 63 must appear in them or the download
                                // stops.
                                int nAddressByte = RS232Device.RS232.ReadByte();
                                addressByte += nAddressByte.ToString("X2");
                                if (addressByte.Length > 5)
                                {
                                    break;
                                }
                            }
                            nPosition = addressByte.LastIndexOf("FCCF63");
                            if (nPosition < 0)
                            {
                                throw new Exception("Download firmware error 03D193 !");
                            }

                            // Progress counter, to be compared with downloadingFirmwareSize for
                            // progress display.
                            firmwareDownloadCount = firmwareDownloadCount + downloadBytesCounter;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Download firmware error! " + ex.ToString());
                }
                finally
                {
                    reader?.Close();
                }
            }
            else
            {
                throw new Exception("Error. Not device with RS232 communication!");
            }
        }
        //
        /// <summary>
        /// Gets the bytes of firmware, which will be downloaded.
        /// </summary>
        /// <param name="addressFWfile">Address of firmware.</param>
        /// <returns>bytes of firmware.</returns>
        public uint GetFirmwareSize(string addressFWfile)
        {
            // UInt32.MaxValue means the size could not be worked out: the first line is not S0,
            // the second is not S3, or the second-to-last line does not start with S503.
            uint nFirmwareSize = UInt32.MaxValue;
            uint nFirstRecordAddress;
            string line = "";
            System.IO.StreamReader reader = System.IO.File.OpenText(addressFWfile);
            line = reader.ReadLine();
            if (line.IndexOf("S0") == 0)
            {
                line = reader.ReadLine().Trim();
                reader.Close();
                if (line.IndexOf("S3") == 0)
                {
                    nFirstRecordAddress = Convert.ToUInt32(line.Substring(4, 8), 16);
                    // Takes the last two lines reversed: First() is the last line and Last() is
                    // the line before it, which is taken to be the final data record.
                    var lastTwoStrings = System.IO.File.ReadAllLines(addressFWfile).Reverse().Take(2);
                    string sLastRecord = lastTwoStrings.Last();
                    if (lastTwoStrings.First().IndexOf("S503") == 0)
                    {
                        // Size = last record start + (count - 5) - first start. Example: the first
                        // record at 0x8000, the last at 0x9000 with count 0x15 gives 0x1000 + 16 =
                        // 4112 bytes.
                        nFirmwareSize = Convert.ToUInt32(sLastRecord.Substring(2, 2), 16) + Convert.ToUInt32(sLastRecord.Substring(4, 8), 16) - nFirstRecordAddress - 5;
                    }
                }
            }
            else
            {
                reader.Close();
            }
            return nFirmwareSize;
        }
        //
        /// <summary>
        /// Erase firmware by HW-Command.
        /// </summary>
        /// <param name="EraseStartAddress">Address from where to erase flash.</param>
        private void EraseFwOnFlash(uint EraseStartAddress)
        {
            if (_objectDevice.GetType() == typeof(Device_RS232))
            {
                Device_RS232 RS232Device = (Device_RS232)_objectDevice;
                CRC_Calculation crc = new CRC_Calculation();
                byte[] AddressBytes;
                ushort crcCheckValue;
                string addressByte;
                int nPosition = -1;
                try
                {
                    // Erases 2048-byte blocks from the start address up to 0x7FFFF, one 'E' frame
                    // with its own acknowledgement per block.
                    for (uint i = EraseStartAddress; i < 0x7FFFF; i += 2048)
                    {
                        RS232Device.RS232.Write("E");
                        crc.CRC_Reset();
                        crc.CRC_AddByte(0x45);
                        AddressBytes = new byte[4];
                        // "X2" gives at least two hex digits; HexToBytes pads an odd length, and
                        // Array.Copy right-aligns the result into 4 big-endian bytes, e.g. 0x8000
                        // gives 00 00 80 00.
                        byte[] temp = HexToBytes(i.ToString("X2"));
                        Array.Copy(temp, 0, AddressBytes, 4 - temp.Length, temp.Length);
                        RS232Device.RS232.Write(AddressBytes, 0, 4);
                        crc.CRC_AddLong(i);
                        crcCheckValue = crc.CRC_GetValue();
                        RS232Device.RS232.Write(new byte[] { Convert.ToByte(crcCheckValue >> 8) }, 0, 1);
                        RS232Device.RS232.Write(new byte[] { Convert.ToByte(crcCheckValue & 0xFF) }, 0, 1);

                        Thread.Sleep(20);
                        int nAddressByte;
                        nPosition = -1;
                        addressByte = null;
                        while (nPosition < 0)
                        {
                            nAddressByte = RS232Device.RS232.ReadByte();
                            addressByte += nAddressByte.ToString("X2");
                            if (addressByte.Length > 5)
                            {
                                break;
                            }
                        }
                        nPosition = addressByte.LastIndexOf("FCCF63");
                        if (nPosition < 0)
                        {
                            throw new Exception("Erase flash error 03D193 !");
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Erase flash error! " + ex.ToString());
                }
            }
            else
            {
                throw new Exception("Error. Not device with RS232 communication!");
            }
        }
        //
        private static byte[] HexToBytes(string input)
		{
			// Pads odd lengths with a leading zero so that "800" becomes 08 00.
			if ((input.Length % 2) > 0)
			{
				input = "0" + input;
			}

			int nLength = input.Length / 2;
			byte[] output = new byte[nLength];
			for (int i = 0; i < nLength; ++i)
			{
				output[i] = Convert.ToByte(input.Substring(2 * i, 2), 16);
			}
			return output;
		}
		//
		/// <summary>
		/// Gets VAEM information and convert it from byte array into string.
		/// </summary>
		/// <returns>VAEM information string.</returns>
		public string GetInfoVAEM()
		{
			string VaemInformation = null;
			int VaemsInPosition = -1;
            if (_objectDevice.GetType() == typeof(Device_RS232))
            {
                Device_RS232 RS232Device = (Device_RS232)_objectDevice;
                lock (Device_RS232._syncRoot)
                {
                    try
                    {
                        // Byte 20 requests the info text; the reply is read until "\r\n>" or 2500
                        // ms pass, and on timeout the port is disconnected while whatever was read
                        // is still parsed.
                        RS232Device.RS232.Write(new byte[1] { 20 }, 0, 1);
                        string sString = RS232Device.RS232.ReadExisting();
                        int nPositionN = sString.LastIndexOf("\n\r");
                        DateTime tEnd = DateTime.Now.AddMilliseconds(2500);

                        while (nPositionN < 0)
                        {
                            sString += RS232Device.RS232.ReadExisting();
                            nPositionN = sString.LastIndexOf("\r\n>");
                            if (DateTime.Now > tEnd)
                            {
                                RS232Device.Disconnect();
                                break;
                            }
                        }
                        VaemsInPosition = sString.LastIndexOf("VAEM");
                        if (VaemsInPosition > -1)
                        {
                            Monitor.PulseAll(Device_RS232._syncRoot);
                            // Text before "VAEM" is kept as the product key; the info string runs
                            // from "VAEM" up to the last 3 characters, taken to be the prompt.
                            ProductKey = sString.Substring(0, VaemsInPosition);
                            VaemInformation = sString.Substring(VaemsInPosition, sString.Length - 3 - VaemsInPosition);
                        }
                        else
                        {
                            throw new Exception("The VAEM was not found. ");
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Error. Try to read infomation of RS232-device again!" + ex.ToString());
                    }
                }
            }
            else if (_objectDevice.GetType() == typeof(Device_ModbusTCP))
            {
                byte[] readValue;
                string sInformationString;
                int nVaemsInPosition = 0;
                Device_ModbusTCP ModbusTcpDevice = (Device_ModbusTCP)_objectDevice;
                lock (Device_ModbusTCP._syncRoot)
                {
                    try
                    {
                        // 25 input registers give 50 bytes of text; the info string ends at the
                        // last "\r\n>". Without that marker, LastIndexOf returns -1, Substring
                        // throws, and the error is wrapped.
                        ModbusTcpDevice.FvReadInputRegisters0x04(0x00, 25, out readValue);
                        sInformationString = System.Text.Encoding.Default.GetString(readValue);
                        nVaemsInPosition = sInformationString.LastIndexOf("VAEM");
                        if (nVaemsInPosition > -1)
                        {
                            Monitor.PulseAll(Device_ModbusTCP._syncRoot);
                            ProductKey = sInformationString.Substring(0, nVaemsInPosition);
                            VaemInformation = sInformationString.Substring(nVaemsInPosition, sInformationString.LastIndexOf("\r\n>") - nVaemsInPosition);
                        }
                        else
                        {
                            throw new Exception("The VAEM was not found. ");
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Error. Try to read information of TCP/IP-device again!" + ex.ToString());
                    }
                }
            }
            else
            {
                throw new Exception("Error. Not device with TCP communication or RS232 communication!");
            }
            return VaemInformation;
        }
        //
        /// <summary>
        /// Gets the VAEM Zallevia part number.
        /// </summary>
        /// <value>Zallevia part number of VAEM.</value>
        public uint GetZalleviaPartNumber()
        {
            return _objectDevice.GetValueUint32(0x25, 0x00);
        }
        //
        /// <summary>
        /// Gets the VAEM firmware version of major.
        /// </summary>
        /// <value>Major firmware version.</value>
        public ushort GetFirmwareVersionMajor()
        {
            return _objectDevice.GetValueUint16(0x26, 0x00);
        }

        /// <summary>
        /// Gets the VAEM firmware version of minor.
        /// </summary>
        /// <value>Minor firmware version.</value>
        public ushort GetFirmwareVersionMinor()
        {
            return _objectDevice.GetValueUint16(0x26, 0x01);
        }

        /// <summary>
        /// Gets the VAEM firmware version of Patch.
        /// </summary>
        /// <value>Patch firmware version.</value>
        public ushort GetFirmwareVersionPatch()
        {
            return _objectDevice.GetValueUint16(0x26, 0x02);
        }
        //
        /// <summary>
		/// Gets the VAEM hardware ID.
		/// </summary>
		/// <value>Hardware ID.</value>
		public uint GetProductType()
		{
			return _objectDevice.GetValueUint32(0x27, 0x00);
		}
		//
		/// <summary>
		/// Select the valve of VAEM CP controller connected via TCP communication for trace data recording.
		/// </summary>
		/// <param name="ValveNumber">The number of valve to select.</param>
		public void SelectTraceValve(byte ValveNumber)
		{
            // Exactly one of the 8 subindexes of 0x2B is set to 1; a ValveNumber of 8 or more
            // clears all of them.
            for (byte i = 0; i < 8; i++)
            {
                if (i == ValveNumber)
                {
                    _objectDevice.SetValueUint08(0x2b, i, 1);
                }
                else
                {
                    _objectDevice.SetValueUint08(0x2b, i, 0);
                }
            }
		}
		//
		/// <summary>
		/// Gets the trace-data values.
		/// </summary>
		/// <returns>trace-data values in array.</returns>
		public ushort[] GetTraceData()
		{
			ushort [] TraceData;
			string ResponseData = "";
			string TraceString = "";	
		
			if (_objectDevice.GetType() == typeof(Device_RS232))
			{
				Device_RS232 RS232Device = (Device_RS232)_objectDevice;
				RS232Device.RS232.Write("ReadTrace\r");
				int nPositionEnd = ResponseData.LastIndexOf("End");
				// Trace output over RS232 can take up to 90 s; on timeout the connection is closed
				// before throwing.
				DateTime tEnd = DateTime.Now.AddSeconds(90);
				while (nPositionEnd < 0)
				{
					ResponseData = RS232Device.RS232.ReadExisting();
					TraceString += ResponseData;
					nPositionEnd = TraceString.LastIndexOf("End");
					if (DateTime.Now > tEnd)
					{
						Disconnect();
						throw new Exception("Time out of read Trace-values. The communication is disconnected");
					}
				}
				int nPositionBegin = TraceString.LastIndexOf("ReadTrace ");
				if (nPositionBegin > -1)
				{
					//Get the number of trace values
					int TraceDataCounter = 0;
                    int nPositionSemicolon = TraceString.LastIndexOf(":");
					// Count sits between "ReadTrace " and ":"; the array has count+1 slots because
					// values are filled backwards from the last ';'-separated field.
					TraceDataCounter = Convert.ToUInt16(TraceString.Substring(nPositionBegin + 9, nPositionSemicolon - nPositionBegin - 9));
					TraceData = new ushort[TraceDataCounter + 1];
					nPositionBegin = TraceString.LastIndexOf(";");
					// Walks backwards over ';'-separated fields from the end; the first value
					// follows the ':' and is stored after the loop.
					int nPositionBeginEnd = TraceString.LastIndexOf(";", nPositionBegin - 1, nPositionBegin - 1);
                    string sDataString = TraceString.Substring(nPositionBeginEnd + 1, nPositionBegin - nPositionBeginEnd - 1);
					while (nPositionBeginEnd > -1)
					{
						TraceData[TraceDataCounter] = Convert.ToUInt16(sDataString);
						nPositionBegin = nPositionBeginEnd;
						nPositionBeginEnd = TraceString.LastIndexOf(";", nPositionBegin - 1, nPositionBegin - 1);
						sDataString = TraceString.Substring(nPositionBeginEnd + 1, nPositionBegin - nPositionBeginEnd - 1);
						TraceDataCounter--;
					}
					nPositionBeginEnd = TraceString.LastIndexOf(":");
					sDataString = TraceString.Substring(nPositionBeginEnd + 1, nPositionBegin - nPositionBeginEnd - 1);
					TraceData[TraceDataCounter] = Convert.ToUInt16(sDataString);
					return TraceData;
				}
				else
				{
					throw new Exception("Error. Try to read trace data via RS232 communication again!");
				}
			}
			else if (_objectDevice.GetType() == typeof(Device_ModbusTCP))
			{
				byte[] readValue = new byte[250];
				Device_ModbusTCP ModbusTcpDevice = (Device_ModbusTCP)_objectDevice;
                try
                {
                    ModbusTcpDevice.FvReadInputRegisters0x04(0x32, 1, out readValue);
                    // Register 0x32 holds the value count; reversing the big-endian reply lets
                    // BitConverter read it on a little-endian host.
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse(readValue);
                    int TraceDataCounter = BitConverter.ToUInt16(readValue, 0);
                    TraceData = new ushort[TraceDataCounter];
                    ushort nStartAddress = 0x33;
                    // Up to 8 blocks of 125 registers (0x7D), so at most 1000 values are read; a
                    // count above that is left partly unfilled.
                    for (int i = 1; i < 9; i++)
                    {
						ModbusTcpDevice.FvReadInputRegisters0x04(nStartAddress, 0x7d, out readValue);
						// Last partial block: copies only the remaining values. Example: count 130
						// copies 125 values, then 5 from the second block.
						if ((i * 125) > TraceDataCounter) 
						{
							Buffer.BlockCopy(readValue, 0, TraceData, (i - 1) * 125 * 2, 2 * (TraceDataCounter - (i - 1) * 125));	//(1r : 0-124, 2r first: 125 - 249, 2r last: 0-6);(ausserhalb Buffer)
							for (int n=0; n<(TraceDataCounter-(i - 1) * 125); n++)
							{
								// Modbus words arrive big-endian, so each copied value is
								// byte-swapped in place.
								FvConvertUint16ToBigEndian(ref TraceData[(i - 1) * 125 + n]);
							}
							return TraceData;
						}
						else
						{
							Buffer.BlockCopy(readValue, 0, TraceData, (i - 1) * 125 * 2, 250);
							for (int n=0; n< 125; n++)
							{
								FvConvertUint16ToBigEndian(ref TraceData[(i - 1) * 125 + n]);
							}
						}
                        nStartAddress = (ushort)(nStartAddress + 0x7d);
					}
					return TraceData;
				}
				catch (Exception ex)
				{
					throw new Exception("Error. Try to read trace data via RS232 communication again!" + ex.ToString());
				}
            }
            else
			{
				throw new Exception("Error. Not device with RS232 communication or TCP communication!");
			}
		}

        private void FvConvertUint16ToBigEndian(ref ushort value)
        {
            byte[] array = BitConverter.GetBytes(value);
            Array.Reverse(array);
            value = BitConverter.ToUInt16(array, 0);
        }

        //
        /// <summary>
        /// Gets the ulong value from the VAEM with indicated index and subindex.
        /// </summary>
        /// <param name="index">Index of the data object.</param>
        /// <param name="subindex">Subindex of the data object.</param>
        /// <returns>Value (ulong) of the data object.</returns>
        public ulong GetValueUint64(ushort index, byte subindex)
        {
            return _objectDevice.GetValueUint64(index, subindex);
        }

        /// <summary>
        /// Gets the uint value from the VAEM with indicated index and subindex.
        /// </summary>
        /// <param name="index">Index of the data object.</param>
        /// <param name="subindex">Subindex of the data object.</param>
        /// <returns>Value (uint) of the data object.</returns>
        public uint GetValueUint32(ushort index, byte subindex)
        {
            return _objectDevice.GetValueUint32(index, subindex);
        }

        /// <summary>
        /// Gets the ushort value from the VAEM with indicated index and subindex.
        /// </summary>
        /// <param name="index">Index of the data object.</param>
        /// <param name="subindex">Subindex of the data object.</param>
        /// <returns>Value (ushort) of the data object.</returns>
        public ushort GetValueUint16(ushort index, byte subindex)
        {
            return _objectDevice.GetValueUint16(index, subindex);
        }
        //
        /// <summary>
        /// Gets the ushort8 value from the VAEM with indicated index and subindex.
        /// </summary>
        /// <param name="index">Index of the data object.</param>
        /// <param name="subindex">Subindex of the data object.</param>
        /// <returns>Value (byte) of the data object.</returns>
        public byte GetValueUint08(ushort index, byte subindex)
        {
            return _objectDevice.GetValueUint08(index, subindex);
        }
        //

        /// <summary>
        /// Sets the ulong value to the VAEM with indicated index and subindex.
        /// </summary>
        /// <param name="index">Index of the data object.</param>
        /// <param name="subindex">Subindex of the data object.</param>
        /// <param name="value">Value (uint) of the data object.</param>
        public void SetValueUint64(ushort index, byte subindex, ulong value)
        {
            _objectDevice.SetValueUint64(index, subindex, value);
        }

        /// <summary>
        /// Sets the uint value to the VAEM with indicated index and subindex.
        /// </summary>
        /// <param name="index">Index of the data object.</param>
        /// <param name="subindex">Subindex of the data object.</param>
        /// <param name="value">Value (uint) of the data object.</param>
        public void SetValueUint32(ushort index, byte subindex, uint value)
        {
            _objectDevice.SetValueUint32(index, subindex, value);
        }

        /// <summary>
        /// Sets the ushort value to the VAEM with indicated index and subindex.
        /// </summary>
        /// <param name="index">Index of the data object.</param>
        /// <param name="subindex">Subindex of the data object.</param>
        /// <param name="value">Value (ushort) of the data object.</param>
        public void SetValueUint16(ushort index, byte subindex, ushort value)
        {
            _objectDevice.SetValueUint16(index, subindex, value);
        }

        /// <summary>
        /// Sets the ushort8 value to the VAEM with indicated index and subindex.
        /// </summary>
        /// <param name="index">Index of the data object.</param>
        /// <param name="subindex">Subindex of the data object.</param>
        /// <param name="value">Value (ushort) of the data object.</param>
        public void SetValueUint08(ushort index, byte subindex, byte value)
        {
            _objectDevice.SetValueUint08(index, subindex, value);
        }
        //
        /// <summary>
        /// Get the VAEM data from the FDF file.
        /// </summary>
        /// <param name="WithTCPData">Parameters with or without TCP communication mode.</param>
        public void GetDataFromFDF(bool WithTCPData)
        {
            System.IO.StreamReader reader = null;
            string lineData;
            string[] datas;
            try
            {
                reader = new System.IO.StreamReader(System.IO.Path.Combine(new string[] {
                PathOfFDF
                + "\\"
                + NameOfFDF}));
                // Skips the timestamp header line written by SaveDataToFDF.
                reader.ReadLine();
                while ((lineData = reader.ReadLine()) != null)
                {
                    lineData = lineData.Trim();
                    // "> 0" needs the label after the leading "* " that SaveDataToFDF writes; the
                    // values are on the following line, 8 ';'-separated fields, one per valve.
                    if (lineData.LastIndexOf("Rated voltage (mV)") > 0)
                    {
                        lineData = reader.ReadLine();
                        datas = lineData.Split(';');

                        for (byte i = 0; i < 8; i++)
                        {
                            SetRatedVoltage(i, Convert.ToUInt16(datas[i]));
                        }
                    }
                    else if (lineData.LastIndexOf("Inrush current (mA)") > 0)
                    {
                        lineData = reader.ReadLine();
                        datas = lineData.Split(';');
                        for (byte i = 0; i < 8; i++)
                        {
                            SetInrushCurrent(i, Convert.ToUInt16(datas[i]));
                        }
                    }
                    else if (lineData.LastIndexOf("Holding current (mA)") > 0)
                    {
                        lineData = reader.ReadLine();
                        datas = lineData.Split(';');

                        for (byte i = 0; i < 8; i++)
                        {
                            SetHoldingCurrent(i, Convert.ToUInt16(datas[i]));
                        }
                    }
                    else if (lineData.LastIndexOf("Tau (*0.2 ms)") > 0)
                    {
                        lineData = reader.ReadLine();
                        datas = lineData.Split(';');

                        for (byte i = 0; i < 8; i++)
                        {
                            SetTau(i, Convert.ToUInt16(datas[i]));
                        }
                    }
                    else if (lineData.LastIndexOf("Inrush time (*0.2 ms)") > 0)
                    {
                        lineData = reader.ReadLine();
                        datas = lineData.Split(';');

                        for (byte i = 0; i < 8; i++)
                        {
                            SetInrushTime(i, Convert.ToUInt32(datas[i]));
                        }
                    }
                    else if (lineData.LastIndexOf("Actuation time (*0.2 ms)") > 0)
                    {
                        lineData = reader.ReadLine();
                        datas = lineData.Split(';');

                        for (byte i = 0; i < 8; i++)
                        {
                            SetActuationTime(i, Convert.ToUInt32(datas[i]));
                        }
                    }
                    else if (lineData.LastIndexOf("Delay time (*0.2 ms)") > 0)
                    {
                        lineData = reader.ReadLine();
                        datas = lineData.Split(';');

                        for (byte i = 0; i < 8; i++)
                        {
                            SetDelayTime(i, Convert.ToUInt32(datas[i]));
                        }
                    }
                    else if (lineData.LastIndexOf("Connected valves") > 0)
                    {
                        lineData = reader.ReadLine();
                        datas = lineData.Split(';');
                        bool[] bValves = new bool[8];
                        byte[] connectedValves = new byte[1];
                        for (byte i = 0; i < 8; i++)
                        {
                            // Convert.ToBoolean accepts the "True"/"False" text written by
                            // SaveDataToFDF.
                            bValves[i] = Convert.ToBoolean(datas[i]);
                        }
                        // BitArray puts valve 1 in bit 0, matching Bit00_Valve1 on save.
                        System.Collections.BitArray bitValve = new System.Collections.BitArray(bValves);
                        bitValve.CopyTo(connectedValves, 0);
                        this.ConnectedValves.ConnectedValves = (ConnectedValves)connectedValves[0];
                    }
                    else if (lineData.LastIndexOf("Error handling") > 0)
                    {
                        lineData = reader.ReadLine();
                        datas = lineData.Split(';');

                        SetErrorHandling(Convert.ToByte(datas[0]));
                    }
                    else if (lineData.LastIndexOf("Operation mode") > 0)
                    {
                        lineData = reader.ReadLine();
                        datas = lineData.Split(';');

                        SetOperationMode(Convert.ToByte(datas[0]));
                    }
                    else if (WithTCPData)
                    {
                        if (lineData.LastIndexOf("IP address") > 0)
                        {
                            lineData = reader.ReadLine();
                            datas = lineData.Split(';');

                            SetIpAddressSoll(Convert.ToUInt32(datas[0]));
                        }
                        else if (lineData.LastIndexOf("TCP port") > 0)
                        {
                            lineData = reader.ReadLine();
                            datas = lineData.Split(';');

                            SetTcpPortSoll(Convert.ToUInt16(datas[0]));
                        }
                        else
                        {
                            throw new Exception("The data from FDF file not correct! ");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error of getting VAEM data from Zallevia Data File! " + ex.Message);
            }
            finally
            {
                // Closed on success and when an exception is rethrown.
                reader?.Dispose();
            }
        }
        //
        /// <summary>
        /// Save the VAEM data to the FDF file.
        /// </summary>
        /// <param name="WithTCPData">Parameters with or without TCP communication mode.</param>
        public void SaveDataToFDF(bool WithTCPData)
        {
            System.IO.StreamWriter writeData;
            // The header line holds the save time; GetDataFromFDF skips it unread.
            string lineData = "*************************" + DateTime.Now.ToString() + "*************************";
            writeData = System.IO.File.CreateText(System.IO.Path.Combine(new string[] {
                PathOfFDF
                + "\\"
                + NameOfFDF}));
            try
            {
                writeData.WriteLine(lineData);
                lineData = "";
                //Rated voltage
                for (byte i = 0; i < 8; i++)
                {
                    lineData = lineData + GetRatedVoltage(i).ToString() + ";";
                }
                writeData.WriteLine("* Rated voltage (mV)");
                writeData.WriteLine(lineData);
                lineData = "";
                //Inrush current
                for (byte i = 0; i < 8; i++)
                {
                    lineData = lineData + GetInrushCurrent(i).ToString() + ";";
                }
                writeData.WriteLine("* Inrush current (mA)");
                writeData.WriteLine(lineData);
                lineData = "";
                //Holding current
                for (byte i = 0; i < 8; i++)
                {
                    lineData = lineData + GetHoldingCurrent(i).ToString() + ";";
                }
                writeData.WriteLine("* Holding current (mA)");
                writeData.WriteLine(lineData);
                lineData = "";
                //Tau
                for (byte i = 0; i < 8; i++)
                {
                    lineData = lineData + GetTau(i).ToString() + ";";
                }
                writeData.WriteLine("* Tau (*0.2 ms)");
                writeData.WriteLine(lineData);
                lineData = "";
                //Inrush time
                for (byte i = 0; i < 8; i++)
                {
                    lineData = lineData + GetInrushTime(i).ToString() + ";";
                }
                writeData.WriteLine("* Inrush time (*0.2 ms)");
                writeData.WriteLine(lineData);
                lineData = "";
                //Actuation time
                for (byte i = 0; i < 8; i++)
                {
                    lineData = lineData + GetActuationTime(i).ToString() + ";";
                }
                writeData.WriteLine("* Actuation time (*0.2 ms)");
                writeData.WriteLine(lineData);
                lineData = "";
                //Delay time
                for (byte i = 0; i < 8; i++)
                {
                    lineData = lineData + GetDelayTime(i).ToString() + ";";
                }
                writeData.WriteLine("* Delay time (*0.2 ms)");
                writeData.WriteLine(lineData);
                lineData = "";
                //Connected valves

                lineData = lineData + this.ConnectedValves.Bit00_Valve1.ToString() + ";"
                    + this.ConnectedValves.Bit01_Valve2.ToString() + ";"
                    + this.ConnectedValves.Bit02_Valve3.ToString() + ";"
                    + this.ConnectedValves.Bit03_Valve4.ToString() + ";"
                    + this.ConnectedValves.Bit04_Valve5.ToString() + ";"
                    + this.ConnectedValves.Bit05_Valve6.ToString() + ";"
                    + this.ConnectedValves.Bit06_Valve7.ToString() + ";"
                    + this.ConnectedValves.Bit07_Valve8.ToString() + ";";

                writeData.WriteLine("* Connected valves");
                writeData.WriteLine(lineData);
                lineData = "";
                //Error Handling
                lineData = GetSettingErrorHandling().ToString() + ";";

                writeData.WriteLine("* Error handling active/deactive");
                writeData.WriteLine(lineData);
                lineData = "";
                //Operating mode
                lineData = GetOperationMode().ToString() + ";";

                writeData.WriteLine("* Operation mode");
                writeData.WriteLine(lineData);
                lineData = "";
                if (WithTCPData)
                {
                    //IP address
                    lineData = GetIpAddressIst().ToString() + ";";

                    writeData.WriteLine("* IP address");
                    writeData.WriteLine(lineData);
                    //TCP port
                    lineData = GetTcpPortSoll().ToString() + ";";

                    writeData.WriteLine("* TCP port");
                    writeData.WriteLine(lineData);
                    lineData = "";
                }
            }
            catch (Exception ex)
            {
                writeData.Dispose();
                throw new Exception("Error of saving VAEM data to Zallevia Data File!" + ex.Message);
            }
            writeData.Dispose();
        }
        //
        /// <summary>
        /// Initializes a new instance of the <see cref="Zallevia.VAEM"/> class.
        /// </summary>
        public VAEM()
        {
        }
        //
        /// <summary>
        /// Initializes a new instance of the <see cref="Zallevia.VAEM"/> class.
        /// </summary>
        /// <param name="objectDevice">ObjectDevice (RS232 or Modbus TCP).</param>
        public VAEM(ObjectDevices objectDevice)
            : base(objectDevice)
        {
        }
		//
	}
}
