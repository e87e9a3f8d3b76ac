namespace Rebex
{
	/// <summary>
	/// Message texts of the library.
	/// </summary>
	internal static class R
	{
		internal static class _Common
		{
			internal const string EmptyNotAllowed = "An empty value is not allowed.";
			internal const string EmptyArrayNotAllowed = "An empty array is not allowed.";
			internal const string InvalidPort = "The port number is out of range.";
			internal const string OutOfArrayBounds = "The value is outside the bounds of the array.";
			internal const string InvalidTimestampCompareGranularity = "The timestamp comparison granularity is not valid.";
			internal const string NA = "n/a";
			internal const string Unknown = "Unknown";
			internal const string NotSupportedPlatform = "This platform is not supported";
			internal const string NotSupportedFramework = "This version of the framework is not supported.";
			// {0} two-letter language, {1} encoding name.
			internal const string EnvironmentDescriptionFormat = "Language: {0}; Encoding: {1}";
			// {0} platform, {1} version, {2} bits, {3} suffix.
			internal const string PlatformDescriptionFormat = "{0} {1} ({2}-bit){3}";
			// {0} platform description, {1} runtime version.
			internal const string EnvironmentPlatformDescriptionFormat = "Platform: {0}; CLR: {1}";
		}
	}
}
