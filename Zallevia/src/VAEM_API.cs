using System;
using Zallevia.Communication;
using System.Net;
using System.IO.Ports;
using System.Threading;
using System.Net.NetworkInformation;

namespace Zallevia
{
    /// <summary>
    /// Facade over one connection object for the valve controller. Every getter and setter goes
    /// straight to that connection, with no caching and no range checks, so values out of range
    /// reach the device unchanged.
    /// </summary>
    public class VAEM_API
    {
        /// <summary>
        /// Set once by a constructor and never replaced. The Connect and Disconnect overloads
        /// dispatch on its exact runtime type, so a subclass of Device_RS232 or Device_ModbusTCP is
        /// rejected by them.
        /// </summary>
        internal ObjectDevices _objectDevice;

        ///<summary>#Description
        /// VAEM_API.VAEM_API();
        /// 
        /// #Parameters
        /// No parameters.
        ///
        /// #Return value
        /// None.
        /// 
        /// #Explanation
        ///
        ///
        /// #Figure
        ///
        /// #See also
        ///
        /// #Requirement
        /// 
        /// #Note
        ///
        /// </summary>
        public VAEM_API()                       // Default: The connection protocol is the RS232.
        {
            // The three nested wrappers keep a back reference to this instance and read
            // _objectDevice through it on every access. They can be built before the field is
            // assigned because none of them touches the device in its constructor.
            ControlWordBits = new ControlWord(this);
            StatusWordBits = new StatusWord(this);
            ConnectedValves = new ConnectValves(this);

            // With no argument the serial device is used, so only the string-based Connect
            // overloads work on this instance. Connect with an IP address throws.
            _objectDevice = new Device_RS232();
        }

        ///<summary>#Description
        /// VAEM_API.VAEM_API(ObjectDevices objectDevice);
        /// 
        /// #Parameters
        /// @in    objectDevice: Connection instance.   
        ///
        /// #Return value
        /// None.
        /// 
        /// #Explanation
        /// Create a VAEM_API instance.
        ///
        /// #Figure
        ///
        /// #See also
        ///
        /// #Requirement
        /// 
        /// #Note
        /// VAEM_API(ObjectDevices objectDevice) use for connection with specified protocol.
        /// </summary>
        public VAEM_API(ObjectDevices objectDevice)
        {
            // The wrappers are built here the same way as in the default constructor, so either
            // constructor leaves the object in the same shape.
            ControlWordBits = new ControlWord(this);
            StatusWordBits = new StatusWord(this);
            ConnectedValves = new ConnectValves(this);

            // Stored as given with no null check. A null here only fails later, on the first
            // property or method that uses the device.
            _objectDevice = objectDevice;
        }

        // <summary>
        /// IsConnected Return if the opening a device.
        /// </summary>
        public bool IsConnected
        {
            // This reflects the connection object's state at each read; nothing is cached here.
            get
            {
                return _objectDevice.IsConnected;
            }

            // Assignments are accepted and ignored; the connection state can only change through
            // Connect and Disconnect.
            set { }
        }

        //General setters implementation with RS232
        /// <summary>#Description
        /// Connect connect the device.
        /// 
        /// #Parameters
        /// @in Portname: Name of port.
        /// @in Baudrate: Baudrate.
        /// @in DataBits: Numbers of data bits.
        /// @in Parity: Code of Parity (0 = None, 1 = Odd, 2 = Even, 3 = Mark, 4 = Space).
        /// @in StopBits: Numbers of stop bits.
        ///
        /// #Return value
        /// None.
        /// 
        /// #Explanation
        /// Connect use for open communication with a device (connection protocol is RS232).
        ///
        /// #Figure
        ///
        /// #See also
        ///
        /// #Requirement
        /// 
        /// #Note
        /// DLL need .NET Framework 4.0 or above.
        /// </summary>
        private void Connect(string Portname, int Baudrate, int DataBits, byte Parity, int StopBits)
        {
            // Exact type comparison rather than "is", so derived serial device types fall through
            // to the exception.
            if (_objectDevice.GetType() == typeof(Device_RS232))
            {
                ((Device_RS232)_objectDevice).RS232_Connect(Portname, Baudrate, DataBits, Parity, StopBits);
            }
            else
            {
                // Thrown when the instance was built around a non-serial connection, for example
                // one made for Modbus TCP.
                throw new Exception("Error. Not device with RS232 communication!");
            }
        }//*/

        //General setters implementation with RS232
        /// <summary>#Description
        /// Connect connect the device.
        /// 
        /// #Parameters
        /// @in Portname: Name of port.
        /// @in Baudrate: Baudrate.
        ///
        /// #Return value
        /// None.
        /// 
        /// #Explanation
        /// Connect use for open communication with a device (connection protocol is RS232, 8 data bits, no parity, 1 stop bit).
        ///
        /// #Figure
        ///
        /// #See also
        ///
        /// #Requirement
        /// 
        /// #Note
        /// DLL need .NET Framework 4.0 or above.
        /// </summary>
        public void Connect(string Portname, int Baudrate)
        {
            // Fills in the fixed frame format 8 data bits, parity code 0 (None) and 1 stop bit.
            Connect(Portname, Baudrate, 8, 0, 1);
        }

