/*
 * Talks to a device over Modbus TCP and finds devices on the local network over UDP.
 * SearchDeviceInNetwork sends one discovery frame and turns each matching reply into a
 * DeviceInNet. After Connect opens the TCP link, each typed Get or Set override takes the shared
 * static lock and calls FvReadAndWriteMultipleRegisters0x17. That method packs an object index,
 * subindex, data type code and eight value bytes into a single function 0x17 request and returns
 * eight big-endian bytes, which the override converts. Both request builders share cOutBuffer,
 * cInBuffer and the transaction counter, so their calls must not overlap, and any send or receive
 * failure closes the connection.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace Zallevia.Communication
{
    public class Device_ModbusTCP : ObjectDevices
    {
        #region ConstVariabletoNamebytePositions

        /// <summary>
        /// Byte offsets of the Modbus TCP frame header. The protocol identifier, the upper length
        /// byte and the unit identifier are never written, so they keep the zero the buffer starts
        /// with. Every request therefore goes to unit 0 with a length below 256.
        /// </summary>
        const int iPositionTransactionIdentifierUpperByte = 0;
        const int iPositionTransactionIdentifierLowerByte = 1;
        const int iPositionProtocolIdentifierUpperByte = 2;
        const int iPositionProtocolIdentifierLowerByte = 3;
        const int iPositionLengthFieldUpperByte = 4;
        const int iPositionLengthFieldLowerByte = 5;
        const int iPositionUnitIdentifier = 6;
        const int iPositionFunctionCode = 7;
        /// <summary>
        /// Equals 7, the header bytes 0 to 6 that come before the function code.
        /// </summary>
        const int iModbusHeaderLength = iPositionFunctionCode;
        /// <summary>
        /// Equals 8, the offset of the first request data byte after the function code.
        /// </summary>
        const int iModbusHeaderPlusFunctionCodeLength = iPositionFunctionCode + 1;
        #endregion

        private TcpClient myTcpClient;
        private NetworkStream myStream;
        /// <summary>
        /// Requests are built here in place, and the largest, the 0x17 request, uses 31 bytes.
        /// Bytes past the current request's length may hold leftovers from an earlier request but
        /// are never sent.
        /// </summary>
        private byte[] cOutBuffer = new byte[56];
        /// <summary>
        /// Every reply is read into this buffer from offset 0, so its header fields sit at the same
        /// offsets as in the request.
        /// </summary>
        private byte[] cInBuffer = new byte[400];

        /// <summary>
        /// Kept in 0..65535. Each request increments it and it wraps from 65535 back to 0, so the
        /// first request after construction carries 1.
        /// </summary>
        private uint uiTransactionIdentifier;
        /// <summary>
        /// Receive timeout in milliseconds for each reply wait in SearchDeviceInNetwork. The
        /// constructor sets it to 1000.
        /// </summary>
        public int SearchDeviceinNetTimeout;
        /// <summary>
        /// Where the discovery frame is sent; the broadcast address unless the caller names another.
        /// </summary>
        public IPAddress SearchDeviceinNetAddress;

        /// <summary>
        /// Sends one 255-byte discovery frame to SearchDeviceinNetAddress and gathers replies until
        /// a receive fails. A receive timeout is the normal end, so the wait lasts at least
        /// SearchDeviceinNetTimeout ms after the last reply.
        /// </summary>
        public List<DeviceInNet> SearchDeviceInNetwork(string sHeader)
        {
            // Binds local port 61852. If that port is already bound, this throws to the caller
            // before any frame is sent.
            UdpClient udpClient = new UdpClient(61852);
            IPEndPoint endPoint = new IPEndPoint(SearchDeviceinNetAddress, 0x1d54);
            // Receive throws once no datagram arrives within this many milliseconds, and that is
            // how the loop below ends.
            udpClient.Client.ReceiveTimeout = SearchDeviceinNetTimeout;
            IPEndPoint remoteEP = null;
            List<DeviceInNet> listDevicesInNetwork = new List<DeviceInNet>();

            // The frame is 255 zero bytes with the ASCII header copied to its start. A header
            // longer than 255 bytes makes Array.Copy throw.
            Byte[] frame = new Byte[0xff];
            byte[] header = Encoding.ASCII.GetBytes(sHeader);
            Array.Copy(header, frame, header.Length);
            //Idenitify Broadcast
            frame[12] = 0x01;
            // Bytes 12 and 13 are set after the header copy, so they overwrite any header bytes at
            // those positions. Replies are recognised below by 0x90 in byte 13.
            frame[13] = 0x10;
            //Fill unused Spaces
            for (int i = 0; i < 8; i++) frame[18 + i] = 0xff;

            // Sends the whole 255-byte frame once. Bytes 18 to 25, filled with 0xFF just above,
            // are the same positions a reply's MAC address is read from.
            udpClient.Send(frame, 0xff, endPoint);

            // Runs until Receive throws, and the catch below is the only exit. An empty list means
            // no matching reply arrived before the first timeout.
            while (true)
            {
            
                // A fresh DeviceInNet is made per datagram but added only when byte 13 is 0x90, so
                // any other datagram is skipped.
                DeviceInNet device = new DeviceInNet();

                try
                {
                    // remoteEP receives the sender's endpoint but is not kept. A timeout or socket
                    // error jumps to the catch.
                    frame = udpClient.Receive(ref remoteEP);
                    if (frame[13] == 0x90)
                    {
                        // Builds the MAC from bytes 25 down to 18, shifting earlier bytes up each
                        // step. Byte 25 therefore ends up most significant and byte 18 least
                        // significant.
                        for (int i = 0; i < 8; i++) device.MACaddress = (device.MACaddress << 8) + frame[25 - i];
                        // Copies Marshal.SizeOf(ConnectionInfo) bytes from frame offset 32 into
                        // unmanaged memory and reads them back as the struct, so the reply layout
                        // must match the struct's marshaled layout. A reply shorter than 32 plus
                        // that size makes Marshal.Copy throw, which ends the search through the
                        // catch.
                        int _structSize = Marshal.SizeOf(device.ConnectionInfo);

                        IntPtr _pNewDetails = Marshal.AllocHGlobal(_structSize);
                        Marshal.Copy(frame, 32, _pNewDetails, _structSize);
                        device.ConnectionInfo = (DeviceInNet.StructOfConnectionInfo)Marshal.PtrToStructure(_pNewDetails, typeof(DeviceInNet.StructOfConnectionInfo));
                        Marshal.FreeHGlobal(_pNewDetails);

                        listDevicesInNetwork.Add(device);
                    }
                }
                catch
                {
                    // Any exception, whether the expected receive timeout or a malformed reply,
                    // closes the socket and ends the search. Devices found so far are returned.
                    udpClient.Close();
                    break;
                }
            }
            
            return listDevicesInNetwork;
        }


        /// <summary>
        /// The TcpClient made here is replaced by Connect. myStream stays unset until Connect
        /// succeeds, so the register methods and Disconnect need a prior successful Connect.
        /// </summary>
        public Device_ModbusTCP()
        {
            myTcpClient = new TcpClient();
            SearchDeviceinNetTimeout = 1000;
            SearchDeviceinNetAddress = IPAddress.Broadcast;
        }

        public void Connect(IPAddress ip, int port)

        {          
            // A new TcpClient on every call, so Connect can be called again after Disconnect has
            // closed the previous one.
            myTcpClient = new TcpClient();
            // Connects asynchronously so the wait can be capped at 2 seconds. On timeout the
            // TimeoutException is caught below, the client is closed and the message is rethrown
            // wrapped.
            IAsyncResult ar = myTcpClient.BeginConnect(ip, port,null,null);
            System.Threading.WaitHandle wh = ar.AsyncWaitHandle;
            try
            {
                if (!ar.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(2), false))
                {
                    throw new TimeoutException("Connection not possible!\nWrong IP-Address? Wrong Port number?");
                }

                // EndConnect rethrows any error from the attempt, such as a refused connection,
                // into the same catch.
                myTcpClient.EndConnect(ar);
                // These 2000 ms limits make a stalled myStream.Write or Read throw, which the
                // register methods answer with Disconnect and a new exception.
                myTcpClient.ReceiveTimeout = 2000;
                myTcpClient.SendTimeout = 2000;
                myStream = myTcpClient.GetStream();
                IsConnected = myTcpClient.Connected;
            }
            catch (Exception e)
            {
                myTcpClient.Close();
                throw new Exception("Failed to connect via ethernet. " + e.Message);
            }
            finally
            {
                // Releases the wait handle on every path, success or failure.
                wh.Close();
            }
        }

        public void Disconnect()
        {
            myTcpClient.Close();
            myStream.Close();
            myStream.Dispose();
            IsConnected = false;
        }


        public void Connect(System.Net.IPAddress ip)

        {
            // 502 is the standard Modbus TCP port.
            Connect(ip, 502);
        }
        
        /// <summary>
        /// Static, so all Device_ModbusTCP instances share one lock and their object reads and
        /// writes run one at a time. Device_RS232 has its own lock object.
        /// </summary>
        public static object _syncRoot = new Object();
        /// <summary>
        /// Sends one function 0x17 read/write multiple registers request that reads 7 and writes 7
        /// registers, both from address 0. The 14 written bytes carry the read/write selector, type
        /// code, big-endian object index, subindex, a zero filler and arrucValue[0..7]. It returns
        /// the device's status byte and, when that is 0, reply bytes 15 to 22 in arrucValue; any
        /// other status sets all eight bytes to 0xFF.
        /// </summary>
        private void FvReadAndWriteMultipleRegisters0x17(byte cReadWriteObjectFunction, byte ucDatatyp, ushort usObjectIndex, byte ucObjectSubindex, ref byte[] arrucValue, out byte cReadWriteObjectFunctionError)
        {
            byte cReadRequestDataLength = 0x07;
            byte cWriteDataLength = 0x0E;
            byte cReadReplyDataLength = 0x07;
            // 8 header bytes plus 9 bytes of addresses, quantities and byte count plus 14 data
            // bytes gives 31. The length field, which counts from the unit identifier on, is 31 -
            // 6 = 25.
            int iWriteRequestDataLength = iModbusHeaderPlusFunctionCodeLength + 9 + cWriteDataLength;

            //IdentifierTransaction
            if (uiTransactionIdentifier == (ushort.MaxValue)) uiTransactionIdentifier = 0;
            else uiTransactionIdentifier++;
            // Split big-endian into bytes 0 and 1. For example, 258 gives 0x01 0x02, and after
            // 65535 the next frame carries 0x00 0x00.
            cOutBuffer[iPositionTransactionIdentifierUpperByte] = (byte)((uiTransactionIdentifier >> 8) & 0xff);
            cOutBuffer[iPositionTransactionIdentifierLowerByte] = (byte)(uiTransactionIdentifier & 0xff);

            //length
            byte cLengthField = Convert.ToByte(iWriteRequestDataLength - iPositionUnitIdentifier);
            // Only the lower length byte is written, which holds because 25 fits in one byte.
            cOutBuffer[iPositionLengthFieldLowerByte] = cLengthField;

            //write_Multiple_Registers
            cOutBuffer[iPositionFunctionCode] = 0x17;

            //startaddress readregister
            cOutBuffer[8]= 0x00;
            cOutBuffer[9] = 0x00;

            //quantity of registers for reading
            cOutBuffer[10] = 0x00;
            // Read quantity is 7 registers, that is 14 bytes of reply data.
            cOutBuffer[11] = cReadReplyDataLength;

            //startaddress writeregister
            cOutBuffer[12] = 0x00;
            cOutBuffer[13] = 0x00;

            //quantity of registers for writing
            cOutBuffer[14] = 0x00;
            // Write quantity is also 7 registers, matching the 14-byte count set next.
            cOutBuffer[15] = cReadRequestDataLength;

            //write byte count
            cOutBuffer[16] = cWriteDataLength;
            //valuebyte
            cOutBuffer[17] = cReadWriteObjectFunction;
            //datenformatcode
            cOutBuffer[18] = ucDatatyp;
            //objektindex
            cOutBuffer[19] = (byte)(usObjectIndex >> 8);
            // Big-endian: index 0x1234 puts 0x12 in byte 19 and 0x34 in byte 20.
            cOutBuffer[20] = (byte)(usObjectIndex); 
            //Subindex
            cOutBuffer[21] = ucObjectSubindex;
            //fillingbyte
            cOutBuffer[22] = 0x00;;
            //value
            cOutBuffer[23] = arrucValue[0];
            // arrucValue must hold at least 8 bytes. Callers place values big-endian and
            // right-aligned in bytes 0 to 7.
            cOutBuffer[24] = arrucValue[1]; 
            cOutBuffer[25] = arrucValue[2];
            cOutBuffer[26] = arrucValue[3];
            cOutBuffer[27] = arrucValue[4]; 
            cOutBuffer[28] = arrucValue[5];
            cOutBuffer[29] = arrucValue[6];
            cOutBuffer[30] = arrucValue[7];


            //send and receive Modbus
            try
            {
                // Sends only this request's 31 bytes. On failure the connection is closed before
                // the wrapped exception is thrown, so the caller must Connect again.
                myStream.Write(cOutBuffer, 0, iWriteRequestDataLength);
            }
            catch (System.Exception e)
            {
                Disconnect();
                throw new Exception(e.Source + ":/n" + e.Message);
            }

            //Read
            int uiReceive = 0;
            // Reads until the 7 header bytes are in, because the length field in bytes 4 and 5
            // says how much more to wait for.
            try
            {
                while (uiReceive < 7) uiReceive += ReadReply(uiReceive);
            }
            catch (System.Exception e)
            {
                Disconnect();
                throw new Exception(e.Source + ":/n" + e.Message);
            }

            // Total reply length is 6 plus the length field. A reply with 14 data bytes has length
            // 17 (unit id, function code, byte count, data), so it is 23 bytes in all.
            int iExpectedPacketLength = (iPositionUnitIdentifier + (cInBuffer[iPositionLengthFieldUpperByte] * 0x100) + cInBuffer[iPositionLengthFieldLowerByte]);
            // Keeps reading until the whole reply is in. ReadReply throws when the device closes
            // the link or the receive timeout passes.
            try
            {
                while (uiReceive < iExpectedPacketLength) uiReceive += ReadReply(uiReceive);
            }
            catch (System.Exception e)
            {
                Disconnect();
                throw new Exception(e.Source + ":/n" + e.Message);
            }

            //ReceiveAnswer
            if ((uiReceive < 8) || (cInBuffer[iPositionFunctionCode] != 0x17) || (uiReceive < 9))
            {
                // Reached for replies shorter than 9 bytes or with a function code other than
                // 0x17. Modbus exception replies, which set the code's high bit, also land here.
                throw new Exception("Modbus TCP protocoll error!");
            }
            //ErrorCode
            cReadWriteObjectFunctionError = cInBuffer[14];
            // Status byte at reply offset 14, where zero means success. On any other value the
            // eight bytes are forced to 0xFF so no earlier value is left in them.
            if (cReadWriteObjectFunctionError > 0)
            {
                arrucValue[7] = 0xFF;
                arrucValue[6] = 0xFF;
                arrucValue[5] = 0xFF;
                arrucValue[4] = 0xFF;
                arrucValue[3] = 0xFF;
                arrucValue[2] = 0xFF;
                arrucValue[1] = 0xFF;
                arrucValue[0] = 0xFF;
            }
            else
            {
                // Bytes 15 to 22 are the last 8 of a 23-byte reply. They are copied in wire order,
                // and the callers reverse them when needed.
                arrucValue[0] = cInBuffer[15];
                arrucValue[1] = cInBuffer[16];
                arrucValue[2] = cInBuffer[17];
                arrucValue[3] = cInBuffer[18];
                arrucValue[4] = cInBuffer[19];
                arrucValue[5] = cInBuffer[20];
                arrucValue[6] = cInBuffer[21];
                arrucValue[7] = cInBuffer[22];
            }
        }

        /// <summary>
        /// Sends function 0x04 read input registers for ucLength registers from usStartAddress. It
        /// returns the 2 * ucLength data bytes in wire order. It takes no lock itself and uses the
        /// same buffers and counter as the locked accessors.
        /// </summary>
        public void FvReadInputRegisters0x04(ushort usStartAddress, byte ucLength, out byte[] arrucValue)
        {
            //RequestdataLength
            int iReadRequestDataLength = iModbusHeaderPlusFunctionCodeLength + 0x04;
            //length
            byte cLengthField = Convert.ToByte(iReadRequestDataLength - iPositionUnitIdentifier);

            //IdentifierTransaction
            if (uiTransactionIdentifier == (ushort.MaxValue)) uiTransactionIdentifier = 0;
            else uiTransactionIdentifier++;
            // Same wrapping transaction counter as the 0x17 request.
            cOutBuffer[iPositionTransactionIdentifierUpperByte] = (byte)((uiTransactionIdentifier >> 8) & 0xff);
            cOutBuffer[iPositionTransactionIdentifierLowerByte] = (byte)(uiTransactionIdentifier & 0xff);

            //length field
            cOutBuffer[iPositionLengthFieldLowerByte] = cLengthField;

            //read input register
            cOutBuffer[iPositionFunctionCode] = 0x04;

            //start address of read request
            cOutBuffer[iPositionFunctionCode+1] = (byte)(usStartAddress >> 8);;
            cOutBuffer[iPositionFunctionCode+2] = (byte)(usStartAddress);

            //datalength
            cOutBuffer[iPositionFunctionCode+3] = 0x00;
            // The upper quantity byte is fixed at 0, so at most 255 registers can be requested.
            cOutBuffer[iPositionFunctionCode+4] = ucLength;

            //send and receive Modbus
            try
            {
                // The request is 12 bytes, 8 header bytes plus 2 address and 2 quantity bytes, so
                // its length field is 12 - 6 = 6.
                myStream.Write(cOutBuffer, 0, iReadRequestDataLength);
            }
            catch (System.Exception e)
            {
                Disconnect();
                throw new Exception(e.Source + ":/n" + e.Message);
            }
            
            //Read
            int uiReceive = 0;
            try
            {
                while (uiReceive < 7) uiReceive += ReadReply(uiReceive);
            }
            catch (System.Exception e)
            {
                Disconnect();
                throw new Exception(e.Source + ":/n" + e.Message);
            }
            
            // Same length rule as for 0x17. For ucLength 3 the reply has byte count 6, length
            // field 9 and 15 bytes in total.
            int iExpectedPacketLength = (iPositionUnitIdentifier + (cInBuffer[iPositionLengthFieldUpperByte] * 0x100) + cInBuffer[iPositionLengthFieldLowerByte]); 
            try
            {
                while (uiReceive < iExpectedPacketLength) uiReceive += ReadReply(uiReceive);
            }
            catch (System.Exception e)
            {
                Disconnect();
                throw new Exception(e.Source + ":/n" + e.Message);
            }
            
            //ReceiveAnswer
            if ((uiReceive < 8) || (cInBuffer[iPositionFunctionCode] != 0x04) || (uiReceive < 9))
            {
                // Reached for short replies and any function code other than 0x04, exception
                // replies included.
                throw new Exception("Modbus TCP protocoll error!");
            }
          
            //Copy Content
            arrucValue = new byte[2 * ucLength];
            // Data starts at offset 9, after the byte count at offset 8. For ucLength 3 this
            // copies bytes 9 to 14.
            System.Buffer.BlockCopy(cInBuffer, 9, arrucValue, 0, 2 * ucLength);    
        }

        /// <summary>
        /// Reads what has arrived into cInBuffer at offset. A read of no bytes means the device
        /// closed the connection, so it throws instead of being retried.
        /// </summary>
        private int ReadReply(int offset)
        {
            // The ReceiveTimeout set in Connect makes this Read throw IOException when nothing
            // arrives within 2 seconds.
            int count = myStream.Read(cInBuffer, offset, cInBuffer.Length - offset);
            if (count == 0) throw new System.IO.IOException("Connection closed by the device.");
            return count;
        }

        #region Overrides to Read and Write Objects

        /// <summary>
        /// Reads with selector 0x00 and type code 0x04, sending eight zero value bytes. The
        /// device's eight big-endian bytes are reversed on little-endian hosts so BitConverter
        /// yields the value.
        /// </summary>
        public override UInt64 GetValueUint64(UInt16 index, byte subindex)
        {
            lock (_syncRoot)
            {
                try
                {
                    byte[] arrucValue = new byte[8];
                    byte cReadWriteObjectFunctionError;
                    FvReadAndWriteMultipleRegisters0x17(0x00, 0x04, index, subindex, ref arrucValue, out cReadWriteObjectFunctionError);

                    if (cReadWriteObjectFunctionError == 0)
                    {
                        if (BitConverter.IsLittleEndian == true) Array.Reverse(arrucValue);

                        // PulseAll wakes any thread waiting in Monitor.Wait on _syncRoot and must
                        // run while the lock is held. That is why it comes before each return and
                        // throw inside the lock block.
                        Monitor.PulseAll(_syncRoot);
                        return BitConverter.ToUInt64(arrucValue, 0);
                    }
                    Monitor.PulseAll(_syncRoot);
                    // This throw is caught by the catch below, so the caller receives it wrapped a
                    // second time, with the device status in the inner exception text.
                    throw new Exception("Read object UINT64 error.Feedback of VAEM: E" + cReadWriteObjectFunctionError.ToString());
                }
                catch (Exception ex)
                {
                    Monitor.PulseAll(_syncRoot);
                    throw new Exception("Read object UINT64 error. " + ex.ToString());
                }
            }
          
        }

        /// <summary>
        /// Type code 0x03. The value is right-aligned in the eight bytes: 00 00 00 00 12 34 56 78
        /// reverses to 78 56 34 12 00 00 00 00, and ToUInt32 reads the first four as 0x12345678.
        /// </summary>
        public override uint GetValueUint32(UInt16 index, byte subindex)
        {
            lock (_syncRoot)
            {
                try
                {
                    byte[] arrucValue = new byte[8];
                    byte cReadWriteObjectFunctionError;
                    FvReadAndWriteMultipleRegisters0x17(0x00, 0x03, index, subindex, ref arrucValue, out cReadWriteObjectFunctionError);
                    if (cReadWriteObjectFunctionError == 0)
                    {
                        if (BitConverter.IsLittleEndian == true) Array.Reverse(arrucValue);
                        Monitor.PulseAll(_syncRoot);
                        return BitConverter.ToUInt32(arrucValue, 0);
                    }
                    Monitor.PulseAll(_syncRoot);
                    throw new Exception("Read object UINT32 error.Feedback of VAEM: E" + cReadWriteObjectFunctionError.ToString());
                }
                catch (Exception ex)
                {
                    Monitor.PulseAll(_syncRoot);
                    throw new Exception("Read object UINT32 error. " + ex.ToString());
                }
            }
           
        }

        /// <summary>
        /// Type code 0x02. After reversal the first two bytes hold the low 16 bits, so a reply
        /// ending 12 34 yields 0x1234.
        /// </summary>
        public override UInt16 GetValueUint16(UInt16 index, byte subindex)
        {
            lock (_syncRoot)
            {
                try
                {
                    byte[] arrucValue = new byte[8];
                    byte cReadWriteObjectFunctionError;
                    FvReadAndWriteMultipleRegisters0x17(0x00, 0x02, index, subindex, ref arrucValue, out cReadWriteObjectFunctionError);
                    if (cReadWriteObjectFunctionError == 0)
                    {
                        if (BitConverter.IsLittleEndian == true) Array.Reverse(arrucValue);
                        Monitor.PulseAll(_syncRoot);
                        return BitConverter.ToUInt16(arrucValue, 0);
                    }
                    Monitor.PulseAll(_syncRoot);
                    throw new Exception("Read object UINT16 error.Feedback of VAEM: E" + cReadWriteObjectFunctionError.ToString());
                }
                catch (Exception ex)
                {
                    Monitor.PulseAll(_syncRoot);
                    throw new Exception("Read object UINT16 error. " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Type code 0x01. No reversal is needed because the value is the last of the eight bytes.
        /// </summary>
        public override byte GetValueUint08(UInt16 index, byte subindex)
        {
            lock (_syncRoot)
            {
                try
                {
                    byte[] arrucValue = new byte[8];
                    byte cReadWriteObjectFunctionError;
                    FvReadAndWriteMultipleRegisters0x17(0x00, 0x01, index, subindex, ref arrucValue, out cReadWriteObjectFunctionError);

                    if (cReadWriteObjectFunctionError == 0)
                    {
                        Monitor.PulseAll(_syncRoot);
                        return arrucValue[7];
                    }
                    Monitor.PulseAll(_syncRoot);
                    throw new Exception("Read object UINT08 error.Feedback of VAEM: E" + cReadWriteObjectFunctionError.ToString());
                }
                catch (Exception ex)
                {
                    Monitor.PulseAll(_syncRoot);
                    throw new Exception("Read object UINT08 error. " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Writes with selector 0x01 and type code 0x01. The byte is widened to Int16 so GetBytes
        /// yields two bytes. On a little-endian host 0x7F gives 7F 00 00 00 00 00 00 00, which
        /// reverses to 00 00 00 00 00 00 00 7F, the same slot GetValueUint08 reads from.
        /// </summary>
        public override void SetValueUint08(UInt16 index, byte subindex, byte value)
        {
            lock (_syncRoot)
            {
                try
                {
                    byte[] arrucValue = new byte[8];
                    byte cReadWriteObjectFunctionError;
                    BitConverter.GetBytes((Int16)value).CopyTo(arrucValue, 0);
                    if (BitConverter.IsLittleEndian == true) Array.Reverse(arrucValue);
                    // Afterwards arrucValue holds reply bytes or 0xFF and is not used again; only
                    // the status matters.
                    FvReadAndWriteMultipleRegisters0x17(0x01, 0x01, index, subindex, ref arrucValue, out cReadWriteObjectFunctionError);

                    if (cReadWriteObjectFunctionError > 0)
                    {
                        Monitor.PulseAll(_syncRoot);
                        throw new Exception("Write object UINT08 error.Feedback of VAEM: E" + cReadWriteObjectFunctionError.ToString());
                    }
                }
                catch (Exception ex)
                {
                    Monitor.PulseAll(_syncRoot);
                    throw new Exception("Write object UINT08 error. " + ex.ToString());
                }
            }    
        }

        /// <summary>
        /// Type code 0x02. On a little-endian host 0x1234 becomes 34 12 from GetBytes and, after
        /// reversing all eight bytes, 00 00 00 00 00 00 12 34.
        /// </summary>
        public override void SetValueUint16(UInt16 index, byte subindex, UInt16 value)
        {
            lock (_syncRoot)
            {
                try
                {
                    byte[] arrucValue = new byte[8];
                    byte cReadWriteObjectFunctionError;
                    BitConverter.GetBytes(value).CopyTo(arrucValue, 0);
                    if (BitConverter.IsLittleEndian == true) Array.Reverse(arrucValue);
                    FvReadAndWriteMultipleRegisters0x17(0x01, 0x02, index, subindex, ref arrucValue, out cReadWriteObjectFunctionError);
                    if (cReadWriteObjectFunctionError > 0)
                    {
                        Monitor.PulseAll(_syncRoot);
                        throw new Exception("Write object UINT16 error.Feedback of VAEM: E" + cReadWriteObjectFunctionError.ToString());
                    }
                }
                catch (Exception ex)
                {
                    Monitor.PulseAll(_syncRoot);
                    throw new Exception("Write object UINT16 error. " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Type code 0x03. The four GetBytes bytes end up big-endian in arrucValue[4..7].
        /// </summary>
        public override void SetValueUint32(UInt16 index, byte subindex, uint value)
        {
            lock (_syncRoot)
            {
                try
                {
                    byte[] arrucValue = new byte[8];
                    byte cReadWriteObjectFunctionError;
                    BitConverter.GetBytes(value).CopyTo(arrucValue, 0);
                    if (BitConverter.IsLittleEndian == true) Array.Reverse(arrucValue);
                    FvReadAndWriteMultipleRegisters0x17(0x01, 0x03, index, subindex, ref arrucValue, out cReadWriteObjectFunctionError);
                    if (cReadWriteObjectFunctionError > 0)
                    {
                        Monitor.PulseAll(_syncRoot);
                        throw new Exception("Write object UINT32 error.Feedback of VAEM: E" + cReadWriteObjectFunctionError.ToString());
                    }
                }
                catch (Exception ex)
                {
                    Monitor.PulseAll(_syncRoot);
                    throw new Exception("Write object UINT32 error. " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Type code 0x04. All eight bytes are used, so the reversal alone turns GetBytes'
        /// little-endian output into big-endian order.
        /// </summary>
        public override void SetValueUint64(UInt16 index, byte subindex, UInt64 value)
        {
            lock (_syncRoot)
            {
                try
                {
                    byte[] arrucValue = new byte[8];
                    byte cReadWriteObjectFunctionError;
                    BitConverter.GetBytes(value).CopyTo(arrucValue, 0);
                    if (BitConverter.IsLittleEndian == true) Array.Reverse(arrucValue);
                    FvReadAndWriteMultipleRegisters0x17(0x01, 0x04, index, subindex, ref arrucValue, out cReadWriteObjectFunctionError);
                    if (cReadWriteObjectFunctionError > 0)
                    {
                        Monitor.PulseAll(_syncRoot);
                        throw new Exception("Write object UINT64 error.Feedback of VAEM: E" + cReadWriteObjectFunctionError.ToString());
                    }
                }
                catch (Exception ex)
                {
                    Monitor.PulseAll(_syncRoot);
                    throw new Exception("Write object UINT64 error. " + ex.ToString());
                }
            }
        }
        #endregion
    }
}
