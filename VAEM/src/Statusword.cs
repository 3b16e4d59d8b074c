namespace VAEM
{
    /// <summary>
    /// The device's 16-bit status word, split into one flag per bit (bit[0] is the least
    /// significant).
    /// </summary>
    class Statusword
    {
        public readonly bool[] bit = new bool[16];
        private readonly ushort value;

        public Statusword(ushort value)
        {
            this.value = value;
            for (int i = 0; i < bit.Length; i++)
            {
                bit[i] = ((value >> i) & 1) == 1;
            }
        }

        /// <summary>
        /// The 16 bits as binary text, most significant bit first.
        /// </summary>
        public override string ToString()
        {
            return Utils.UInt16ToBinary(value);
        }
    }
}
