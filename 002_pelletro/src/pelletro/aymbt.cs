namespace pelletro
{
	using System;

	internal abstract partial class aymbt
	{
		/// <summary>
		/// An SSPI handle: two pointer-sized words, zeroed so an unused handle counts as empty.
		/// </summary>
		protected aymbt()
			: base(2 * IntPtr.Size)
		{
			yxmkc();
		}
	}
}
