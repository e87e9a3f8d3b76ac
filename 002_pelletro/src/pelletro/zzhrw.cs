namespace pelletro
{
	using Rebex;

	/// <summary>
	/// Where a part of the library writes its log entries.
	/// </summary>
	internal interface zzhrw
	{
		void Write(LogLevel level, string area, string message);
	}
}
