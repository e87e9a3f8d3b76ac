using System;

namespace Rebex
{
	/// <summary>
	/// Takes the library's log entries, each a message or a message with a buffer of data.
	/// </summary>
	public interface ILogWriter
	{
		LogLevel Level { get; set; }

		void Write(LogLevel level, Type objectType, int objectId, string area, string message);

		void Write(LogLevel level, Type objectType, int objectId, string area, string message, byte[] buffer, int offset, int length);
	}
}
