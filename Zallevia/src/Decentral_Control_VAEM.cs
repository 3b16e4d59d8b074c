using System;

namespace Zallevia
{
    /**
     * These enums shows the status of manipulator.
     * First bit of the control value is for start.
     * Third bit of the control value is for Stop
     * Fourth bit of the control value is for Fault reset*/
    [Flags]
    public enum StatusWordBits : UInt32
    {
        Bit00_Busy = 1,
        Bit01_Reserved = 2,
        Bit02_Reserved = 4,
        Bit03_Fault = 8,
        Bit04_Ready = 16,
        Bit05_Reserved = 32,
        Bit06_OperationMode1 = 64,
        Bit07_OperationMode2 = 128,
        Bit08_ConnectedValve1 = 256,
        Bit09_ConnectedValve2 = 512,
        Bit10_ConnectedValve3 = 1024,
        Bit11_ConnectedValve4 = 2048,
        Bit12_ConnectedValve5 = 4096,
        Bit13_ConnectedValve6 = 8192,
        Bit14_ConnectedValve7 = 16384,
        Bit15_ConnectedValve8 = 32768,
    }

    /// <summary>
    /// Command bits written to the device's control word. Only Start, Stop and Reset are defined,
    /// and the reserved bits should be left at zero.
    /// </summary>
    [Flags]
    public enum ControlWordBits : UInt32
    {
        Bit00_Start = 1,
        Bit01_Reserved = 2,
        Bit02_Stop = 4,
        Bit03_Reset = 8,
        Bit04_Reserved = 16,
        Bit05_Reserved = 32,
        Bit06_Reserved = 64,
        Bit07_Reserved = 128,
        Bit08_Reserved = 256,
        Bit09_Reserved = 512,
        Bit10_Reserved = 1024,
        Bit11_Reserved = 2048,
        Bit12_Reserved = 4096,
        Bit13_Reserved = 8192,
        Bit14_Reserved = 16384,
        Bit15_Reserved = 32768,
    }

    /// <summary>
    /// One bit per valve, V1 in the lowest bit, so a byte covers eight valves.
    /// </summary>
    [Flags]
    public enum ConnectedValves : byte
    {
        Bit00_V1 = 1,
        Bit01_V2 = 2,
        Bit02_V3 = 4,
        Bit03_V4 = 8,
        Bit04_V5 = 16,
        Bit05_V6 = 32,
        Bit06_V7 = 64,
        Bit07_V8 = 128,
    }
}
