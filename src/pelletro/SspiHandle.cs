namespace pelletro
{
	using System;

	internal abstract partial class SspiHandle
	{
		/// <summary>
		/// An SSPI handle: two pointer-sized words, zeroed so an unused handle counts as empty.
		/// </summary>
		protected SspiHandle()
			: base(2 * IntPtr.Size)
		{
			Clear();
		}
	}
}
