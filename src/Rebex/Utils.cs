namespace Rebex
{
	/// <summary>
	/// Conversions of binary data to text.
	/// </summary>
	internal static class Utils
	{
		/// <summary>
		/// Lowercase hexadecimal digits, two for each byte, with no separator: { 0xAB, 0x01 } gives
		/// "ab01".
		/// </summary>
		internal static string HexToString(byte[] data)
		{
			return pelletro.TextHelper.BytesToHex(data);
		}
	}
}
