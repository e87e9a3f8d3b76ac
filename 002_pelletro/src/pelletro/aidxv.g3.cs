namespace pelletro
{
	/// <summary>
	/// Byte helpers of the G3 files: comparing tags and writing counters.
	/// </summary>
	internal static partial class aidxv
	{
		/// <summary>
		/// True when both views hold the same bytes. Every byte is compared, so the time taken does
		/// not tell where a tag differs.
		/// </summary>
		public static bool ynxoo(lefum<byte> left, lefum<byte> right)
		{
			if (left.ngytd != right.ngytd)
				return false;
			int difference = 0;
			for (int i = 0; i < left.ngytd; i++)
			{
				difference |= left[i] ^ right[i];
			}
			return difference == 0;
		}

		/// <summary>
		/// Writes value big-endian into the four bytes at offset.
		/// </summary>
		public static void jlnva(byte[] buffer, int offset, int value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}
	}
}
