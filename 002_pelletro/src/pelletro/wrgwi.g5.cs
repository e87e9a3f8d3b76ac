namespace pelletro
{
	using System;
	using Rebex;

	internal static partial class wrgwi
	{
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
