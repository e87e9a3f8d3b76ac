namespace Rebex
{
	/// <summary>
	/// How important a log entry is; a writer takes entries at or above its own level.
	/// </summary>
	public enum LogLevel
	{
		Verbose,
		Debug,
		Info,
		Error,
	}
}
