namespace pelletro
{
	using Rebex;

	/// <summary>
	/// Writes formatted entries to a library log.
	/// </summary>
	internal static partial class wrgwi
	{
		internal static void fjtce(zzhrw logger, LogLevel level, string area, string format, object[] args)
		{
			if (logger != null)
				logger.Write(level, area, chdaf.jbzar(format, args));
		}
	}
}
