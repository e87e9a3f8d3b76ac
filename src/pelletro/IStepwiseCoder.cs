namespace pelletro
{
	/// <summary>
	/// A compressor or decompressor driven in steps: SetInput hands in input, ReadOutput takes output
	/// while the state is CoderState.OutputReady, and EndStream ends a finished stream (state Finished), returning
	/// how many input bytes it left unused.
	/// </summary>
	internal interface IStepwiseCoder
	{
		void SetInput(byte[] p0, int p1, int p2, FlushMode p3);

		int ReadOutput(byte[] p0, int p1, int p2);

		int EndStream();

		CoderState State { get; }
	}

	/// <summary>
	/// Marks the decompressors among them.
	/// </summary>
	internal interface IDecompressor
	{
	}
}