        /// <summary>
        /// Uses the same 8-N-1 frame as the overload above, with a fixed rate of 57600 baud.
        /// </summary>
        public void Connect(string Portname)
        {
            Connect(Portname, 57600, 8, 0, 1);
        }

        public void Connect(IPAddress Ip, int Port)
        {
            // Only an exact Device_ModbusTCP instance accepts an IP endpoint; an instance made
            // with the default constructor always reaches the throw.
            if (_objectDevice.GetType() == typeof(Device_ModbusTCP))
            {
                ((Device_ModbusTCP)_objectDevice).Connect(Ip, Port);
            }
            else
            {
                // Thrown when the instance wraps a serial device or any other type.
                throw new Exception("Error. Not device with TCP communication!");
            }
        }//*/

        /// <summary>#Description
        /// Disconnect disconnect the communication for device.
        /// 
        /// #Parameters
        /// No parameters.
        ///
        /// #Return value
        /// None.
        /// 
        /// #Explanation
        /// Disconnect use for close communication with device (connection protocol is RS232 or TCP).
        ///
        /// #Figure
        ///
        /// #See also
        ///
        /// #Requirement
        /// 
        /// #Note
        /// DLL need .NET Framework 4.0 or above.
        /// </summary>
        public void Disconnect()
        {
            // Each known transport is closed through its own Disconnect; any other ObjectDevices
            // type throws instead of being ignored.
            if (_objectDevice.GetType() == typeof(Device_ModbusTCP))
            {
                ((Device_ModbusTCP)_objectDevice).Disconnect();
            }
            else if(_objectDevice.GetType() == typeof(Device_RS232))
            {
                ((Device_RS232)_objectDevice).Disconnect();
            }
            else
            {
                // Reached only for a connection type that is neither of the two handled above.
                throw new Exception("Error. Not device with TCP communication or RS232 communication!");
            }
        }//*/

        //Operation parameters
        /// <summary>#Description
        /// SetRatedVoltage set rated voltage for specific valve.
        /// 
        /// #Parameters
        /// @in ValveNumber: Number of valve (max 1...8).
        /// @in RatedVoltage: Voltage value in mV.
        ///
        /// #Return value
        /// None.
        /// 
        /// #Explanation
        /// SetRatedVoltage use for set rated voltage.
        ///
        /// #Figure
        ///
        /// #See also
        /// GetRatedVoltage();
        ///
        /// #Requirement
        /// 
        /// #Note
        /// Parameter is nonvolatile.
        /// </summary>
        public void SetRatedVoltage(byte ValveNumber, UInt16 RatedVoltage)
        {
            // The valve number is passed as the sub-index unchecked; 1 to 8 are the documented
            // values. The write goes straight to the device.
            _objectDevice.SetValueUint16((byte)VAEM_IDX_Parameters.RatedVoltage, ValveNumber, RatedVoltage);
        }

        /// <summary>#Description
        /// GetRatedVoltage get rated voltage for specific valve.
        /// 
        /// #Parameters
        /// @in ValveNumber: Number of valve (max 1...8).
        ///
        /// #Return value
        /// Rated voltage.
        /// 
        /// #Explanation
        /// GetRatedVoltage use for read rated voltage.
        ///
        /// #Figure
        ///
        /// #See also
        /// SetRatedVoltage();
        ///
        /// #Requirement
        /// 
        /// #Note
        /// Value in mV, range is 0 mV - 60000 mV.
        /// </summary>
        public UInt16 GetRatedVoltage(byte ValveNumber)
        {
            // A raw unsigned 16-bit value in mV. The documented range of 0 to 60000 fits within
            // UInt16.
            return _objectDevice.GetValueUint16((byte)VAEM_IDX_Parameters.RatedVoltage, ValveNumber);
        }

        /// <summary>#Description
        /// SetInrushCurrent set maximum inrush current for specific valve.
        /// 
        /// #Parameters
        /// @in ValveNumber: Number of valve (max 1...8).
        /// @in InrushCurrent: Inrush current value in mA.
        ///
        /// #Return value
        /// None.
        /// 
        /// #Explanation
        /// SetInrushCurrent use for set maximum inrush current.
        ///
        /// #Figure
        ///
        /// #See also
        /// GetInrushCurrent();
        ///
        /// #Requirement
        /// 
        /// #Note
        /// Parameter is nonvolatile.
        /// </summary>
        public void SetInrushCurrent(byte ValveNumber, UInt16 InrushCurrent)
        {
            // Current in mA, written without a range check; the documented readback range is 0 to
            // 20000.
            _objectDevice.SetValueUint16((byte)VAEM_IDX_Parameters.InrushCurrent, ValveNumber, InrushCurrent);
        }

        /// <summary>#Description
        /// GetInrushCurrent get maximum inrush current for specific valve.
        /// 
        /// #Parameters
        /// @in ValveNumber: Number of valve (max 1...8).
        ///
        /// #Return value
        /// Inrush current.
        /// 
        /// #Explanation
        /// GetInrushCurrent use for read inrush current.
        ///
        /// #Figure
        ///
        /// #See also
        /// SetInrushCurrent();
        ///
        /// #Requirement
        /// 
        /// #Note
        /// Value in mA, range is 0 mA - 20000 mA.
        /// </summary>
        public UInt16 GetInrushCurrent(byte ValveNumber)
        {
            // Reads the same parameter index that SetInrushCurrent writes.
            return _objectDevice.GetValueUint16((byte)VAEM_IDX_Parameters.InrushCurrent, ValveNumber);
        }

