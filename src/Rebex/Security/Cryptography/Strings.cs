namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Messages of the cryptographic exceptions.
	/// </summary>
	internal static partial class Strings
	{
		public const string CannotChangeKey = "The key cannot be changed while a hash is being computed.";
		public const string CryptoObjectInitFail = "The cryptographic object could not be created for this algorithm.";
		public const string BlockSizeTooLarge = "Too much data to hash.";
		public const string NoProvider = "The hash provider has been released.";
		public const string CryptoApiAcquireContextFailed = "CryptAcquireContext failed (error {0}).";
		public const string CryptoApiCreateHashFailed = "CryptCreateHash failed (error {0}).";
		public const string CryptoApiHashDataFailed = "CryptHashData failed (error {0}).";
		public const string CryptoApiGetHashParamFailed = "CryptGetHashParam failed (error {0}).";
		public const string InvalidKeySize = "The key size is not valid for this algorithm.";
		public const string InvalidIVSize = "The IV length does not match the block size.";
	}
}
