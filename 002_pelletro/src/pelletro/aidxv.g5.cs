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
	}
}