        /// <summary>#Description
        /// SetHoldingCurrent set holding current for specific valve.
        /// 
        /// #Parameters
        /// @in ValveNumber: Number of valve (max 1...8).
        /// @in HoldingCurrent: Holding current value in mA.
        ///
        /// #Return value
        /// None.
        /// 
        /// #Explanation
        /// SetHoldingCurrent use for set holding current.
        ///
        /// #Figure
        ///
        /// #See also
        /// GetHoldingCurrent();
        ///
        /// #Requirement
        /// 
        /// #Note
        /// Parameter is nonvolatile.
        /// </summary>
        public void SetHoldingCurrent(byte ValveNumber, UInt16 HoldingCurrent)
        {
            // The valve number is the sub-index, as for the other per-valve parameters.
            _objectDevice.SetValueUint16((byte)VAEM_IDX_Parameters.HoldingCurrent, ValveNumber, HoldingCurrent);
        }

        /// <summary>#Description
        /// GetHoldingCurrent get holding current for specific valve.
        /// 
        /// #Parameters
        /// @in ValveNumber: Number of valve (max 1...8).
        ///
        /// #Return value
        /// Holding current.
        /// 
        /// #Explanation
        /// GetHoldingCurrent use for read holding current.
        ///
        /// #Figure
        ///
        /// #See also
        /// SetHoldingCurrent();
        ///
        /// #Requirement
        /// 
        /// #Note
        /// Value in mA, range is 0 mA - 20000 mA.
        /// </summary>
        public UInt16 GetHoldingCurrent(byte ValveNumber)
        {
            // Reads the same parameter index that SetHoldingCurrent writes.
            return _objectDevice.GetValueUint16((byte)VAEM_IDX_Parameters.HoldingCurrent, ValveNumber);
        }

        /// <summary>#Description
        /// SetInrushTime set duration maximum current for specific valve.
        /// 
        /// #Parameters
        /// @in ValveNumber: Number of valve (max 1...8).
        /// @in Peaktime: Duration time in microsecond.
        ///
        /// #Return value
        /// None.
        /// 
        /// #Explanation
        /// SetInrushTime use for set duration maximum current.
        ///
        /// #Figure
        ///
        /// #See also
        /// GetInrushTime();
        ///
        /// #Requirement
        /// 
        /// #Note
        /// Parameter is nonvolatile.
        /// </summary>
        public void SetInrushTime(byte ValveNumber, UInt32 Peaktime)
        {
            // Uses the 32-bit accessor, unlike the voltage and current parameters, which use 16
            // bits.
            _objectDevice.SetValueUint32((byte)VAEM_IDX_Parameters.InrushTime, ValveNumber, Peaktime);
        }

        /// <summary>#Description
        /// GetInrushTime get duration maximum current for specific valve.
        /// 
        /// #Parameters
        /// @in ValveNumber: Number of valve (max 1...8).
        ///
        /// #Return value
        /// Duration of maximum current.
        /// 
        /// #Explanation
        /// GetInrushTime use for read duration maximum current.
        ///
        /// #Figure
        ///
        /// #See also
        /// SetInrushTime();
        ///
        /// #Requirement
        /// 
        /// #Note
        /// Value in &microsecond;, range in msec is 0 - 4096.
        /// </summary>
        public UInt32 GetInrushTime(byte ValveNumber)
        {
            // The value is in microseconds. The stated range of 0 to 4096 ms is 0 to 4096000 µs,
            // which needs more than 16 bits.
            return _objectDevice.GetValueUint32((byte)VAEM_IDX_Parameters.InrushTime, ValveNumber);
        }

        /// <summary>#Description
        /// SetTau set time constant for specific valve.
        /// 
        /// #Parameters
        /// @in ValveNumber: Number of valve (max 1...8).
        /// @in TauTime: Time constant value in &microsecond;.
        ///
        /// #Return value
        /// None.
        /// 
        /// #Explanation
        /// SetTau use for set time constant.
        ///
        /// #Figure
        ///
        /// #See also
        /// GetTau();
        ///
        /// #Requirement
        /// 
        /// #Note
        /// Parameter is nonvolatile.
        /// </summary>
        public void SetTau(byte ValveNumber, UInt32 TauTime)
        {
            // The parameter index is TimeConstant; the method name Tau refers to the same value.
            _objectDevice.SetValueUint32((byte)VAEM_IDX_Parameters.TimeConstant, ValveNumber, TauTime);
        }

        /// <summary>#Description
        /// GetTau get time constant for specific valve.
        /// 
        /// #Parameters
        /// @in ValveNumber: Number of valve (max 1...8).
        ///
        /// #Return value
        /// Time constant.
        /// 
        /// #Explanation
        /// GetTau use for read time constant.
        ///
        /// #Figure
        ///
        /// #See also
        /// SetTau();
        ///
        /// #Requirement
        /// 
        /// #Note
        /// Value in &microsecond;, range is 0 - 190 000 &microsecond;.
        /// </summary>
        public UInt32 GetTau(byte ValveNumber)
        {
            // 32-bit readback; the documented 190000 µs maximum exceeds UInt16, so the wider type
            // is required.
            return _objectDevice.GetValueUint32((byte)VAEM_IDX_Parameters.TimeConstant, ValveNumber);
        }

