/*
 * Sends log messages to System.Diagnostics.Trace, at level Info unless another level is given, and
 * throws on writes after disposal.
 */
using System;

namespace Rebex
{
	public class TraceLogWriter : LogWriterBase
	{
		private bool _closed;

		public TraceLogWriter()
			: this(LogLevel.Info)
		{
		}

		public TraceLogWriter(LogLevel level)
		{
			Level = level;
		}

		protected override bool IsClosed
		{
			get { return _closed; }
		}

		/// <summary>
		/// The base disposal runs only on the first call; later calls do nothing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!IsClosed)
			{
				base.Dispose(disposing);
				_closed = true;
			}
		}

		protected override void WriteMessage(string message)
		{
			// Writing after disposal throws. Otherwise the message goes to the trace listeners.
			if (IsClosed)
				throw new ObjectDisposedException(GetType().Name);
			System.Diagnostics.Trace.WriteLine(message);
		}
	}
}
