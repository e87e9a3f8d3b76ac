namespace pelletro
{
	using System.IO;

	/// <summary>
	/// Stream copying helpers.
	/// </summary>
	internal static class vrtcn
	{
		/// <summary>
		/// Copies the rest of source to target.
		/// </summary>
		public static void hahdg(Stream source, Stream target)
		{
			byte[] buffer = new byte[4096];
			int count;
			while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
				target.Write(buffer, 0, count);
		}

		/// <summary>
		/// Writes the whole array to target.
		/// </summary>
		public static void mtwbl(Stream target, byte[] data)
		{
			target.Write(data, 0, data.Length);
		}
	}
}