        /// <summary>#Description
        /// SetActuationTime set duration control time (TON) for specific valve.
        /// 
        /// #Parameters
        /// @in ValveNumber: Number of valve (max 1...8).
        /// @in OnTime: TON time in nanoseconds.
        ///
        /// #Return value
        /// None.
        /// 
        /// #Explanation
        /// SetActuationTime use for set duration control time (TON).
        ///
        /// #Figure
        ///
        /// #See also
        /// GetActuationTime();
        ///
        /// #Requirement
        /// 
        /// #Note
        /// Parameter is nonvolatile.
        /// </summary>
        public void SetActuationTime(byte ValveNumber, UInt32 OnTime)
        {
            // The parameter index is ON_Time. The time unit written here is whatever the caller
            // passes in; it is not converted.
            _objectDevice.SetValueUint32((byte)VAEM_IDX_Parameters.ON_Time, ValveNumber, OnTime);
        }

        /// <summary>#Description
        /// GetActuationTime get duration control time (TON) for specific valve.
        /// 
        /// #Parameters
        /// @in ValveNumber: Number of valve (max 1...8).
        ///
        /// #Return value
        /// Duration control time (TON).
        /// 
        /// #Explanation
        /// GetActuationTime use for read duration control time (TON).
        ///
        /// #Figure
        ///
        /// #See also
        /// SetActuationTime();
        ///
        /// #Requirement
        /// 
        /// #Note
        /// Value in &#xB5;sec;, default value is 20 000 &#xB5;sec;.
        /// </summary>
        public UInt32 GetActuationTime(byte ValveNumber)
        {
            // Reads the same 32-bit parameter that SetActuationTime writes, with no unit
            // conversion.
            return _objectDevice.GetValueUint32((byte)VAEM_IDX_Parameters.ON_Time, ValveNumber);
        }

        /// <summary>#Description
        /// SetOperationMode set operation mode for all valves.
        /// 
        /// #Parameters
        /// @in ModeNr: Mode code number (max 1...14).
        ///
        /// #Return value
        /// None.
        /// 
        /// #Explanation
        /// SetOperationMode use for set operation mode.
        ///
        /// #Figure
        ///
        /// #See also
        /// GetOperationMode();
        ///
        /// #Requirement
        /// 
        /// #Note
        /// Parameter is nonvolatile.
        /// </summary>
        public void SetOperationMode(byte ModeNr)
        {
            // Sub-index 0 because the mode applies to all valves at once. It is an 8-bit write
            // with no check against the documented 1 to 14.
            _objectDevice.SetValueUint08((byte)VAEM_IDX_Parameters.Operation_Mode, 0, ModeNr);
        }

        /// <summary>#Description
        /// GetOperationMode get operation mode for all valves.
        /// 
        /// #Parameters
        /// No parameters.
        ///
        /// #Return value
        /// Mode code number.
        /// 
        /// #Explanation
        /// GetOperationMode use for read operation mode.
        ///
        /// #Figure
        ///
        /// #See also
        /// SetOperationMode();
        ///
        /// #Requirement
        /// 
        /// #Note
        /// Code number (max 1...14, min 1), default is 1.
        /// </summary>
        public byte GetOperationMode()
        {
            // Also sub-index 0; a single device-wide byte.
            return _objectDevice.GetValueUint08((byte)VAEM_IDX_Parameters.Operation_Mode, 0);
        }

        /// <summary>#Description
        /// SaveFlash save all parameters to nonvolatile memory.
        /// 
        /// #Parameters
        /// No parameters.
        ///
        /// #Return value
        /// None.
        /// 
        /// #Explanation
        /// SaveFlash use for save all parameters to nonvolatile memory.
        ///
        /// #Figure
        ///
        /// #See also
        /// LoadDefaults();
        ///
        /// #Requirement
        /// </summary>
        public void SaveFlash()
        {
            // The write of 99999 to the Save index is the command itself; the value is not a
            // stored setting.
            _objectDevice.SetValueUint32((byte)VAEM_IDX_Parameters.Save, 0, 99999u);
        }

        /// <summary>#Description
        /// LoadDefaults load factory setting for all valves.
        /// 
        /// #Parameters
        /// No parameters.
        ///
        /// #Return value
        /// None.
        /// 
        /// #Explanation
        /// LoadDefaults load factory setting.
        ///
        /// #Figure
        ///
        /// #See also
        /// SaveFlash();
        ///
        /// #Requirement
        ///
        /// #Note
        /// Overwrite all parameters by factory value, all values save in nonvolatile memory.
        /// </summary>
        public void LoadDefaults()
        {
            // Same command pattern as SaveFlash, with the DefaultSetting index and the value
            // 99999.
            _objectDevice.SetValueUint32((byte)VAEM_IDX_Parameters.DefaultSetting, 0, 99999u);
        }

