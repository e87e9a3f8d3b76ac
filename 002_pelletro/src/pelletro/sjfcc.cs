namespace pelletro
{
	using System;
	using Rebex;

	/// <summary>
	/// A log that hands entries on to an ILogWriter; tadxb has no writer and drops them.
	/// </summary>
	internal partial class sjfcc : zzhrw
	{
		internal static readonly sjfcc tadxb = new sjfcc(null);

		private readonly ILogWriter writer;

		internal sjfcc(ILogWriter writer)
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
		public void ukygj(LogLevel level, string area, string message, byte[] data, int offset, int count)
		{
			if (writer != null)
				Write(level, area, message + BitConverter.ToString(data, offset, count));
		}
	}
}
