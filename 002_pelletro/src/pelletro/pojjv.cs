namespace pelletro
{
	/// <summary>
	/// CRC-32 (polynomial 0xEDB88320, as GZip and ZIP use it) over the bytes processed since the
	/// last Reset; anviq is the value so far.
	/// </summary>
	internal class pojjv
	{
		private static readonly uint[] Table = CreateTable();

		private uint crc = 0xFFFFFFFFu;

		private static uint[] CreateTable()
		{
			uint[] table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				table[n] = c;
			}
			return table;
		}

		public uint anviq
		{
			get { return ~crc; }
		}

		public void Process(byte[] buffer, int offset, int count)
		{
			for (int i = offset; i < offset + count; i++)
				crc = Table[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
		}

		public void Reset()
		{
			crc = 0xFFFFFFFFu;
		}
	}
}