        /// <summary>#Description
        /// SetDelayTime set delay time for specific valve.
        /// 
        /// #Parameters
        /// @in ValveNumber: Number of valve (max 1...8).
        /// @in StartDelayTime: Delay time in &#xB5;sec;.
        ///
        /// #Return value
        /// None.
        /// 
        /// #Explanation
        /// SetDelayTime use for set delay time.
        ///
        ///   
        /// #Figure
        ///
        /// #See also
        /// GetDelayTime();
        ///
        /// #Requirement
        /// 
        /// #Note
        /// Parameter is nonvolatile.
        /// </summary>
        public void SetDelayTime(byte ValveNumber, UInt32 StartDelayTime)
        {
            // 32-bit write per valve, passed unchecked like the other timing parameters.
            _objectDevice.SetValueUint32((byte)VAEM_IDX_Parameters.StartDelayTime, ValveNumber, StartDelayTime);
        }

        /// <summary>#Description
        /// GetDelayTime get delay time for specific valve.
        /// 
        /// #Parameters
        /// @in ValveNumber: Number of valve (max 1...8).
        ///
        /// #Return value
        /// Delay time.
        /// 
        /// #Explanation
        /// GetDelayTime use for read delay time.
        /// 
        /// #Figure
        ///
        /// #See also
        /// SetDelayTime();
        ///
        /// #Requirement
        /// 
        /// #Note
        /// Value in &#xB5;sec;, range is 0 - 65535 &#xB5;sec;.
        /// </summary>
        public UInt32 GetDelayTime(byte ValveNumber)
        {
            // 32-bit readback, although the documented range of 0 to 65535 would fit in 16 bits.
            return _objectDevice.GetValueUint32((byte)VAEM_IDX_Parameters.StartDelayTime, ValveNumber);
        }//*/


        /// <summary>
        /// Created once in each constructor and bound to this instance.
        /// </summary>
        public volatile ConnectValves ConnectedValves;

        /// <summary>
        /// Bit view of the connected-valves byte. Every property get or set performs a device read,
        /// so a single bit change costs a read followed by a write.
        /// </summary>
        public class ConnectValves
        {
            private VAEM_API parent;

            private Zallevia.ConnectedValves _ConnectedValves;

            public Boolean Bit00_Valve1
            {
                get
                {
                    // The getter reads the whole byte from the device on every check.
                    if ((ConnectedValves & Zallevia.ConnectedValves.Bit00_V1) > 0)
                        return true;
                    else
                        return false;
                }
                set
                {
                    if (value)
                    {
                        ConnectedValves |= Zallevia.ConnectedValves.Bit00_V1;
                    }
                    else
                    {
                        // Clearing is done by AND with all the other valve flags, which also drops
                        // any bits outside the eight named valve flags.
                        ConnectedValves &= Zallevia.ConnectedValves.Bit01_V2 | Zallevia.ConnectedValves.Bit02_V3 | Zallevia.ConnectedValves.Bit03_V4 |
                            Zallevia.ConnectedValves.Bit04_V5 | Zallevia.ConnectedValves.Bit05_V6 | Zallevia.ConnectedValves.Bit06_V7 | Zallevia.ConnectedValves.Bit07_V8;
                    }
                }
            }

            public Boolean Bit01_Valve2
            {
                get
                {
                    if ((ConnectedValves & Zallevia.ConnectedValves.Bit01_V2) > 0)
                        return true;
                    else
                        return false;
                }
                set
                {
                    if (value)
                    {
                        ConnectedValves |= Zallevia.ConnectedValves.Bit01_V2;
                    }
                    else
                    {
                        ConnectedValves &= Zallevia.ConnectedValves.Bit00_V1 | Zallevia.ConnectedValves.Bit02_V3 | Zallevia.ConnectedValves.Bit03_V4 |
                            Zallevia.ConnectedValves.Bit04_V5 | Zallevia.ConnectedValves.Bit05_V6 | Zallevia.ConnectedValves.Bit06_V7 | Zallevia.ConnectedValves.Bit07_V8;
                    }
                }
            }

            public Boolean Bit02_Valve3
            {
                get
                {
                    if ((ConnectedValves & Zallevia.ConnectedValves.Bit02_V3) > 0)
                        return true;
                    else
                        return false;
                }
                set
                {
                    if (value)
                    {
                        ConnectedValves |= Zallevia.ConnectedValves.Bit02_V3;
                    }
                    else
                    {
                        ConnectedValves &= Zallevia.ConnectedValves.Bit00_V1 | Zallevia.ConnectedValves.Bit01_V2 | Zallevia.ConnectedValves.Bit03_V4 |
                            Zallevia.ConnectedValves.Bit04_V5 | Zallevia.ConnectedValves.Bit05_V6 | Zallevia.ConnectedValves.Bit06_V7 | Zallevia.ConnectedValves.Bit07_V8;
                    }
                }
            }

