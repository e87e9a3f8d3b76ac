namespace pelletro
{
	using System;
	using Rebex;

	/// <summary>
	/// A log that hands entries on to an ILogWriter; Null has no writer and drops them.
	/// </summary>
	internal partial class LibraryLog : ILibraryLog
	{
		internal static readonly LibraryLog Null = new LibraryLog(null);

		private readonly ILogWriter writer;

		internal LibraryLog(ILogWriter writer)
		{
			this.writer = writer;
		}

		public void Write(LogLevel level, string area, string message)
		{
			if (writer != null)
				writer.Write(level, null, 0, area, message);
		}

		/// <summary>
		/// Writes the message followed by the bytes in hexadecimal.
		/// </summary>
		public void WriteHex(LogLevel level, string area, string message, byte[] data, int offset, int count)
		{
			if (writer != null)
				Write(level, area, message + BitConverter.ToString(data, offset, count));
		}
	}
}
