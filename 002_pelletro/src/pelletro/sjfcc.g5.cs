namespace pelletro
{
	using System;
	using Rebex;

	internal partial class sjfcc
	{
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
