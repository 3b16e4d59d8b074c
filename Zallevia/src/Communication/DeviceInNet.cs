/*
 * Records one networked device's MAC address, connection settings and firmware version numbers,
 * all as public fields that callers fill in and read directly.
 */
using System;
using System.Net.Sockets;


namespace Zallevia.Communication
{
    public class DeviceInNet
    {
        public UInt64 MACaddress;

        public struct StructOfConnectionInfo
        {
            public UInt32 IPaddress;
            public UInt32 SubnetMask;
            public UInt32 Gateway;
            public UInt16 ModbusPort;
            public Byte IPmodus;
            public Byte Reserve;
            public UInt16 FWVersionMajor;
            public UInt16 FWVersionMinor;
            public UInt16 FWVersionPatch;
            public UInt16 FWVersionBuild;
        }

        /// <summary>
        /// This is a struct, so copying it to a local variable and editing the copy leaves this
        /// device's stored values unchanged.
        /// </summary>
        public StructOfConnectionInfo ConnectionInfo;

        public DeviceInNet() { }
    }/*DeviceInNet//*/
}/*Zallevia.Communication//*/
