/*
 * Drives a device through a text command protocol on a serial port. RS232_Connect configures and
 * opens the port. Each Get or Set override then takes the class-wide static lock and writes one
 * command ending in a carriage return: RUxx:I<index>S<subindex> for reads, or
 * WUxx:I<index>S<subindex>V<value> for writes. It polls ReadExisting until the reply holds the
 * prompt \n\r> or 2 seconds pass. Reads parse the decimal text after the last V, writes succeed
 * only if the reply contains E0, and a timeout closes the port.
 */
using System;
using System.Threading;
using System.IO.Ports;

namespace Zallevia.Communication
{
    public class Device_RS232 : ObjectDevices
    {
        #region Global Variables

        /// <summary>
        /// Static, so all Device_RS232 instances share this lock and send their commands one at a
        /// time.
        /// </summary>
        public static object _syncRoot = new Object();
        /// <summary>
        /// One SerialPort for the object's lifetime; RS232_Connect reconfigures and reopens it.
        /// </summary>
        internal SerialPort RS232;
        #endregion

        public Device_RS232()
        {
            RS232 = new SerialPort();
        }

        public void RS232_Connect(string Portname, int Baudrate, int DataBits, byte Parity, Int32 StopBits)
        {
            try
            {
                // Closing first lets PortName and the other settings be changed, since SerialPort
                // rejects a PortName change while open.
                RS232.Close();
                RS232.PortName = Portname;
                RS232.BaudRate = Baudrate;
                RS232.DataBits = DataBits;
                // These timeouts govern Write. The reply loops poll ReadExisting, which returns at
                // once, and use their own 2000 ms deadline instead.
                RS232.WriteTimeout = 1000;
                RS232.ReadTimeout = 1000;			// Wait one second for respons of controller at the transmission of a command to the controller
                // Any other code leaves Parity as it was, which on a new port is None.
                switch (Parity)
                {				// 0=No Parity, 1=Odd Parity, 2=Even Parity	
                    case 0:
                        RS232.Parity = System.IO.Ports.Parity.None;
                        break;
                    case 1:
                        RS232.Parity = System.IO.Ports.Parity.Odd;
                        break;
                    case 2:
                        RS232.Parity = System.IO.Ports.Parity.Even;
                        break;
                }

                // 1 and 2 map directly and 3 selects OnePointFive; any other value keeps the
                // current StopBits.
                switch (StopBits)
                {
                    case 1: RS232.StopBits = System.IO.Ports.StopBits.One; break;
                    case 3: RS232.StopBits = System.IO.Ports.StopBits.OnePointFive; break;
                    case 2: RS232.StopBits = System.IO.Ports.StopBits.Two; break;
                }
                // Open throws if the port is missing or in use. The catch wraps the message and
                // IsConnected keeps its previous value.
                RS232.Open();
                IsConnected = true;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed to connect via RS232. " + ex.Message);
            }
            
        }

        public void Disconnect()
        {
            RS232.Close();
            IsConnected = false;
        }

        #region Overrides to Read and Write Objects

        /// <summary>
        /// Sends RU64:I&lt;index&gt;S&lt;subindex&gt; with both numbers in decimal, then a lone
        /// carriage return. For example, index 4096 and subindex 0 send RU64:I4096S0. An exception
        /// from RS232.Write leaves the method unwrapped, and the lock statement still releases the
        /// lock.
        /// </summary>
        public override UInt64 GetValueUint64(UInt16 index, byte subindex)
        {
            lock (_syncRoot)
            {
                string gotString = "";
                string tempValue = "";
                int indexValue = -1;
                // An empty string has no '>', so indexPrompt starts at -1 and the wait loop always
                // runs at least once.
                int indexPrompt = gotString.LastIndexOf(">");

                //writing the command to the device
                RS232.Write("RU64:I" + index.ToString() + "S" + subindex.ToString());
                //Terminating message
                RS232.Write(new byte[] { 0x0d }, 0, 1);

                //Waiting of response
                DateTime timeout = DateTime.Now.AddMilliseconds(2000);
                // Appends whatever has arrived and looks for the last \n\r>. It polls continuously
                // until the prompt shows or 2000 ms pass, and on timeout it closes the port before
                // throwing.
                while (indexPrompt < 0)
                {
                    gotString = gotString + RS232.ReadExisting();
                    indexPrompt = gotString.LastIndexOf("\n\r>");
                    if (DateTime.Now > timeout)
                    {
                        Disconnect();
                        throw new Exception("Time out of read value UINT64. The communication is disconnected!");
                    }
                }

                //filtering the received message
                indexValue = gotString.LastIndexOf("V");
                // Takes the text after the last V, up to the prompt if the V precedes it, else to
                // the end. For a reply with V at position 10 and the prompt at 15, the substring
                // starts at 11 with length 15 - 10 - 1 = 4, giving the four digits between. With
                // no V, indexValue is -1 and all text before the prompt is parsed, which throws
                // unless it is only digits.
                try
                {
                    if (indexPrompt < indexValue) tempValue = gotString.Substring(indexValue + 1, gotString.Length - indexValue - 1);
                    else tempValue = gotString.Substring(indexValue + 1, indexPrompt - indexValue - 1);
                    Monitor.PulseAll(_syncRoot);
                    return Convert.ToUInt64(tempValue);
                }
                catch
                {
                    // Any parse or conversion failure, including a value too large for the type,
                    // is rethrown with the raw reply. This path leaves the port open.
                    throw new Exception("Read object UINT64 error.Feedback of VAEM: " + gotString);
                }
            }
        }


