namespace Rebex
{
	/// <summary>
	/// How finely two timestamps are compared.
	/// </summary>
	public enum TimeComparisonGranularity
	{
		None,
		Seconds,
		TwoSeconds,
		Days,
	}
}