            public Boolean Bit03_Valve4
            {
                get
                {
                    if ((ConnectedValves & Zallevia.ConnectedValves.Bit03_V4) > 0)
                        return true;
                    else
                        return false;
                }
                set
                {
                    if (value)
                    {
                        ConnectedValves |= Zallevia.ConnectedValves.Bit03_V4;
                    }
                    else
                    {
                        ConnectedValves &= Zallevia.ConnectedValves.Bit00_V1 | Zallevia.ConnectedValves.Bit01_V2 | Zallevia.ConnectedValves.Bit02_V3 |
                            Zallevia.ConnectedValves.Bit04_V5 | Zallevia.ConnectedValves.Bit05_V6 | Zallevia.ConnectedValves.Bit06_V7 | Zallevia.ConnectedValves.Bit07_V8;
                    }
                }
            }

            public Boolean Bit04_Valve5
            {
                get
                {
                    if ((ConnectedValves & Zallevia.ConnectedValves.Bit04_V5) > 0)
                        return true;
                    else
                        return false;
                }
                set
                {
                    if (value)
                    {
                        ConnectedValves |= Zallevia.ConnectedValves.Bit04_V5;
                    }
                    else
                    {
                        ConnectedValves &= Zallevia.ConnectedValves.Bit00_V1 | Zallevia.ConnectedValves.Bit01_V2 | Zallevia.ConnectedValves.Bit02_V3 |
                            Zallevia.ConnectedValves.Bit03_V4 | Zallevia.ConnectedValves.Bit05_V6 | Zallevia.ConnectedValves.Bit06_V7 | Zallevia.ConnectedValves.Bit07_V8;
                    }
                }
            }

            public Boolean Bit05_Valve6
            {
                get
                {
                    if ((ConnectedValves & Zallevia.ConnectedValves.Bit05_V6) > 0)
                        return true;
                    else
                        return false;
                }
                set
                {
                    if (value)
                    {
                        ConnectedValves |= Zallevia.ConnectedValves.Bit05_V6;
                    }
                    else
                    {
                        ConnectedValves &= Zallevia.ConnectedValves.Bit00_V1 | Zallevia.ConnectedValves.Bit01_V2 | Zallevia.ConnectedValves.Bit02_V3 |
                            Zallevia.ConnectedValves.Bit03_V4 | Zallevia.ConnectedValves.Bit04_V5 | Zallevia.ConnectedValves.Bit06_V7 | Zallevia.ConnectedValves.Bit07_V8;
                    }
                }
            }

            public Boolean Bit06_Valve7
            {
                get
                {
                    if ((ConnectedValves & Zallevia.ConnectedValves.Bit06_V7) > 0)
                        return true;
                    else
                        return false;
                }
                set
                {
                    if (value)
                    {
                        ConnectedValves |= Zallevia.ConnectedValves.Bit06_V7;
                    }
                    else
                    {
                        ConnectedValves &= Zallevia.ConnectedValves.Bit00_V1 | Zallevia.ConnectedValves.Bit01_V2 | Zallevia.ConnectedValves.Bit02_V3 |
                            Zallevia.ConnectedValves.Bit03_V4 | Zallevia.ConnectedValves.Bit04_V5 | Zallevia.ConnectedValves.Bit05_V6 | Zallevia.ConnectedValves.Bit07_V8;
                    }
                }
            }

            public Boolean Bit07_Valve8
            {
                get
                {
                    if ((ConnectedValves & Zallevia.ConnectedValves.Bit07_V8) > 0)
                        return true;
                    else
                        return false;
                }
                set
                {
                    if (value)
                    {
                        ConnectedValves |= Zallevia.ConnectedValves.Bit07_V8;
                    }
                    else
                    {
                        ConnectedValves &= Zallevia.ConnectedValves.Bit00_V1 | Zallevia.ConnectedValves.Bit01_V2 | Zallevia.ConnectedValves.Bit02_V3 |
                            Zallevia.ConnectedValves.Bit03_V4 | Zallevia.ConnectedValves.Bit04_V5 | Zallevia.ConnectedValves.Bit05_V6 | Zallevia.ConnectedValves.Bit06_V7;
                    }
                }
            }


            /// <summary>
            ///Bit mask of the valves connected to the device.
            /// </summary>
            public Zallevia.ConnectedValves ConnectedValves
            {
                get
                {
                    // A fresh 8-bit read at sub-index 0 on every access. The private field only
                    // holds the last value and is never returned without a read.
                    _ConnectedValves = (Zallevia.ConnectedValves)parent._objectDevice.GetValueUint08((byte)VAEM_IDX_DeviceDefinitions.ConnectedValves, 0);

                    return _ConnectedValves;
                }
                set
                {
                    _ConnectedValves = value;
                    // The mask is truncated to one byte, matching the 8-bit register.
                    byte valveMask = (byte)_ConnectedValves;
                    // When disconnected the value is kept only in the local field and nothing is
                    // written. Later reads still go to the device.
                    if (parent._objectDevice.IsConnected == true)
                    {
                        // This locks the static Device_RS232._syncRoot whatever the transport, so
                        // all such writes from all instances are serialized through the serial
                        // class's lock.
                        lock (Device_RS232._syncRoot)
                        {
                            parent._objectDevice.SetValueUint08((byte)VAEM_IDX_DeviceDefinitions.ConnectedValves, 0, valveMask);
                            // Wakes any threads waiting on the same lock object after the write.
                            System.Threading.Monitor.PulseAll(Device_RS232._syncRoot);
                        }
                    }
                }
            }