        /// <summary>
        /// Same exchange as GetValueUint64, using RU32 and Convert.ToUInt32.
        /// </summary>
        public override uint GetValueUint32(UInt16 index, byte subindex)
        {
            lock (_syncRoot)
            {
                string gotString = "";
                string tempValue = "";
                int indexValue = -1;
                int indexPrompt = gotString.LastIndexOf(">");

                //writing the command to the device
                RS232.Write("RU32:I" + index.ToString() + "S" + subindex.ToString());
                //Terminating message
                RS232.Write(new byte[] { 0x0d }, 0, 1);

                //Waiting of response
                DateTime timeout = DateTime.Now.AddMilliseconds(2000);
                while (indexPrompt < 0)
                {
                    gotString = gotString + RS232.ReadExisting();
                    indexPrompt = gotString.LastIndexOf("\n\r>");
                    if (DateTime.Now > timeout)
                    {
                        Disconnect();
                        throw new Exception("Time out of read value UINT32. The communication is disconnected!");
                    }
                }

                //filtering the received message
                indexValue = gotString.LastIndexOf("V");
                try
                {
                    if (indexPrompt < indexValue) tempValue = gotString.Substring(indexValue + 1, gotString.Length - indexValue - 1);
                    else tempValue = gotString.Substring(indexValue + 1, indexPrompt - indexValue - 1);
                    Monitor.PulseAll(_syncRoot);
                    return Convert.ToUInt32(tempValue);
                }
                catch
                {
                    throw new Exception("Read object UINT32 error.Feedback of VAEM: " + gotString);
                }
            }
        }

        /// <summary>
        /// Same exchange, using RU16. A reply value above 65535 fails in Convert.ToUInt16 and
        /// surfaces as the reply-text exception.
        /// </summary>
        public override UInt16 GetValueUint16(UInt16 index, byte subindex)
        {
            lock (_syncRoot)
            {
                string gotString = "";
                string tempValue = "";
                int indexValue = -1;
                int indexPrompt = gotString.LastIndexOf(">");

                //writing the command to the device
                RS232.Write("RU16:I" + index.ToString() + "S" + subindex.ToString());
                //Terminating message
                RS232.Write(new byte[] { 0x0d }, 0, 1);

                //Waiting of response
                DateTime timeout = DateTime.Now.AddMilliseconds(2000);
                while (indexPrompt < 0)
                {
                    gotString = gotString + RS232.ReadExisting();
                    indexPrompt = gotString.LastIndexOf("\n\r>");
                    if (DateTime.Now > timeout)
                    {
                        Disconnect();
                        throw new Exception("Time out of read value UINT16. The communication is disconnected!");
                    }
                }

                //filtering the received message
                indexValue = gotString.LastIndexOf("V");
                try
                {
                    if (indexPrompt < indexValue) tempValue = gotString.Substring(indexValue + 1, gotString.Length - indexValue - 1);
                    else tempValue = gotString.Substring(indexValue + 1, indexPrompt - indexValue - 1);
                    Monitor.PulseAll(_syncRoot);
                    return Convert.ToUInt16(tempValue);
                }
                catch
                {
                    throw new Exception("Read object UINT16 error.Feedback of VAEM: " + gotString);
                }
            }
        }

        /// <summary>
        /// Same exchange, using RU08. Convert.ToByte fails for values above 255.
        /// </summary>
        public override byte GetValueUint08(UInt16 index, byte subindex)
        {
            lock (_syncRoot)
            {
                string gotString = "";
                string tempValue = "";
                int indexValue = -1;
                int indexPrompt = gotString.LastIndexOf(">");
                //writing the command to the device
                RS232.Write("RU08:I" + index.ToString() + "S" + subindex.ToString());
                //terminating message
                RS232.Write(new byte[] { 0x0d }, 0, 1);

                //waiting of response
                DateTime timeout = DateTime.Now.AddMilliseconds(2000);
                while (indexPrompt < 0)
                {
                    gotString = gotString + RS232.ReadExisting();
                    indexPrompt = gotString.LastIndexOf("\n\r>");
                    if (DateTime.Now > timeout)
                    {
                        Disconnect();
                        throw new Exception("Time out of read value UINT08. The communication is disconnected!");
                    }
                }

                //filtering the received message
                indexValue = gotString.LastIndexOf("V");
                try
                {
                    if (indexPrompt < indexValue) tempValue = gotString.Substring(indexValue + 1, gotString.Length - indexValue - 1);
                    else tempValue = gotString.Substring(indexValue + 1, indexPrompt - indexValue - 1);
                    Monitor.PulseAll(_syncRoot);
                    return Convert.ToByte(tempValue);
                }
                catch
                {
                    throw new Exception("Read object UINT08 error.Feedback of VAEM: " + gotString);
                }
            }
        }

