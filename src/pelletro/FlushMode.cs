namespace pelletro
{
	/// <summary>
	/// How far a compressor is to go with the input it is handed; zero buffers the input until
	/// a whole block is there. Decompressors take the sync flush only.
	/// </summary>
	[System.Flags]
	internal enum FlushMode
	{
		// The input so far is put out in blocks.
		Flush = 1,
		// As Flush, and the output ends on a byte boundary.
		SyncFlush = 2 | Flush,
		// As Flush, and the last block ends the stream.
		Finish = 4 | Flush,
		uaoxb = SyncFlush,
		wficm = SyncFlush,
	}
}
