namespace VAEM.Objects
{
    /// <summary>
    /// Parameter type of Controller.SetControlword. The control word itself is written through the
    /// library's ControlWordBits.
    /// </summary>
    class Controlword
    {
    }
}
