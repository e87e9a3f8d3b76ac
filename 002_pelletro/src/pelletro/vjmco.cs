namespace pelletro
{
	internal partial class vjmco
	{
		/// <summary>
		/// A GZip compressor whose data the Deflate compressor packs at the given level (0-9).
		/// </summary>
		public vjmco(int compressionLevel)
		{
			deflater = new llqdu(compressionLevel);
			crc = new pojjv();
			state = xzpcq.qvkjh;
			headerState = pxopq.ddvcz.usdsh;
		}
	}
}
