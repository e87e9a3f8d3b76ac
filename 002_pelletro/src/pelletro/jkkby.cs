namespace pelletro
{
	/// <summary>
	/// A compressor or decompressor driven in steps: tgkca hands in input, ayknf takes output
	/// while the state is xzpcq.xdodc, and hyntv ends a finished stream (state qrldg), returning
	/// how many input bytes it left unused.
	/// </summary>
	internal interface jkkby
	{
		void tgkca(byte[] p0, int p1, int p2, zcpky p3);

		int ayknf(byte[] p0, int p1, int p2);

		int hyntv();

		xzpcq xmdgm { get; }
	}

	/// <summary>
	/// Marks the decompressors among them.
	/// </summary>
	internal interface lmhch
	{
	}
}
