namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// The hash functions the library computes. 0 is no algorithm (an unknown or unset one).
	/// </summary>
	public enum HashingAlgorithmId
	{
		MD4 = 1,
		MD5 = 2,
		SHA1 = 3,
		SHA224 = 4,
		SHA256 = 5,
		SHA384 = 6,
		SHA512 = 7,
	}
}
