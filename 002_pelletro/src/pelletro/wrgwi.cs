namespace pelletro
{
	using System;
	using Rebex;

	/// <summary>
	/// Writes formatted entries to a library log.
	/// </summary>
	internal static partial class wrgwi
	{
		internal static void fjtce(zzhrw logger, LogLevel level, string area, string format, object[] args)
		{
			if (logger != null)
				logger.Write(level, area, TextHelper.Format(format, args));
		}

		/// <summary>
		/// Writes the entry that message makes; message runs only when there is a logger.
		/// </summary>
		internal static void ytzsz(zzhrw logger, LogLevel level, string area, Func<string> message)
		{
			if (logger != null)
				logger.Write(level, area, message());
		}
	}
}
