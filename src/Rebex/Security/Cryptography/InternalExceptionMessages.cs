namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Messages of the ChaCha20 argument checks.
	/// </summary>
	internal static class InternalExceptionMessages
	{
		public const string StateNull = "State cannot be null.";
		public const string StateNot16 = "State has a wrong length.";
		public const string UnexpectedAlgorithm = "Unexpected ChaCha20 algorithm.";
		public const string Avx2NotSupported = ChaCha20Cipher.Avx2NotSupported;
		public const string AdvSimdNotSupported = ChaCha20Cipher.AdvSimdNotSupported;
		public const string KeyNot32 = ChaCha20Cipher.KeyNot32;
		public const string NonceNot12 = ChaCha20Cipher.NonceNot12;
		public const string FipsNotSupported = ChaCha20Cipher.FipsNotSupported;
	}

	/// <summary>
	/// The ChaCha20 key and nonce checks are on.
	/// </summary>
	internal static class FipsThrows
	{
		public const bool ENABLED = true;
	}

	internal static class Globals
	{
		internal static class Strings_Security
		{
			public static string ParamCannotBeNull(string name)
			{
				return name + " cannot be null.";
			}
		}
	}
}
