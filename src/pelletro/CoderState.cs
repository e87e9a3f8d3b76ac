namespace pelletro
{
	/// <summary>
	/// State of a stepwise compressor or decompressor. Zero (the default) means it is at work.
	/// </summary>
	internal enum CoderState
	{
		// It needs more input.
		NeedsInput = 1,
		// Output is ready to be read.
		OutputReady = 2,
		// The stream is finished.
		Finished = 3,
	}
}
