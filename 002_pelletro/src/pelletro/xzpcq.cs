namespace pelletro
{
	/// <summary>
	/// State of a stepwise compressor or decompressor. Zero (the default) means it is at work.
	/// </summary>
	internal enum xzpcq
	{
		// It needs more input.
		qvkjh = 1,
		// Output is ready to be read.
		xdodc = 2,
		// The stream is finished.
		qrldg = 3,
	}
}
