namespace pelletro
{
	internal partial class DeflateCompressor
	{
		/// <summary>
		/// A Deflate compressor at a level from 0 (stored) to maxCompressionLevel, taking input in
		/// blocks of blockSize bytes; with no logger it logs nowhere.
		/// </summary>
		public DeflateCompressor(bool useEnhancedDeflate, int compressionLevel, int blockSize, int maxCompressionLevel, ILibraryLog logger)
		{
			if (compressionLevel < 0 || compressionLevel > maxCompressionLevel)
			{
				throw ArgumentErrors.OutOfRange("compressionLevel", compressionLevel, "Compression level is out of range.");
			}
			this.enhanced = useEnhancedDeflate;
			this.level = compressionLevel;
			this.blockSize = blockSize;
			this.logger = logger ?? LibraryLog.Null;
			this.blockNumber = -1;
			this.configurable = true;
		}
	}
}
