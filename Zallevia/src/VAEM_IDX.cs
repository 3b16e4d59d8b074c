namespace Zallevia
{
    /// <summary>
    /// Object indices of the valve parameters and the device-wide settings. The per-valve objects
    /// take the valve number as subindex; the others use subindex 0.
    /// </summary>
    public enum VAEM_IDX_Parameters : byte
    {
        RatedVoltage = 0x04,
        InrushCurrent = 0x05,
        HoldingCurrent = 0x06,
        InrushTime = 0x07,
        TimeConstant = 0x08,
        ON_Time = 0x09,
        StartDelayTime = 0x0A,
        Save = 0x0B,
        Operation_Mode = 0x0C,
        DefaultSetting = 0x0D,
    }

    /// <summary>
    /// Object index of the bit mask of connected valves, valve 1 in bit 0.
    /// </summary>
    public enum VAEM_IDX_DeviceDefinitions : byte
    {
        ConnectedValves = 0x13,
    }

    /// <summary>
    /// Object indices of the process data: the control word written by the host and the status
    /// word reported by the device.
    /// </summary>
    public enum VAEM_IDX_Process : byte
    {
        ControlWord = 0x01,
        StatusWord = 0x02,
    }
}
