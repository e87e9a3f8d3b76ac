namespace pelletro
{
	using System.Text;

	internal static partial class chdaf
	{
		/// <summary>
		/// The bytes as lower-case hexadecimal digits, two for each byte.
		/// </summary>
		internal static string xmuzx(byte[] data)
		{
			StringBuilder text = new StringBuilder(data.Length * 2);
			foreach (byte b in data)
				text.Append(b.ToString("x2"));
			return text.ToString();
		}
	}
}
