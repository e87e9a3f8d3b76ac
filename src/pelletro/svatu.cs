using System;
using System.Runtime.InteropServices;

namespace pelletro
{
	/// <summary>
	/// Pins the array behind a byte view so native writes can reach it: ajreh pins it (once) and
	/// gives the address of the view's first byte, lcgyf releases the pin.
	/// </summary>
	internal sealed class svatu
	{
		private readonly byte[] array;
		private readonly int offset;
		private GCHandle handle;

		private svatu(byte[] array, int offset)
		{
			this.array = array;
			this.offset = offset;
		}

		public static explicit operator svatu(ArrayView<byte> view)
		{
			return new svatu(view.Array, view.Offset);
		}

		public IntPtr ajreh()
		{
			if (!handle.IsAllocated)
				handle = GCHandle.Alloc(array, GCHandleType.Pinned);
			return Marshal.UnsafeAddrOfPinnedArrayElement(array, offset);
		}

		public void lcgyf()
		{
			if (handle.IsAllocated)
				handle.Free();
		}
	}
}
