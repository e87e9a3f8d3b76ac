namespace pelletro
{
	internal partial class GZipCompressor
	{
		/// <summary>
		/// A GZip compressor whose data the Deflate compressor packs at the given level (0-9).
		/// </summary>
		public GZipCompressor(int compressionLevel)
		{
			deflater = new DeflateCompressor(compressionLevel);
			crc = new Crc32Checksum();
			state = CoderState.NeedsInput;
			headerState = GZipFormat.GZipHeaderState.Header;
		}
	}
}
