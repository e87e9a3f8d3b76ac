namespace pelletro
{
	internal static partial class aidxv
	{
		/// <summary>
		/// A copy of the array, or null for null.
		/// </summary>
		public static byte[] iyeij(byte[] data)
		{
			return data == null ? null : (byte[])data.Clone();
		}

		/// <summary>
		/// True when both arrays are null or hold the same bytes.
		/// </summary>
		public static bool mrxlx(byte[] left, byte[] right)
		{
			if (left == null || right == null)
				return left == right;
			if (left.Length != right.Length)
				return false;
			for (int i = 0; i < left.Length; i++)
			{
				if (left[i] != right[i])
					return false;
			}
			return true;
		}
	}
}
