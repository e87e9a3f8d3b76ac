namespace pelletro
{
	/// <summary>
	/// Messages of the managed SHA-2 hash.
	/// </summary>
	internal static class xatzl
	{
		public const string cjyec = "The hash algorithm has been disposed.";
		public const string cjyrk = "The hash is finished; call Initialize before hashing more data.";
	}
}