            public ConnectValves(VAEM_API parent)
            {
                this.parent = parent;
            }
        }/*ConnectedValves//*/

        /// <summary>
        /// Created once in each constructor and bound to this instance.
        /// </summary>
        public volatile ControlWord ControlWordBits;

        /// <summary>
        /// Bit view of the 16-bit control word. Setting a single bit reads the current word from
        /// the device, modifies it, and writes the whole word back.
        /// </summary>
        public class ControlWord
        {
            private VAEM_API parent;

            private Zallevia.ControlWordBits _ControlWordBits;

            public Boolean Bit00_Start
            {
                get
                {
                    // This is an equality test against the flag, unlike the "> 0" test in
                    // ConnectValves; for single-bit flags both give the same result.
                    if ((ControlWordBits & Zallevia.ControlWordBits.Bit00_Start) == Zallevia.ControlWordBits.Bit00_Start)
                        return true;
                    else
                        return false;
                }
                set
                {
                    if (value)
                        ControlWordBits |= Zallevia.ControlWordBits.Bit00_Start;
                    else
                        ControlWordBits &= ~Zallevia.ControlWordBits.Bit00_Start;
                }
            }

            public Boolean Bit01_Reserved
            {
                // Reserved bits are write-only no-ops; nothing is sent to the device.
                set { }
            }

            public Boolean Bit02_Stop
            {
                get
                {
                    if ((ControlWordBits & Zallevia.ControlWordBits.Bit02_Stop) == Zallevia.ControlWordBits.Bit02_Stop)
                        return true;
                    else
                        return false;
                }
                set
                {
                    if (value)
                        ControlWordBits |= Zallevia.ControlWordBits.Bit02_Stop;
                    else
                        ControlWordBits &= ~Zallevia.ControlWordBits.Bit02_Stop;
                }
            }

            public Boolean Bit03_Reset
            {
                get
                {
                    if ((ControlWordBits & Zallevia.ControlWordBits.Bit03_Reset) == Zallevia.ControlWordBits.Bit03_Reset)
                        return true;
                    else
                        return false;
                }
                set
                {
                    if (value)
                        ControlWordBits |= Zallevia.ControlWordBits.Bit03_Reset;
                    else
                        ControlWordBits &= ~Zallevia.ControlWordBits.Bit03_Reset;
                }
            }

            public Boolean Bit04_Reserved
            {
                set { }
            }

            public Boolean Bit05_Reserved
            {
                set { }
            }

            public Boolean Bit06_Reserved
            {
                set { }
            }

            public Boolean Bit07_Reserved
            {
                set { }
            }

            public Boolean Bit08_Reserved
            {
                set { }
            }

            public Boolean Bit09_Reserved
            {
                set { }
            }

            public Boolean Bit010_Reserved
            {
                set { }
            }

            public Boolean Bit011_Reserved
            {
                set { }
            }

            public Boolean Bit012_Reserved
            {
                set { }
            }

            public Boolean Bit013_Reserved
            {
                set { }
            }

            public Boolean Bit014_Reserved
            {
                set { }
            }

            public Boolean Bit015_Reserved
            {
                set { }
            }


            ///<summary>
            ///Control word of the device (start, stop, reset).
            /// </summary>
            public Zallevia.ControlWordBits ControlWordBits
            {
                get
                {
                    // 16-bit read of the control word at sub-index 0.
                    _ControlWordBits = (Zallevia.ControlWordBits)parent._objectDevice.GetValueUint16((byte)VAEM_IDX_Process.ControlWord, 0);

                    return _ControlWordBits;
                }
                set
                {
                    _ControlWordBits = value;
                    UInt16 controlWord = (UInt16)_ControlWordBits;
                    // When disconnected the command is dropped silently, apart from updating the
                    // local field.
                    if (parent._objectDevice.IsConnected == true)
                    {
                        lock (Device_RS232._syncRoot)
                        {
                            parent._objectDevice.SetValueUint16((byte)VAEM_IDX_Process.ControlWord, 0, controlWord);
                            // Busy-waits about 10 ms while holding the shared lock, so the next
                            // command cannot be sent within that time. DateTime.Now resolution is
                            // coarse, often around 15 ms, so the actual wait varies.
                            DateTime ResponseTime = DateTime.Now.AddMilliseconds(10);
                            do
                            {
                            } while (DateTime.Now < ResponseTime);

                            // Waiters are woken only after the delay has passed.
                            System.Threading.Monitor.PulseAll(Device_RS232._syncRoot);
                        }
                    }
                }
            }

            public ControlWord(VAEM_API parent)
            {
                this.parent = parent;
            }

        }/*ControlWord//*/

        /// <summary>
        /// Created once in each constructor and bound to this instance.
        /// </summary>
        public volatile StatusWord StatusWordBits;

        /// <summary>
        /// Read-only bit view of the status word; each bit property performs its own device read.
        /// </summary>
        public class StatusWord
        {
            private VAEM_API parent;

            private Zallevia.StatusWordBits _StatusWordBits;

            public Boolean Bit00_Busy
            {
                get
                {
                    // Reading several bit properties in turn means several reads, so they can
                    // reflect different moments. Read StatusWordBits once to get a consistent
                    // snapshot.
                    if ((StatusWordBits & Zallevia.StatusWordBits.Bit00_Busy) == Zallevia.StatusWordBits.Bit00_Busy)
                        return true;
                    else
                        return false;
                }
            }

