using System;

namespace _1258_Manager
{
	/// <summary>
	/// CRC-16/CCITT (polynomial 0x1021, initial value 0xFFFF) of the setup data.
	/// </summary>
	public class crc16
	{
		public static UInt16 calcCRC16(byte[] data, int length)
		{
			UInt16 crc = 0xFFFF;

			for (int i = 0; i < length; i++)
			{
				crc ^= (UInt16)(data[i] << 8);
				for (int bit = 0; bit < 8; bit++)
				{
					if ((crc & 0x8000) != 0)
						crc = (UInt16)((crc << 1) ^ 0x1021);
					else
						crc = (UInt16)(crc << 1);
				}
			}

			return crc;
		}
	}
}
