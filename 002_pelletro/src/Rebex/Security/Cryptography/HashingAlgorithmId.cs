namespace Rebex.Security.Cryptography
{
	/// <summary>
	/// The hash functions HashingAlgorithm computes; each name is the runtime's name for it.
	/// </summary>
	public enum HashingAlgorithmId
	{
		MD5,
	}
}
