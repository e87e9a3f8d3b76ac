namespace pelletro
{
	internal class tlqwn : qcdad, orlwn
	{
		public tlqwn(byte[] key) : base(key, CipherDirection.Encrypt)
		{
		}

		/// <summary>
		/// Writes the 16-byte tag into output at offset and returns 16.
		/// </summary>
		public int jacpp(byte[] output, int offset)
		{
			int tagLength = 16;
			lfkel(ztwml.popcj(output, offset, tagLength));
			return tagLength;
		}
	}
}
