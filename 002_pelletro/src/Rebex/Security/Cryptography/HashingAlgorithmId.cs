namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// Hash algorithms of the library.
	/// </summary>
	public enum HashingAlgorithmId
	{
		MD4,
		MD5,
		SHA1,
		SHA224,
		SHA256,
		SHA384,
		SHA512,
	}
}
