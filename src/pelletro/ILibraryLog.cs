namespace pelletro
{
	using Rebex;

	/// <summary>
	/// Where a part of the library writes its log entries.
	/// </summary>
	internal interface ILibraryLog
	{
		void Write(LogLevel level, string area, string message);
	}
}
