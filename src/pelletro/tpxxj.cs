namespace pelletro
{
	/// <summary>
	/// The Deflate decoder's window: the last yoqrv bytes put out, kept in the circular buffer
	/// rzvzc with rbydb as the next write position, so matches can copy from them by distance.
	/// </summary>
	internal class tpxxj
	{
		internal readonly byte[] rzvzc;

		internal readonly int yoqrv;

		internal int rbydb;

		public tpxxj(int windowBits, ILibraryLog logger)
		{
			yoqrv = 1 << windowBits;
			rzvzc = new byte[yoqrv];
		}

		/// <summary>
		/// Adds one byte.
		/// </summary>
		public void joqak(byte value)
		{
			if (rbydb == yoqrv)
				rbydb = 0;
			rzvzc[rbydb++] = value;
		}

		/// <summary>
		/// Adds count bytes from source.
		/// </summary>
		public void etgqx(byte[] source, int offset, int count)
		{
			for (int i = 0; i < count; i++)
				joqak(source[offset + i]);
		}

		/// <summary>
		/// Repeats length bytes from distance back; a match longer than its distance repeats the
		/// bytes it has just written. The caller keeps the writes before the window's end.
		/// </summary>
		public void csgbw(int distance, int length)
		{
			int from = rbydb - distance;
			if (from < 0)
				from += yoqrv;
			for (int i = 0; i < length; i++)
			{
				rzvzc[rbydb++] = rzvzc[from++];
				if (from == yoqrv)
					from = 0;
			}
		}

		/// <summary>
		/// Repeats length bytes from distance back, wrapping at the window's end, and copies them to
		/// output as well.
		/// </summary>
		public void bcpyg(int distance, int length, byte[] output, int offset)
		{
			int from = rbydb - distance;
			if (from < 0)
				from += yoqrv;
			for (int i = 0; i < length; i++)
			{
				if (rbydb == yoqrv)
					rbydb = 0;
				byte value = rzvzc[from++];
				if (from == yoqrv)
					from = 0;
				rzvzc[rbydb++] = value;
				output[offset + i] = value;
			}
		}

		/// <summary>
		/// Copies the last count bytes written to output.
		/// </summary>
		public void eolrz(byte[] output, int offset, int count)
		{
			System.Array.Copy(rzvzc, rbydb - count, output, offset, count);
		}
	}
}
