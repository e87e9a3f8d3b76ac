using System.Runtime.InteropServices;

namespace pelletro
{
	/// <summary>
	/// Overlays a byte array reference with ulong[] and uint[] references, so PooledWordArrays can read a byte
	/// array as words in place. The array keeps its byte length, so the words past length / 8 (or
	/// / 4) must not be read.
	/// </summary>
	[StructLayout(LayoutKind.Explicit)]
	internal struct gvpgh
	{
		[FieldOffset(0)]
		public byte[] lnhjs;

		[FieldOffset(0)]
		public ulong[] wehlw;

		[FieldOffset(0)]
		public uint[] yekhi;
	}
}
