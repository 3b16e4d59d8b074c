/*
 * Keeps a running 16-bit CRC with polynomial 0x1021 and seed 0xFFFF, shifting most significant bit
 * first; CRC_Reset restores the seed before each new message.
 */
using System;

namespace Zallevia
{
	public class CRC_Calculation
	{
		private ushort crc = 0xFFFF;

		public void CRC_AddByte(byte data)
		{
			ushort[] table = new ushort[256];
			for (int k = 0; k < table.Length; k++)
			{
				ushort value = 0;
				ushort shifted = (ushort)(k << 8);
				for (int bit = 0; bit < 8; bit++)
				{
					if (((value ^ shifted) & 0x8000) != 0)
					{
						value = (ushort)((value << 1) ^ 0x1021);
					}
					else
					{
						value <<= 1;
					}
					shifted <<= 1;
				}
				table[k] = value;
			}
			// The table index is the high CRC byte XORed with the data byte; for example, crc
			// 0xFFFF and data 0x51 select table[0xAE].
			crc = (ushort)((crc << 8) ^ table[(crc >> 8) ^ data]);
		}

		public void CRC_AddLong(uint data32)
		{
			// Bytes are fed most significant first.
			CRC_AddByte(Convert.ToByte((data32 >> 24) & 0xFF));
			CRC_AddByte(Convert.ToByte((data32 >> 16) & 0xFF));
			CRC_AddByte(Convert.ToByte((data32 >> 8) & 0xFF));
			CRC_AddByte(Convert.ToByte(data32 & 0xFF));
		}

		public void CRC_Reset()
		{
			crc = 0xFFFF;
		}

		public ushort CRC_GetValue()
		{
			return crc;
		}
	}
}
