/*
 * Declares typed reads and writes of unsigned 8- to 64-bit values, each addressed by an index and
 * subindex, plus a public connection flag that starts false.
 */
namespace Zallevia
{
	public abstract class ObjectDevices
	{
		public bool IsConnected = false;

		public abstract ulong GetValueUint64(ushort index, byte subindex);
		public abstract uint GetValueUint32(ushort index, byte subindex);
		public abstract ushort GetValueUint16(ushort index, byte subindex);
		public abstract byte GetValueUint08(ushort index, byte subindex);

		public abstract void SetValueUint64(ushort index, byte subindex, ulong value);
		public abstract void SetValueUint32(ushort index, byte subindex, uint value);
		public abstract void SetValueUint16(ushort index, byte subindex, ushort value);
		public abstract void SetValueUint08(ushort index, byte subindex, byte value);
	}
}
