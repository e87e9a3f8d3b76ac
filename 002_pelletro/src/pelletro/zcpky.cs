namespace pelletro
{
	/// <summary>
	/// How far a compressor is to go with the input it is handed; zero buffers the input until
	/// a whole block is there. Decompressors take the sync flush only.
	/// </summary>
	[System.Flags]
	internal enum zcpky
	{
		// The input so far is put out in blocks.
		wxezi = 1,
		// As wxezi, and the output ends on a byte boundary.
		rrfre = 2 | wxezi,
		// As wxezi, and the last block ends the stream.
		osfng = 4 | wxezi,
		uaoxb = rrfre,
		wficm = rrfre,
	}
}
