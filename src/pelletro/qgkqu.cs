namespace pelletro
{
	/// <summary>
	/// A key and its value.
	/// </summary>
	internal class qgkqu<TKey, TValue>
	{
		public readonly TKey Key;
		public readonly TValue Value;

		public qgkqu(TKey key, TValue value)
		{
			Key = key;
			Value = value;
		}
	}

	internal static class vakzf
	{
		/// <summary>
		/// Pairs a key with its value.
		/// </summary>
		public static qgkqu<TKey, TValue> ygloq<TKey, TValue>(TKey key, TValue value)
		{
			return new qgkqu<TKey, TValue>(key, value);
		}
	}
}
