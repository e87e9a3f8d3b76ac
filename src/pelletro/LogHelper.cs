namespace pelletro
{
	using System;
	using Rebex;

	/// <summary>
	/// Writes formatted entries to a library log.
	/// </summary>
	internal static partial class LogHelper
	{
		internal static void WriteFormat(ILibraryLog logger, LogLevel level, string area, string format, object[] args)
		{
			if (logger != null)
				logger.Write(level, area, TextHelper.Format(format, args));
		}

		/// <summary>
		/// Writes the entry that message makes; message runs only when there is a logger.
		/// </summary>
		internal static void WriteDeferred(ILibraryLog logger, LogLevel level, string area, Func<string> message)
		{
			if (logger != null)
				logger.Write(level, area, message());
		}
	}
}