        /// <summary>
        /// Sends WU08:I&lt;index&gt;S&lt;subindex&gt;V&lt;value&gt; with the carriage return in the
        /// same write. Value 200 at index 100, subindex 1, gives WU08:I100S1V200.
        /// </summary>
        public override void SetValueUint08(UInt16 index, byte subindex, byte value)
        {
            lock (_syncRoot)
            {
                string gotString = "";
                int indexPrompt = gotString.LastIndexOf(">");
                //writing the command to the device
                RS232.Write("WU08:I" + index.ToString() + "S" + subindex.ToString() + "V" + value.ToString() + "\r");

                //waiting of response
                DateTime timeout = DateTime.Now.AddMilliseconds(2000);
                while (indexPrompt < 0)
                {
                    gotString += RS232.ReadExisting();
                    indexPrompt = gotString.LastIndexOf("\n\r>");
                    if (DateTime.Now > timeout)
                    {
                        Disconnect();
                        throw new Exception("Time out of write value UINT08. The communication is disconnected!");
                    }
                }

                // Success test: the reply must contain E0 anywhere, so a reply with E3, for
                // example, fails. A failing reply is thrown without closing the port.
                if (gotString.LastIndexOf("E0") < 0)
                {
                    throw new Exception("Write object UINT08 error.Feedback of VAEM: " + gotString);
                }
                Monitor.PulseAll(_syncRoot);
            }
        }

        /// <summary>
        /// Same exchange as SetValueUint08, using WU16 and a value of up to 65535.
        /// </summary>
        public override void SetValueUint16(UInt16 index, byte subindex, UInt16 value)
        {
            lock (_syncRoot)
            {
                string gotString = "";
                int indexPrompt = gotString.LastIndexOf(">");
                //writing the command to the device
                RS232.Write("WU16:I" + index.ToString() + "S" + subindex.ToString() + "V" + value.ToString() + "\r");

                //waiting of response
                DateTime timeout = DateTime.Now.AddMilliseconds(2000);
                while (indexPrompt < 0)
                {
                    gotString = gotString + RS232.ReadExisting();
                    indexPrompt = gotString.LastIndexOf("\n\r>");
                    if (DateTime.Now > timeout)
                    {
                        Disconnect();
                        throw new Exception("Time out of write value UINT16. The communication is disconnected!");
                    }
                }

                if (gotString.LastIndexOf("E0") < 0)
                {
                    throw new Exception("Write object UINT16 error.Feedback of VAEM: " + gotString);
                }
                Monitor.PulseAll(_syncRoot);
            }
        }

        /// <summary>
        /// Same exchange, using WU32.
        /// </summary>
        public override void SetValueUint32(UInt16 index, byte subindex, uint value)
        {
            lock (_syncRoot)
            {
                string gotString = "";
                int indexPrompt = gotString.LastIndexOf(">");
                //writing the command to the device
                RS232.Write("WU32:I" + index.ToString() + "S" + subindex.ToString() + "V" + value.ToString() + "\r");

                //waiting of response
                DateTime timeout = DateTime.Now.AddMilliseconds(2000);
                while (indexPrompt < 0)
                {
                    gotString = gotString + RS232.ReadExisting();
                    indexPrompt = gotString.LastIndexOf("\n\r>");
                    if (DateTime.Now > timeout)
                    {
                        Disconnect();
                        throw new Exception("Time out of write value UINT32. The communication is disconnected!");
                    }
                }

                if (gotString.LastIndexOf("E0") < 0)
                {
                    throw new Exception("Write object UINT32 error.Feedback of VAEM: " + gotString);
                }
                Monitor.PulseAll(_syncRoot);
            }
        }

        /// <summary>
        /// Same exchange, using WU64, with the full 64-bit value written in decimal.
        /// </summary>
        public override void SetValueUint64(UInt16 index, byte subindex, UInt64 value)
        {
            lock (_syncRoot)
            {
                string gotString = "";
                int indexPrompt = gotString.LastIndexOf(">");
                //writing the command to the device
                RS232.Write("WU64:I" + index.ToString() + "S" + subindex.ToString() +"V" + value.ToString()+ "\r");

                //waiting of response
                DateTime timeout = DateTime.Now.AddMilliseconds(2000);
                while (indexPrompt < 0)
                {
                    gotString = gotString + RS232.ReadExisting();
                    indexPrompt = gotString.LastIndexOf("\n\r>");
                    if (DateTime.Now > timeout)
                    {
                        Disconnect();
                        throw new Exception("Time out of write value UINT64. The communication is disconnected!");
                    }
                }

                if (gotString.LastIndexOf("E0") < 0)
                {
                    throw new Exception("Write object UINT64 error.Feedback of VAEM: " + gotString);
                }
                Monitor.PulseAll(_syncRoot);
            }
        }
        #endregion
    }
}
