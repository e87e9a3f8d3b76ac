using System;
using System.Globalization;
using System.Text;

namespace Rebex
{
	/// <summary>
	/// A log writer that formats each entry at or above its level into one line of text and
	/// hands it to WriteMessage.
	/// </summary>
	public abstract class LogWriterBase : ILogWriter, IDisposable
	{
		private LogLevel _level = LogLevel.Info;

		public LogLevel Level
		{
			get { return _level; }
			set { _level = value; }
		}

		protected virtual bool IsClosed
		{
			get { return false; }
		}

		public void Write(LogLevel level, Type objectType, int objectId, string area, string message)
		{
			if (level < _level)
				return;
			WriteMessage(Format(level, objectType, objectId, area, message));
		}

		/// <summary>
		/// The buffer follows the message as hex bytes, e.g. "message 01-02-FF".
		/// </summary>
		public void Write(LogLevel level, Type objectType, int objectId, string area, string message, byte[] buffer, int offset, int length)
		{
			if (level < _level)
				return;
			StringBuilder text = new StringBuilder(Format(level, objectType, objectId, area, message));
			if (length > 0)
				text.Append(' ').Append(BitConverter.ToString(buffer, offset, length));
			WriteMessage(text.ToString());
		}

		private static string Format(LogLevel level, Type objectType, int objectId, string area, string message)
		{
			string source = objectType != null ? objectType.Name : "";
			return string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}({3}) {4}: {5}", DateTime.Now, level, source, objectId, area, message);
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
		}

		protected abstract void WriteMessage(string message);
	}
}