            public Boolean Bit01_Reserved
            {
                get
                {
                    if ((StatusWordBits & Zallevia.StatusWordBits.Bit01_Reserved) == Zallevia.StatusWordBits.Bit01_Reserved)
                        return true;
                    else
                        return false;
                }
            }

            public Boolean Bit02_Reserved
            {
                get
                {
                    if ((StatusWordBits & Zallevia.StatusWordBits.Bit02_Reserved) == Zallevia.StatusWordBits.Bit02_Reserved)
                        return true;
                    else
                        return false;
                }
            }

            public Boolean Bit03_Fault
            {
                get
                {
                    if ((StatusWordBits & Zallevia.StatusWordBits.Bit03_Fault) == Zallevia.StatusWordBits.Bit03_Fault)
                        return true;
                    else
                        return false;
                }
            }

            public Boolean Bit04_Ready
            {
                get
                {
                    if ((StatusWordBits & Zallevia.StatusWordBits.Bit04_Ready) == Zallevia.StatusWordBits.Bit04_Ready)
                        return true;
                    else
                        return false;
                }
            }

            public Boolean Bit05_Reserved
            {
                get
                {
                    if ((StatusWordBits & Zallevia.StatusWordBits.Bit05_Reserved) == Zallevia.StatusWordBits.Bit05_Reserved)
                        return true;
                    else
                        return false;
                }
            }

            public Boolean Bit06_OperationMode1
            {
                get
                {
                    if ((StatusWordBits & Zallevia.StatusWordBits.Bit06_OperationMode1) == Zallevia.StatusWordBits.Bit06_OperationMode1)
                        return true;
                    else
                        return false;
                }
            }

            public Boolean Bit07_OperationMode2
            {
                get
                {
                    if ((StatusWordBits & Zallevia.StatusWordBits.Bit07_OperationMode2) == Zallevia.StatusWordBits.Bit07_OperationMode2)
                        return true;
                    else
                        return false;
                }
            }

            /// <summary>
            /// Bits 8 to 15 report valves 1 to 8 in order.
            /// </summary>
            public Boolean Bit08_ConnectedValve1
            {
                get
                {
                    if ((StatusWordBits & Zallevia.StatusWordBits.Bit08_ConnectedValve1) == Zallevia.StatusWordBits.Bit08_ConnectedValve1)
                        return true;
                    else
                        return false;
                }
            }

            public Boolean Bit09_ConnectedValve2
            {
                get
                {
                    if ((StatusWordBits & Zallevia.StatusWordBits.Bit09_ConnectedValve2) == Zallevia.StatusWordBits.Bit09_ConnectedValve2)
                        return true;
                    else
                        return false;
                }
            }

            public Boolean Bit10_ConnectedValve3
            {
                get
                {
                    if ((StatusWordBits & Zallevia.StatusWordBits.Bit10_ConnectedValve3) == Zallevia.StatusWordBits.Bit10_ConnectedValve3)
                        return true;
                    else
                        return false;
                }
            }

            public Boolean Bit11_ConnectedValve4
            {
                get
                {
                    if ((StatusWordBits & Zallevia.StatusWordBits.Bit11_ConnectedValve4) == Zallevia.StatusWordBits.Bit11_ConnectedValve4)
                        return true;
                    else
                        return false;
                }
            }

            public Boolean Bit12_ConnectedValve5
            {
                get
                {
                    if ((StatusWordBits & Zallevia.StatusWordBits.Bit12_ConnectedValve5) == Zallevia.StatusWordBits.Bit12_ConnectedValve5)
                        return true;
                    else
                        return false;
                }
            }

            public Boolean Bit13_ConnectedValve6
            {
                get
                {
                    if ((StatusWordBits & Zallevia.StatusWordBits.Bit13_ConnectedValve6) == Zallevia.StatusWordBits.Bit13_ConnectedValve6)
                        return true;
                    else
                        return false;
                }
            }

            public Boolean Bit14_ConnectedValve7
            {
                get
                {
                    if ((StatusWordBits & Zallevia.StatusWordBits.Bit14_ConnectedValve7) == Zallevia.StatusWordBits.Bit14_ConnectedValve7)
                        return true;
                    else
                        return false;
                }
            }

            public Boolean Bit15_ConnectedValve8
            {
                get
                {
                    if ((StatusWordBits & Zallevia.StatusWordBits.Bit15_ConnectedValve8) == Zallevia.StatusWordBits.Bit15_ConnectedValve8)
                        return true;
                    else
                        return false;
                }
            }

            ///<summary>
            ///Status word read from the device.
            /// </summary>
            public Zallevia.StatusWordBits StatusWordBits
            {
                get
                {
                    // 16-bit read of the status word at sub-index 0; no lock is taken for reads.
                    _StatusWordBits = (Zallevia.StatusWordBits)parent._objectDevice.GetValueUint16((byte)VAEM_IDX_Process.StatusWord, 0);

                    return _StatusWordBits;
                }
            }

            public StatusWord(VAEM_API parent)
            {
                this.parent = parent;
            }
        }/*StatusWord//*/
    }
}
